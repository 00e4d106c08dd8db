/*
 * Displays a sample event for review and lets the user approve it, request its COC report, or open
 * its sample points. It inherits `_sampleEvent`, `_sampleEventService` and
 * `_returnNavigationStatus`, and each action reads or replaces them. Approval sends an updated
 * copy to the service and closes the screen with the event the service returns. Opening the sample
 * points replaces the event. `Cancel` closes with whatever status and event are current at that
 * point. `GetItemsCount` and `FormItemTypeAt` describe the form's layout: four section types, each
 * with a fixed number of rows and a row kind per index.
 */
using NorviZo.BusinessLogicLayer.Models;
using NorviZo.BusinessLogicLayer.Utilities;
using NorviZo.BusinessLogicLayer.ViewModels.Base;
using NorviZo.Business_Logic_Layer.Utilities;
using NorviZo.DataAccessLayer.Interfaces;
using NorviZo.Extensions;
using NorviZo.ServiceAccessLayer;
using MvvmCross.Commands;
using MvvmCross.Navigation;
using MvvmCross.ViewModels;
using System.Threading.Tasks;
using System.Windows.Input;
using NorviZo.BusinessLogicLayer.DTO;
using Newtonsoft.Json;
using System;
using Newtonsoft.Json.Linq;
using NorviZo.BusinessLogicLayer.DTO.Form;

namespace NorviZo.BusinessLogicLayer.ViewModels
{
    public class ReviewSampleEventViewModel : SampleEventInfoBaseViewModel
    {
        /// <summary>
        /// Each command wraps one private async method; the view binds to these to trigger approve,
        /// report and view.
        /// </summary>
        public ICommand DoApproveSampleEventCommand => new MvxAsyncCommand(async () => await ApproveSampleEvent());
        public ICommand DoRequestSampleEventReportCommand => new MvxAsyncCommand(async () => await DoRequestSampleEventReport());
        public ICommand DoViewSampleEventCommand => new MvxAsyncCommand(async () => await DoViewSampleEvent());

        /// <summary>
        /// The four sections are registered in this order. `GetItemsCount` and `FormItemTypeAt`
        /// switch on each section's `Type`, so a new section type needs a case in both.
        /// </summary>
        public ReviewSampleEventViewModel(IMvxNavigationService navigationService, Business_Logic_Layer.Utilities.ILogger logger, IAsyncCacheUpdate syncService)
        : base(navigationService, logger, syncService)
        {
            Sections.Add(new FormSection<SampleEventInfoFormSectionType>(SampleEventInfoFormSectionType.Header, null));
            Sections.Add(new FormSection<SampleEventInfoFormSectionType>(SampleEventInfoFormSectionType.Sampler, null));
            Sections.Add(new FormSection<SampleEventInfoFormSectionType>(SampleEventInfoFormSectionType.SamplesStatus, null));
            Sections.Add(new FormSection<SampleEventInfoFormSectionType>(SampleEventInfoFormSectionType.Action, null));
        }

        /// <summary>
        /// The caller receives `Update` here if `DoViewSampleEvent` changed the event earlier,
        /// otherwise the status it had before.
        /// </summary>
        public void Cancel()
        {
            _navigationService.Close(this, new NavigationResponse<SampleEvent>(_returnNavigationStatus, _sampleEvent));
        }

