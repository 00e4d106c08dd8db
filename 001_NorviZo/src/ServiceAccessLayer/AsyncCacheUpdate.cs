/*
 * Pushes locally pending sample events and sample points to the server, then pulls quotes,
 * analysis groups, bottle types, projects and sample events back into the local entity managers.
 * ExecuteBlockingSyncTasks runs these steps in a fixed order, and the quote and project lists
 * returned by earlier steps feed the later ones. ExecuteNonBlockingTasks separately downloads
 * bottle images. Both methods share the _isRunning flag, so a call made while either one runs
 * returns at once, and both stop when the device has no internet access. Most failures are logged
 * and caught per item, so one bad record does not stop the rest; conflicts on sample-point updates
 * are queued in ConflictEvents.
 */
using NorviZo.BusinessLogicLayer;
using NorviZo.BusinessLogicLayer.DTO;
using NorviZo.BusinessLogicLayer.Models;
using NorviZo.DataAccessLayer.Interfaces;
using NorviZo.Extensions;
using NorviZo.Business_Logic_Layer.Utilities;
using MvvmCross;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using Xamarin.Essentials;
using static NorviZo.BusinessLogicLayer.Models.BusinessEntity;

namespace NorviZo.ServiceAccessLayer
{
    //This class is will sync data marked as pending in the cache with the server
    public class AsyncCacheUpdate : IAsyncCacheUpdate
    {
        /// <summary>
        /// Entity managers read and write the local cache, and the service objects call the server;
        /// each one is created once in the constructor and reused on every run.
        /// </summary>
        private readonly SampleEventEntityManager _sampleEventItemManager;
        private readonly SamplePointService _samplePointService;
        private readonly SampleEventService _sampleEventService;
        private readonly QuoteService _quoteService;
        private readonly ProjectService _projectService;
        private readonly QuoteEntityManager _quoteItemManager;
        private readonly AnalysisGroupEntityManager _analysisGroupItemManager;
        private readonly BottleTypeService _bottleTypeService;
        private readonly BottleTypeEntityManager _bottleTypeItemManage;
        private readonly ProjectEntityManager _projectItemManager;
        private readonly ITimestampHelper _timestampHelper;
        private readonly IFileHelper _fileHelper;
        private readonly NorviZo.Business_Logic_Layer.Utilities.ILogger _logger;

        /// <summary>
        /// Guard shared by both Execute methods; it is set only after the connectivity check passes
        /// and is cleared in their finally blocks.
        /// </summary>
        private bool _isRunning;

        /// <summary>
        /// Filled by OnConflictRaised when a sample-point update returns HTTP 409; this class never
        /// dequeues it, so entries build up across runs until a caller removes them.
        /// </summary>
        public Queue<ConflictEventArgs> ConflictEvents { get; private set; }

        /// <summary>
        /// Helpers and the entity manager factory are resolved from the MvvmCross IoC container, so
        /// those registrations must exist before this object is built; the server services are
        /// created directly.
        /// </summary>
        public AsyncCacheUpdate()
        {
            _fileHelper = Mvx.IoCProvider.Resolve<IFileHelper>();
            _logger = Mvx.IoCProvider.Resolve<NorviZo.Business_Logic_Layer.Utilities.ILogger>();
            _timestampHelper = Mvx.IoCProvider.Resolve<ITimestampHelper>();
            IEntityManagerFactory _entityManagerFactory = Mvx.IoCProvider.Resolve<IEntityManagerFactory>();
            _sampleEventItemManager = _entityManagerFactory.Get().GetEntityManager<SampleEventEntityManager>();
            _bottleTypeItemManage = _entityManagerFactory.Get().GetEntityManager<BottleTypeEntityManager>();
            _projectItemManager = _entityManagerFactory.Get().GetEntityManager<ProjectEntityManager>();
            _quoteItemManager = _entityManagerFactory.Get().GetEntityManager<QuoteEntityManager>();
            _analysisGroupItemManager = _entityManagerFactory.Get().GetEntityManager<AnalysisGroupEntityManager>();
            _sampleEventService = new SampleEventService();
            _quoteService = new QuoteService();
            _samplePointService = new SamplePointService(_logger);
            _bottleTypeService = new BottleTypeService();
            _projectService = new ProjectService();
            ConflictEvents = new Queue<ConflictEventArgs>();
        }

