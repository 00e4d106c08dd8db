/*
 * Turns the editable form of a sample event back into a SampleEvent, taking the quote id, project
 * id and samplers from the caller. The editable form holds sampler emails rather than users (see
 * ToEditableSampleEvent), so callers resolve the User objects first.
 */
using NorviZo.BusinessLogicLayer.DTO;
using NorviZo.BusinessLogicLayer.Models;

namespace NorviZo.Extensions
{
    public static class EditableSampleEventExtensions
    {
        public static SampleEvent ToSampleEvent(this EditableSampleEvent editableSampleEvent, int? quoteId, string projectId, User primarySampler, User secondarySampler, SampleEventStatus? overrideStatus = null)
        {

            // LastModifiedDateTime fills two consecutive argument positions, and three positions
            // receive null.
            var sampleEvent = new SampleEvent(
                null,
                editableSampleEvent.Status,
                quoteId,
                projectId,
                null,
                editableSampleEvent.Name,
                editableSampleEvent.MatrixIds,
                editableSampleEvent.DefaultMatrixInfoList,
                primarySampler,
                secondarySampler,
                editableSampleEvent.TurnAroundDays,
                editableSampleEvent.Biohazard,
                editableSampleEvent.DisplayAnalysisGroups,
                editableSampleEvent.SamplePointMeta,
                null,
                editableSampleEvent.LastModifiedDateTime,
                editableSampleEvent.LastModifiedDateTime,
                editableSampleEvent.IsTemplate,
                editableSampleEvent.TemplateName);
                
            return sampleEvent;
        }
    }
}
