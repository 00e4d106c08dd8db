/*
 * Shows a bottle barcode-scanning screen: the layout supplies a toolbar and buttons, and a
 * scanning fragment built from this activity's view model is placed into the scan container. Both
 * the Done button and the system back action end the screen through the view model's Done rather
 * than by finishing the activity directly. The Done handler is attached in OnCreate and detached
 * in OnDestroy.
 */
using Android.App;
using Android.OS;
using AndroidX.AppCompat.Widget;
using Toolbar = AndroidX.AppCompat.Widget.Toolbar;
using Android.Views;
using Android.Widget;
using Android.Content;
using Android.Content.PM;
using NorviZo.BusinessLogicLayer.ViewModels;
using NorviZo.Android.Views.Fragments;

namespace NorviZo.Android.Views.Activities
{
    [Activity(Label = "BottleBarcodeScanActivity")]
    [Presenters.Attributes.ModalPresentation(Resource.Animation.slide_in_up)]
    public class BottleBarcodeScanActivity : BaseActivity<BottleBarcodeScanViewModel>
    {
        private Toolbar toolbar;
        private Button done;
        private Button enterManually;
        private Button nonCaldevikContainer;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.activity_bottle_barcode_scan);

            toolbar = FindViewById<Toolbar>(Resource.Id.toolbar);
            SetSupportActionBar(toolbar);
            SupportActionBar.SetDisplayShowTitleEnabled(true);

            // When this boolean resource is false, the screen is locked to portrait; when it is
            // true, the orientation is left unchanged.
            if (!Resources.GetBoolean(2130968580))
            {
                RequestedOrientation = ScreenOrientation.Portrait;
            }

            done = FindViewById<Button>(Resource.Id.done);
            enterManually = FindViewById<Button>(Resource.Id.enterManually);
            nonCaldevikContainer = FindViewById<Button>(Resource.Id.nonCaldevikContainer);

            done.Click += DoneClicked;

            LoadScanFragment();
        }

        protected override void OnDestroy()
        {
            done.Click -= DoneClicked;
            base.OnDestroy();
        }

        /// <summary>
        /// Replaces the default back behavior, which would finish the activity, and hands control
        /// to the view model instead.
        /// </summary>
        public override void OnBackPressed()
        {
            ViewModel.Done();
        }

        /// <summary>
        /// Replace removes whatever fragment already sits in the scan container before adding the
        /// new one, so the container holds one scanner at a time.
        /// </summary>
        void LoadScanFragment() {
            SupportFragmentManager.BeginTransaction()
                                  .Replace(Resource.Id.scanContainer, BottleScanFragment.NewInstance(ViewModel))
                                  .Commit();
        }

        void DoneClicked(object sender, System.EventArgs args)
        {
            ViewModel.Done();
        }
    }
}
