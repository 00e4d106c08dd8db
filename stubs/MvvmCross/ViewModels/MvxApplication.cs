// Stands in for MvvmCross 7.1's MvxApplication, IMvxAppStart and MvxAppStart.
using System.Threading;
using System.Threading.Tasks;
using MvvmCross.Navigation;

namespace MvvmCross.ViewModels
{
    /// <summary>
    /// The portable app: Initialize registers its services and its app start.
    /// </summary>
    public interface IMvxApplication
    {
        void Initialize();
    }

    public class MvxApplication : IMvxApplication
    {
        public virtual void Initialize()
        {
        }

        /// <summary>
        /// The app starts through the given app start, constructed with its services injected.
        /// </summary>
        protected void RegisterCustomAppStart<TMvxAppStart>() where TMvxAppStart : class, IMvxAppStart
        {
            Mvx.IoCProvider.LazyConstructAndRegisterSingleton<IMvxAppStart, TMvxAppStart>();
        }
    }

    /// <summary>
    /// Opens the first screen; the platform calls Start once setup is done.
    /// </summary>
    public interface IMvxAppStart
    {
        bool IsStarted { get; }
        void Start(object hint = null);
    }

    /// <summary>
    /// Base of an app start: the first Start navigates to the first view model; later calls do
    /// nothing.
    /// </summary>
    public abstract class MvxAppStart : IMvxAppStart
    {
        private int _started;

        protected MvxAppStart(IMvxApplication application, IMvxNavigationService navigationService)
        {
            NavigationService = navigationService;
        }

        protected IMvxNavigationService NavigationService { get; }

        public bool IsStarted => _started != 0;

        /// <summary>
        /// Does not block; an exception of the first navigation is rethrown on the caller's
        /// synchronization context.
        /// </summary>
        public async void Start(object hint = null)
        {
            if (Interlocked.Exchange(ref _started, 1) == 0)
            {
                await NavigateToFirstViewModel(hint);
            }
        }

        protected abstract Task NavigateToFirstViewModel(object hint = null);
    }
}
