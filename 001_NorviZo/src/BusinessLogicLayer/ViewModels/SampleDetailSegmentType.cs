namespace NorviZo.BusinessLogicLayer.ViewModels
{
    /// <summary>
    /// Sample points are entered by hand or imported from a CSV file.
    /// </summary>
    public enum SampleDetailSegmentType
    {
        Manual,
        Import,
        /// <summary>
        /// No segment chosen yet: no sample points are made with the event.
        /// </summary>
        Auto
    }
}
