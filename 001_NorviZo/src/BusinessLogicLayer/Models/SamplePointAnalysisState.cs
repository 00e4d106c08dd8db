/*
 * Whether a sample point has analysis set, is on hold, or both.
 */
namespace NorviZo.BusinessLogicLayer.Models
{
    public enum SamplePointAnalysisState
    {
        AnalysisNotSet,
        AnalysisSet,
        OnHold,
        AnalysisSetOnHold
    }
}
