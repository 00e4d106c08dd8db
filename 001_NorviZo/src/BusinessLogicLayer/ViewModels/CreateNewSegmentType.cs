/*
 * Ways to start a new sample event: blank, from a template or from a previous event.
 */
namespace NorviZo.BusinessLogicLayer.ViewModels
{
    public enum CreateNewSegmentType
    {
        Blank,
        SampleEventTemplate,
        PreviousSampleEvent
    }
}
