using System.Runtime.Serialization;

namespace NorviZo.BusinessLogicLayer.DTO
{
    /// <summary>
    /// One message of an error answer; the server sends an array of these.
    /// </summary>
    [DataContract]
    public class APIError
    {
        [DataMember(Name = "message", EmitDefaultValue = false)]
        public string Message { get; set; }
    }
}
