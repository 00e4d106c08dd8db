namespace NorviZo.BusinessLogicLayer.Utilities
{
    /// <summary>
    /// The header names an imported sample point CSV must have.
    /// </summary>
    public static class CSV_SamplePoint_Header
    {
        public static readonly string[] Headers = { "Name", "SampleType", "Matrix", "SoilDepthMin", "SoilDepthMax" };
    }
}
