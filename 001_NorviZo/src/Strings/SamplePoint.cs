/*
 * Sample point screen text: empty messages, the required name and type labels, the soil depth
 * range, start date, hold, description and alternative analysis.
 */
using System;

namespace NorviZo.Strings
{
    public static class SamplePoint
    {
        /// <summary>
        /// One message for when no points exist yet, and the next for when none is selected.
        /// </summary>
        public const string EmptyMessage = "Create your first Sample Point by tapping on the “+” button.";
        public const string SampleNotSelectedEmptyMessage = "No Sample Point selected.";

        public const string SampleNameRequiredLabel = "Sample Name *";
        public const string NamePlaceholder = "Enter name";

        public const string SampleTypeRequiredLabel = "Sample Type *";
        public const string MatrixRequiredLabel = "Matrix *";

        /// <summary>
        /// Soil depth is a minimum and maximum pair in metres, each with its own placeholder.
        /// </summary>
        public const string SoilDepthLabel = "Soil Depth (m)";
        public const string SoilDepthMinPlaceholder = "Add Minimum";
        public const string SoilDepthMaxPlaceholder = "Add Maximum";

        public const string SamplingStartDateLabel = "Sampling Start Date";
        public const string SamplingStartDatePlaceholder = "Add sampling start date";

        public const string HoldLabel = "Hold Sample";

        public const string DescriptionLabel = "Sample Description";
        public const string DescriptionPlaceholder = "Enter description";

        public const string AlternativeAnalysisLabel = "Alternative Analysis";
        public const string AlternativeAnalysisPlaceholder = "Add Optional Analysis";
    }
}
