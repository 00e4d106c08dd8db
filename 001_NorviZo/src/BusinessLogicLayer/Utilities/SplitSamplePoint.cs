/*
 * Holds a pair of sample points, a source and a target, both set by the constructor; the private
 * setters keep outside code from reassigning either one.
 */
using NorviZo.BusinessLogicLayer.Models;

namespace NorviZo.BusinessLogicLayer.Utilities
{
    class SplitSamplePoint
    {
        public SamplePoint FromSamplePoint { get; private set; }

        public SamplePoint ToSamplePoint { get; private set; }

        public SplitSamplePoint(SamplePoint fromSamplePoint, SamplePoint toSamplePoint)
        {
            FromSamplePoint = fromSamplePoint;
            ToSamplePoint = toSamplePoint;
        }
    }
}