        /// <summary>
        /// The order matters: pending local events are pushed first, so their server ids and
        /// cleared statuses are in the cache before the project pull compares local and server
        /// copies; quotes come before their analysis groups, and projects before their sample
        /// events.
        /// </summary>
        public async Task ExecuteBlockingSyncTasks()
        {
            // This early return sits outside the try, so a call that overlaps a running sync does
            // not raise SyncOperationCompleted.
            if (_isRunning)
            {
                return;
            }
            try
            {
                // An offline abort still passes through the finally block, so
                // SyncOperationCompleted fires even though nothing was synced.
                if (!IsConnectedToInternet())
                {
                    _logger.Warning("Not connected to internet. Sync aborted.");
                    return;
                }
                _isRunning = true;
                await SyncCachedSampleEvents();
                var quotes = await SyncQuotes();
                await SyncAnalysisGroupsForQuotes(quotes);
                await SyncBottleTypes();
                var projects = await SyncProjects();
                await SyncSampleEventsForProjects(projects);
                // Runs synchronously against the cache only, using the quotes, projects and
                // analysis groups stored by the steps above.
                SyncSampleEventsForQuotes(quotes);
            }
            finally
            {
                _isRunning = false;
                // Raised on every exit from the try, including when a step throws, and always with
                // empty args, so this event alone does not tell success from failure.
                OnSyncCompleted(EventArgs.Empty);
            }
        }

        /// <summary>
        /// Uses the same guard and connectivity check as the blocking run but raises no completion
        /// event.
        /// </summary>
        public async Task ExecuteNonBlockingTasks()
        {
            if (_isRunning)
            {
                return;
            }
            try
            {
                if (!IsConnectedToInternet())
                {
                    _logger.Warning("Not connected to internet. Sync aborted.");
                    return;
                }
                _isRunning = true;
                await DownloadBottleImages();
            }
            finally
            {
                _isRunning = false;
            }
        }

        public bool IsConnectedToInternet()
        {
            // Only full Internet access counts; constrained, local-only, none and unknown access
            // are all treated as offline.
            return Connectivity.NetworkAccess == NetworkAccess.Internet;
        }

        public event EventHandler SyncOperationCompleted;

        protected virtual void OnSyncCompleted(EventArgs e)
        {
            SyncOperationCompleted?.Invoke(this, e);
        }

        protected virtual void OnConflictRaised(ConflictEventArgs e)
        {
            // Conflicts are queued rather than raised as an event, so they persist until a
            // consumer reads ConflictEvents.
            ConflictEvents.Enqueue(e);
        }

