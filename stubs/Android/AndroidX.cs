// Stand-in for Android: AndroidX (AppCompat, Core, Fragment, SwipeRefreshLayout) and Material
// (Snackbar, TextField). Fragment transactions run on the main loop and move each fragment through
// its lifecycle along with its activity. Permission checks and requests answer from the phone's
// one permission state, Plugins.Device.DeviceState.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Content.Res;
using Android.Graphics.Drawables;
using Android.OS;
using Android.StandIn;
using Android.Util;
using Android.Views;
using Android.Widget;
using AndroidX.AppCompat.Widget;
using AndroidX.Fragment.App;
using Plugins.Device;

namespace AndroidX.AppCompat.App
{
    public class AppCompatActivity : FragmentActivity
    {
        public ActionBar SupportActionBar { get; private set; }

        /// <summary>
        /// The toolbar passed in is ignored in this stub, so the action bar has no link to it,
        /// unlike AndroidX, where the toolbar then shows the action bar's title and items.
        /// </summary>
        public void SetSupportActionBar(Toolbar toolbar) => SupportActionBar = toolbar == null ? null : new ToolbarActionBar(toolbar);

        private sealed class ToolbarActionBar : ActionBar
        {
            internal ToolbarActionBar(Toolbar toolbar)
            {
            }
        }
    }

    public abstract class ActionBar : Java.Lang.Object
    {
        /// <summary>
        /// Empty in this stub, so the title is never hidden, unlike AppCompat, where this shows or
        /// hides the action bar title.
        /// </summary>
        public void SetDisplayShowTitleEnabled(bool showTitle)
        {
        }
    }

    public class AlertDialog : Dialog
    {
        protected internal AlertDialog(Context context) : base(context)
        {
        }

        public void SetView(View view) => SetContentView(view);

        public class Builder : Java.Lang.Object
        {
            private readonly Context _context;

            public Builder(Context context)
            {
                _context = context;
            }

            public AlertDialog Create() => new AlertDialog(_context);
        }
    }
}

namespace AndroidX.AppCompat.Widget
{
    public class Toolbar : ViewGroup
    {
        public Toolbar(Context context) : base(context)
        {
        }

        public Toolbar(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }
    }

    public class SwitchCompat : CompoundButton
    {
        public SwitchCompat(Context context) : base(context)
        {
        }

        public SwitchCompat(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        /// <summary>
        /// Always a fixed transparent drawable in this stub, unlike AppCompat, where this is the
        /// switch's themed track drawable.
        /// </summary>
        public Drawable TrackDrawable { get; } = new ColorDrawable(Android.Graphics.Color.Transparent);
    }

    public class AppCompatRadioButton : RadioButton
    {
        public AppCompatRadioButton(Context context) : base(context)
        {
        }

        public AppCompatRadioButton(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }
    }
}

namespace AndroidX.Core.Content
{
    public class ContextCompat : Java.Lang.Object
    {
        public static ColorStateList GetColorStateList(Context context, int id) => new ColorStateList(AppResources.ColorOf(id));

        public static int GetColor(Context context, int id) => AppResources.ColorOf(id);

        public static Drawable GetDrawable(Context context, int id) => new ResourceDrawable(id);

        public static Permission CheckSelfPermission(Context context, string permission) =>
            DeviceState.IsGranted(permission) ? Permission.Granted : Permission.Denied;
    }
}

namespace AndroidX.Core.App
{
    public class ActivityCompat : Java.Lang.Object
    {
        /// <summary>The user answers at once, as DeviceState.RequestPermission says.</summary>
        public static void RequestPermissions(Activity activity, string[] permissions, int requestCode) =>
            MainLoop.Post(() => activity.OnRequestPermissionsResult(requestCode, permissions,
                permissions.Select(p => DeviceState.RequestPermission(p) ? Permission.Granted : Permission.Denied).ToArray()));
    }
}

namespace AndroidX.Core.Widget
{
    internal static class NamespacePlaceholder
    {
    }
}

namespace AndroidX.DrawerLayout.Widget
{
    internal static class NamespacePlaceholder
    {
    }
}

namespace AndroidX.Fragment.App
{
    public class FragmentActivity : Activity
    {
        private FragmentManager _fragments;

