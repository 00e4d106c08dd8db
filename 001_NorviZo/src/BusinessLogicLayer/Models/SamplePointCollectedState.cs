/*
 * How far a sample point has been collected: not at all, partly or fully.
 */
namespace NorviZo.BusinessLogicLayer.Models
{
    public enum SamplePointCollectedState
    {
        NotCollected,
        PartiallyCollected,
        FullyCollected
    }
}
