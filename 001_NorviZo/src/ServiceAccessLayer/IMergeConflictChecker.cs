/*
 * Decides asynchronously whether a conflict should be shown for a sample event in a project.
 */
using System.Threading.Tasks;

namespace NorviZo.ServiceAccessLayer
{
    public interface IMergeConflictChecker
    {
        Task<bool> ShouldShowConflictForSampleEvent(long sampleEventId, string projectId);
    }
}
