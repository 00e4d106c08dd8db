/*
 * Shows a centred, untitled dialog with an optional title, an optional message and one button per
 * supplied action. NewInstance stores everything in plain properties. OnCreateView fills the
 * chosen layout and builds one button for each ActionButton, and OnResume sizes the window.
 * Nothing is written to the saved state, so an instance that the system re-creates has no Actions
 * and closes itself in OnCreate. A tap on any button closes the dialog first and then runs that
 * button's callbacks.
 */
using Android.OS;
using Android.Util;
using Android.Views;
using Android.Widget;
using AndroidX.Core.Content;
using AndroidX.Fragment.App;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace NorviZo.Android.Views.Alerts
{
    public class AlertFragment : DialogFragment
    {
        TextView TitleView;
        TextView MessageView;
        public string Title { get; internal set; }
        public string Message { get; internal set; }
        LinearLayout ActionParent { get; set; }
        public List<ActionButton> Actions { get; internal set; }

        /// <summary>
        /// Used to inflate a view with a custom layout
        /// Default 0 pass TitleView, MessageView, ActionableView
        /// </summary>
        public int ViewId { get; internal set; }

        public static AlertFragment NewInstance(string title, string message, List<ActionButton> actions, int viewId = 0)
        {
            var frag = new AlertFragment
            {
                Actions = actions,
                Title = title,
                Message = message,
                ViewId = viewId
            };
            return frag;
        }

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            SetStyle(StyleNoTitle, 0);

            // Actions hold delegates that cannot be saved, so an instance re-created by the
            // system without them closes itself.
            if (Actions == null)
            {
                DismissAllowingStateLoss();
            }
        }


        /// <summary>
        /// The commit allows state loss, so showing the dialog after the host has saved its state
        /// does not throw. The add can then be lost if the host is later restored.
        /// </summary>
        public override void Show(FragmentManager manager, string tag)
        {
            var ft = manager.BeginTransaction();
            ft.Add(this, tag);
            ft.CommitAllowingStateLoss();
        }


        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            // Zero or a negative value falls back to the default layout. A custom layout must
            // still provide the TitleView, MessageView and ActionableView ids, because each of
            // them is dereferenced below without a null check.
            var viewId = ViewId > 0 ? ViewId : Resource.Layout.cellalert;

            var view = inflater.Inflate(viewId, container, false);

            TitleView = view.FindViewById<TextView>(Resource.Id.TitleView);
            MessageView = view.FindViewById<TextView>(Resource.Id.MessageView);


            MessageView.Text = Message;
            TitleView.Text = Title;

            // A null or empty title removes its view from the layout instead of leaving a blank
            // gap. The message gets the same treatment.
            if (string.IsNullOrEmpty(Title))
                TitleView.Visibility = ViewStates.Gone;

            if (string.IsNullOrEmpty(Message))
                MessageView.Visibility = ViewStates.Gone;

            ActionParent = view.FindViewById<LinearLayout>(Resource.Id.ActionableView);

            // A null list yields no buttons. This covers the re-created case, where OnCreate has
            // just asked for a dismiss but the view may still be built.
            foreach (var action in Actions ?? new List<ActionButton>())
            {
                var actionView = inflater.Inflate(Resource.Layout.cellactioned, ActionParent, false);

                var actionBtn = actionView.FindViewById<Button>(Resource.Id.ActionButton);
                actionBtn.Text = action.Title;

                // Color holds a color resource id. It is resolved against the host activity, not
                // used directly as an ARGB value.
                var color = new global::Android.Graphics.Color(ContextCompat.GetColor(Activity, action.Color));
                actionBtn.SetTextColor(color);

                actionBtn.Click += async (o, s) =>
                {
                    // The dialog is dismissed before either callback runs. When both callbacks are
                    // set, ActionAsync is awaited to completion before Action is called.
                    Dismiss();
                    if (action.ActionAsync != null)
                    {
                        await action.ActionAsync();
                    }
                    if (action.Action != null)
                    {
                        action.Action();
                    }
                };

                actionView.LayoutParameters = new LinearLayout.LayoutParams(global::Android.Widget.LinearLayout.LayoutParams.MatchParent, global::Android.Widget.LinearLayout.LayoutParams.WrapContent);
                ActionParent.AddView(actionView);
            }

            return view;
        }

        public override void OnDestroyView()
        {
            base.OnDestroyView();
        }

        public override void OnResume()
        {
            base.OnResume();

            // 330 dp is converted to pixels and rounded to the nearest value by adding 0.5 before
            // truncating. At density 2.625 that is 866.25 + 0.5 = 866.75, giving 866. The height
            // wraps the content.
            int width = (int)(TypedValue.ApplyDimension(ComplexUnitType.Dip, 330, Resources.DisplayMetrics) + 0.5);
            int height = ViewGroup.LayoutParams.WrapContent;

            if (Dialog != null)
            {
                Dialog.Window.SetLayout(width, height);
                Dialog.Window.SetGravity(GravityFlags.Center);
            }
        }

        public class ActionButton
        {
            public string Title { get; set; }
            public int Color { get; set; }
            public Func<Task> ActionAsync { get; set; }
            public Action Action { get; set; }
        }
    }
}
