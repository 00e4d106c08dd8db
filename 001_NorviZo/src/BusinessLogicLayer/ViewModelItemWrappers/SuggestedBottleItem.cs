using NorviZo.BusinessLogicLayer.Models;

namespace NorviZo.BusinessLogicLayer.ViewModelItemWrappers
{
    /// <summary>
    /// Bottle checklist row: how many bottles of a type the point's analyses call for and how
    /// many are collected.
    /// </summary>
    public class SuggestedBottleItem
    {
        public BottleType BottleType { get; private set; }
        public int RecommendedCount { get; private set; }
        public int CollectedCount { get; private set; }
        public string ImagePath { get; private set; }

        public string Name => BottleType.Name;
        public string Volume => BottleType.Volume;

        /// <summary>
        /// Collected over recommended, e.g. "1/3".
        /// </summary>
        public string CountQuantity => $"{CollectedCount}/{RecommendedCount}";

        public SamplePointCollectedState CollectedState =>
            CollectedCount <= 0 ? SamplePointCollectedState.NotCollected
            : CollectedCount < RecommendedCount ? SamplePointCollectedState.PartiallyCollected
            : SamplePointCollectedState.FullyCollected;

        public SuggestedBottleItem(BottleType bottleType, int recommendedCount, int collectedCount, string imagePath)
        {
            BottleType = bottleType;
            RecommendedCount = recommendedCount;
            CollectedCount = collectedCount;
            ImagePath = imagePath;
        }
    }
}
