/*
 * A Json.NET contract resolver that can be shared through its static Instance.
 */
using static NorviZo.BusinessLogicLayer.Models.BusinessEntity;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace NorviZo.BusinessLogicLayer.Utilities
{
    public class SerializerCommitIgnore : DefaultContractResolver
    {
        public static readonly SerializerCommitIgnore Instance = new SerializerCommitIgnore();

        protected override JsonProperty CreateProperty(System.Reflection.MemberInfo member, MemberSerialization memberSerialization)
        {
            JsonProperty property = base.CreateProperty(member, memberSerialization);

            // A property whose DeclaringType is CommitStatusEnum gets a ShouldSerialize of false,
            // so Json.NET leaves that property out of the output.
            if (property.DeclaringType == typeof(CommitStatusEnum))
            {
                property.ShouldSerialize = instance => false;
            }

            return property;
        }
    }

}