        //Method will sync cached sample collections
        public async Task SyncCachedSampleEvents()
        {
            // A null status means synced and Ok means nothing to do, so only the other statuses
            // are pending. APIException and OfflineException are caught per event; any other
            // exception ends the loop and propagates to the caller.
            foreach (var se in _sampleEventItemManager.GetItems<SampleEvent>(x => x.CommitStatus != null && x.CommitStatus != CommitStatusEnum.Ok))
            {
                // Captured before any call can change it, so the Update restore and the log
                // messages use the original status.
                var commitStatus = se.CommitStatus;
                SampleEvent sampleEvent = null;
                try
                {
                    switch (commitStatus)
                    {
                        case CommitStatusEnum.Create:
                            // The event must get its server id first, because its points are
                            // posted under that id; when the create returns null, its points wait
                            // for a later run.
                            sampleEvent = await CreateSampleEventAndCache(se);
                            if (sampleEvent != null)
                            {
                                await SyncCachedSamplePoints(sampleEvent);
                            }
                            break;
                        case CommitStatusEnum.Update:
                            // Points are pushed before the event itself; when every point syncs,
                            // SyncCachedSamplePoints clears CommitStatus to null and saves it.
                            await SyncCachedSamplePoints(se);
                            var isUpdated = false;
                            try
                            {
                                // isUpdated stays false if this call throws, so the finally block
                                // still restores the status before the exception reaches the outer
                                // catch.
                                isUpdated = await UpdateSampleEventAndCache(se);
                            }
                            finally
                            {
                                // Keep the collection pending when its own update did not go through.
                                if (!isUpdated && se.CommitStatus != commitStatus)
                                {
                                    // For example, if the point pass cleared the status from
                                    // Update to null but the event update then failed, the status
                                    // is set back to Update and saved, so the next run retries it.
                                    se.CommitStatus = commitStatus;
                                    _sampleEventItemManager.Save(se);
                                }
                            }
                            break;
                        case CommitStatusEnum.Revise:
                            // Revise pushes only the points; the event record itself is not sent
                            // here.
                            await SyncCachedSamplePoints(se);
                            break;
                        case CommitStatusEnum.Delete:
                            // The result is ignored; if the delete fails or the token is invalid,
                            // the event stays cached with Delete status and is tried again on the
                            // next run.
                            await DeleteSampleEvent(se);
                            break;
                    }
                }
                catch (APIException e)
                {
                    _logger.Error($"Failed to {commitStatus} sample event", e);
                    // A 404 means the server no longer has this event, so the local copy is
                    // dropped instead of being retried on every run.
                    if (e.StatusCode == HttpStatusCode.NotFound)
                    {
                        _sampleEventItemManager.Delete(se);
                    }
                }
                catch (OfflineException e)
                {
                    // An offline failure leaves the event pending for a later run.
                    _logger.Error($"Failed to {commitStatus} sample event", e);
                }
            }
        }

        //Method will sync the sample points of a sample collection
        public async Task SyncCachedSamplePoints(SampleEvent se)
        {
            // Works on an array copy so entries can be replaced by the returned objects; the list
            // is written back to the event only at the end.
            var samplePoints = se.SamplePoints.ToArray();
            var updated = false;
            var deletedSamplePoints = new List<SamplePoint>();
            for (int i = 0; i < samplePoints.Length; i++)
            {
                var commitStatus = samplePoints[i].CommitStatus;
                try
                {
                    // Points with a null status are synced already, and statuses outside the
                    // switch leave the point as it is.
                    if (commitStatus != null)
                    {
                        switch (commitStatus)
                        {
                            case CommitStatusEnum.Create:
                                // Requires the event to have a server id, since Id.Value is read;
                                // the Create path calls this only after a successful create.
                                var sp = await CreateSamplePoint(samplePoints[i], se.ProjectId, se.Id.Value);
                                if (sp != null)
                                {
                                    samplePoints[i] = sp;
                                }
                                // updated is set even when the server returns null, so the event
                                // is saved again whenever any point's call completed without
                                // throwing.
                                updated = true;
                                break;
                            case CommitStatusEnum.Update:
                                var ssp = await UpdateSamplePoint(samplePoints[i], se.ProjectId, se.Id.Value);
                                if (ssp != null)
                                {
                                    samplePoints[i] = ssp;
                                }
                                updated = true;
                                break;
                            case CommitStatusEnum.Delete:
                                if (await DeleteSamplePoint(samplePoints[i], se.ProjectId, se.Id.Value))
                                {
                                    // Only confirmed deletions leave the list; a failed delete
                                    // keeps the point with Delete status so it is retried.
                                    deletedSamplePoints.Add(samplePoints[i]);
                                }
                                updated = true;
                                break;
                        }
                    }
                }
                catch (Exception e)
                {
                    // An exception on one point is logged and skipped, so it does not block the
                    // other points or the final save.
                    _logger.Error($"Failed to {commitStatus} sample point", e);
                }
            }
            if (updated)
            {
                // Except uses SamplePoint's default equality and drops the points that were
                // confirmed deleted.
                var resultSamplePoints = samplePoints.Except(deletedSamplePoints.ToArray()).ToList();
                // For example, three points with one still pending keep the event's status; if all
                // three are synced the status becomes null. An empty list also clears it, because
                // All returns true for no elements.
                if (resultSamplePoints.All(sp => sp.IsSynced))
                {
                    se.CommitStatus = null;
                }
                se.SamplePoints = resultSamplePoints;
                _sampleEventItemManager.Save(se);
            }
        }

