/*
 * Offers cancel and request buttons in a fixed-size dialog; each button runs its callback, when
 * set, and then dismisses. The callbacks are plain properties assigned after NewInstance and are
 * not saved, so in a re-created instance both buttons only close the dialog.
 */
using System;
using Android.OS;
using Android.Util;
using Android.Views;
using Android.Widget;
using AndroidX.Fragment.App;

namespace NorviZo.Android.Views.Alerts
{
    public class RequestCOCEmailFragment : DialogFragment
    {
        private Button cancelBtn;
        private Button requestBtn;

        public static RequestCOCEmailFragment NewInstance()
        {
            var frag = new RequestCOCEmailFragment();
            return frag;
        }

        public Action CancelAction { get; set; }
        public Action RequestAction { get; set; }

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
            var view = inflater.Inflate(Resource.Layout.request_coc_email, container, false);

            cancelBtn = view.FindViewById<Button>(Resource.Id.CancelButton);
            // The request button is found under the remove id, so request_coc_email must define a
            // view with that id.
            requestBtn = view.FindViewById<Button>(Resource.Id.remove);

            // Subscribed per created view and unsubscribed in OnDestroyView.
            cancelBtn.Click += CancelClicked;
            requestBtn.Click += RequestClicked;

            return view;
        }

        public override void OnDestroyView()
        {
            cancelBtn.Click -= CancelClicked;
            requestBtn.Click -= RequestClicked;
            base.OnDestroyView();
        }

        public override void OnResume()
        {
            base.OnResume();

            int width = (int)(TypedValue.ApplyDimension(ComplexUnitType.Dip, 330, Resources.DisplayMetrics) + 0.5);
            // The window is 330 by 150 dp. At density 2.625 the height is 393.75 + 0.5, truncated
            // to 394 pixels.
            int height = (int)(TypedValue.ApplyDimension(ComplexUnitType.Dip, 150, Resources.DisplayMetrics) + 0.5);

            if (Dialog != null)
            {
                Dialog.Window.SetLayout(width, height);
                Dialog.Window.SetGravity(GravityFlags.Center);
            }
        }

        private void CancelClicked(object sender, EventArgs args)
        {
            // Cancel also reports to the caller instead of closing silently.
            CancelAction?.Invoke();
            Dismiss();
        }

        private void RequestClicked(object sender, EventArgs args)
        {
            // RequestAction runs before Dismiss, so it executes while the dialog is still shown.
            RequestAction?.Invoke();
            Dismiss();
        }
    }
}
