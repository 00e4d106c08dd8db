/*
 * Section kinds and row kinds for a sample point's details and required analysis, from name and
 * sample type to soil depth and start date.
 */
namespace NorviZo.BusinessLogicLayer.DTO.Form
{
    public enum SamplePointDetailsFormSectionType
    {
        Details,
        AnalysisRequired
    }

    public enum SamplePointDetailsFormItemType
    {
        Empty,
        Name,
        Description,
        SampleType,
        SampleSubType,
        OnHold,
        AnalysisGroup,
        AlternativeAnalysis,
        SoilDepth,
        SamplingStartDate
    }
}
