using NorviZo.BusinessLogicLayer.Models;

namespace NorviZo.BusinessLogicLayer.ViewModelItemWrappers
{
    /// <summary>
    /// Bottle checklist row: how many bottles of a type the point's analyses call for and how
    /// many are collected.
    /// </summary>
    public class SuggestedBottleItem
    {
        private readonly BottleType _bottleType;
        private readonly int _recommendedCount;
        private readonly int _collectedCount;

        public string ImagePath { get; private set; }

        public string Name => _bottleType.Name;
        public string Volume => _bottleType.Volume;

        /// <summary>
        /// Collected over recommended, e.g. "1/3".
        /// </summary>
        public string CountQuantity => $"{_collectedCount}/{_recommendedCount}";

        public SamplePointCollectedState CollectedState =>
            _collectedCount <= 0 ? SamplePointCollectedState.NotCollected
            : _collectedCount < _recommendedCount ? SamplePointCollectedState.PartiallyCollected
            : SamplePointCollectedState.FullyCollected;

        public SuggestedBottleItem(BottleType bottleType, int recommendedCount, int collectedCount, string imagePath)
        {
            _bottleType = bottleType;
            _recommendedCount = recommendedCount;
            _collectedCount = collectedCount;
            ImagePath = imagePath;
        }
    }
}
