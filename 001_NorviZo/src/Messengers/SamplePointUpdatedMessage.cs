/*
 * A messenger message that carries one SamplePoint from a sender to subscribers; the point is set
 * in the constructor and can't be replaced afterwards.
 */
using NorviZo.BusinessLogicLayer.Models;
using MvvmCross.Plugin.Messenger;

namespace NorviZo.Messengers
{
    public class SamplePointUpdatedMessage : MvxMessage
    {
        public SamplePointUpdatedMessage(object sender, SamplePoint samplePoint) : base(sender)
        {
            SamplePoint = samplePoint;
        }

        public SamplePoint SamplePoint { get; private set; }
    }
}
