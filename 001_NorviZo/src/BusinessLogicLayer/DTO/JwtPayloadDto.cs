using System.Runtime.Serialization;

namespace NorviZo.BusinessLogicLayer.DTO
{
    /// <summary>
    /// The claims of a sign-in token that the client reads. The lower-case members are the claim
    /// names.
    /// </summary>
    [DataContract]
    public class JwtPayloadDto
    {
        /// <summary>
        /// The user's email.
        /// </summary>
        [DataMember(Name = "id", EmitDefaultValue = false)]
        public string id { get; set; }

        /// <summary>
        /// Expiry in unix seconds.
        /// </summary>
        [DataMember(Name = "exp", EmitDefaultValue = false)]
        public long exp { get; set; }

        [DataMember(Name = "clientAccountId", EmitDefaultValue = false)]
        public string ClientAccountId { get; set; }

        /// <summary>
        /// The device id sent at sign-in.
        /// </summary>
        [DataMember(Name = "uuid", EmitDefaultValue = false)]
        public string Uuid { get; set; }
    }
}