        async Task ApproveSampleEvent()
        {
            // Stays null whenever the update throws, which skips the close below and keeps the
            // screen open.
            SampleEvent sampleEvent = null;

            try
            {
                IsBusy.Value = true;

                // The status change and the UTC timestamp go onto the editable form, which is what
                // is sent to the service.
                var editableSampleEvent = _sampleEvent.ToEditableSampleEvent();
                editableSampleEvent.Status = SampleEventStatus.Approved;
                editableSampleEvent.LastModifiedDateTime = DateTime.UtcNow;

                // Both IDs come from `_sampleEvent`. If `Id` has no value, `.Value` throws
                // `InvalidOperationException`, which lands in the general catch as "Unknown
                // exception".
                sampleEvent = await _sampleEventService.UpdateSampleEvent
                (editableSampleEvent, _sampleEvent.ProjectId, _sampleEvent.Id.Value);
            }
            catch(APIException apiException)
            {
                // API failures show their message to the user; other exceptions are only logged,
                // with no message shown.
                Logger.Error("Failed to approve sample event", apiException);
                ErrorMessage.Value = apiException.Message;
            }
            catch (Exception ex)
            {
                Logger.Error("Unknown exception", ex);
            }
            finally
            {
                // Runs on success and failure alike, so the busy indicator is always cleared
                // before any navigation.
                IsBusy.Value = false;
            }

            if(sampleEvent != null)
            {
                _returnNavigationStatus = NavigationStatus.Update;
                // The caller gets the event the service returned, not `_sampleEvent`, together
                // with `Update`.
                await _navigationService.Close(this, new NavigationResponse<SampleEvent>(_returnNavigationStatus, sampleEvent));
            }
         }

        async Task DoRequestSampleEventReport()
        {
            // The sync runs before the `Id` check, so the check sees the event's state after any
            // sync.
            await SyncIfRequired();

            if (_sampleEvent.Id.HasValue)
            {
                await this.RequestSampleEventReport(_sampleEvent.ProjectId, _sampleEvent.Id.Value, _sampleEventService);
            }
            else
            {
                // An event still lacking a server `Id` gets this message instead of a report
                // request.
                ErrorMessage.Value = "Cannot view COC report when you are offline.";
            }
        }

        async Task DoViewSampleEvent()
        {
            // A null response returns without changes. Any status other than `None` marks this
            // screen's own result as `Update`, swaps in the returned event and refreshes the
            // displayed properties.
            var navigationResponse = await _navigationService.Navigate<SamplePointsViewModel, SampleEvent, NavigationResponse<SampleEvent>>(_sampleEvent);

            if (navigationResponse == null)
                return;

            if (navigationResponse.Status != NavigationStatus.None)
            {
                _returnNavigationStatus = NavigationStatus.Update;
                _sampleEvent = navigationResponse.Value;
                ReloadSampleEventProperties();
            }
        }

        /// <summary>
        /// Row counts per section type: Header 0, Sampler 1, SamplesStatus 5 (matching item indexes
        /// 0–4 in `FormItemTypeAt`), Action 1. Unknown types get 0.
        /// </summary>
        public override int GetItemsCount(int section)
        {
            switch (GetSectionItem(section).Type)
            {
                case SampleEventInfoFormSectionType.Header:
                    return 0;
                case SampleEventInfoFormSectionType.Sampler:
                    return 1;
                case SampleEventInfoFormSectionType.SamplesStatus:
                    return 5;
                case SampleEventInfoFormSectionType.Action:
                    return 1;
                default:
                    return 0;
            }
        }

        /// <summary>
        /// Maps a section and row to the row kind. For example, section SamplesStatus with item 2
        /// gives `NotCollected`, and any index past 4 gives `Blank`. Sampler and Action ignore
        /// `item`; Header has no rows, so it returns null.
        /// </summary>
        public override SampleEventInfoFormItemType? FormItemTypeAt(int section, int item)
        {
            switch (GetSectionItem(section).Type)
            {
                case SampleEventInfoFormSectionType.Header:
                    return null;
                case SampleEventInfoFormSectionType.Sampler:
                    return SampleEventInfoFormItemType.PrimarySampler;
                case SampleEventInfoFormSectionType.SamplesStatus:
                    if (item == 0) return SampleEventInfoFormItemType.ToBeAnalysed;
                    if (item == 1) return SampleEventInfoFormItemType.OnHold;
                    if (item == 2) return SampleEventInfoFormItemType.NotCollected;
                    if (item == 3) return SampleEventInfoFormItemType.PartiallyCollected;
                    if (item == 4) return SampleEventInfoFormItemType.FullyCollected;
                    return SampleEventInfoFormItemType.Blank;
                case SampleEventInfoFormSectionType.Action:
                    return SampleEventInfoFormItemType.ActionButton;
                default:
                    return null;
            }
        }
    }
}
