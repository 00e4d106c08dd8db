/*
 * Section kinds and row kinds for the screen that picks sample points to split.
 */
namespace NorviZo.BusinessLogicLayer.DTO.Form
{
    public enum SplitSamplePointsFormSectionType
    {
        Header,
        Site,
        SamplePoints
    }

    public enum SplitSamplePointsFormItemType
    {
        SiteName,
        SampleEventInfoHint,
        SelectSamplesHint,
        SelectSamplePoint
    }
}
