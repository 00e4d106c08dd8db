/*
 * Collects a free-text reason in a fixed-size dialog with skip and done buttons. The caller sets
 * SkipAction and DoneAction and reads Reason. Each button runs its callback before dismissing, so
 * DoneAction can still read the text.
 */
using System;
using Android.OS;
using Android.Util;
using Android.Views;
using Android.Widget;
using AndroidX.Fragment.App;

namespace NorviZo.Android.Views.Alerts
{
    public class NoFilterReasonAlert : DialogFragment
    {
        private Button skipBtn;
        private Button doneBtn;
        private EditText reason;

        public static NoFilterReasonAlert NewInstance()
        {
            var frag = new NoFilterReasonAlert();
            return frag;
        }

        public Action SkipAction { get; set; }
        public Action DoneAction { get; set; }
        /// <summary>
        /// Reads the field assigned in OnCreateView. Before the view exists, reason is null and
        /// reading this property throws.
        /// </summary>
        public string Reason => reason.Text;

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
            var view = inflater.Inflate(Resource.Layout.dialog_filter_reason, container, false);

            skipBtn = view.FindViewById<Button>(Resource.Id.skip);
            doneBtn = view.FindViewById<Button>(Resource.Id.done);
            reason = view.FindViewById<EditText>(Resource.Id.reason);

            // Handlers are attached per created view and detached in OnDestroyView, so each button
            // holds one subscription per view.
            skipBtn.Click += SkipClicked;
            doneBtn.Click += DoneClicked;

            return view;
        }

        public override void OnDestroyView()
        {
            skipBtn.Click -= SkipClicked;
            doneBtn.Click -= DoneClicked;
            base.OnDestroyView();
        }

        public override void OnResume()
        {
            base.OnResume();

            // The window is 330 by 180 dp. At density 2.625 the height is 472.5 + 0.5, truncated
            // to 473 pixels.
            int width = (int)(TypedValue.ApplyDimension(ComplexUnitType.Dip, 330, Resources.DisplayMetrics) + 0.5);
            int height = (int)(TypedValue.ApplyDimension(ComplexUnitType.Dip, 180, Resources.DisplayMetrics) + 0.5);

            if (Dialog != null)
            {
                Dialog.Window.SetLayout(width, height);
                Dialog.Window.SetGravity(GravityFlags.Center);
            }
        }

        private void SkipClicked(object sender, EventArgs args)
        {
            // A null callback is skipped, and the dialog still closes.
            SkipAction?.Invoke();
            Dismiss();
        }

        private void DoneClicked(object sender, EventArgs args)
        {
            // Done does not check Reason, so an empty entry is passed on as it is.
            DoneAction?.Invoke();
            Dismiss();
        }
    }
}
