// Stands in for MvvmCross 7.1's Android platform: MvxAndroidSetup, which registers the Android
// services and the view presenter on top of the core setup.
using System.Collections.Generic;
using System.Reflection;
using Android.App;
using MvvmCross.Base;
using MvvmCross.Core;
using MvvmCross.IoC;
using MvvmCross.Platforms.Android.Presenters;
using MvvmCross.Plugin.Email;
using MvvmCross.Plugin.Email.Platforms.Android;
using MvvmCross.Plugin.PhoneCall;
using MvvmCross.Plugin.PhoneCall.Platforms.Android;
using MvvmCross.Plugin.WebBrowser;
using MvvmCross.Plugin.WebBrowser.Platforms.Android;
using MvvmCross.Presenters;
using MvvmCross.ViewModels;

namespace MvvmCross.Platforms.Android.Core
{
    /// <summary>
    /// Besides the core services: the main-thread dispatcher, IMvxAndroidCurrentTopActivity, the
    /// PhoneCall/Email/WebBrowser plugins, and CreateViewPresenter's presenter as IMvxViewPresenter
    /// and IMvxAndroidViewPresenter.
    /// </summary>
    public abstract class MvxAndroidSetup : MvxSetup
    {
        private static readonly object InitializedLock = new object();
        private static object _initializedFor;

        /// <summary>
        /// The assemblies holding the activities and fragments (by default the setup's own).
        /// </summary>
        protected virtual IEnumerable<Assembly> AndroidViewAssemblies => new[] { GetType().Assembly };

        /// <summary>
        /// Runs a TSetup once for the running application (again only for a new one).
        /// </summary>
        public static void EnsureInitialized<TSetup>() where TSetup : MvxAndroidSetup, new()
        {
            lock (InitializedLock)
            {
                var application = Application.Context;
                if (_initializedFor != null && ReferenceEquals(_initializedFor, application ?? InitializedLock))
                {
                    return;
                }
                new TSetup().Initialize();
                _initializedFor = application ?? InitializedLock;
            }
        }

        protected override IMvxViewPresenter CreateViewPresenter() => new MvxAndroidViewPresenter(AndroidViewAssemblies);

        /// <summary>
        /// Registers the Android services first (so an InitializeFirstChance override need not call
        /// base), then the presenter.
        /// </summary>
        protected override void InitializeViewPresenter(IMvxIoCProvider iocProvider)
        {
            iocProvider.RegisterSingleton<IMvxMainThreadAsyncDispatcher>(new MvxAndroidMainThreadDispatcher());
            iocProvider.RegisterSingleton<IMvxAndroidCurrentTopActivity>(new MvxAndroidCurrentTopActivity());
            iocProvider.LazyConstructAndRegisterSingleton<IMvxPhoneCallTask, MvxPhoneCallTask>();
            iocProvider.LazyConstructAndRegisterSingleton<IMvxComposeEmailTaskEx, MvxComposeEmailTask>();
            iocProvider.LazyConstructAndRegisterSingleton<IMvxWebBrowserTask, MvxWebBrowserTask>();

            var presenter = (IMvxAndroidViewPresenter)CreateViewPresenter();
            iocProvider.RegisterSingleton<IMvxViewPresenter>(presenter);
            iocProvider.RegisterSingleton(presenter);
        }
    }

    /// <summary>
    /// A setup whose app is TApplication, constructed with its services injected.
    /// </summary>
    public abstract class MvxAndroidSetup<TApplication> : MvxAndroidSetup
        where TApplication : class, IMvxApplication
    {
        protected override IMvxApplication CreateApp(IMvxIoCProvider iocProvider) => iocProvider.IoCConstruct<TApplication>();
    }
}
