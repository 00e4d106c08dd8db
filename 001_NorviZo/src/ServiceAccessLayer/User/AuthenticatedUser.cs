/*
 * A user profile model with role and status enums, three flags derived from them, and its JSON
 * text as its string form. Every property has a public setter, and a parameterless constructor
 * sits beside the full one, so an instance can be created empty and filled property by property.
 */
using Newtonsoft.Json;

namespace NorviZo.ServiceAccessLayer.User
{
    public class AuthenticatedUser : IUser
    {
        public NorviZo.BusinessLogicLayer.Models.User.RoleEnum Role { get; set; }
        public string Email { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string Mobile { get; set; }
        public string Office { get; set; }
        public NorviZo.BusinessLogicLayer.Models.User.StatusEnum Status { get; set; }

        /// <summary>
        /// True only for Active; any other status gives false.
        /// </summary>
        public bool IsActive =>
            Status == NorviZo.BusinessLogicLayer.Models.User.StatusEnum.Active;

        /// <summary>
        /// Role holds one value, so IsProjectManager and IsSampler are never both true; any other
        /// role leaves both false.
        /// </summary>
        public bool IsProjectManager =>
            Role == NorviZo.BusinessLogicLayer.Models.User.RoleEnum.Projectmanager;

        public bool IsSampler =>
            Role == NorviZo.BusinessLogicLayer.Models.User.RoleEnum.Sampler;

        public AuthenticatedUser(string email,
            string firstname,
            string lastname,
            string mobile,
            string office,
            NorviZo.BusinessLogicLayer.Models.User.RoleEnum role,
            NorviZo.BusinessLogicLayer.Models.User.StatusEnum status)
        {
            Email = email;
            FirstName = firstname;
            LastName = lastname;
            Mobile = mobile;
            Office = office;
            Role = role;
            Status = status;
        }

        public AuthenticatedUser()
        {
        }

        /// <summary>
        /// Newtonsoft serializes public getter-only properties, so IsActive, IsProjectManager and
        /// IsSampler appear in the output along with the stored fields.
        /// </summary>
        public override string ToString() => JsonConvert.SerializeObject(this);
    }
}
