/*
 * Shows a finished sample event as a sectioned form and lets the user ask for its COC report or an
 * email export of its data. The constructor fixes three sections, header, sampler and samples
 * status, and GetItemsCount and FormItemTypeAt map each section and item index to a row count and
 * row type, so the two switches must agree. The event and the service come from the base class.
 * Both requests report their outcome through ErrorMessage, and the export also uses SuccessMessage
 * and IsBusy.
 */
using System.Threading.Tasks;
using System.Windows.Input;
using NorviZo.Business_Logic_Layer.Utilities;
using NorviZo.BusinessLogicLayer.DTO.Form;
using NorviZo.Extensions;
using NorviZo.BusinessLogicLayer.ViewModels.Base;
using NorviZo.ServiceAccessLayer;
using MvvmCross.Commands;
using MvvmCross.Navigation;

namespace NorviZo.BusinessLogicLayer.ViewModels
{
    public class CompletedSampleEventViewModel : SampleEventInfoBaseViewModel
    {
        /// <summary>
        /// A new command is built on every read of this property, so each binding gets its own
        /// instance.
        /// </summary>
        public ICommand DoRequestSampleEventReportCommand => new MvxAsyncCommand(async () =>
        {
            await DoRequestSampleEventReport();
        });

        public CompletedSampleEventViewModel(IMvxNavigationService navigationService, Business_Logic_Layer.Utilities.ILogger logger, IAsyncCacheUpdate syncService) : base(navigationService, logger, syncService)
        {
            // Sections are added in display order; GetSectionItem(section) resolves indexes
            // against this list, so reordering these calls changes which section each index means.
            Sections.Add(new FormSection<SampleEventInfoFormSectionType>(SampleEventInfoFormSectionType.Header));
            Sections.Add(new FormSection<SampleEventInfoFormSectionType>(SampleEventInfoFormSectionType.Sampler));
            Sections.Add(new FormSection<SampleEventInfoFormSectionType>(SampleEventInfoFormSectionType.SamplesStatus));
        }

        public void Cancel()
        {
            // Closes without a result, unlike screens derived from the result base.
            _navigationService.Close(this);
        }
        
        private async Task DoRequestSampleEventReport()
        {
            // The Id is checked only after the sync has been awaited; if the event still has no
            // Id, no report is requested and the offline message is shown instead.
            await SyncIfRequired();

            if (_sampleEvent.Id != null)
            {
                await this.RequestSampleEventReport(_sampleEvent.ProjectId, _sampleEvent.Id.Value, _sampleEventService);
            }
            else
            {
                ErrorMessage.Value = "Cannot view COC report when you are offline.";
            }
        }
        
        /// <summary>
        /// async void, so callers cannot await it. Every exception is caught and shown as
        /// ErrorMessage, including the one .Value throws when the event Id is null. IsBusy is
        /// cleared in finally whether the request succeeded, failed or threw.
        /// </summary>
        public async void RequestEmailOfSampleEvent()
        {
            try
            {
                IsBusy.Value = true;

                var result =
                    await _sampleEventService.RequestExport(CurrentUser.Email, _sampleEvent.ProjectId,
                        _sampleEvent.Id.Value);

                // A false result from the service is a reported failure, distinct from an
                // exception.
                if (result)
                {
                    SuccessMessage.Value = "COC data will be emailed to you shortly";
                }
                else
                {
                    ErrorMessage.Value = "There was a problem requesting the COC data";
                }
            }
            catch (System.Exception e)
            {
                ErrorMessage.Value = e.Message;
            }
            finally
            {
                IsBusy.Value = false;
            }
        }
        
        /// <summary>
        /// The header has no rows, the sampler one, and samples status five, matching cases 0 to 4
        /// in FormItemTypeAt.
        /// </summary>
        public override int GetItemsCount(int section)
        {
            var formSection = GetSectionItem(section);
                
            switch (formSection.Type)
            {
                case SampleEventInfoFormSectionType.Header:
                {
                    return 0;
                }
                case SampleEventInfoFormSectionType.Sampler:
                {
                    return 1;
                }
                case SampleEventInfoFormSectionType.SamplesStatus:
                {
                    return 5;
                }
                default:
                {
                    return 0;
                }
            }
        }

        /// <summary>
        /// Returns null for the header and for unknown sections. In the status section, item 2
        /// gives NotCollected, and any index outside 0 to 4 falls to Blank.
        /// </summary>
        public override SampleEventInfoFormItemType? FormItemTypeAt(int section, int item)
        {
            var formSection = GetSectionItem(section);
                
            switch (formSection.Type)
            {
                case SampleEventInfoFormSectionType.Header:
                {
                    return null;
                }
                case SampleEventInfoFormSectionType.Sampler:
                {
                    return SampleEventInfoFormItemType.PrimarySampler;
                }
                case SampleEventInfoFormSectionType.SamplesStatus:
                {
                    switch (item)
                    {
                        case 0:
                        {
                            return SampleEventInfoFormItemType.ToBeAnalysed;
                        }
                        case 1:
                        {
                            return SampleEventInfoFormItemType.OnHold;
                        }
                        case 2:
                        {
                            return SampleEventInfoFormItemType.NotCollected;
                        }
                        case 3:
                        {
                            return SampleEventInfoFormItemType.PartiallyCollected;
                        }
                        case 4:
                        {
                            return SampleEventInfoFormItemType.FullyCollected;
                        }
                        default:
                        {
                            return SampleEventInfoFormItemType.Blank;
                        }
                    }
                }
                default:
                {
                    return null;
                }
            }
        }
    }
}
