/*
 * Puts a yes/no question from the sample_filered layout in a fixed-size dialog. Each answer runs
 * its own callback, if set, and then dismisses. The callbacks are not saved, so a re-created
 * instance only closes on either button.
 */
using System;
using Android.OS;
using Android.Util;
using Android.Views;
using Android.Widget;
using AndroidX.Fragment.App;

namespace NorviZo.Android.Views.Alerts
{
    public class SampleFilteredFragment : DialogFragment
    {
        private Button yesBtn;
        private Button noBtn;

        public static SampleFilteredFragment NewInstance()
        {
            var frag = new SampleFilteredFragment();
            return frag;
        }

        public Action YesAction { get; set; }
        public Action NoAction { get; set; }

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
            var view = inflater.Inflate(Resource.Layout.sample_filered, container, false);

            // Both ids must exist in the layout, since the buttons are used without null checks
            // here and in OnDestroyView.
            yesBtn = view.FindViewById<Button>(Resource.Id.yes_btn);
            noBtn = view.FindViewById<Button>(Resource.Id.no_btn);

            yesBtn.Click += YesClicked;
            noBtn.Click += NoClicked;

            return view;
        }

        public override void OnDestroyView()
        {
            yesBtn.Click -= YesClicked;
            noBtn.Click -= NoClicked;
            base.OnDestroyView();
        }

        public override void OnResume()
        {
            base.OnResume();

            int width = (int)(TypedValue.ApplyDimension(ComplexUnitType.Dip, 330, Resources.DisplayMetrics) + 0.5);
            // The window is 330 by 180 dp. At density 2.625 the height is 472.5 + 0.5, truncated
            // to 473 pixels.
            int height = (int)(TypedValue.ApplyDimension(ComplexUnitType.Dip, 180, Resources.DisplayMetrics) + 0.5);

            if (Dialog != null)
            {
                Dialog.Window.SetLayout(width, height);
                Dialog.Window.SetGravity(GravityFlags.Center);
            }
        }

        private void YesClicked(object sender, EventArgs args)
        {
            // The callback runs before Dismiss, while the fragment is still attached.
            YesAction?.Invoke();
            Dismiss();
        }

        private void NoClicked(object sender, EventArgs args)
        {
            // No is reported to the caller as well. This lets the caller tell an answer apart from
            // a back-press close, which reports nothing.
            NoAction?.Invoke();
            Dismiss();
        }
    }
}
