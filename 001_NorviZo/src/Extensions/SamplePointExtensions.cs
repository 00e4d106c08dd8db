/*
 * Derives working data from a sample point: an identifier, three DTO copies for creating a point,
 * its analysis and collection states, the bottles its selected analyses call for, and a soil depth
 * label. Both state methods resolve each selected analysis group through
 * AnalysisGroupEntityManager and skip any group it cannot find. GetCollectedState compares the
 * collected bottle type ids against GetSuggestedBottles. GetAnalysisState only checks whether any
 * analysis resolves and whether the point is on hold.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using NorviZo.BusinessLogicLayer;
using NorviZo.BusinessLogicLayer.DTO;
using NorviZo.BusinessLogicLayer.Models;

namespace NorviZo.Extensions
{
    public static class SamplePointExtensions
    {
        /// <summary>
        /// Returns the numeric Id as text when it is set, otherwise _guId.
        /// </summary>
        public static string Identifier(this SamplePoint samplePoint)
        {
            if (!samplePoint.Id.HasValue)
            {
                return samplePoint._guId;
            }
            return samplePoint.Id.Value.ToString();
        }

        /// <summary>
        /// Copies every listed field across as it is, including the point's own Modified timestamp.
        /// </summary>
        public static CreateSamplePointDto ToCreatableSamplePoint(this SamplePoint samplePoint)
        {
            var samplePointDto = new CreateSamplePointDto(
                samplePoint.Name,
                samplePoint.Description,
                samplePoint.Onhold,
                samplePoint.Additional,
                samplePoint.SelectedAnalysis,
                samplePoint.AlternativeAnalysis,
                samplePoint.BottleCollections,
                samplePoint.UnknownCollections,
                samplePoint.CollectionDate,
                samplePoint.Contamination,
                samplePoint.MinimumSoilDepth,
                samplePoint.MaximumSoilDepth,
                samplePoint.SamplingStartDate,
                samplePoint.Modified);

            return samplePointDto;
        }

        public static CreateSamplePointDto ToCreatableSamplePointForSplitting(this SamplePoint samplePoint)
        {
            var createSamplePointDto = samplePoint.ToCreatableSamplePoint();
            // Differs from ToCreatableSamplePoint only in stamping the current UTC time as the
            // last modification.
            createSamplePointDto.LastModifiedDateTime = DateTime.UtcNow;
            return createSamplePointDto;
        }

        /// <summary>
        /// Starts a new point from an earlier one and drops what was collected. Name, description,
        /// hold flag, analysis selection, alternatives, soil depths and sampling start carry over.
        /// Bottles are empty, unknown collections and collection date are null, and contamination
        /// is blank.
        /// </summary>
        public static CreateSamplePointDto ToCreatableSamplePointFromPrevious(this SamplePoint samplePoint)
        {
            // Only the matrix and sub-matrix ids carry over from the additional info; the other
            // constructor arguments are null.
            var additionalInfo = new SamplePointAdditionalInfo(null, null, null, null, null)
            {
                MatrixId = samplePoint.Additional.MatrixId,
                SubMatrixId = samplePoint.Additional.SubMatrixId
            };

            // A new list, so adding or removing selections on the DTO leaves the source point's
            // list as it was; the entries themselves are shared.
            var selectedAnalysis = new List<SelectedSamplePointAnalysisGroup>(samplePoint.SelectedAnalysis);
            var bottleCollections = new List<SamplePointBottleCollectionInfo>();
            var contamination = new SamplePointContamination(null, null);

            var samplePointDto = new CreateSamplePointDto(
                samplePoint.Name,
                samplePoint.Description,
                samplePoint.Onhold,
                additionalInfo,
                selectedAnalysis,
                samplePoint.AlternativeAnalysis,
                bottleCollections,
                null,
                null,
                contamination,
                samplePoint.MinimumSoilDepth,
                samplePoint.MaximumSoilDepth,
                samplePoint.SamplingStartDate,
                DateTime.UtcNow);

            return samplePointDto;
        }

        /// <summary>
        /// Maps the hold flag and the resolved analyses to four states, and a null Onhold counts as
        /// not on hold. For example, on hold with one resolved analysis gives AnalysisSetOnHold,
        /// and on hold with none gives OnHold.
        /// </summary>
        public static SamplePointAnalysisState GetAnalysisState(this SamplePoint samplePoint, AnalysisGroupEntityManager analysisGroupItemManager)
        {
            var bottleCollections = samplePoint.BottleCollections.Select(obj => obj.BottleTypeId.Value).ToList().Count;
            List<Analysis> analyses = GetAssignedAnalyses(samplePoint, analysisGroupItemManager);

            var isOnHold = samplePoint.Onhold.HasValue && samplePoint.Onhold.Value;
            if (isOnHold && analyses.Count > 0)
            {
                return SamplePointAnalysisState.AnalysisSetOnHold;
            }
            else if (isOnHold)
            {
                return SamplePointAnalysisState.OnHold;
            }
            else if (analyses.Count > 0)
            {
                return SamplePointAnalysisState.AnalysisSet;
            }
            return SamplePointAnalysisState.AnalysisNotSet;
        }

        /// <summary>
        /// A point is FullyCollected only when at least one bottle is suggested and every suggested
        /// type reaches its quantity. Otherwise any collected bottle, or a positive
        /// UnknownCollections, makes it PartiallyCollected.
        /// </summary>
        public static SamplePointCollectedState GetCollectedState(this SamplePoint samplePoint, AnalysisGroupEntityManager analysisGroupItemManager)
        {
            var hasCollections = samplePoint.BottleCollections.Select(obj => obj.BottleTypeId.Value).ToList();

            List<AnalysisGroupBottles> suggestedBottles = GetSuggestedBottles(samplePoint, analysisGroupItemManager);

            int fullyCollectedCount = 0;
            int partriallyCollectedCount = 0;
            int totalSuggested = 0;

            var hasUnknownCollections = samplePoint.UnknownCollections.HasValue && samplePoint.UnknownCollections.Value > 0;
            // True when any bottle has been collected, whether it was suggested or not.
            var hasAnalysis = hasCollections.Count > 0;

            foreach (var suggested in suggestedBottles)
            {
                var suggestedBottleTypeId = suggested.BottleTypeId.Value;
                var suggestedQuantity = suggested.Quantity.Value;
                // Counts the collected bottles of this type. With suggestions of type 1 ×2 and
                // type 2 ×1, collections [1, 1, 2] fill both and give FullyCollected, while [1]
                // alone gives PartiallyCollected.
                var collections = hasCollections.Count(x => x == suggestedBottleTypeId);

                if (collections >= suggestedQuantity)
                {
                    fullyCollectedCount++;
                }
                else if (collections > 0)
                {
                    partriallyCollectedCount++;
                }

                totalSuggested++;
            }

            // With no suggested bottles totalSuggested is 0, so this branch is never taken, even
            // when bottles were collected.
            if (fullyCollectedCount > 0 && fullyCollectedCount >= totalSuggested && totalSuggested > 0)
            {
                return SamplePointCollectedState.FullyCollected;
            }
            else if (hasUnknownCollections || hasAnalysis)
            {
                return SamplePointCollectedState.PartiallyCollected;
            }

            return SamplePointCollectedState.NotCollected;
        }

        /// <summary>
        /// Collects the analyses a point's selections resolve to. An assignment with no subsets
        /// takes every analysis of its group; otherwise only subset analyses found by Id in that
        /// group are added, and ids the group lacks are skipped.
        /// </summary>
        private static List<Analysis> GetAssignedAnalyses(this SamplePoint samplePoint, AnalysisGroupEntityManager analysisGroupItemManager)
        {
            var assignedAnalyses = new List<Analysis>();

            foreach (var analysisAssignment in samplePoint.SelectedAnalysis)
            {
                var analysisGroup = analysisGroupItemManager.GetAnalysisGroupById(analysisAssignment.AnalysisGroupid.Value);

                if (analysisGroup != null)
                {
                    var samplePointAnalysisList = analysisAssignment.AnalysisSubsets;

                    if (samplePointAnalysisList.Count == 0)
                    {
                        assignedAnalyses.AddRange(analysisGroup.Analysis);
                    }
                    else
                    {
                        foreach (var samplePointAnalysis in samplePointAnalysisList)
                        {
                            var analysis = analysisGroup.Analysis.Find(obj => obj.Id == samplePointAnalysis.AnalysisId);
                            if (analysis != null)
                            {
                                assignedAnalyses.Add(analysis);
                            }
                        }
                    }
                }
            }

            return assignedAnalyses;
        }

        /// <summary>
        /// Computes the bottles a point should fill. For each selected group it finds the bottle
        /// types used by the chosen analyses, or by all of them when no subsets are chosen. It
        /// keeps the group's own bottle entries of those types, then merges entries across groups
        /// by type and sums their quantities.
        /// </summary>
        public static List<AnalysisGroupBottles> GetSuggestedBottles(this SamplePoint samplePoint, AnalysisGroupEntityManager analysisGroupEntityManager)
        {
            var selectedAnalysisList = samplePoint.SelectedAnalysis;
            var analysisGroupBottles = new List<AnalysisGroupBottles>();

            foreach (var group in selectedAnalysisList)
            {
                var analysisGroup = analysisGroupEntityManager.GetAnalysisGroupById(group.AnalysisGroupid.Value);
                if (analysisGroup != null)
                {
                    List<int> uniqueBottleTypeIds = null;
                    if (group.AnalysisSubsets.Count == 0)
                    {
                        var allAnalysisBottles = analysisGroup.Analysis.SelectMany(x => x.Bottles).ToList();
                        uniqueBottleTypeIds = allAnalysisBottles.Select(x => x.BottleTypeId.Value).Distinct().ToList();
                    }
                    else
                    {
                        var allSubsets = new HashSet<int>(group.AnalysisSubsets.Select(x => x.AnalysisId.Value));
                        uniqueBottleTypeIds = analysisGroup.Analysis.Where(t => allSubsets.Contains(t.Id.Value)).SelectMany(x => x.Bottles).Select(x => x.BottleTypeId.Value).Distinct().ToList();
                    }

                    if (uniqueBottleTypeIds != null)
                    {
                        // Quantities come from the group-level bottle list; the per-analysis
                        // bottles only decide which types are kept.
                        var analysisGroupBottlesFiltered = analysisGroup.Bottles.Where(x => uniqueBottleTypeIds.Contains(x.BottleTypeId.Value));
                        analysisGroupBottles.AddRange(analysisGroupBottlesFiltered);
                    }
                }
            }

            var summedUpAnalysisGroupBottles = new List<AnalysisGroupBottles>();
            foreach (var analysisGroupBottle in analysisGroupBottles)
            {
                var existingAnalysisGroupBottles = summedUpAnalysisGroupBottles.FirstOrDefault(x => x.BottleTypeId == analysisGroupBottle.BottleTypeId);
                if (existingAnalysisGroupBottles != null)
                {
                    existingAnalysisGroupBottles.Quantity = existingAnalysisGroupBottles.Quantity + analysisGroupBottle.Quantity;
                }
                else
                {
                    // The first entry for a type is copied, so the summing changes only the copy
                    // and not the group's own bottle entries. Group A with type 1 ×2 and group B
                    // with type 1 ×1 and type 3 ×1 give type 1 ×3 and type 3 ×1.
                    summedUpAnalysisGroupBottles.Add(new AnalysisGroupBottles(analysisGroupBottle.BottleTypeId, analysisGroupBottle.Quantity));
                }
            }
            return summedUpAnalysisGroupBottles;
        }

        /// <summary>
        /// Builds the label from whichever depths are set: min 0.5 and max 1.2 give "Depth: 0.5 m -
        /// 1.2 m". With neither set it returns null.
        /// </summary>
        public static string GetSoilDepthDisplayString(this SamplePoint samplePoint)
        {
            var minDepth = samplePoint.MinimumSoilDepth;
            var maxDepth = samplePoint.MaximumSoilDepth;

            if (minDepth.HasValue && maxDepth.HasValue)
            {
                return $"Depth: {minDepth.Value} m - {maxDepth.Value} m";
            }
            else if (minDepth.HasValue)
            {
                return $"Depth: Min {minDepth.Value} m";
            }
            else if (maxDepth.HasValue)
            {
                return $"Depth: Max {maxDepth.Value} m";
            }
            return null;
        }
    }
}
