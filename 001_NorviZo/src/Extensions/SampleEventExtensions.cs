/*
 * Adapts sample events for display and editing: an identifier string, conversion to the editable
 * form, a finished check and a summary report. GetReport walks the sample points and relies on the
 * collected and analysis states from SamplePointExtensions, which look up analysis groups through
 * the supplied manager.
 */
using System;
using NorviZo.BusinessLogicLayer;
using NorviZo.BusinessLogicLayer.DTO;
using NorviZo.BusinessLogicLayer.Models;

namespace NorviZo.Extensions
{
    public static class SampleEventExtensions
    {
        /// <summary>
        /// Returns the numeric Id as text when it is set, otherwise the _guId value.
        /// </summary>
        public static string Identifier(this SampleEvent sampleEvent)
        {
            if (!sampleEvent.Id.HasValue)
            {
                return sampleEvent._guId;
            }
            return sampleEvent.Id.Value.ToString();
        }

        /// <summary>
        /// Status must have a value and PrimarySampler must be non-null, since both are
        /// dereferenced directly. A null SecondarySampler gives a null email, and a null Modified
        /// is replaced by the current UTC time.
        /// </summary>
        public static EditableSampleEvent ToEditableSampleEvent(this SampleEvent sampleEvent)
        {
            var editableSampleEvent = new EditableSampleEvent(
                sampleEvent.Status.Value,
                sampleEvent.Name,
                sampleEvent.MatrixIds,
                sampleEvent.DefaultMatrixInfoList,
                sampleEvent.PrimarySampler.Email,
                sampleEvent.SecondarySampler?.Email,
                sampleEvent.TurnAroundDays,
                sampleEvent.Biohazard,
                sampleEvent.DisplayAnalysisGroups,
                sampleEvent.SamplePointMeta,
                sampleEvent.IsTemplate,
                sampleEvent.TemplateName,
                sampleEvent.Modified ?? DateTime.UtcNow);

            return editableSampleEvent;
        }

        /// <summary>
        /// Any status other than Active counts as finished, including a null status.
        /// </summary>
        public static bool IsFinished(this SampleEvent sampleEvent)
        {
            return sampleEvent.Status != SampleEventStatus.Active;
        }

        public static SampleEventReport GetReport(this SampleEvent sampleEvent, AnalysisGroupEntityManager analysisGroupEntityManager)
        {
            var report = new SampleEventReport();
            // A null SamplePoints list yields a report with every count at zero.
            if (sampleEvent.SamplePoints != null)
            {
                foreach (var samplePoint in sampleEvent.SamplePoints)
                {
                    // Each point lands in exactly one collection bucket, so the three collection
                    // counts sum to the number of points.
                    var collectedState = samplePoint.GetCollectedState(analysisGroupEntityManager);
                    switch (collectedState)
                    {
                        case SamplePointCollectedState.FullyCollected:
                            report.FullyCollectedCount++;
                            break;
                        case SamplePointCollectedState.PartiallyCollected:
                            report.PartiallyCollectedCount++;
                            break;
                        case SamplePointCollectedState.NotCollected:
                            report.NotCollectedCount++;
                            break;
                    }

                    var analysisState = samplePoint.GetAnalysisState(analysisGroupEntityManager);
                    switch (analysisState)
                    {
                        // AnalysisSetOnHold raises both counters, so the counts overlap: points in
                        // AnalysisSetOnHold, AnalysisSet and OnHold give AnalysisSetCount 2 and
                        // OnHoldCount 2. AnalysisNotSet adds to neither.
                        case SamplePointAnalysisState.AnalysisSetOnHold:
                            report.AnalysisSetCount++;
                            report.OnHoldCount++;
                            break;
                        case SamplePointAnalysisState.AnalysisSet:
                            report.AnalysisSetCount++;
                            break;
                        case SamplePointAnalysisState.OnHold:
                            report.OnHoldCount++;
                            break;
                    }
                }
            }

            return report;
        }
    }
}
