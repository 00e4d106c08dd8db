/*
 * Text for sample event screens, where a sample event is shown as a COC: list headers and empty
 * messages, the three ways to start one, site and sampler labels, default matrix choices, sample
 * point set-up, biosecurity, analysis, turnaround and button text.
 */
using System;

namespace NorviZo.Strings
{
    public static class SampleEvent
    {
        public const string ListSectionHeaderTitle = "Active COC's";

        /// <summary>
        /// Separate empty messages for the review, completed and template lists.
        /// </summary>
        public const string EmptyMessageForReview = "There are no COCs to review.";
        public const string EmptyMessageCompleted = "There are no completed COCs available.";
        public const string EmptyMessageTemplates =
            "To get started, simply create a new COC and save as a template once complete.";

        /// <summary>
        /// These three labels match the blank, template and previous-event choices for starting a
        /// new COC.
        /// </summary>
        public const string BlankCocLabel = "Blank COC";
        public const string CocTemplateLabel = "Based off COC template";
        public const string PreviousCocLabel = "Based off previous COC";

        public const string TemplateNameRequiredLabel = "Template Name *";
        public const string TemplateNamePlaceholder = "Enter Template Name";

        public const string SiteNameRequiredLabel = "Site Name *";
        public const string SiteNamePlaceholder = "Enter Site Name";

        public const string PrimarySamplerRequiredLabel = "Primary Sampler*";

        public const string SecondarySamplerLabel = "Secondary Sampler";

        /// <summary>
        /// Segment titles for choosing no default matrix or picking one.
        /// </summary>
        public const string DefaultSampleTypeSegmentNone = "None";
        public const string DefaultSampleTypeSegmentSelect = "Select Default Matrix";

        /// <summary>
        /// Labels for creating sample points by hand or by importing them from a file.
        /// </summary>
        public const string NewSamplesLabel = "New Samples";

        public const string ImportSamplesLabel = "Import Sample Data";

        /// <summary>
        /// Count and name prefix of the sample points to create; the prefix placeholder reads None.
        /// </summary>
        public const string NumberOfSamplesLabel = "No. of sample points";

        public const string NumberOfSamplesPlaceholder = "Set No.";

        public const string SamplePrefixLabel = "Sample name reference prefix";

        public const string SamplePrefixPlaceholder = "None";

        public const string BiosecurityRiskLabel = "Does the site contain a biosecurity risk?";

        public const string BiosecurityRiskExampleLabel = "Sites that may contain fire ants, weed or contaminant.";

        public const string TypeOfRiskLabel = "Type of risk?";

        public const string TypeOfRiskPlaceholder = "Add details";

        public const string ActiveAnalysisGroupsLabel = "Active Analysis Groups";

        public const string TurnAroundTimeRequiredLabel = "Turn around time (Days) *";

        public const string TurnAroundTimePlaceholder = "Standard 5-7 days";

        /// <summary>
        /// Button text for creating a COC, saving one, or saving it as a template.
        /// </summary>
        public const string CreateCocLabel = "Create COC";
        public const string SaveCocLabel = "Save COC";
        public const string SaveCocTemplateLabel = "Save COC Template";

        public const string ApplyToSamplesLabel = "Apply to Samples";

        /// <summary>
        /// A format string: {0} takes the number of samples, so 3 gives "Confirm splitting 3
        /// samples from current COC into a new COC?".
        /// </summary>
        public const string ConfirmSplitFormatMessage = "Confirm splitting {0} samples from current COC into a new COC?";
    }
}
