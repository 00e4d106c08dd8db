using System.Runtime.Serialization;

namespace NorviZo.BusinessLogicLayer.Models
{
    /// <summary>
    /// Table in the database's creation sequence; the code keeps no credentials in it.
    /// </summary>
    [DataContract]
    public class UserCredentials : BusinessEntity
    {
    }

    /// <summary>
    /// Table in the database's creation sequence; the profile itself is kept as User and Account.
    /// </summary>
    [DataContract]
    public class UserProfile : BusinessEntity
    {
    }
}
