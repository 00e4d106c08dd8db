/*
 * Same quote list and behaviour as QuotesViewModel under a separate type; the constructor only
 * forwards its services to the base class.
 */
using NorviZo.Business_Logic_Layer.Utilities;
using MvvmCross.Navigation;
using MvvmCross.Plugin.Email;
using MvvmCross.Plugin.PhoneCall;

namespace NorviZo.BusinessLogicLayer.ViewModels
{
    public class QuotesSideMenuViewModel : QuotesViewModel
    {
        public QuotesSideMenuViewModel(IMvxNavigationService navigationService, IMvxPhoneCallTask phoneCallTask,
            IMvxComposeEmailTaskEx composeEmailTask, ILogger logger) : base(navigationService, phoneCallTask, composeEmailTask, logger)
        {
        }

    }
}
