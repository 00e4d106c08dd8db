namespace NorviZo.BusinessLogicLayer.Utilities
{
    /// <summary>
    /// Defines the boundaries on sample points that a user can create during a creation process.
    /// This prevents the incorrect creation of excessive sample points
    /// </summary>
    public static class SamplePoint_Limits
    {
        /// <summary>
        /// Caps NumSamplePoints on the create sample event form.
        /// </summary>
        public const int MaxCreatedSamplePoints = 50;
    }
}
