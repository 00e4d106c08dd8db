/*
 * Whether a default sample type is chosen: None, the default, or Select.
 */
namespace NorviZo.BusinessLogicLayer.ViewModels
{
    public enum DefaultSampleTypeSegmentType
    {
        None,
        Select
    }
}
