/*
 * Maps each collected state one to one onto the label type of the same name. Any other value, such
 * as an undefined number cast to the enum, throws InvalidDataException.
 */
using System;
using System.IO;
using NorviZo.BusinessLogicLayer.Models;

namespace NorviZo.Android.Views.Extensions.Helpers
{
    public class SamplePointCollectedStatusConverter
    {
        public static SamplePointStatusLabelType Convert(SamplePointCollectedState value)
        {
            switch (value)
            {
                case SamplePointCollectedState.FullyCollected:
                    return SamplePointStatusLabelType.FullyCollected;
                case SamplePointCollectedState.PartiallyCollected:
                    return SamplePointStatusLabelType.PartiallyCollected;
                case SamplePointCollectedState.NotCollected:
                    return SamplePointStatusLabelType.NotCollected;
                default:
                    throw new InvalidDataException("value is not supported");
            }
        }
    }
}
