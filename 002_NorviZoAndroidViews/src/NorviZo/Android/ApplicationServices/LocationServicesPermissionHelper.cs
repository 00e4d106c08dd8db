/*
 * Checks and requests the runtime location permission for the current top activity.
 * RequestAuthorizationAsync opens the system permission request and returns the task held in
 * permissionResult. That task completes only when HandlePermissionResult is called with the
 * outcome for request code RequestLocationId.
 */
using Android.Content;
using AndroidX.Core.App;
using AndroidX.Core.Content;
using NorviZo.Interfaces;
using System.Threading.Tasks;
using MvvmCross;
using MvvmCross.Platforms.Android;
using Permission = Android.Content.PM.Permission;
using OS = Android.OS;

namespace NorviZo.Android.ApplicationServices
{
    // Inside the namespace: the root namespace App (App.Controls.SwipemenuListview) clashes with a file-level alias.
    using App = global::Android.App;

    public class LocationServicesPermissionHelper : ILocationPermissionHelper
    {

        const string LocationPermission = "android.permission.ACCESS_FINE_LOCATION";
        /// <summary>
        /// This request code is passed to RequestPermissions so the result can be matched to this
        /// request.
        /// </summary>
        public const int RequestLocationId = 133;
        TaskCompletionSource<bool> permissionResult;

        public bool RequiresAuthorization
        {
            get
            {
                // Below Android 6.0 (API 23, M), permissions are granted at install time, so no
                // runtime request is needed.
                if (OS.Build.VERSION.SdkInt < OS.BuildVersionCodes.M)
                { return false; }
                var activity = (App.Activity)Mvx.IoCProvider.Resolve<IMvxAndroidCurrentTopActivity>().Activity;
                if (ContextCompat.CheckSelfPermission(activity, LocationPermission) == Permission.Granted)
                { return false; }
                return true;
            }
        }

        public Task<bool> RequestAuthorizationAsync()
        {
            // Each call replaces the pending source, so an earlier unfinished task is never
            // completed afterwards.
            permissionResult = new TaskCompletionSource<bool>();
            var activity = (App.Activity)Mvx.IoCProvider.Resolve<IMvxAndroidCurrentTopActivity>().Activity;
            RequestPermission();
            return permissionResult.Task;
        }
        public void HandlePermissionResult(string[] permissions, Permission[] grantResults)
        {
            // Only the first result is read, and it belongs to the first requested permission,
            // coarse location.
            if (grantResults != null && grantResults.Length > 0 &&
                grantResults[0] == Permission.Granted && permissionResult != null)
            {
                permissionResult.SetResult(true);
                return;
            }

            permissionResult?.SetResult(false);
        }

        private void RequestPermission()
        {
            var activity = (App.Activity)Mvx.IoCProvider.Resolve<IMvxAndroidCurrentTopActivity>().Activity;
            string[] permissions = new[] { "android.permission.ACCESS_COARSE_LOCATION", LocationPermission };
            ActivityCompat.RequestPermissions(activity, permissions, RequestLocationId);
        }
    }
}
