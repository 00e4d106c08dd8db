/*
 * Confirmation screen shown after a sample event is created. `Prepare` stores the event; OK closes
 * with false, and save-as-template closes with true. `SampleEventsViewModel.CreateSampleEvent`
 * then opens the template-creation screen when it receives true.
 */
using MvvmCross.ViewModels;
using System.Threading.Tasks;
using NorviZo.BusinessLogicLayer.Models;
using MvvmCross.Commands;
using MvvmCross.Navigation;
using NorviZo.BusinessLogicLayer.ViewModels.Base;
using NorviZo.Business_Logic_Layer.Utilities;

namespace NorviZo.BusinessLogicLayer.ViewModels
{
    public class SampleEventCreatedViewModel : ViewModelBase<SampleEvent, bool>
    {
        readonly IMvxNavigationService _navigationService;
        SampleEvent SampleEvent { get; set; }

        public MvxAsyncCommand DoOkCommand => new MvxAsyncCommand(Dismiss);

        public MvxAsyncCommand DoSaveAsTemplateCommand => new MvxAsyncCommand(SaveAsTemplate, CanSaveAsTemplate);
        /// <summary>
        /// Save-as-template can execute only once `Prepare` has stored a non-null event.
        /// </summary>
        public bool CanSaveAsTemplate() => SampleEvent != null;

        public SampleEventCreatedViewModel(IMvxNavigationService navigationService, ILogger logger)
            : base(logger)
        {
            _navigationService = navigationService;
        }

        public async Task Dismiss()
        {
            await _navigationService.Close(this, false);
        }

        public async Task SaveAsTemplate()
        {
            await _navigationService.Close(this, true);
        }

        public override void Prepare(SampleEvent sampleEvent)
        {
            SampleEvent = sampleEvent;
        }
    }
}
