/*
 * Turns an existing sample event into a named template. Prepare(SampleEvent) stores the source
 * event, which Save needs. Save validates the name, builds an active template copy, syncs the
 * event and then its sample points, stores the result locally, and closes the page with the new
 * event as its result. Cancel closes the page with a null result.
 */
using MvvmCross;
using MvvmCross.Commands;
using MvvmCross.Navigation;
using NorviZo.BusinessLogicLayer.ViewModels.Base;
using NorviZo.Business_Logic_Layer.Utilities;
using NorviZo.DataAccessLayer.Interfaces;
using NorviZo.ServiceAccessLayer;
using System.Linq;
using System.Collections.Generic;
using NorviZo.BusinessLogicLayer.Utilities;
using NorviZo.Validations;
using NorviZo.Extensions;
using NorviZo.BusinessLogicLayer.Models;
using System.Threading.Tasks;
using NorviZo.BusinessLogicLayer.DTO;
using System;

namespace NorviZo.BusinessLogicLayer.ViewModels
{
    public class CreateSampleEventTemplateViewModel : ViewModelBase<SampleEvent, SampleEvent>
    {
        private readonly IMvxNavigationService _navigationService;
        private readonly SampleEventService _sampleEventService;
        private readonly SamplePointService _samplePointService;
        private readonly SampleEventEntityManager _sampleEventItemManager;

        /// <summary>
        /// Set only by Prepare(SampleEvent), and CreateSampleEventTemplate reads it without a null
        /// check, so that Prepare must run before Save.
        /// </summary>
        private SampleEvent _sampleEvent;
        private ValidatingProperty<string> _name;
        public ValidatingProperty<string> Name
        {
            get
            {
                return _name;
            }
            set
            {
                if (value != _name)
                {
                    _name = value;
                    RaisePropertyChanged(() => Name);
                }
            }
        }

        /// <summary>
        /// Both properties are expression-bodied, so each read returns a new command instance.
        /// </summary>
        public MvxAsyncCommand DoSaveCommand => new MvxAsyncCommand(Save);
        public MvxAsyncCommand DoCancelCommand => new MvxAsyncCommand(Dismiss);

        public CreateSampleEventTemplateViewModel(IMvxNavigationService navigationService, ILogger logger) : base(logger)
        {
            _navigationService = navigationService;
            var sampleEventEntityManagerFactory = Mvx.IoCProvider.Resolve<IEntityManagerFactory>();
            _sampleEventItemManager = sampleEventEntityManagerFactory.Get().GetEntityManager<SampleEventEntityManager>();
            _sampleEventService = new SampleEventService();
            _samplePointService = new SamplePointService(Logger);

            _name = new ValidatingProperty<string>();
            // A null or empty name fails with this message, and Save then skips creation entirely.
            _name.AddValidation(new IValidationRule<string>[] {
                 new IsNotNullOrEmptyRule<string>{ ValidationMessage = "A template name is required."},
            });
        }

        public override void Prepare()
        {
            base.Prepare();
        }

        public async Task Dismiss()
        {
            await _navigationService.Close(this, null);
        }

        public async Task Save()
        {
            _name.Validate();

            if (_name.IsValid)
            {
                SampleEvent sampleEvent = await CreateSampleEventTemplate(_name.Value);
                // The page stays open when creation failed, so the error message stays visible.
                if (sampleEvent != null)
                {
                    await _navigationService.Close(this, sampleEvent);
                }
            }
        }

        private async Task<SampleEvent> CreateSampleEventTemplate(string name)
        {
            // The edits go onto a converted copy, so the source event passed to Prepare keeps its
            // own status and template fields.
            var editableSampleEvent = _sampleEvent.ToEditableSampleEvent();

            editableSampleEvent.Status = SampleEventStatus.Active;
            editableSampleEvent.IsTemplate = true;
            editableSampleEvent.TemplateName = name;
            editableSampleEvent.LastModifiedDateTime = DateTime.UtcNow;

            // This conversion runs before the try block, so an exception thrown here is not caught
            // into ErrorMessage.
            List<CreateSamplePointDto> createSamplePoints = new List<CreateSamplePointDto>(_sampleEvent.SamplePoints.Select(sp => sp.ToCreatableSamplePointFromPrevious()));

            var sampleEventSyncHelper = new SampleEventSyncHelper();
            var samplePointSyncHelper = new SamplePointSyncHelper();

            try
            {
                IsBusy.Value = true;

                // The event is synced first because SyncNewSamplePoints takes the synced event as
                // the owner of the new points. QuoteId.Value is read inside the try, so a missing
                // quote id ends up in ErrorMessage like any other failure.
                var sampleEvent = await sampleEventSyncHelper.SyncNewSampleEvent(editableSampleEvent, _sampleEvent.QuoteId.Value, _sampleEvent.ProjectId);
                var createdSamplePoints = await samplePointSyncHelper.SyncNewSamplePoints(sampleEvent, createSamplePoints);
                sampleEvent.SamplePoints = createdSamplePoints;

                // The local save happens only after both syncs succeed, so a failed sync leaves
                // nothing stored locally.
                _sampleEventItemManager.Save(sampleEvent);
                return sampleEvent;
            }
            catch (Exception ex)
            {
                ErrorMessage.Value = ex.Message;
            }
            finally
            {
                // Runs on both success and failure, so the busy flag never stays set after an
                // attempt.
                IsBusy.Value = false;
            }

            // Reached only after an exception, and Save treats this null as a failed creation.
            return null;
        }

        public override void Prepare(SampleEvent sampleEvent)
        {
            _sampleEvent = sampleEvent;
        }
    }
}
