namespace NorviZo.BusinessLogicLayer.ViewModels
{
    /// <summary>
    /// Sample points are entered by hand or imported from a CSV file.
    /// </summary>
    public enum SampleDetailSegmentType
    {
        Manual,
        Import
    }
}
