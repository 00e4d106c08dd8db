using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using SQLite;

namespace NorviZo.BusinessLogicLayer.Models
{
    /// <summary>
    /// A quote projects are created under. QuoteRepository keeps the contact and the sample point
    /// meta as JSON text in _contact and _samplePointMeta.
    /// </summary>
    [DataContract]
    public class Quote : BusinessEntity
    {
        [JsonConverter(typeof(StringEnumConverter))]
        public enum QuoteStatusEnum
        {
            [EnumMember(Value = "active")]
            Active
        }

        [DataMember(Name = "id", EmitDefaultValue = false)]
        public int? Id { get; set; }

        [DataMember(Name = "name", EmitDefaultValue = false)]
        public string Name { get; set; }

        [DataMember(Name = "quoteIdentifier", EmitDefaultValue = false)]
        public string QuoteIdentifier { get; set; }

        [DataMember(Name = "quoteStatus", EmitDefaultValue = false)]
        public QuoteStatusEnum? QuoteStatus { get; set; }

        [DataMember(Name = "expiration", EmitDefaultValue = false)]
        public DateTime? Expiration { get; set; }

        [DataMember(Name = "contact", EmitDefaultValue = false)]
        [Ignore]
        public Contact Contact { get; set; }

        [DataMember(Name = "samplePointMeta", EmitDefaultValue = false)]
        [Ignore]
        public List<MetaMatrixFieldDefinition> SamplePointMeta { get; set; }

        public string _contact { get; set; }

        public string _samplePointMeta { get; set; }

        /// <summary>
        /// Quotes match by server Id, so a sync keeps the stored rows that are still listed.
        /// </summary>
        public override bool Equals(object obj)
        {
            var other = obj as Quote;
            return other != null && Id == other.Id;
        }

        public override int GetHashCode()
        {
            return Id.GetHashCode();
        }
    }
}
