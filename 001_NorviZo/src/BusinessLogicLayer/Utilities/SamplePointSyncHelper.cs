/*
 * Sends a sample event's new or edited sample points to the sample point service, and falls back
 * to local records with commit statuses when the service raises OfflineException.
 * SyncNewSamplePoints returns either the points the server created or local copies with fresh
 * GUIDs and a Create status. SyncSamplePointsForSampleEvent returns either the server's updated
 * points or the same list, with Update filled in wherever no status was set. Both offline paths
 * can also move the parent sample event to Revise. Any other failure is logged and rethrown.
 */
using NorviZo.BusinessLogicLayer.DTO;
using NorviZo.BusinessLogicLayer.Models;
using NorviZo.Business_Logic_Layer.Utilities;
using NorviZo.DataAccessLayer.Interfaces;
using NorviZo.ServiceAccessLayer;
using MvvmCross;
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Collections.Generic;
using NorviZo.Extensions;
using static NorviZo.BusinessLogicLayer.Models.BusinessEntity;

namespace NorviZo.BusinessLogicLayer.Utilities
{
    public class SamplePointSyncHelper : ISyncHelper
    {
        /// <summary>
        /// Built in the constructor around the resolved logger, so the helper and the service log
        /// to the same place.
        /// </summary>
        private readonly SamplePointService _samplePointService;
        private readonly ILogger _logger;


        public SamplePointSyncHelper()
        {
            Mvx.IoCProvider.Resolve<IEntityManagerFactory>();
            _logger = Mvx.IoCProvider.Resolve<ILogger>();
            _samplePointService = new SamplePointService(_logger);
        }

        public async Task<List<SamplePoint>> SyncNewSamplePoints(SampleEvent sampleEvent, List<CreateSamplePointDto> createSamplePoints)
        {
            if (createSamplePoints == null || createSamplePoints.Count <= 0)
                return new List<SamplePoint>();

            // The service call needs the event's id, so an event without one gets local Create
            // copies of the points instead.
            if (!sampleEvent.Id.HasValue)
                return ConvertToSamplePoints(createSamplePoints);

            try
            {
                return (await _samplePointService
                    .CreateNewSamplePoints(createSamplePoints,
                        sampleEvent.ProjectId,
                        sampleEvent.Id.Value)).Select(spr => spr.samplePoint).ToList();

            } catch(OfflineException)
            {
                // Only an event that is already synced is moved to Revise; an unsynced event keeps
                // whatever status it has.
                if (sampleEvent.IsSynced)
                    sampleEvent.CommitStatus = CommitStatusEnum.Revise;
                return ConvertToSamplePoints(createSamplePoints);
            }
            catch (Exception ce)
            {
                _logger.Error(ce.Message, ce);
                // The new exception carries the same message and keeps the caught exception as its
                // inner exception.
                throw new Exception(ce.Message, ce);
            }
        }

        public async Task<List<SamplePoint>> SyncSamplePointsForSampleEvent(List<SamplePoint> samplePoints, SampleEvent sampleEvent)
        {
            try
            {
                // The event id is read with Value here, so callers must pass an event that has an
                // Id.
                var dtos = await _samplePointService.BatchUpdateSamplePoints(samplePoints,
                        sampleEvent.ProjectId,
                        sampleEvent.Id.Value);

                List<SamplePoint> sps = null;

                List<string> errors = null;

                // A null service result leads to a null return, not an empty list.
                if (dtos != null)
                {
                    sps = new List<SamplePoint>();
                    errors = new List<string>();

                    foreach (var result in dtos)
                    {
                        // Results without a sample point are left out, so the returned list can be
                        // shorter than the input list.
                        if (result.samplePoint != null)
                            sps.Add(result.samplePoint);
                        if (result.Errors != null && result.Errors.Count > 0)
                        {
                            _logger.Warning($"Failed to update sample point: {result}");
                            // Each error becomes a trimmed bullet line; for example, a message of
                            // " Not found " gives "• Not found".
                            errors.AddRange(result.Errors.Select(error => $"• {error.Message.Trim()}"));
                        }
                    }
                }
                return sps;
            }
            catch (OfflineException offlineError)
            {
                _logger.Error("saving sample event offline", offlineError);

                // Offline saves fall back to returning the caller's own points, each marked for a
                // later Update.
                return UpdateSamplePointsCommitStatusForSampleEvent(samplePoints, CommitStatusEnum.Update, sampleEvent);
            }
            catch (Exception e)
            {
                _logger.Error("Error saving sample points: {0}", e);
                throw e;
            }
        }


        private List<SamplePoint> ConvertToSamplePoints(List<CreateSamplePointDto> createSamplePoints)
        {
            return createSamplePoints.Select(csp =>
            {
                var sp = csp.ToSamplePoint();
                // The "N" format gives 32 hex digits with no hyphens and a new value for every
                // converted point.
                sp._guId = Guid.NewGuid().ToString("N");
                sp.CommitStatus = CommitStatusEnum.Create;

                // The DTO's own modification time is kept when it has one; otherwise the current
                // UTC time is used.
                sp.LastModifiedDateTime = csp.LastModifiedDateTime != null ? csp.LastModifiedDateTime.Value : DateTime.UtcNow;
                return sp;
            }
            )
            .ToList();
        }

        /// <summary>
        /// Points that already have a status keep it, so a point still marked Create is not turned
        /// into Update. The event becomes Revise only when there is at least one point and the
        /// event has no status yet.
        /// </summary>
        private static List<SamplePoint> UpdateSamplePointsCommitStatusForSampleEvent(
            List<SamplePoint> samplePoints,
            CommitStatusEnum commitStatus, SampleEvent sampleEvent)
        {

            if (samplePoints != null && samplePoints.Count > 0)
            {
                if (!sampleEvent.CommitStatus.HasValue)
                {
                    sampleEvent.CommitStatus = CommitStatusEnum.Revise;
                }
            }

            foreach (var sp in samplePoints)
            {
                if (!sp.CommitStatus.HasValue)
                {
                    sp.CommitStatus = commitStatus;
                }
            }
            return samplePoints;
        }
    }
}
