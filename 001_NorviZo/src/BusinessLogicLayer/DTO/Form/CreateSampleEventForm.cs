/*
 * Section kinds and row kinds for the create-sample-event form: a new, previous or template event,
 * site and samplers, sample types, sample points, biosecurity, analysis groups and turnaround.
 */
namespace NorviZo.BusinessLogicLayer.DTO.Form
{
    public enum CreateSampleEventFormSectionType
    {
        Header,
        CreateNew,
        SelectPrevious,
        SelectTemplate,
        Site,
        SampleTypes,
        SampleDetails,
        Biosecurity,
        AnalysisGroups,
        OtherInformation,
        /// <summary>
        /// DefaultSampleTypes comes last; adding members before it would change the numbers of
        /// later members.
        /// </summary>
        DefaultSampleTypes
    }

    public enum CreateSampleEventFormItemType
    {
        /// <summary>
        /// Empty is member zero, so it is the default value of a field of this type.
        /// </summary>
        Empty,
        CreateToggle,
        SampleEventsEmpty,
        PreviousSampleEvent,
        SampleEventTemplate,
        SiteName,
        PrimarySampler,
        SecondarySampler,
        SampleType,
        DefaultSampleTypeToggle,
        DefaultSampleType,
        CreateSamplePointToggle,
        FileBrowse,
        FileSelected,
        NumSamplePoints,
        SamplePointPrefix,
        IsBiosecurityRisk,
        TypeOfRisk,
        ActiveAnalysisGroups,
        TurnaroundTime,
        Submit
    }
}
