using System.Runtime.Serialization;
using NorviZo.BusinessLogicLayer.Models;

namespace NorviZo.BusinessLogicLayer.DTO
{
    /// <summary>
    /// The signed-in user's profile: the user, the account, the client contact and the region.
    /// </summary>
    [DataContract]
    public class UserAccountResponseDto
    {
        [DataMember(Name = "user", EmitDefaultValue = false)]
        public User User { get; set; }

        [DataMember(Name = "account", EmitDefaultValue = false)]
        public Account Account { get; set; }

        [DataMember(Name = "contact", EmitDefaultValue = false)]
        public Contact Contact { get; set; }

        [DataMember(Name = "currentRegionName", EmitDefaultValue = false)]
        public string CurrentRegionName { get; set; }
    }
}
