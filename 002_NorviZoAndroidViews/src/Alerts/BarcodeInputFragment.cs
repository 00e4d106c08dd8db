/*
 * Prompts for a numeric barcode in a fixed-size dialog that opens with the soft keyboard showing.
 * The caller sets DoneAction or CancelAction and reads BarCode. Each button runs its callback and
 * then dismisses, so DoneAction can still read the text field.
 */
using System;
using Android.OS;
using Android.Text;
using Android.Util;
using Android.Views;
using Android.Widget;
using AndroidX.Fragment.App;

namespace NorviZo.Android.Views.Alerts
{
    public class BarcodeInputFragment : DialogFragment
    {
        private Button done;
        private Button cancel;
        private EditText barcode;

        public static BarcodeInputFragment NewInstance()
        {
            var frag = new BarcodeInputFragment();
            return frag;
        }

        public Action DoneAction { get; set; }
        public Action CancelAction { get; set; }

        /// <summary>
        /// Reads the field assigned in OnCreateView, so it only works once the view exists. Before
        /// that, barcode is null and reading this property throws.
        /// </summary>
        public string BarCode => barcode.Text;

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
            var view = inflater.Inflate(Resource.Layout.barcode_input, container, false);

            done = view.FindViewById<Button>(Resource.Id.done);
            cancel = view.FindViewById<Button>(Resource.Id.cancel);
            barcode = view.FindViewById<EditText>(Resource.Id.barcode);

            // ClassNumber requests a digits-only keyboard.
            barcode.InputType = InputTypes.ClassNumber;
            barcode.ShowSoftInputOnFocus = true;
            done.Click += DoneClicked;
            cancel.Click += CancelClicked;

            return view;
        }

        public override void OnDestroyView()
        {
            // Handlers are attached once per created view in OnCreateView and detached once per
            // destroyed view here, so each button carries a single subscription.
            done.Click -= DoneClicked;
            cancel.Click -= CancelClicked;
            base.OnDestroyView();
        }

        public override void OnResume()
        {
            base.OnResume();

            int width = (int)(TypedValue.ApplyDimension(ComplexUnitType.Dip, 330, Resources.DisplayMetrics) + 0.5);
            // The window is a fixed 330 by 220 dp. At density 2.625 the height is 577.5 + 0.5,
            // truncated to 578 pixels.
            int height = (int)(TypedValue.ApplyDimension(ComplexUnitType.Dip, 220, Resources.DisplayMetrics) + 0.5);

            if (Dialog != null)
            {
                Dialog.Window.SetLayout(width, height);
                Dialog.Window.SetGravity(GravityFlags.Center);

                // Clearing these two flags lets the window take input focus and host the soft
                // keyboard. StateVisible, together with the focus request below, opens the
                // keyboard as the dialog appears.
                Dialog.Window.ClearFlags(WindowManagerFlags.NotFocusable | WindowManagerFlags.AltFocusableIm);
                Dialog.Window.SetSoftInputMode(SoftInput.StateVisible);
            }

            barcode.RequestFocus();
        }

        private void DoneClicked(object sender, EventArgs args)
        {
            DoneAction?.Invoke();
            Dismiss();
        }

        private void CancelClicked(object sender, EventArgs args)
        {
            CancelAction?.Invoke();
            Dismiss();
        }
    }
}
