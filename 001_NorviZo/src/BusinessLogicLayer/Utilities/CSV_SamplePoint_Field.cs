namespace NorviZo.BusinessLogicLayer.Utilities
{
    /// <summary>
    /// This defines the sample point index columns when manually importing sample points
    /// </summary>
    public static class CSV_SamplePoint_Field
    {
        /// <summary>
        /// Zero-based column indexes in an imported sample point CSV row. A row needs at least 5
        /// fields to reach SoilDepthMax.
        /// </summary>
        public const int Name = 0;
        public const int MatrixCode = 1;
        public const int SubMatrixCode = 2;
        /// <summary>
        /// Depths are in metres, as the soil depth label states.
        /// </summary>
        public const int SoilDepthMin = 3;
        public const int SoilDepthMax = 4;
    }
}
