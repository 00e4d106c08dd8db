namespace NorviZo.BusinessLogicLayer.Models
{
    /// <summary>
    /// Counts of a sample event's points by collected and analysis state; built in memory only.
    /// </summary>
    public class SampleEventReport
    {
        public int AnalysisSetCount { get; set; }

        public int OnHoldCount { get; set; }

        public int FullyCollectedCount { get; set; }

        public int PartiallyCollectedCount { get; set; }

        public int NotCollectedCount { get; set; }
    }
}