        public FragmentManager SupportFragmentManager => _fragments ??= new FragmentManager(this);

        internal override void DispatchState(int state) => _fragments?.HostMovedTo(state);

        /// <summary>Pops the fragment back stack first, then finishes.</summary>
        public override void OnBackPressed()
        {
            if (_fragments == null || !_fragments.PopNow())
            {
                base.OnBackPressed();
            }
        }
    }

    public class Fragment : Java.Lang.Object
    {
        // State: 0 none, 1 created, 2 view created, 3 started, 4 resumed.
        internal int State;
        internal FragmentManager Manager;
        internal int ContainerId;
        internal string TagName;
        internal View FragmentView;

        public FragmentActivity Activity => Manager?.Host;

        public Bundle Arguments { get; set; }

        public Context Context => Activity;

        public Resources Resources => Activity?.Resources ?? Resources.System;

        public LayoutInflater LayoutInflater => LayoutInflater.From(Activity);

        public virtual void OnCreate(Bundle savedInstanceState)
        {
        }

        public virtual View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState) => null;

        public virtual void OnViewCreated(View view, Bundle savedInstanceState)
        {
        }

        public virtual void OnStart()
        {
        }

        public virtual void OnResume()
        {
        }

        public virtual void OnPause()
        {
        }

        public virtual void OnStop()
        {
        }

        public virtual void OnDestroyView()
        {
        }

        public virtual void OnDestroy()
        {
        }

        public virtual void OnSaveInstanceState(Bundle outState)
        {
        }

        internal virtual void ViewMade(View view)
        {
        }

        internal virtual void Started(bool started)
        {
        }
    }

    public class DialogFragment : Fragment
    {
        public const int StyleNoTitle = 1;
        public const int StyleNoFrame = 2;
        private bool _dismissed;

        public Android.App.Dialog Dialog { get; private set; }

        /// <summary>
        /// Empty in this stub, so neither the style nor the theme changes anything, unlike
        /// AndroidX, where both are applied to the dialog it creates.
        /// </summary>
        public void SetStyle(int style, int theme)
        {
        }

        public virtual void Show(FragmentManager manager, string tag)
        {
            var transaction = manager.BeginTransaction();
            transaction.Add(this, tag);
            transaction.Commit();
        }

        public void DismissAllowingStateLoss() => Dismiss();

        public void Dismiss()
        {
            if (_dismissed)
            {
                return;
            }

            _dismissed = true;
            Dialog?.Dismiss();
            if (Manager != null)
            {
                var transaction = Manager.BeginTransaction();
                transaction.Remove(this);
                transaction.CommitAllowingStateLoss();
            }
        }

        public virtual void OnDismiss(IDialogInterface dialog)
        {
            if (!_dismissed)
            {
                Dismiss();
            }
        }

        internal override void ViewMade(View view)
        {
            _dismissed = false;
            if (ContainerId == 0)
            {
                Dialog = new Android.App.Dialog(Activity);
                Dialog.Dismissed = OnDismiss;
                if (view != null)
                {
                    Dialog.SetContentView(view);
                }
            }
        }

        internal override void Started(bool started)
        {
            if (started)
            {
                Dialog?.Show();
                Dialog?.Content?.RequestLayout();
            }
            else if (Dialog != null)
            {
                // Leaving: the dialog goes without asking the fragment again.
                _dismissed = true;
                Dialog.Dismiss();
            }
        }
    }

    public class FragmentManager : Java.Lang.Object
    {
        internal readonly FragmentActivity Host;
        private readonly List<Fragment> _added = new List<Fragment>();
        private readonly List<FragmentTransaction> _backStack = new List<FragmentTransaction>();

        internal FragmentManager(FragmentActivity host)
        {
            Host = host;
        }

        public FragmentTransaction BeginTransaction() => new FragmentTransaction(this);

        public Fragment FindFragmentByTag(string tag) => _added.LastOrDefault(f => f.TagName == tag);

        public void PopBackStack() => MainLoop.Post(() => PopNow());

