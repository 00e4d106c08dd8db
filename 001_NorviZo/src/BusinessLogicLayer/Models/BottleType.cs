using System.Runtime.Serialization;

namespace NorviZo.BusinessLogicLayer.Models
{
    /// <summary>
    /// A kind of sample bottle; scanned barcodes are matched to it by prefix.
    /// </summary>
    [DataContract]
    public class BottleType : BusinessEntity
    {
        [DataMember(Name = "id", EmitDefaultValue = false)]
        public int? Id { get; set; }

        [DataMember(Name = "name", EmitDefaultValue = false)]
        public string Name { get; set; }

        [DataMember(Name = "volume", EmitDefaultValue = false)]
        public string Volume { get; set; }

        [DataMember(Name = "prefix", EmitDefaultValue = false)]
        public string Prefix { get; set; }

        [DataMember(Name = "imageUrl", EmitDefaultValue = false)]
        public string ImageUrl { get; set; }

        /// <summary>
        /// True when collecting this type asks whether the sample was filtered.
        /// </summary>
        [DataMember(Name = "confirmFiltered", EmitDefaultValue = false)]
        public bool? ConfirmFiltered { get; set; }
    }
}
