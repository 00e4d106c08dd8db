using System.Runtime.Serialization;

namespace NorviZo.BusinessLogicLayer.Models
{
    /// <summary>
    /// Reference to a lab or legal entity: a project's lab and a laboratory's own reference.
    /// </summary>
    [DataContract]
    public class LabReference : BusinessEntity
    {
        [DataMember(Name = "id", EmitDefaultValue = false)]
        public int? Id { get; set; }

        [DataMember(Name = "code", EmitDefaultValue = false)]
        public string Code { get; set; }

        [DataMember(Name = "description", EmitDefaultValue = false)]
        public string Description { get; set; }
    }
}
