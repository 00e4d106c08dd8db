/*
 * Shows one of two layouts with a message and whichever of the OK, cancel and locate buttons that
 * layout contains. IsCancel picks the layout and is the only value kept across re-creation,
 * through OnSaveInstanceState and the restore at the top of OnCreateView. Message and LocateAction
 * are not saved, so a re-created dialog shows no text and its locate button only dismisses. Every
 * button dismisses the dialog, and locate runs LocateAction first.
 */
using System;
using Android.OS;
using Android.Util;
using Android.Views;
using Android.Widget;
using AndroidX.Fragment.App;

namespace NorviZo.Android.Views.Alerts
{
    public class LocateContainerFragment : DialogFragment
    {
        private Button ok;
        private Button cancel;
        private Button locate;
        /// <summary>
        /// Bundle key under which IsCancel is saved and restored.
        /// </summary>
        private const string CancelKey = "IsCancel";

        public Action LocateAction { get; internal set; }
        public bool IsCancel { get; private set; }
        public string Message { get; private set; }

        public static LocateContainerFragment NewInstance(string message, bool isCancel, Action locateAction)
        {
            var frag = new LocateContainerFragment
            {
                IsCancel = isCancel,
                LocateAction = locateAction,
                Message = message
            };

            return frag;
        }

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetStyle(StyleNoTitle, 0);
        }

        public override void Show(FragmentManager manager, string tag)
        {
            var ft = manager.BeginTransaction();
            ft.Add(this, tag);
            ft.CommitAllowingStateLoss();
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            // Restoring here, before the layout is chosen, makes a re-created dialog inflate the
            // same layout it had before.
            if (savedInstanceState != null && savedInstanceState.ContainsKey(CancelKey))
            {
                IsCancel = savedInstanceState.GetBoolean(CancelKey);
            }

            // True selects the cancel variant and false selects the invalid-location variant.
            int viewId = IsCancel ? Resource.Layout.locate_cancel_dialog : Resource.Layout.invalid_location_dialog;
            var view = inflater.Inflate(viewId, container, false);

            // Each lookup may return null, because the two layouts need not hold the same
            // controls. The null checks here and in OnDestroyView rely on that.
            var title = view.FindViewById<TextView>(Resource.Id.MessageView);
            ok = view.FindViewById<Button>(Resource.Id.ok);
            cancel = view.FindViewById<Button>(Resource.Id.cancel);
            locate = view.FindViewById<Button>(Resource.Id.locate_btn);

            if (title != null)
            {
                title.Text = Message;
            }

            if (ok != null)
            {
                ok.Click += OkClicked;
            }

            if (cancel != null)
            {
                cancel.Click += CancelClicked;
            }

            if (locate != null)
            {
                locate.Click += LocateClicked;
            }

            return view;
        }

        public override void OnDestroyView()
        {
            if (ok != null)
            {
                ok.Click -= OkClicked;
            }

            if (cancel != null)
            {
                cancel.Click -= CancelClicked;
            }

            if (locate != null)
            {
                locate.Click -= LocateClicked;
            }

            base.OnDestroyView();
        }

        public override void OnSaveInstanceState(Bundle outState)
        {
            base.OnSaveInstanceState(outState);
            outState.PutBoolean(CancelKey, IsCancel);
        }

        public override void OnResume()
        {
            base.OnResume();

            // The window is 330 by 190 dp, rounded to the nearest pixel. At density 2.625 the
            // height is 498.75 + 0.5, giving 499.
            int width = (int)(TypedValue.ApplyDimension(ComplexUnitType.Dip, 330, Resources.DisplayMetrics) + 0.5);
            int height = (int)(TypedValue.ApplyDimension(ComplexUnitType.Dip, 190, Resources.DisplayMetrics) + 0.5);

            if (Dialog != null)
            {
                Dialog.Window.SetLayout(width, height);
                Dialog.Window.SetGravity(GravityFlags.Center);
            }
        }

        private void OkClicked(object sender, EventArgs args)
        {
            Dismiss();
        }

        private void CancelClicked(object sender, EventArgs args)
        {
            Dismiss();
        }
        private void LocateClicked(object sender, EventArgs args)
        {
            // The action runs while the dialog is still shown, and then the dialog closes.
            LocateAction?.Invoke();
            Dismiss();
        }
    }
}
