/*
 * Shows a screen asking the user to enable location services. A request button runs the view
 * model's enable command, and a skip link runs its skip command. Both handlers are attached in
 * OnCreate and detached in OnDestroy. The activity requests no permission and navigates nowhere on
 * its own.
 */
using System;
using Android.App;
using Android.OS;
using Android.Widget;
using NorviZo.BusinessLogicLayer.ViewModels;

namespace NorviZo.Android.Views.Activities
{
    [Activity(Label = "LocationServicesPermissionActivity")]
    public class LocationServicesPermissionActivity : BaseActivity<LocationServicesPermissionViewModel>
    {

        Button requestPermission;
        TextView skip;
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.activity_location_services_access);
            requestPermission = FindViewById<Button>(Resource.Id.request);
            // Skip is a TextView, not a button, but it takes a click handler the same way.
            skip = FindViewById<TextView>(Resource.Id.skip);
            requestPermission.Click += RequestClicked;
            skip.Click += SkipClicked;
        }

        protected override void OnDestroy()
        {
            requestPermission.Click -= RequestClicked;
            skip.Click -= SkipClicked;
            base.OnDestroy();
        }
        private void RequestClicked(object sender, EventArgs args)
        {
            ViewModel.DoEnableLocationServicesCommand.Execute(null);
        }
        private void SkipClicked(object sender, EventArgs args)
        {
            ViewModel.DoSkipCommand.Execute(null);
        }
    }
}
