/*
 * Holds whether a sample point is highly contaminated and the reason, as a nested part of the
 * point's JSON.
 */
using System.Runtime.Serialization;

namespace NorviZo.BusinessLogicLayer.Models
{
    /// <summary>
    /// Whether a sample point is highly contaminated, and why.
    /// </summary>
    [DataContract]
    public class SamplePointContamination : BusinessEntity
    {
        public SamplePointContamination()
        {
        }

        public SamplePointContamination(bool? isHighlyContaminated, string reason)
        {
            IsHighlyContaminated = isHighlyContaminated;
            Reason = reason;
        }

        /// <summary>
        /// Null leaves the key out of the serialized contract; false is still written, because only
        /// the null default is skipped.
        /// </summary>
        [DataMember(Name = "isHighlyContaminated", EmitDefaultValue = false)]
        public bool? IsHighlyContaminated { get; set; }

        [DataMember(Name = "reason", EmitDefaultValue = false)]
        public string Reason { get; set; }
    }
}