        /// <summary>
        /// A missing token fails at once; an expired token passes only if renewal succeeds, and
        /// Renew is not called for a valid token because || short-circuits.
        /// </summary>
        private async Task<bool> HasValidToken()
        {
            var token = TorviTra.Shared.Token;
            if (token == null)
            {
                return false;
            }
            return !token.IsExpired || await TorviTra.Shared.Renew();
        }

        //Method forsyncing sample collection
        private async Task<SampleEvent> CreateSampleEventAndCache(SampleEvent sampleEvent)
        {
            // Returns null without touching the cache when the token is invalid or the server
            // returns nothing, so the event keeps its Create status.
            if (await HasValidToken())
            {
                var response = await _sampleEventService.CreateNewSampleEvent(sampleEvent.ToEditableSampleEvent(), sampleEvent.ProjectId);
                if (response != null)
                {
                    sampleEvent.Id = response.Id;
                    sampleEvent.CocNumber = response.CocNumber;
                    sampleEvent.CommitStatus = null;
                    sampleEvent.Created = response.Created;
                    sampleEvent.Modified = response.Modified;
                    // The cached row is matched by its local guid, because it had no server Id
                    // until now.
                    _sampleEventItemManager.UpdateSampleEventBasedOnGuid(sampleEvent);
                    return sampleEvent;
                }
            }
            return null;
        }

        //Method for syncing sample event
        private async Task<bool> UpdateSampleEventAndCache(SampleEvent sampleEvent)
        {
            if (await HasValidToken())
            {
                // The cast requires the event to already have a server Id.
                var response = await _sampleEventService.UpdateSampleEvent(sampleEvent.ToEditableSampleEvent(), sampleEvent.ProjectId, (long)sampleEvent.Id);
                if (response != null)
                {
                    // The server response replaces the cached event, so it first gets the local
                    // guid the cache already holds for this event.
                    response._guId = sampleEvent._guId;
                    _sampleEventItemManager.Update(response);
                    return true;
                }
            }
            return false;
        }

        //Method for syncing sample event
        private async Task<bool> DeleteSampleEvent(SampleEvent sampleEvent)
        {
            if (await HasValidToken())
            {
                var response = await _sampleEventService.DeleteSampleEvent(sampleEvent.ProjectId, (long)sampleEvent.Id);
                if (response)
                {
                    _sampleEventItemManager.Delete(sampleEvent);
                }
                return response;
            }
            return false;
        }

