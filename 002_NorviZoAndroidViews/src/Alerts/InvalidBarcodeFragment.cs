/*
 * Shows a fixed-size dialog from the invalid-barcode layout with a single OK button. The OK button
 * only dismisses. The callback passed to NewInstance runs from OnDismiss, so it fires on every
 * dismissal path, not only on the button.
 */
using System;
using Android.Content;
using Android.OS;
using Android.Util;
using Android.Views;
using Android.Widget;
using AndroidX.Fragment.App;

namespace NorviZo.Android.Views.Alerts
{
    public class InvalidBarcodeFragment : DialogFragment
    {
        private Button ok;

        /// <summary>
        /// This callback is not saved, so it is null in an instance that the system re-creates, and
        /// dismissal then reports nothing.
        /// </summary>
        public Action DimsissAction { get; internal set; }

        public static InvalidBarcodeFragment NewInstance(Action dismissAction)
        {
            var frag = new InvalidBarcodeFragment {DimsissAction = dismissAction};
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
            var view = inflater.Inflate(Resource.Layout.invalid_barcode_dialog, container, false);

            ok = view.FindViewById<Button>(Resource.Id.ok);
            ok.Click += OkClicked;

            return view;
        }

        public override void OnDestroyView()
        {
            ok.Click -= OkClicked;
            base.OnDestroyView();
        }

        public override void OnResume()
        {
            base.OnResume();

            int width = (int)(TypedValue.ApplyDimension(ComplexUnitType.Dip, 330, Resources.DisplayMetrics) + 0.5);
            int height = (int)(TypedValue.ApplyDimension(ComplexUnitType.Dip, 190, Resources.DisplayMetrics) + 0.5);

            if (Dialog != null)
            {
                Dialog.Window.SetLayout(width, height);
                Dialog.Window.SetGravity(GravityFlags.Center);
            }
        }

        public override void OnDismiss(IDialogInterface dialog)
        {
            // The callback runs before the base handling. It also runs when the dialog is closed
            // by back or by an outside tap, since those also end in OnDismiss.
            DimsissAction?.Invoke();
            base.OnDismiss(dialog);
        }

        private void OkClicked(object sender, EventArgs args)
        {
            Dismiss();
        }
    }
}
