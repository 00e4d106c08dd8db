/*
 * Section kinds and row kinds for editing a sample event, with a Template section and a
 * TemplateName row placed last in each enum.
 */
namespace NorviZo.BusinessLogicLayer.DTO.Form
{
    public enum EditSampleEventFormSectionType
    {
        Site,
        SampleTypes,
        DefaultSampleTypes,
        Biosecurity,
        AnalysisGroups,
        OtherInformation,
        Template
    }

    public enum EditSampleEventFormItemType
    {
        SiteName,
        PrimarySampler,
        SecondarySampler,
        SampleType,
        DefaultSampleTypeToggle,
        DefaultSampleType,
        IsBiosecurityRisk,
        TypeOfRisk,
        ActiveAnalysisGroups,
        TurnaroundTime,
        Save,
        TemplateName
    }
}
