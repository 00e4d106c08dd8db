using System.Runtime.Serialization;

namespace NorviZo.BusinessLogicLayer.DTO
{
    /// <summary>
    /// Answer of the sign-in and token renewal calls.
    /// </summary>
    [DataContract]
    public class AuthenticateDto
    {
        [DataMember(Name = "token", EmitDefaultValue = false)]
        public string Token { get; set; }

        [DataMember(Name = "refreshToken", EmitDefaultValue = false)]
        public string RefreshToken { get; set; }
    }
}