        //Method for syncing sample events of projects
        public async Task SyncSampleEventsForProjects(List<Project> projects)
        {
            // Templates are merged with the active events, so both are cached and both count as
            // present on the server when stale local items are pruned below.
            foreach (var project in projects)
            {
                try
                {
                    var sampleEvents = await _sampleEventService.GetAllActiveSampleEventsForProject(project.Id);
                    var sampleEventTemplates = await _sampleEventService.GetAllSampleEventTemplatesForProject(project.Id);
                    if (sampleEventTemplates != null)
                    {
                        sampleEvents.AddRange(sampleEventTemplates);
                    }
                    foreach (var sp in sampleEvents)
                    {
                        var se = _sampleEventItemManager.GetSampleEventById((long)sp.Id, project.Id);
                        // The server copy is saved when nothing is cached, when the cached copy
                        // has no pending change, or when the server copy is newer; a pending local
                        // edit with a later Modified time than the server's is kept.
                        if ((se == null || se.IsSynced || (sp.Modified.HasValue && se.Modified.HasValue && sp.Modified > se.Modified)))
                        {
                            _sampleEventItemManager.Save(sp);
                        }
                    }
                    var sampleEventIds = sampleEvents.Select(sp => (long)sp.Id);
                    // Prunes cached active events with no pending change whose Id the server did
                    // not return; pending and non-active events are kept. sampleEventIds is a lazy
                    // query, evaluated again for each check.
                    var deletedSEItems = _sampleEventItemManager.GetItems<SampleEvent>(sp => sp.ProjectId == project.Id && sp.Status == SampleEventStatus.Active && sp.CommitStatus == null && !sampleEventIds.Contains(sp.Id.Value));
                    for (int i = 0; i < deletedSEItems.Count; i++)
                    {
                        _sampleEventItemManager.Delete(deletedSEItems[i]);
                    }
                }
                catch (UnauthorisedException e)
                {
                    _logger.Error("Not authorised", e);
                    // An authorisation failure ends the whole loop instead of moving on to the
                    // next project.
                    break;
                }
                catch (Exception e)
                {
                    _logger.Error($"Failed to fetch active sample events for project: {project.Id}", e);
                }

            }
        }

        //Method for syncing sample events of quotes
        public void SyncSampleEventsForQuotes(List<Quote> quotes)
        {
            // A null list is ignored, so this step never throws for missing quotes.
            if (quotes == null)
            {
                return;
            }
            foreach (var quote in quotes)
            {
                try
                {
                    // Quotes with no active cached project are skipped before their analysis
                    // groups are read.
                    var projects = _projectItemManager.GetActiveProjectsByQuoteId(quote.Id);
                    if (projects.Count == 0)
                    {
                        continue;
                    }
                    // The quote id is narrowed to int, as in SyncAnalysisGroupsForQuotes, which
                    // stores the groups under the same key.
                    var analysisGroups = _analysisGroupItemManager.GetAnalysisGroupsByQuote((int)quote.Id);
                    foreach (var project in projects)
                    {
                        var sampleEvents = _sampleEventItemManager.ActiveSampleEventsOrderedForProject(project.Id);
                        _sampleEventItemManager.SyncSampleEvents(sampleEvents, quote, analysisGroups);
                    }
                }
                catch (Exception e)
                {
                    _logger.Error($"Failed to sync selected quotes analysis groups", e);
                }
            }
        }

        //_______________SamplePoint________________
        //Method for syncing sample point
        private async Task<SamplePoint> CreateSamplePoint(SamplePoint samplePoint, string projectId, long sampleEventId)
        {
            // Success needs exactly one result with no errors; anything else returns null, and the
            // caller keeps the original point with Create status.
            if (await HasValidToken())
            {
                var dto = samplePoint.ToCreatableSamplePoint();
                // The UTC time is stamped on the DTO only; the cached point's own fields are not
                // changed here.
                dto.LastModifiedDateTime = DateTime.UtcNow;
                var result = await _samplePointService.CreateNewSamplePoints(new List<CreateSamplePointDto> { dto }, projectId, sampleEventId);
                if (result != null && result.Count == 1 && (result.First().Errors == null || result.First().Errors.Count <= 0))
                {
                    samplePoint.Id = result[0].samplePoint.Id;
                    samplePoint.CommitStatus = null;

                    // Images are uploaded before the folder rename, so the upload looks for a
                    // folder named by the new Id and falls back to the guid folder.
                    await UploadImageForSamplePoint(samplePoint, projectId, sampleEventId.ToString());

                    if (_fileHelper.SamplePointFolderExists(samplePoint._guId))
                    {
                        // After the rename the image folder is keyed by server Id, which is the
                        // first name the image upload and removal look for.
                        _fileHelper.RenameSamplePointFolderName(samplePoint._guId, samplePoint.Id.Value.ToString());
                    }
                    return samplePoint;

                }
            }
            return null;
        }

