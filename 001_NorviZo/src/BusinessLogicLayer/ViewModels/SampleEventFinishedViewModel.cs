/*
 * Builds the completion message shown when work on a sample event ends. `Prepare` must run before
 * `Initialize`, since `Initialize` reads `_sampleEvent` to compose `Message`. For example, COC
 * number 42 with status `Completed` gives "Congratulations! You just finished working on COC No.
 * 42. A project manager will need to approve the COC." `Dismiss` closes the screen returning true.
 */
using MvvmCross.ViewModels;
using System.Threading.Tasks;
using System;
using MvvmCross;
using NorviZo.ServiceAccessLayer;
using NorviZo.BusinessLogicLayer.Models;
using NorviZo.DataAccessLayer.Interfaces;
using System.Text;
using NorviZo.BusinessLogicLayer.ViewModels.Base;
using MvvmCross.Navigation;
using NorviZo.Business_Logic_Layer.Utilities;

namespace NorviZo.BusinessLogicLayer.ViewModels
{
    public class SampleEventFinishedViewModel : ViewModelBase<SampleEvent, bool>
    {
        protected IMvxNavigationService _navigationService;
        protected SampleEvent _sampleEvent;
        public string Message;

        public SampleEventFinishedViewModel(IMvxNavigationService navigationService, ILogger logger) : base(logger)
        {
            _navigationService = navigationService;
        }

        public override void Prepare(SampleEvent parameter)
        {
            _sampleEvent = parameter;
        }

        public override Task Initialize()
        {
            var sb = new StringBuilder();

            sb.AppendFormat("Congratulations! You just finished working on COC No. {0}.", _sampleEvent.CocNumber);

            // Any other status leaves only the first sentence.
            if (_sampleEvent.Status == SampleEventStatus.Completed)
            {
                sb.Append(" ");
                sb.Append("A project manager will need to approve the COC.");
            }

            // `Message` is a plain field set once here, not an observable property.
            Message = sb.ToString();

            return base.Initialize();
        }

        public async void Dismiss()
        {
            await _navigationService.Close(this, true);
        }
    }
}
