/*
 * Modal container view model with no data of its own, placed in the "QuotesModalView" container.
 * Cancel closes it without a result.
 */
using NorviZo.Business_Logic_Layer.Utilities;
using NorviZo.BusinessLogicLayer.ViewModels.Base;
using MvvmCross.Navigation;
using MvvmCross.ViewModels;

namespace NorviZo.BusinessLogicLayer.ViewModels
{
    public class QuotesModalViewModel : ViewModelBase
    {
        private readonly IMvxNavigationService _navigationService;

        public QuotesModalViewModel(IMvxNavigationService navigationService, ILogger logger) : base(logger)
        {
            _navigationService = navigationService;

            ContainerId = "QuotesModalView";
        }

        public void Cancel()
        {
            _navigationService.Close(this);
        }
    }
}
