/*
 * Creates and updates sample events on the server for the sync process, using services and entity
 * managers resolved from the MvvmCross container when the helper is constructed. Creating an event
 * falls back to a local, uncommitted event when offline. An update is refused when the server copy
 * was modified later than the local edit. Every other failure is logged and rethrown wrapped in a
 * plain Exception, so the original type survives only as InnerException.
 */
using System;
using System.Threading.Tasks;
using NorviZo.Business_Logic_Layer.Utilities;
using NorviZo.BusinessLogicLayer.DTO;
using NorviZo.BusinessLogicLayer.Models;
using static NorviZo.BusinessLogicLayer.Models.BusinessEntity;
using NorviZo.DataAccessLayer.Interfaces;
using NorviZo.Extensions;
using NorviZo.ServiceAccessLayer;
using MvvmCross;

namespace NorviZo.BusinessLogicLayer.Utilities
{
    public class SampleEventSyncHelper : ISyncHelper
    {
        private readonly ProjectEntityManager _projectItemManager;
        private readonly SampleEventEntityManager _sampleEventItemManager;
        private readonly SampleEventService _sampleEventService;
        private readonly SamplePointService _samplePointService;
        private readonly ILogger _logger;

        public SampleEventSyncHelper()
        {
            var entityFactory = Mvx.IoCProvider.Resolve<IEntityManagerFactory>();
            _logger = Mvx.IoCProvider.Resolve<ILogger>();
            _projectItemManager = entityFactory.Get().GetEntityManager<ProjectEntityManager>();
            _sampleEventItemManager = entityFactory.Get().GetEntityManager<SampleEventEntityManager>();
            _sampleEventService = new SampleEventService();
            _samplePointService = new SamplePointService(_logger);
        }

        /// <summary>
        /// quoteId is used only on the offline path, where the event is built locally.
        /// </summary>
        public async  Task<SampleEvent> SyncNewSampleEvent(EditableSampleEvent editableSampleEvent, int quoteId, string projectId)
              
        {
            try
            {
                return await _sampleEventService.CreateNewSampleEvent(editableSampleEvent, projectId);
            }
            catch (OfflineException)
            {
                var sampleEvent = this.ConvertToSampleEvent(quoteId, projectId, editableSampleEvent);
                // The fresh guid in "N" format, 32 hex digits without hyphens, identifies the
                // local event. Create marks it for upload by a later sync.
                sampleEvent._guId = Guid.NewGuid().ToString("N");
                sampleEvent.CommitStatus = CommitStatusEnum.Create;
                return sampleEvent;
            }
            catch (Exception e)
            {
                _logger.Error(e.Message, e);
                throw new Exception(e.Message, e);
            }
        }

        public async Task<SampleEvent> SyncSampleEvent(string projectId, long sampleEventId, EditableSampleEvent editableSampleEvent)
        {
            try
            {
                // The conflict check needs this extra server round trip before every update.
                var serveSampleEvent = await _sampleEventService.GetSampleEventDetails(sampleEventId);

                //check for conflict
                if (serveSampleEvent.Modified > editableSampleEvent.LastModifiedDateTime)
                {
                    throw new Exception($"Conflict between sample events.\n Server: {serveSampleEvent},\n Local: {editableSampleEvent}");
                }
            
                return await _sampleEventService.UpdateSampleEvent(editableSampleEvent, projectId, sampleEventId);
            }
            catch (Exception e)
            {
                _logger.Error(e.Message, e);
                throw new Exception(e.Message, e);
            }
        }
        
        /// <summary>
        /// Samplers are looked up in the project by email against the editable event's sampler ids.
        /// A sampler with no match is passed on as null.
        /// </summary>
        SampleEvent ConvertToSampleEvent(int quoteId, string projectId, EditableSampleEvent editableSampleEvent)
        {
            var project = _projectItemManager.GetProjectById(projectId);
            var primarySampler = project.Samplers.Find(s => s.Email == editableSampleEvent.PrimarySamplerId);
            var secondarySampler = project.Samplers.Find(s => s.Email == editableSampleEvent.SecondarySamplerId);
            return editableSampleEvent.ToSampleEvent(quoteId, projectId, primarySampler, secondarySampler);
        }
    }
}
