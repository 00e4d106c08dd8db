// Stands in for MvvmCross 7.1's MvxSetup (the platform-neutral part of the start).
using MvvmCross.IoC;
using MvvmCross.Navigation;
using MvvmCross.Plugin.Messenger;
using MvvmCross.Presenters;
using MvvmCross.ViewModels;

namespace MvvmCross.Core
{
    /// <summary>
    /// Builds a fresh container with the navigation service and the messenger, lets the platform
    /// register its services, registers the platform's presenter, then creates and initializes the
    /// app. The platform then resolves IMvxAppStart and starts it.
    /// </summary>
    public abstract class MvxSetup
    {
        public virtual void Initialize()
        {
            var iocProvider = MvxIoCProvider.Initialize();
            iocProvider.RegisterSingleton<IMvxNavigationService>(new MvxNavigationService());
            iocProvider.RegisterSingleton<IMvxMessenger>(new MvxMessengerHub());
            InitializeFirstChance(iocProvider);
            InitializeViewPresenter(iocProvider);

            var application = CreateApp(iocProvider);
            iocProvider.RegisterSingleton(application);
            application.Initialize();
            InitializeLastChance(iocProvider);
        }

        /// <summary>
        /// Platform services (dispatcher, plugins, helpers) go in here.
        /// </summary>
        protected virtual void InitializeFirstChance(IMvxIoCProvider iocProvider)
        {
        }

        /// <summary>
        /// Registers CreateViewPresenter's presenter as IMvxViewPresenter; a platform registering it
        /// under its own interface too overrides this.
        /// </summary>
        protected virtual void InitializeViewPresenter(IMvxIoCProvider iocProvider)
        {
            iocProvider.RegisterSingleton(CreateViewPresenter());
        }

        protected abstract IMvxViewPresenter CreateViewPresenter();

        protected abstract IMvxApplication CreateApp(IMvxIoCProvider iocProvider);

        protected virtual void InitializeLastChance(IMvxIoCProvider iocProvider)
        {
        }
    }

    /// <summary>
    /// A setup whose app is TApplication, constructed with its services injected.
    /// </summary>
    public abstract class MvxSetup<TApplication> : MvxSetup where TApplication : class, IMvxApplication
    {
        protected override IMvxApplication CreateApp(IMvxIoCProvider iocProvider)
        {
            return iocProvider.IoCConstruct<TApplication>();
        }
    }
}