        internal bool PopNow()
        {
            var last = _backStack.LastOrDefault();
            if (last == null)
            {
                return false;
            }

            _backStack.Remove(last);
            foreach (var op in last.Ops.AsEnumerable().Reverse())
            {
                if (op.Adding)
                {
                    Remove(op.Fragment, 0);
                }
                else
                {
                    Add(op.Fragment, op.ContainerId, op.Tag);
                }
            }

            return true;
        }

        private int Target => TargetFor(Host.State);

        private static int TargetFor(int hostState) => hostState switch
        {
            Android.App.Activity.Created => 2,
            Android.App.Activity.Started => 3,
            Android.App.Activity.Resumed => 4,
            _ => 0,
        };

        internal void HostMovedTo(int state)
        {
            foreach (var fragment in _added.ToList())
            {
                Move(fragment, TargetFor(state));
            }

            if (state == Android.App.Activity.Destroyed)
            {
                foreach (var op in _backStack.SelectMany(t => t.Ops))
                {
                    Move(op.Fragment, 0);
                }
            }
        }

        internal void Execute(FragmentTransaction transaction)
        {
            var removed = new List<FragmentTransaction.Op>();
            foreach (var op in transaction.Ops.ToList())
            {
                if (op.Replacing)
                {
                    foreach (var old in _added.Where(f => f.ContainerId == op.ContainerId && f != op.Fragment).ToList())
                    {
                        removed.Add(new FragmentTransaction.Op(false, false, old.ContainerId, old, old.TagName));
                        Remove(old, transaction.OnBackStack ? 1 : 0);
                    }
                }

                if (op.Adding)
                {
                    Add(op.Fragment, op.ContainerId, op.Tag);
                }
                else
                {
                    Remove(op.Fragment, transaction.OnBackStack ? 1 : 0);
                }
            }

            if (transaction.OnBackStack)
            {
                transaction.Ops.InsertRange(0, removed);
                _backStack.Add(transaction);
            }
        }

        private void Add(Fragment fragment, int containerId, string tag)
        {
            if (_added.Contains(fragment))
            {
                return;
            }

            fragment.Manager = this;
            fragment.ContainerId = containerId;
            fragment.TagName = tag;
            _added.Add(fragment);
            Move(fragment, Target);
        }

        private void Remove(Fragment fragment, int state)
        {
            _added.Remove(fragment);
            Move(fragment, state);
        }

        private void Move(Fragment f, int target)
        {
            if (f.State < 1 && target >= 1)
            {
                f.State = 1;
                // Saved state is never passed on in this stub: OnCreate, OnCreateView and
                // OnViewCreated always get null, while AndroidX passes the saved bundle when a
                // fragment is recreated.
                f.OnCreate(null);
            }

            if (f.State < 2 && target >= 2)
            {
                f.State = 2;
                var container = f.ContainerId == 0 ? null : Host.FindViewById(f.ContainerId) as ViewGroup
                    ?? throw new InvalidOperationException($"No view found for id 0x{f.ContainerId:x} ({AppResources.NameOf(f.ContainerId)}) for fragment {f.GetType().Name}");
                var view = f.OnCreateView(LayoutInflater.From(Host), container, null);
                f.FragmentView = view;
                f.ViewMade(view);
                if (view != null)
                {
                    container?.AddView(view);
                    f.OnViewCreated(view, null);
                }
            }

            if (f.State < 3 && target >= 3)
            {
                f.State = 3;
                f.OnStart();
                f.Started(true);
            }

            if (f.State < 4 && target >= 4)
            {
                f.State = 4;
                f.OnResume();
            }

            if (f.State == 4 && target < 4)
            {
                f.State = 3;
                f.OnPause();
            }

            if (f.State == 3 && target < 3)
            {
                f.State = 2;
                f.Started(false);
                f.OnStop();
            }

            if (f.State == 2 && target < 2)
            {
                f.State = 1;
                f.OnDestroyView();
                if (f.FragmentView != null)
                {
                    f.FragmentView.Parent?.RemoveView(f.FragmentView);
                    f.FragmentView.Detach();
                    f.FragmentView = null;
                }
            }

            if (f.State == 1 && target < 1)
            {
                f.State = 0;
                f.OnDestroy();
            }
        }
    }

    public class FragmentTransaction : Java.Lang.Object
    {
        private readonly FragmentManager _manager;
        private bool _committed;

