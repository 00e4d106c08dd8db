using System.Collections.Generic;
using System.Runtime.Serialization;

namespace NorviZo.BusinessLogicLayer.DTO
{
    /// <summary>
    /// Body of a bottle order for a sample event.
    /// </summary>
    [DataContract]
    public class BottleRequestDto
    {
        public BottleRequestDto(int requiredDays, string address, string notes, List<SampleEventRequestBottleTypesDto> bottles)
        {
            RequiredDays = requiredDays;
            Address = address;
            Notes = notes;
            Bottles = bottles;
        }

        /// <summary>
        /// In how many days the bottles are needed.
        /// </summary>
        [DataMember(Name = "requiredDays")]
        public int RequiredDays { get; set; }

        [DataMember(Name = "address", EmitDefaultValue = false)]
        public string Address { get; set; }

        [DataMember(Name = "notes", EmitDefaultValue = false)]
        public string Notes { get; set; }

        [DataMember(Name = "bottles", EmitDefaultValue = false)]
        public List<SampleEventRequestBottleTypesDto> Bottles { get; set; }
    }

    /// <summary>
    /// How many bottles of one type are ordered.
    /// </summary>
    [DataContract]
    public class SampleEventRequestBottleTypesDto
    {
        public SampleEventRequestBottleTypesDto(int bottleTypeId, int quantity)
        {
            BottleTypeId = bottleTypeId;
            Quantity = quantity;
        }

        [DataMember(Name = "bottleTypeId")]
        public int BottleTypeId { get; set; }

        [DataMember(Name = "quantity")]
        public int Quantity { get; set; }
    }
}