        //Method for syncing sample point
        private async Task<SamplePoint> UpdateSamplePoint(SamplePoint samplePoint, string projectId, long sampleEventId)
        {
            // Unlike create, there is no token check. A 409 conflict is queued and returns null,
            // leaving the point pending; other exceptions propagate to SyncCachedSamplePoints,
            // which logs them.
            try
            {
                var result = await _samplePointService.BatchUpdateSamplePoints(new List<SamplePoint> { samplePoint }, projectId, sampleEventId);

                if (result != null && result.Count == 1 && (result.First().Errors == null || result.First().Errors.Count <= 0))
                {
                    samplePoint.CommitStatus = null;
                    await UploadImageForSamplePoint(samplePoint, projectId, sampleEventId.ToString());
                    return samplePoint;
                }
            }
            catch (APIException e) when (e.StatusCode == HttpStatusCode.Conflict)
            {
                OnConflictRaised(new ConflictEventArgs(projectId, sampleEventId, e.Message));
            }

            return null;
        }

        //Method for syncing sample point
        private async Task<bool> DeleteSamplePoint(SamplePoint samplePoint, string projectId, long sampleEventId)
        {

            // Only a single result with a non-null samplePointId counts as deleted, and only then
            // is the local image folder removed.
            var result = await _samplePointService.BatchRemoveSamplePoints(new List<SamplePointIdDto> { new SamplePointIdDto(samplePoint.Id) }, projectId, sampleEventId);
            bool isDeleted = result != null && result.Count == 1 && result.First().samplePointId != null;
            if (isDeleted)
            {
                RemoveImagesForSamplePoint(samplePoint);
            }
            return isDeleted;
        }

        //Method for removing image 
        private void RemoveImagesForSamplePoint(SamplePoint samplePoint)
        {
            // Prefers a folder named by the server Id and falls back to the local guid; if neither
            // exists, nothing is removed.
            var imageFolderId = (string)null;
            if (_fileHelper.SamplePointFolderExists(samplePoint.Id.ToString()))
            {
                imageFolderId = samplePoint.Id.ToString();
            }
            else if (samplePoint._guId != null && _fileHelper.SamplePointFolderExists(samplePoint._guId))
            {
                imageFolderId = samplePoint._guId;
            }
            if (!string.IsNullOrEmpty(imageFolderId) && _fileHelper.SamplePointFolderExists(imageFolderId))
            {
                _fileHelper.RemoveSamplePointFolder(imageFolderId);
            }
        }

        //Method for uploading images for sample point
        private async Task UploadImageForSamplePoint(SamplePoint samplePoint, string projectId, string sampleEventId)
        {
            // The same folder lookup as removal: the server Id folder first, then the guid folder.
            var imageFolderId = (string)null;
            if (_fileHelper.SamplePointFolderExists(samplePoint.Id.ToString()))
            {
                imageFolderId = samplePoint.Id.ToString();
            }
            else if (samplePoint._guId != null && _fileHelper.SamplePointFolderExists(samplePoint._guId))
            {
                imageFolderId = samplePoint._guId;
            }
            if (!string.IsNullOrEmpty(imageFolderId) && _fileHelper.SamplePointFolderExists(imageFolderId))
            {
                // Images are uploaded one at a time, and only those the server accepted are
                // deleted afterwards, so failed images stay for the next sync.
                var imagePaths = _fileHelper.GetNotUploadedImagePathsForBottleCollection(imageFolderId);

                if (imagePaths.Count > 0)
                {
                    var successfullyUploadedImages = new List<string>();
                    foreach (var image in imagePaths)
                    {
                        var data = _fileHelper.GetImageDataAtPath(image);
                        var result = await _samplePointService.AddSamplePointImage(data, projectId, sampleEventId, samplePoint.Id.ToString());
                        if (result)
                        {
                            successfullyUploadedImages.Add(image);
                        }
                    }
                    foreach (var uploadedImage in successfullyUploadedImages)
                    {
                        _fileHelper.RemoveFileAtPath(uploadedImage);
                    }
                }
            }
        }

