using System.Threading.Tasks;
using MvvmCross;
using MvvmCross.Navigation;
using MvvmCross.ViewModels;
using NorviZo.Business_Logic_Layer.Utilities;
using NorviZo.BusinessLogicLayer.Utilities;
using NorviZo.BusinessLogicLayer.ViewModels;
using NorviZo.DataAccessLayer.Interfaces;
using NorviZo.DataAccessLayer.Singletons;
using NorviZo.Interfaces;
using NorviZo.ServiceAccessLayer;
using NorviZo.ServiceAccessLayer.Identity;
using NorviZo.ServiceAccessLayer.User;

namespace NorviZo.BusinessLogicLayer
{
    /// <summary>
    /// The core app: registers the core services (the platform has registered its helpers before)
    /// and the app start.
    /// </summary>
    public class NorviZoApp : MvxApplication
    {
        public override void Initialize()
        {
            var ioc = Mvx.IoCProvider;
            // First: the logger and the REST client read the configuration when built.
            ioc.RegisterSingleton<IConfigurationSettings>(new ConfigurationSettings());
            ioc.LazyConstructAndRegisterSingleton<ILogger, Logger>();
            ioc.RegisterSingleton<IEntityManagerFactory>(() => new EntityManagerFactorySingleton(ioc.Resolve<IFileHelper>(), ioc.Resolve<ILogger>()));
            ioc.LazyConstructAndRegisterSingleton<IAsyncCacheUpdate, AsyncCacheUpdate>();
            ioc.LazyConstructAndRegisterSingleton<IMergeConflictChecker, MergeConflictChecker>();
            ioc.RegisterType<IUserService, UserService>();
            ioc.RegisterType<IIdentityService, IdentityService>();

            RegisterCustomAppStart<AppStart>();
        }
    }

    /// <summary>
    /// Opens the projects when the user chose to stay signed in and a token is held, otherwise
    /// the sign-in screen.
    /// </summary>
    public class AppStart : MvxAppStart
    {
        private readonly IUserPreferenceHelper _userPreferenceHelper;

        public AppStart(IMvxApplication application, IMvxNavigationService navigationService, IUserPreferenceHelper userPreferenceHelper)
            : base(application, navigationService)
        {
            _userPreferenceHelper = userPreferenceHelper;
        }

        protected override Task NavigateToFirstViewModel(object hint = null)
        {
            if (_userPreferenceHelper.GetBoolValueFor(UserPreferenceKeys.KeepUserLoggedIn) && IdentityManager.Shared.Token != null)
            {
                return NavigationService.Navigate<ProjectsViewModel>();
            }
            return NavigationService.Navigate<AuthenticateViewModel>();
        }
    }
}
