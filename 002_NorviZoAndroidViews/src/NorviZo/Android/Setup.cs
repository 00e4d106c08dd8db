using System.Collections.Generic;
using System.Reflection;
using MvvmCross.IoC;
using MvvmCross.Platforms.Android.Core;
using MvvmCross.Presenters;
using NorviZo.Android.ApplicationServices;
using NorviZo.Android.Presentation;
using NorviZo.BusinessLogicLayer;
using NorviZo.Interfaces;

namespace NorviZo.Android
{
    /// <summary>
    /// The Android start: the platform services as singletons and AndroidPresenter as the view
    /// presenter; the PhoneCall, Email, WebBrowser and Messenger plugins come with the base setup.
    /// </summary>
    public class Setup : MvxAndroidSetup<NorviZoApp>
    {
        protected override IMvxViewPresenter CreateViewPresenter()
        {
            return new AndroidPresenter(AndroidViewAssemblies);
        }

        protected override void InitializeFirstChance(IMvxIoCProvider iocProvider)
        {
            base.InitializeFirstChance(iocProvider);

            iocProvider.LazyConstructAndRegisterSingleton<IFileHelper, FileHelper>();
            iocProvider.LazyConstructAndRegisterSingleton<ITimestampHelper, TimestampHelper>();
            // One instance: BaseActivity hands the permission results to the resolved helper.
            iocProvider.LazyConstructAndRegisterSingleton<ILocationPermissionHelper, LocationServicesPermissionHelper>();
            iocProvider.LazyConstructAndRegisterSingleton<INotificationPermissionHelper, NotificationPermissionHelper>();
            iocProvider.LazyConstructAndRegisterSingleton<IMyAccountHelper, MyAccountHelper>();
            iocProvider.LazyConstructAndRegisterSingleton<IPlatform, PlatformHelper>();
            iocProvider.LazyConstructAndRegisterSingleton<IUserPreferenceHelper, UserPreferenceHelper>();
        }
    }
}
