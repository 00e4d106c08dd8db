/*
 * Returns a boolean result to whoever navigated here; Dismiss closes the screen through the
 * navigation service and hands back true as that result.
 */
using NorviZo.BusinessLogicLayer.ViewModels.Base;
using MvvmCross.Navigation;
using MvvmCross.Plugin.Messenger;

namespace NorviZo.BusinessLogicLayer.ViewModels
{
    public class BottleOrderedViewModel : ViewModelBaseResult<bool>
    {
        private readonly IMvxNavigationService _navigationService;
        public BottleOrderedViewModel(IMvxNavigationService navigationService, Business_Logic_Layer.Utilities.ILogger logger) : base(logger)
        {
            _navigationService = navigationService;
        }

        public async void Dismiss()
        {
            await _navigationService.Close(this, true);
        }
    }
}
