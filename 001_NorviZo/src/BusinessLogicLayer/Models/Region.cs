using System.Runtime.Serialization;

namespace NorviZo.BusinessLogicLayer.Models
{
    /// <summary>
    /// A region the user signs in to. Regions have no id: the name is the key, locally and at
    /// sign-in.
    /// </summary>
    [DataContract]
    public class Region : BusinessEntity
    {
        [DataMember(Name = "name", EmitDefaultValue = false)]
        public string Name { get; set; }

        [DataMember(Name = "bottleGuidePdfUrl", EmitDefaultValue = false)]
        public string BottleGuidePdfUrl { get; set; }

        /// <summary>
        /// Regions match by name, so a sync keeps the stored rows that are still listed.
        /// </summary>
        public override bool Equals(object obj)
        {
            var other = obj as Region;
            return other != null && Name == other.Name;
        }

        public override int GetHashCode()
        {
            return Name == null ? 0 : Name.GetHashCode();
        }
    }
}
