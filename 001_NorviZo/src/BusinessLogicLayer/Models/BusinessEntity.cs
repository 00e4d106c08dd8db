/*
 * Abstract base for stored entities, giving each a string SQLite primary key and an optional
 * commit status, and deriving whether the entity is synced from that status.
 */
namespace NorviZo.BusinessLogicLayer.Models
{
    using System.Runtime.Serialization;

    using Newtonsoft.Json;
    using Newtonsoft.Json.Converters;
    using SQLite;

    [DataContract]
    public abstract class BusinessEntity : IBusinessEntity
    {
        /// <summary>
        /// A null key is left out of the serialized output.
        /// </summary>
        [DataMember(Name = "_guId", EmitDefaultValue = false)]
        [PrimaryKey]
        public string _guId { get; set; }

        [JsonConverter(typeof(StringEnumConverter))]
        public enum CommitStatusEnum
        {
            [EnumMember(Value = "ok")]
            Ok,
            [EnumMember(Value = "delete")]
            Delete,
            [EnumMember(Value = "create")]
            Create,
            [EnumMember(Value = "update")]
            Update,
            [EnumMember(Value = "revise")]
            Revise
        }

        [DataMember(Name = "commitStatus", EmitDefaultValue = false)]
        public CommitStatusEnum? CommitStatus { get; set; }

        /// <summary>
        /// Computed on demand, so it is excluded from the SQLite table and from JSON.
        /// </summary>
        [Ignore]
        [JsonIgnore]
        public bool IsSynced
        {
            get
            {
                // A null status counts as synced, as does Ok; Create, Update, Delete or Revise
                // gives false.
                return !this.CommitStatus.HasValue || this.CommitStatus.Value == BusinessEntity.CommitStatusEnum.Ok;
            }
        }
    }
}
