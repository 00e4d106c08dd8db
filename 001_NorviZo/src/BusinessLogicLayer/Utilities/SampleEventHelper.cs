/*
 * Static helpers for sample events: caching a synced event locally, splitting selected sample
 * points off into a new event on the server, checking edit permission, flagging entities for the
 * next sync, and opening the conflicts screen after a rejected upload. Split runs in a fixed
 * order: create the new event, create copies of the selected points under it, move their images,
 * then delete the originals from the source event. It returns null early if either of the first
 * two steps yields nothing. Both events are saved through the entity manager only after all server
 * calls finish, so the stored source event no longer holds the points that were removed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using NorviZo.Business_Logic_Layer.Utilities;
using NorviZo.BusinessLogicLayer.DTO;
using NorviZo.BusinessLogicLayer.Models;
using static NorviZo.BusinessLogicLayer.Models.BusinessEntity;
using NorviZo.DataAccessLayer.Interfaces;
using NorviZo.Extensions;
using NorviZo.ServiceAccessLayer;
using MvvmCross;
using MvvmCross.Navigation;


namespace NorviZo.BusinessLogicLayer.Utilities
{
    public static class SampleEventHelper
    {
        /// <summary>
        /// Mutates the passed event, saves it and returns the same instance rather than a copy.
        /// </summary>
        public static SampleEvent CacheSampleEventAndSamplePoints(SampleEvent sampleEvent,
            List<SamplePoint> syncedSamplePoints,
            SampleEventEntityManager sampleEventItemManager,
            ILogger logger)
        {
            // Replace sample points with refreshed set
            if (syncedSamplePoints != null)
            {
                // Each point is swapped for its match in syncedSamplePoints, found by IndexOf and
                // so by the point type's Equals. Points with no match stay as they are. The list
                // length never changes, and synced points that the event lacks are not added.
                for (int i = 0; i < sampleEvent.SamplePoints.Count; i++)
                {
                    var samplePoint = sampleEvent.SamplePoints[i];

                    var index = syncedSamplePoints.IndexOf(samplePoint);

                    if (index >= 0)
                    {
                        sampleEvent.SamplePoints[i] = syncedSamplePoints[index];
                    }
                }
            }
            
            // Revise is cleared only when every point reports IsSynced. All returns true on an
            // empty list, so an event with no points also loses Revise.
            if (sampleEvent.CommitStatus == Models.BusinessEntity.CommitStatusEnum.Revise)
            {
                if (sampleEvent.SamplePoints.All(sp => sp.IsSynced))
                {
                    sampleEvent.CommitStatus = null;
                }
            }

            // Saved whether or not anything above changed.
            sampleEventItemManager.Save(sampleEvent);

            return sampleEvent;
        }

        /// <summary>
        /// Returns null when the new event has no Id or when no point copy succeeds. In the second
        /// case the event created in the first step is not removed.
        /// </summary>
        public static async Task<SampleEvent> Split(SampleEventService sampleEventService,
            SamplePointService samplePointService,
            SampleEventEntityManager sampleEventItemManager,
            SampleEvent sampleEvent,
            string sampleEventName,
            List<SamplePoint> selectedSamplePoints,
            ILogger logger)
        {
            var splitSampleEvent = await CreateSampleEventToSplit(sampleEvent, sampleEventName, sampleEventService);
            if (splitSampleEvent == null || !splitSampleEvent.Id.HasValue) return null;
            
            var splitSamplePoints = await SplitSamplePoints(selectedSamplePoints, splitSampleEvent, samplePointService);
            if (splitSamplePoints == null || splitSamplePoints.Count <= 0) return null;
            
            // Image moves that fail are only logged, and deletion of the originals still follows.
            await SplitSamplePointImages(splitSamplePoints, sampleEvent, splitSampleEvent, samplePointService, logger);
            // Only source points whose copy succeeded are passed on for deletion, so points whose
            // copy failed stay in the source event.
            await DeleteSamplePoints(splitSamplePoints, sampleEvent, samplePointService);
            
            sampleEventItemManager.Save(splitSampleEvent);
            sampleEventItemManager.Save(sampleEvent);

            return splitSampleEvent;
        }

        /// <summary>
        /// The project manager of the event's project is always allowed. Anyone else must match the
        /// primary or secondary sampler's email, compared case-insensitively.
        /// </summary>
        public static async Task<bool> CheckHasSampleEventEditPermissions(SampleEvent sampleEvent, bool notifyUser = true, bool enableFreeAgentCheck = false)
        {
            var userId = IdentityManager.Shared.UserId;

            var projectManager = Mvx.IoCProvider.Resolve<IEntityManagerFactory>().Get().GetEntityManager<ProjectEntityManager>()
                .GetItem<Project>(x => x.Id == sampleEvent.ProjectId);

            // projectManager holds the Project found by id. A null project skips this shortcut
            // rather than failing.
            if (projectManager != null && string.Equals(projectManager.ProjectManager.Email, userId, StringComparison.OrdinalIgnoreCase)) return true;

            
            // && binds tighter than ||, so access is denied when the user id is empty, or when it
            // matches neither sampler. SecondarySampler may be null through ?., but PrimarySampler
            // is read directly.
            if (string.IsNullOrEmpty(userId)
                || !string.Equals(sampleEvent.PrimarySampler.Email, userId, StringComparison.OrdinalIgnoreCase)
                && !string.Equals(sampleEvent.SecondarySampler?.Email, userId, StringComparison.OrdinalIgnoreCase))
            {
                // With notifyUser false the denial is silent and only the false result reports it.
                if (notifyUser)
                {
                    await Mvx.IoCProvider.Resolve<IMvxNavigationService>().Navigate<ViewModels.ErrorPopupViewModel, string, bool>(
                        "Access denied. Only the project manager, primary or secondary sampler can perform this operation.");
                }
                return false;
            }

            return true;
        }

        /// <summary>
        /// A synced point becomes Update and a synced event Revise, so the next sync uploads them.
        /// </summary>
        public static void MarkForSync(SampleEvent sampleEvent, SamplePoint samplePoint)
        {
            // Entities that are not yet synced keep their current status, for example Create, so
            // an unsent entity is not turned into an update.
            if (samplePoint.IsSynced)
            {
                samplePoint.CommitStatus = CommitStatusEnum.Update;
            }
            if (sampleEvent.IsSynced)
            {
                sampleEvent.CommitStatus = CommitStatusEnum.Revise;
            }
        }

        /// <summary>
        /// After a failed upload: a conflict with the server copy that the checker says to show
        /// opens the conflicts screen.
        /// </summary>
        public static async Task ShowConflict(Exception exception, SampleEvent sampleEvent, IMergeConflictChecker mergeConflictChecker, IMvxNavigationService navigationService)
        {
            // Only an APIException with HTTP 409 is considered, and any other exception returns
            // without navigating. Short-circuiting means sampleEvent.Id.Value is read only after
            // the 409 test passes.
            if (exception is APIException apiException && apiException.StatusCode == System.Net.HttpStatusCode.Conflict
                && await mergeConflictChecker.ShouldShowConflictForSampleEvent(sampleEvent.Id.Value, sampleEvent.ProjectId))
            {
                await navigationService.Navigate<ViewModels.ConflictsViewModel, ViewModels.ConflictsViewModel.Command, bool>(new ViewModels.ConflictsViewModel.Command
                {
                    ProjectId = sampleEvent.ProjectId,
                    SampleEventId = sampleEvent.Id.Value,
                    ErrorMessage = exception.Message
                });
            }
        }

        #region Private

        /// <summary>
        /// Copies the source event under the new name as a non-template, stamps the current UTC
        /// time, and creates it on the server in the same project.
        /// </summary>
        private static async Task<SampleEvent> CreateSampleEventToSplit(SampleEvent sampleEvent, string sampleEventName, SampleEventService sampleEventService)
        {
            EditableSampleEvent editableSampleEvent = (sampleEvent.ToEditableSampleEvent());
            editableSampleEvent.Name = sampleEventName;
            editableSampleEvent.IsTemplate = false;
            editableSampleEvent.TemplateName = null;
            editableSampleEvent.LastModifiedDateTime = DateTime.UtcNow;

            return await sampleEventService.CreateNewSampleEvent(editableSampleEvent, sampleEvent.ProjectId);
        }

        /// <summary>
        /// Results are paired with the selected points by position, so the service must answer in
        /// request order. If the result count differs from the request count, nothing is paired and
        /// an empty list is returned. Example: 3 points sent and 3 results, the second with errors,
        /// gives 2 pairs, for the first and third points.
        /// </summary>
        private static async Task<List<SplitSamplePoint>> SplitSamplePoints(List<SamplePoint> selectedSamplePoints,
            SampleEvent splitSampleEvent, SamplePointService samplePointService)
        {
            var samplePointsToSplit = new List<CreateSamplePointDto>();
            foreach (var fromSamplePoint in selectedSamplePoints)
            {
                var samplePointForNewSampleEvent = fromSamplePoint.ToCreatableSamplePointForSplitting();
                samplePointsToSplit.Add(samplePointForNewSampleEvent);
            }

            var results =
                await samplePointService.CreateNewSamplePoints(samplePointsToSplit, splitSampleEvent.ProjectId, splitSampleEvent.Id.Value);

            var splitSamplePoints = new List<SplitSamplePoint>();
            
            if (results != null && results.Count == samplePointsToSplit.Count)
            {
                for (int i = 0; i < results.Count; i++)
                {
                    var result = results[i];
                    if (result.Errors == null || result.Errors.Count <= 0) 
                    {
                        var fromSamplePoint = selectedSamplePoints[i];
                        var toSamplePoint = result.samplePoint;
                    
                        //update splitSampleEvent
                        splitSampleEvent.SamplePoints ??= new List<SamplePoint>();
                        splitSampleEvent.SamplePoints.Add(toSamplePoint);

                        var splitSamplePoint = new SplitSamplePoint(fromSamplePoint, toSamplePoint);
                        splitSamplePoints.Add(splitSamplePoint);
                    }
                  
                  
                }
                    
            }

            return splitSamplePoints;
        }

        private static async Task SplitSamplePointImages(List<SplitSamplePoint> splitSamplePoints,
            SampleEvent fromSampleEvent, SampleEvent toSampleEvent, SamplePointService samplePointService, ILogger logger)
        {
            var fromSampleEventId = fromSampleEvent.Id.ToString();
            var toSampleEventId = toSampleEvent.Id.ToString();
            var projectId = fromSampleEvent.ProjectId;
            foreach (var splitResult in splitSamplePoints)
            {
                var fromSamplePointId = splitResult.FromSamplePoint.Id.ToString();
                var toSamplePointId = splitResult.ToSamplePoint.Id.ToString();

                // A successful move continues to the next pair. A failure is logged without its
                // ids and the loop goes on.
                if (await samplePointService.SplitImagesForSamplePoint(fromSamplePointId, fromSampleEventId,
                    toSamplePointId, toSampleEventId, projectId)) continue;
                logger.Debug("split image failed");
            }
        }

        /// <summary>
        /// Sends one batch removal for all source ids. Each result without errors drops the point
        /// with that id from the in-memory list, while points whose removal failed stay in it.
        /// </summary>
        private static async Task DeleteSamplePoints(IList<SplitSamplePoint> splitSamplePoints, SampleEvent sampleEvent, SamplePointService samplePointService)
        {
            //delete original sample points
            //Get all spids
            var spIdDtos = splitSamplePoints.Select(arg => new SamplePointIdDto(arg.FromSamplePoint.Id)).ToList();
            var results = await samplePointService.BatchRemoveSamplePoints(spIdDtos, sampleEvent.ProjectId, sampleEvent.Id.Value);
            if (results != null && results.Count>0)
            {
                foreach (var spd in results)
                {
                    if (spd.Errors == null || spd.Errors.Count <= 0)
                    {
                        var refExistingSamplePoints =
                            sampleEvent.SamplePoints.Find(x => x.Id == spd.samplePointId);
                        if (refExistingSamplePoints != null)
                        {
                            //remove from samplepoint references
                            sampleEvent.SamplePoints.Remove(refExistingSamplePoints);
                        }

                    }
                }
            }
        }
        #endregion
    }
}
