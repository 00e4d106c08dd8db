/*
 * Adds manual entry to the barcode camera screen and turns any barcode, scanned or typed, into a
 * container lookup on the IdentifyContainerViewModel passed to NewInstance. Both paths call
 * DoLocateContainerForBarcode and show a LocateContainerFragment whose callback calls
 * DoLocateFoundCountainer.
 */
using System;
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.Core.Widget;
using NorviZo.Android.Views.Alerts;
using NorviZo.BusinessLogicLayer.ViewModels;
using MvvmCross.Binding.BindingContext;

namespace NorviZo.Android.Views.Fragments
{
	public class IdentifyBottleScanFragment : BarcodeCameraFragment
	{
		Button manual;

		public IdentifyContainerViewModel ViewModel { get; internal set; }

		public static IdentifyBottleScanFragment NewInstance(IdentifyContainerViewModel viewModel)
		{
			var fragment = new IdentifyBottleScanFragment()
			{
				ViewModel = viewModel
			};
			return fragment;
		}

		public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
		{
			var view = inflater.Inflate(Resource.Layout.fragment_identify_bottle_scan, container, false);

			manual = view.FindViewById<Button>(Resource.Id.identifybottlescan_buttonmanual);

			// Removed in OnDestroyView, so a recreated view does not keep the old button's handler
			// attached.
			manual.Click += ManualClicked;

			return view;
		}

		public override void OnDestroyView()
		{
			manual.Click -= ManualClicked;
			base.OnDestroyView();
		}

		void ManualClicked(object sender, EventArgs args)
		{
			var alertInput = BarcodeInputFragment.NewInstance();
			// The lambda reads BarCode when the dialog's done action runs, not when it is created,
			// so it gets the text the user typed.
			alertInput.DoneAction = () => CheckBarcode(alertInput.BarCode);
            alertInput.Show((Activity as AndroidX.AppCompat.App.AppCompatActivity).SupportFragmentManager, "ManualBarcode");
		}

		void CheckBarcode(string barcode)
		{
            var (found, container) = ViewModel.DoLocateContainerForBarcode(barcode);
            // The dialog receives the located container and the inverse of found, so a miss passes
            // true.
            LocateContainerFragment fragment = LocateContainerFragment.NewInstance(container, !found, () => ViewModel.DoLocateFoundCountainer());
            fragment.Show((Activity as AndroidX.AppCompat.App.AppCompatActivity).SupportFragmentManager, "LocateFragment");
		}

		/// <summary>
		/// Camera entry point overriding BarcodeCameraFragment. It runs the same lookup and dialog
		/// as the manual path in CheckBarcode.
		/// </summary>
		public override void ProcessBarcode(string barcode)
		{
            var (found, container) = ViewModel.DoLocateContainerForBarcode(barcode);
            LocateContainerFragment fragment = LocateContainerFragment.NewInstance(container, !found, () => ViewModel.DoLocateFoundCountainer());
            fragment.Show((Activity as AndroidX.AppCompat.App.AppCompatActivity).SupportFragmentManager, "LocateFragment");
		}
	}
}