        //Method for download quote
        public async Task<List<Quote>> SyncQuotes()
        {
            try
            {
                string quoteTimestamp = null;
                // The timestamp is null, so the full quote list is requested on every run.
                var quotes = (await _quoteService.GetQuotes(quoteTimestamp)).Quotes;
                _quoteItemManager.SyncQuotes(quotes);
            }
            catch (Exception e)
            {
                _logger.Error($"Failed to fetch quotes", e);
            }
            // Returns the cached quotes even when the fetch failed, so later steps still work from
            // local data.
            return _quoteItemManager.GetAllQuotes();
        }

        public async Task SyncAnalysisGroupsForQuotes(List<Quote> quotes)
        {
            // A per-quote failure is logged and skipped; an authorisation failure ends the loop
            // for all remaining quotes.
            foreach (var quote in quotes)
            {
                try
                {
                    var quoteId = (int)quote.Id;
                    var analysisGroups = await _quoteService.GetQuoteAnalysisGroups(quoteId);
                    _analysisGroupItemManager.SyncAnalysisGroups(analysisGroups, quoteId);
                }
                catch (UnauthorisedException e)
                {
                    _logger.Error($"Not authorised", e);
                    break;
                }
                catch (Exception e)
                {
                    _logger.Error($"Failed to fetch analysis groups for quote: {quote.Id}", e);
                }
            }
        }

        //Method for download project
        public async Task<List<Project>> SyncProjects()
        {
            try
            {
                // On failure the cached projects are left untouched and still returned below.
                var projects = (await _projectService.GetProjects()).Projects;
                _projectItemManager.SyncProjects(projects);
            }
            catch (Exception e)
            {
                _logger.Error($"Failed to fetch projects", e);
            }
            return _projectItemManager.GetAllProjects();
        }

        //Method for download bottle type
        public async Task SyncBottleTypes()
        {
            try
            {
                // Incremental fetch: the stored timestamp is sent and replaced only after the sync
                // succeeds, so after an exception the next run asks for the same range again.
                var timestamp = _timestampHelper.GetTimestampFor(TimestampTypeEnum.BottleType);
                var collections = await _bottleTypeService.GetBottleTypes(timestamp);
                _bottleTypeItemManage.SyncBottleTypes(collections.BottleTypes);
                _timestampHelper.SetTimestampFor(TimestampTypeEnum.BottleType, collections.Timestamp);
            }
            catch (Exception e)
            {
                _logger.Error($"Failed to fetch bottle types", e);
            }
        }
        //Method for download bottle images
        public async Task DownloadBottleImages()
        {
            try
            {
                // Bottles without an Id are skipped; an exception on one image ends the whole
                // loop, and the remaining images wait for the next run.
                var downloadableBottles = _bottleTypeItemManage.GetUndownloadBottles();
                foreach (var bottle in downloadableBottles)
                {
                    if (bottle.Id != null)
                    {
                        var image = await _bottleTypeService.GetBottleImage(bottle.ImageUrl);
                        _bottleTypeItemManage.SaveBottleImage(bottle.Id.Value.ToString(), image);
                    }
                }
            }
            catch (Exception e)
            {
                _logger.Error($"Failed to download bottle images", e);
            }
        }
    }
}
