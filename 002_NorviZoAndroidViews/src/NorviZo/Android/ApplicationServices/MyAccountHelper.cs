/*
 * Reports permission and notification status as text and opens the app's system settings page.
 * Location status is read from the current top activity: granted maps to Authorized, denied to
 * Restricted, and any other value to an empty string. The notification values are fixed:
 * NotificationStatus is always Registered and the async method always yields Authorized.
 */
using System;
using Android.App;
using Android.Content;
using Android.Content.PM;
using AndroidX.Core.Content;
using NorviZo.Interfaces;
using MvvmCross;
using MvvmCross.Platforms.Android;
using System.Threading.Tasks;

namespace NorviZo.Android.ApplicationServices
{
    public class MyAccountHelper : IMyAccountHelper
    {
        const string LocationPermission = "android.permission.ACCESS_FINE_LOCATION";


        public string LocationPermissionStatus
        {
            get
            {
                var activity = (Activity)Mvx.IoCProvider.Resolve<IMvxAndroidCurrentTopActivity>().Activity;
                var status = ContextCompat.CheckSelfPermission(activity, LocationPermission);
                switch (status)
                {
                    case Permission.Granted:
                        return "Authorized";
                    case Permission.Denied:
                        return "Restricted";
                    default:
                        break;
                }

                return string.Empty;
            }
        }

        public string NotificationStatus => "Registered";

        public async Task<string> GetNotificatoinStatusAsync()
        {
            var response = await Task.FromResult("Authorized");
            return response;
        }

        public void ShowAppSettings()
        {
            var activity = (Activity)Mvx.IoCProvider.Resolve<IMvxAndroidCurrentTopActivity>().Activity;
            var packageName = activity.ApplicationContext.PackageName;
            // The package URI makes Settings open this app's details page, and NewTask starts it
            // as a new task.
            var launchingIntent =
                new Intent(global::Android.Provider.Settings.ActionApplicationDetailsSettings,
                    global::Android.Net.Uri.FromParts("package", packageName, null));

            launchingIntent.AddFlags(ActivityFlags.NewTask);
            activity.StartActivity(launchingIntent);
        }
    }
}
