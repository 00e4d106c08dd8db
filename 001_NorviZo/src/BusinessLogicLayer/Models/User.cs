using System.Runtime.Serialization;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace NorviZo.BusinessLogicLayer.Models
{
    /// <summary>
    /// A user of a client account. The user's email is its key, locally and on the server.
    /// </summary>
    [DataContract]
    public class User : BusinessEntity
    {
        [JsonConverter(typeof(StringEnumConverter))]
        public enum RoleEnum
        {
            [EnumMember(Value = "projectmanager")]
            Projectmanager,
            [EnumMember(Value = "sampler")]
            Sampler
        }

        [JsonConverter(typeof(StringEnumConverter))]
        public enum StatusEnum
        {
            [EnumMember(Value = "active")]
            Active,
            [EnumMember(Value = "locked")]
            Locked,
            [EnumMember(Value = "pending")]
            Pending,
            [EnumMember(Value = "registered")]
            Registered,
            [EnumMember(Value = "suspended")]
            Suspended
        }

        [DataMember(Name = "email", EmitDefaultValue = false)]
        public string Email { get; set; }

        [DataMember(Name = "firstName", EmitDefaultValue = false)]
        public string FirstName { get; set; }

        [DataMember(Name = "lastName", EmitDefaultValue = false)]
        public string LastName { get; set; }

        [DataMember(Name = "mobile", EmitDefaultValue = false)]
        public string Mobile { get; set; }

        [DataMember(Name = "office", EmitDefaultValue = false)]
        public string Office { get; set; }

        [DataMember(Name = "role")]
        public RoleEnum Role { get; set; }

        [DataMember(Name = "status")]
        public StatusEnum Status { get; set; }

        [DataMember(Name = "clientContactId", EmitDefaultValue = false)]
        public int? ClientContactId { get; set; }

        /// <summary>
        /// First and last name, e.g. "Jane Smith". Computed, so neither stored nor sent.
        /// </summary>
        public string FullName
        {
            get { return $"{FirstName} {LastName}".Trim(); }
        }

        /// <summary>
        /// First name and last initial, e.g. "Jane S.".
        /// </summary>
        public string ShortName
        {
            get { return string.IsNullOrEmpty(LastName) ? FirstName : $"{FirstName} {LastName.Substring(0, 1)}."; }
        }

        /// <summary>
        /// Upper-case initials, e.g. "JS".
        /// </summary>
        public string Initials
        {
            get { return (Initial(FirstName) + Initial(LastName)).ToUpperInvariant(); }
        }

        private static string Initial(string name)
        {
            return string.IsNullOrEmpty(name) ? string.Empty : name.Substring(0, 1);
        }

        /// <summary>
        /// The same user by e-mail, so a project's copy of a user matches the account's.
        /// </summary>
        public override bool Equals(object obj)
        {
            var other = obj as User;
            return other != null && string.Equals(Email, other.Email, System.StringComparison.OrdinalIgnoreCase);
        }

        public override int GetHashCode()
        {
            return Email == null ? 0 : Email.ToLowerInvariant().GetHashCode();
        }
    }
}
