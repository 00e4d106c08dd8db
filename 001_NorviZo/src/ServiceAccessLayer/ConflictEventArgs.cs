/*
 * Carries the project id, sample event id and error message of a conflict; the constructor sets
 * them, and only derived classes can change them later.
 */
namespace NorviZo.ServiceAccessLayer
{
    public class ConflictEventArgs
    {
        public string ProjectId { get; protected set; }
        public long SampleEventId { get; protected set; }
        public string ErrorMessage { get; protected set; }

        public ConflictEventArgs(string projectId, long sampleEventId, string errorMessage)
        {
            ProjectId = projectId;
            SampleEventId = sampleEventId;
            ErrorMessage = errorMessage;
        }
    }
}
