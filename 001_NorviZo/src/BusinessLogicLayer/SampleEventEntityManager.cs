/*
 * Keeps sample events in the local store in step with incoming data. Each write path looks up the
 * stored event by Id or by _guId, copies the stored _guId onto the incoming object, and updates
 * it; if nothing is found, it adds the object. The project sync upserts the incoming list and then
 * deletes that project's stored events that are not in it. The quote sync removes analysis groups
 * and subsets that are no longer on the quote, and persists changed events through Save. Query
 * helpers return a project's active events or templates, most recently modified first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using NorviZo.DataAccessLayer;
using NorviZo.BusinessLogicLayer.Models;

namespace NorviZo.BusinessLogicLayer
{
    public class SampleEventEntityManager : SampleEventRepository
    {
        public SampleEventEntityManager(DL.Database db, Business_Logic_Layer.Utilities.ILogger logger) : base(db, logger)
        {
        }

        /// <summary>
        /// A null list is treated as empty, so the upsert loop does nothing and every stored event
        /// of the project is then deleted.
        /// </summary>
        public void SyncSampleEvents(List<SampleEvent> sampleEvents, string projectId)
        {
            List<SampleEvent> list = new List<SampleEvent>();
            if(sampleEvents != null)
            {
                list.AddRange(sampleEvents);
            }
            foreach (var sampleEvent in list)
            {

                // Id is read with .Value, so each incoming event must carry an Id; the lookup is
                // scoped to the projectId argument, not to the event's own ProjectId.
                var item = GetSampleEventById(sampleEvent.Id.Value, projectId);
                if (item == null)
                {
                    Add(sampleEvent);
                }
                else
                {
                    // Carries over the stored _guId so the updated object keeps the existing
                    // record's key.
                    sampleEvent._guId = item._guId;
                    Update(sampleEvent);
                }
            }

            // Runs only after all upserts; stored events of this project that are not in the
            // incoming list are deleted.
            var sampleEventsForProject = this.GetItems<SampleEvent>(x => x.ProjectId == projectId).Where(sp => !list.Contains(sp)).ToList();
            foreach (var item in sampleEventsForProject)
            {
                Delete(item);
            }
        }

        public void SyncSampleEvents(List<SampleEvent> sampleEvents, Quote quote, List<AnalysisGroup> quoteAnalysisGroups)
        {
            // Any null argument makes the whole call a no-op.
            if (sampleEvents == null || quote == null || quoteAnalysisGroups == null)
                return;
            var wasDirty = false;
            foreach (var sampleEvent in sampleEvents.ToList())
            {
                var analysisGroups = sampleEvent.DisplayAnalysisGroups?.ToList();
                if (analysisGroups != null)
                {
                    // Ids of display groups that are no longer among the quote's groups; e.g.
                    // display groups 1, 2, 3 against quote groups 1, 3 yields 2.
                    foreach (var deletedFromQuoteAnalysisGroupId in analysisGroups.Select(dg => dg.AnalysisGroupId).Except(quoteAnalysisGroups.Select(qg => qg.Id)).ToList())
                    {
                        var deletedDisplayAnalysisGroup = analysisGroups.FirstOrDefault(dag => dag.AnalysisGroupId == deletedFromQuoteAnalysisGroupId);
                        if (deletedDisplayAnalysisGroup != null)
                        {
                            // Removes from the live collection while the loop walks the ToList
                            // copy taken above.
                            sampleEvent.DisplayAnalysisGroups.Remove(deletedDisplayAnalysisGroup);
                            if (sampleEvent.SamplePoints != null)
                            {
                                foreach (var samplePoint in sampleEvent.SamplePoints)
                                {
                                    var selectedSamplePointAnalysises = samplePoint.SelectedAnalysis?.ToList();
                                    if (selectedSamplePointAnalysises != null)
                                    {
                                        // Drops that group's selection from each sample point that
                                        // has it, and marks the event for saving.
                                        if (selectedSamplePointAnalysises.Any(sa => sa.AnalysisGroupid == deletedFromQuoteAnalysisGroupId))
                                        {
                                            var deletedAnalysisGroup = selectedSamplePointAnalysises.FirstOrDefault(sa => sa.AnalysisGroupid == deletedFromQuoteAnalysisGroupId);
                                            if (deletedAnalysisGroup != null)
                                            {
                                                samplePoint.SelectedAnalysis.Remove(deletedAnalysisGroup);
                                                wasDirty = true;
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }

                // Second pass: within groups still on the quote, removes selected subsets whose
                // AnalysisId is not in that quote group's Analysis list; e.g. subsets for analyses
                // 5 and 7 against quote analyses 5 and 9 leave only 5.
                foreach (var quoteAnalysisGroup in quoteAnalysisGroups)
                {
                    var quoteAnalysis = quoteAnalysisGroup.Analysis;
                    foreach (var samplePoint in sampleEvent.SamplePoints)
                    {
                        var sampleAnalysisGroup = samplePoint.SelectedAnalysis?.FirstOrDefault(sa => sa.AnalysisGroupid == quoteAnalysisGroup.Id);
                        if (sampleAnalysisGroup != null)
                        {
                            // Iterates a copy so that subsets can be removed from the original
                            // list inside the loop.
                            foreach (var analysisSubset in sampleAnalysisGroup.AnalysisSubsets.ToList())
                            {
                                if (quoteAnalysis.All(a => a.Id != analysisSubset.AnalysisId))
                                {
                                    sampleAnalysisGroup.AnalysisSubsets.Remove(analysisSubset);
                                    wasDirty = true;
                                }
                            }
                        }
                    }
                }
                if (wasDirty)
                {
                    Save(sampleEvent);
                    // Reset so the next event is saved only if its own data changed.
                    wasDirty = false;
                }
            }
        }

        /// <summary>
        /// Returns the project's active, non-template events, newest Modified first; the count
        /// method below uses the same filter.
        /// </summary>
        public List<SampleEvent> ActiveSampleEventsOrderedForProject(string projectId)
        {
            return this.GetItems<SampleEvent>(x => x.Status == SampleEventStatus.Active && x.IsTemplate == false && x.ProjectId == projectId).OrderByDescending(x => x.Modified).ToList();
        }

        public List<SampleEvent> SampleEventTemplatesOrderedForProject(string projectId)
        {
            return this.GetItems<SampleEvent>(x => x.Status == SampleEventStatus.Active && x.IsTemplate == true && x.ProjectId == projectId).OrderByDescending(x => x.Modified).ToList();
        }

        public int GetActiveSampleEventsCountForProject(string projectId)
        {
            return this.GetCount<SampleEvent>(x => x.Status == SampleEventStatus.Active && x.IsTemplate == false && x.ProjectId == projectId);
        }

        /// <summary>
        /// Matches by _guId within the event's own project; errors are logged and swallowed, so
        /// callers get no sign of failure.
        /// </summary>
        public void UpdateSampleEventBasedOnGuid(SampleEvent sampleEvent)
        {
            try
            {
                var item = GetSampleEventByGuid(sampleEvent._guId, sampleEvent.ProjectId);
                if (item != null)
                {
                    sampleEvent._guId = item._guId;
                    Update(sampleEvent);
                }
                else
                {
                    Add(sampleEvent);
                }
            }
            catch (Exception e)
            {
                Logger.Error(e.Message, e);
            }
        }

        /// <summary>
        /// Upsert used by the quote sync: an event without an Id is matched by _guId, otherwise by
        /// Id, both within its ProjectId; exceptions are logged, not rethrown.
        /// </summary>
        public void Save(SampleEvent item)
        {
            try
            {
                SampleEvent result;
                if (!item.Id.HasValue)
                {
                    result = GetSampleEventByGuid(item._guId, item.ProjectId);
                }
                else
                {
                    result = GetSampleEventById(item.Id.Value, item.ProjectId);
                }

                if (result != null)
                {
                    item._guId = result._guId;
                    Update(item);
                }
                else
                {
                    Add(item);
                }
            }
            catch (Exception e)
            {
                Logger.Error(e.Message, e);
            }
        }

        public void DeleteAll()
        {
            // Delegates to the generic DeleteAll for SampleEvent; no project filter is passed.
            this.DeleteAll<SampleEvent>();
        }
    }
}