        internal FragmentTransaction(FragmentManager manager)
        {
            _manager = manager;
        }

        internal readonly List<Op> Ops = new List<Op>();

        internal bool OnBackStack { get; private set; }

        public FragmentTransaction Add(int containerViewId, Fragment fragment, string tag) => With(new Op(true, false, containerViewId, fragment, tag));

        public FragmentTransaction Add(Fragment fragment, string tag) => With(new Op(true, false, 0, fragment, tag));

        public FragmentTransaction Replace(int containerViewId, Fragment fragment, string tag) => With(new Op(true, true, containerViewId, fragment, tag));

        public FragmentTransaction Replace(int containerViewId, Fragment fragment) => Replace(containerViewId, fragment, null);

        public FragmentTransaction Remove(Fragment fragment) => With(new Op(false, false, fragment.ContainerId, fragment, fragment.TagName));

        public FragmentTransaction AddToBackStack(string name)
        {
            // The name is ignored in this stub, while AndroidX records it with the back stack
            // entry.
            OnBackStack = true;
            return this;
        }

        /// <summary>Runs on the main loop after the current work, as on Android.</summary>
        public int Commit()
        {
            if (_committed)
            {
                throw new InvalidOperationException("commit already called");
            }

            _committed = true;
            MainLoop.Post(() => _manager.Execute(this));
            // Every back stack entry gets 0 in this stub, while AndroidX returns a distinct
            // identifier for each entry; both return a negative number when there is no back
            // stack.
            return OnBackStack ? 0 : -1;
        }

        public int CommitAllowingStateLoss() => Commit();

        private FragmentTransaction With(Op op)
        {
            Ops.Add(op);
            return this;
        }

        internal sealed record Op(bool Adding, bool Replacing, int ContainerId, Fragment Fragment, string Tag);
    }
}

namespace AndroidX.SwipeRefreshLayout.Widget
{
    public class SwipeRefreshLayout : ViewGroup
    {
        private IOnRefreshListener _listener;

        public SwipeRefreshLayout(Context context) : base(context)
        {
        }

        public SwipeRefreshLayout(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public bool Refreshing { get; set; }

        public void SetOnRefreshListener(IOnRefreshListener listener) => _listener = listener;

        /// <summary>A user's pull-down: the spinner shows and the listener is told.</summary>
        internal void Pull()
        {
            Refreshing = true;
            _listener?.OnRefresh();
        }

        public interface IOnRefreshListener
        {
            void OnRefresh();
        }
    }
}

namespace Google.Android.Material.Snackbar
{
    /// <summary>Shown texts are recorded in Host.Toasts, as toasts are.</summary>
    public class Snackbar : Java.Lang.Object
    {
        private readonly string _text;

        private Snackbar(View parent, string text)
        {
            _text = text;
            var layout = new LinearLayout(parent.Context)
            {
                LayoutParameters = new FrameLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent),
            };
            layout.AddView(new TextView(parent.Context) { Id = AppResources.IdOf("id/snackbar_text"), Text = text });
            View = layout;
        }

        public View View { get; }

        /// <summary>
        /// The duration is ignored in this stub, while Material uses it to decide how long the
        /// snackbar stays on screen.
        /// </summary>
        public static Snackbar Make(View view, string text, int duration) => new Snackbar(view, text);

        public void Show() => Host.ToastList.Add(_text);
    }
}

namespace Google.Android.Material.TextField
{
    public class TextInputEditText : EditText
    {
        public TextInputEditText(Context context) : base(context)
        {
        }

        public TextInputEditText(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }
    }

    public class TextInputLayout : LinearLayout
    {
        public TextInputLayout(Context context) : base(context)
        {
        }

        public TextInputLayout(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public bool ErrorEnabled { get; set; }

        /// <summary>Setting an error turns the error line on, as on Android.</summary>
        public string Error
        {
            get => _error;
            set
            {
                _error = value;
                if (!string.IsNullOrEmpty(value))
                {
                    ErrorEnabled = true;
                }
            }
        }

        private string _error;
    }
}

namespace Google.Android.Material.FloatingActionButton
{
    internal static class NamespacePlaceholder
    {
    }
}
