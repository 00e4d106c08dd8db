/*
 * Holds the biohazard answer of a sample event, carried as JSON in the event's _biohazard text.
 */
using System.Runtime.Serialization;

namespace NorviZo.BusinessLogicLayer.Models
{
    /// <summary>
    /// Whether a sample event's site carries a biosecurity risk, and which.
    /// </summary>
    [DataContract]
    public class SampleEventBiohazard : BusinessEntity
    {
        public SampleEventBiohazard()
        {
        }

        public SampleEventBiohazard(bool? isRisk, string riskDescription)
        {
            IsRisk = isRisk;
            RiskDescription = riskDescription;
        }

        /// <summary>
        /// Null means unanswered and is left out when serialized; false is still written, because
        /// only the null default is skipped.
        /// </summary>
        [DataMember(Name = "isRisk", EmitDefaultValue = false)]
        public bool? IsRisk { get; set; }

        [DataMember(Name = "riskDescription", EmitDefaultValue = false)]
        public string RiskDescription { get; set; }
    }
}
