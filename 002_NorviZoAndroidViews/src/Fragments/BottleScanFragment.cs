using System;
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.AppCompat.App;
using NorviZo.Android.Views.Alerts;
using NorviZo.BusinessLogicLayer.ViewModels;

namespace NorviZo.Android.Views.Fragments
{
    /// <summary>
    /// Camera screen for collecting bottles. A scanned barcode and one typed through the screen's
    /// Enter Manually button both go to DoBarcodeScannedCommand; a barcode it refuses brings up
    /// the invalid barcode dialog. The Non-CALDEVIK button asks for the count of other bottles.
    /// </summary>
    public class BottleScanFragment : BarcodeCameraFragment
    {
        Button enterManually;
        Button nonCaldevikContainer;

        /// <summary>
        /// Only set by NewInstance, as in IdentifyBottleScanFragment.
        /// </summary>
        public BottleBarcodeScanViewModel ViewModel { get; internal set; }

        public static BottleScanFragment NewInstance(BottleBarcodeScanViewModel viewModel)
        {
            return new BottleScanFragment()
            {
                ViewModel = viewModel
            };
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            var view = inflater.Inflate(Resource.Layout.fragment_bottle_scan, container, false);

            // The two buttons belong to the hosting activity's layout.
            enterManually = Activity.FindViewById<Button>(Resource.Id.enterManually);
            nonCaldevikContainer = Activity.FindViewById<Button>(Resource.Id.nonCaldevikContainer);
            enterManually.Click += EnterManuallyClicked;
            nonCaldevikContainer.Click += NonCaldevikClicked;

            return view;
        }

        public override void OnDestroyView()
        {
            enterManually.Click -= EnterManuallyClicked;
            nonCaldevikContainer.Click -= NonCaldevikClicked;
            base.OnDestroyView();
        }

        public override void ProcessBarcode(string barcode)
        {
            Activity?.RunOnUiThread(() => HandleBarcode(barcode));
        }

        void EnterManuallyClicked(object sender, EventArgs args)
        {
            var alertInput = BarcodeInputFragment.NewInstance();
            alertInput.DoneAction = () => HandleBarcode(alertInput.BarCode);
            alertInput.Show((Activity as AppCompatActivity).SupportFragmentManager, "ManualBarcode");
        }

        void NonCaldevikClicked(object sender, EventArgs args)
        {
            ViewModel.DoAddNonCaldevikBottleCommand.Execute(null);
        }

        /// <summary>
        /// CanExecute also sets the view model's error message with the reason for a refusal.
        /// </summary>
        void HandleBarcode(string barcode)
        {
            var command = ViewModel.DoBarcodeScannedCommand;
            if (command.CanExecute(barcode))
            {
                command.Execute(barcode);
            }
            else
            {
                InvalidBarcodeFragment.NewInstance(null).Show((Activity as AppCompatActivity).SupportFragmentManager, "InvalidBarcode");
            }
        }
    }
}
