using System.Runtime.Serialization;

namespace NorviZo.BusinessLogicLayer.Models
{
    /// <summary>
    /// The client's contact person, sent with the user profile and with each quote.
    /// </summary>
    [DataContract]
    public class Contact : BusinessEntity
    {
        [DataMember(Name = "id", EmitDefaultValue = false)]
        public int? Id { get; set; }

        [DataMember(Name = "firstName", EmitDefaultValue = false)]
        public string FirstName { get; set; }

        [DataMember(Name = "fullName", EmitDefaultValue = false)]
        public string FullName { get; set; }

        [DataMember(Name = "phone", EmitDefaultValue = false)]
        public string Phone { get; set; }

        [DataMember(Name = "email", EmitDefaultValue = false)]
        public string Email { get; set; }
    }
}
