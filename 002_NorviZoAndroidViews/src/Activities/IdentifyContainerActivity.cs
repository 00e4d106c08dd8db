/*
 * Shows the container scan fragment inside this screen and hands it this screen's view model, so
 * the scan and the cancel paths act on one view model. Cancel and the back key both call Cancel on
 * it.
 */
using System;
using Android.App;
using Android.OS;
using Android.Widget;
using NorviZo.Android.Views.Fragments;
using NorviZo.BusinessLogicLayer.ViewModels;

namespace NorviZo.Android.Views.Activities
{
    /// <summary>
    /// Hosts the scan fragment that finds which sample point holds a scanned or typed container.
    /// </summary>
    [Activity(Label = "IdentifyContainerActivity")]
    public class IdentifyContainerActivity : BaseActivity<IdentifyContainerViewModel>
    {
        Button cancel;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.activity_identify_container);

            cancel = FindViewById<Button>(Resource.Id.cancel);
            cancel.Click += CancelClicked;

            // Replace rather than Add leaves a single scan fragment in the container each time
            // OnCreate runs.
            SupportFragmentManager.BeginTransaction()
                                  .Replace(Resource.Id.scanContainer, IdentifyBottleScanFragment.NewInstance(ViewModel))
                                  .Commit();
        }

        protected override void OnDestroy()
        {
            cancel.Click -= CancelClicked;
            base.OnDestroy();
        }

        public override void OnBackPressed()
        {
            // Back does not finish the activity itself; leaving is left to Cancel.
            ViewModel.Cancel();
        }

        void CancelClicked(object sender, EventArgs args)
        {
            ViewModel.Cancel();
        }
    }
}
