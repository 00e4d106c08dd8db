/*
 * Shows a message supplied by the caller after a template is created. `Prepare` stores the string
 * in `Message`, and `Dismiss` closes the screen with true.
 */
using MvvmCross.ViewModels;
using MvvmCross.Navigation;
using NorviZo.BusinessLogicLayer.ViewModels.Base;
using NorviZo.Business_Logic_Layer.Utilities;

namespace NorviZo.BusinessLogicLayer.ViewModels
{
    public class SampleEventTemplateCreatedViewModel : ViewModelBase<string, bool>
    {
        readonly IMvxNavigationService _navigationService;
        public string Message { get; private set; }

        public SampleEventTemplateCreatedViewModel(IMvxNavigationService navigationService, ILogger logger) 
            : base(logger)
        {
            _navigationService = navigationService;
        }

        public async void Dismiss()
        {
            await _navigationService.Close(this, true);
        }

        public override void Prepare(string message)
        {
            Message = message;
        }
    }
}
