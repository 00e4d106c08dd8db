/*
 * Describes one bottle entry of a sample point: its bottle type id, barcode, filtering, reason,
 * collection time and a deletion flag.
 */
using System;
using System.Runtime.Serialization;

namespace NorviZo.BusinessLogicLayer.Models
{
    /// <summary>
    /// A bottle collected at a sample point. A removed bottle keeps its place with CommitStatus
    /// Delete until the server has dropped it.
    /// </summary>
    [DataContract]
    public class SamplePointBottleCollectionInfo : BusinessEntity
    {
        public SamplePointBottleCollectionInfo()
        {
        }

        /// <summary>
        /// Only the type id and the barcode are required arguments. The rest default to null and
        /// IsDeleted is not set here, so a new entry is serialized without those keys.
        /// </summary>
        public SamplePointBottleCollectionInfo(int? bottleTypeId, string barcode, bool? filtered = null, string reason = null, DateTime? collectedDateTime = null)
        {
            BottleTypeId = bottleTypeId;
            Barcode = barcode;
            Filtered = filtered;
            Reason = reason;
            CollectedDateTime = collectedDateTime;
        }

        [DataMember(Name = "bottleTypeId", EmitDefaultValue = false)]
        public int? BottleTypeId { get; set; }

        [DataMember(Name = "barcode", EmitDefaultValue = false)]
        public string Barcode { get; set; }

        [DataMember(Name = "filtered", EmitDefaultValue = false)]
        public bool? Filtered { get; set; }

        [DataMember(Name = "reason", EmitDefaultValue = false)]
        public string Reason { get; set; }

        [DataMember(Name = "collectedDateTime", EmitDefaultValue = false)]
        public DateTime? CollectedDateTime { get; set; }

        /// <summary>
        /// Null is omitted when serialized, while false is still written because only the null
        /// default is skipped.
        /// </summary>
        [DataMember(Name = "isDeleted", EmitDefaultValue = false)]
        public bool? IsDeleted { get; set; }
    }
}
