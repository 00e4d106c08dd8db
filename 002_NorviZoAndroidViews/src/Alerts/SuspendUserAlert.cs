/*
 * Confirms a suspend step with Title shown. The suspend button awaits the caller's asynchronous
 * action before closing, and the cancel button only closes. Title is copied into the view once in
 * OnCreateView and, like the action, is not saved, so a re-created dialog shows no text.
 */
using System;
using System.Threading.Tasks;
using Android.OS;
using Android.Util;
using Android.Views;
using Android.Widget;
using AndroidX.Fragment.App;

namespace NorviZo.Android.Views.Alerts
{
    public class SuspendUserAlert : DialogFragment
    {
        private TextView title;
        private Button suspend;
        private Button cancelBtn;

        public static SuspendUserAlert NewInstance(string title, Func<Task> action)
        {
            var frag = new SuspendUserAlert
            {
                Title = title,
                StatusChangeAction = action
            };

            return frag;
        }

        public string Title { get; internal set; }
        /// <summary>
        /// Null in an instance re-created by the system; the suspend button then only dismisses.
        /// </summary>
        public Func<Task> StatusChangeAction { get; set; }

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
            var view = inflater.Inflate(Resource.Layout.suspend_user_dialog, container, false);

            // The title text goes into the MessageView control of suspend_user_dialog.
            title = view.FindViewById<TextView>(Resource.Id.MessageView);
            suspend = view.FindViewById<Button>(Resource.Id.suspend_btn);
            cancelBtn = view.FindViewById<Button>(Resource.Id.cancel);

            title.Text = Title;
            // The dialog stays open while StatusChangeAction runs. It closes only after the
            // returned task completes, so the user sees it until the work is done.
            suspend.Click += async (object sender, EventArgs e) =>
            {
                if (StatusChangeAction != null)
                    await StatusChangeAction();
                Dismiss();
            };

            // Cancel closes without calling StatusChangeAction.
            cancelBtn.Click += CancelClicked;
            return view;
        }

        public override void OnResume()
        {
            base.OnResume();

            int width = (int)(TypedValue.ApplyDimension(ComplexUnitType.Dip, 330, Resources.DisplayMetrics) + 0.5);
            // The window is 330 by 135 dp. At density 2.625 the height is 354.375 + 0.5, truncated
            // to 354 pixels.
            int height = (int)(TypedValue.ApplyDimension(ComplexUnitType.Dip, 135, Resources.DisplayMetrics) + 0.5);

            if (Dialog != null)
            {
                Dialog.Window.SetLayout(width, height);
                Dialog.Window.SetGravity(GravityFlags.Center);
            }
        }

        private void CancelClicked(object sender, EventArgs args)
        {
            Dismiss();
        }
    }
}
