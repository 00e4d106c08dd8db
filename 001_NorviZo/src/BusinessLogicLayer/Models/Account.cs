using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using SQLite;

namespace NorviZo.BusinessLogicLayer.Models
{
    /// <summary>
    /// The client account of the signed-in user, with its users, labs and matrices. The lists are
    /// kept by AccountRepository as JSON text in the _users, _labs and _matrices columns.
    /// </summary>
    [DataContract]
    public class Account : BusinessEntity
    {
        [DataMember(Name = "id", EmitDefaultValue = false)]
        public int? Id { get; set; }

        [DataMember(Name = "name", EmitDefaultValue = false)]
        public string Name { get; set; }

        [DataMember(Name = "users", EmitDefaultValue = false)]
        [Ignore]
        public List<User> Users { get; set; }

        [DataMember(Name = "labs", EmitDefaultValue = false)]
        [Ignore]
        public List<Laboratory> Labs { get; set; }

        [DataMember(Name = "matrices", EmitDefaultValue = false)]
        [Ignore]
        public List<Matrice> Matrices { get; set; }

        /// <summary>
        /// Email of the user the account was stored for; local only.
        /// </summary>
        public string _userId { get; set; }

        public string _users { get; set; }

        public string _labs { get; set; }

        public string _matrices { get; set; }

        /// <summary>
        /// Users whose status is active, in list order.
        /// </summary>
        public IEnumerable<User> GetActiveUsers()
        {
            return (Users ?? new List<User>()).Where(u => u.Status == User.StatusEnum.Active);
        }

        /// <summary>
        /// Active users with the project manager role.
        /// </summary>
        public IEnumerable<User> GetActiveProjectManagers()
        {
            return GetActiveUsers().Where(u => u.Role == User.RoleEnum.Projectmanager);
        }
    }
}
