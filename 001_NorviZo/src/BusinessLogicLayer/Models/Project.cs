/*
 * Models a project as received from the server and as stored as a local SQLite row. Data-contract
 * members map the JSON names. SQLite skips members marked Ignore, so their contents are kept
 * locally only through the underscore string columns. Equality and hashing depend on the server Id
 * alone.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using SQLite;

namespace NorviZo.BusinessLogicLayer.Models
{
    /// <summary>
    /// A project under a quote. ProjectRepository keeps the manager, samplers, lab and notification
    /// lists as JSON text in the underscore columns. Its write-model twin is DTO.EditableProject.
    /// </summary>
    [DataContract]
    public class Project : BusinessEntity
    {
        /// <summary>
        /// StringEnumConverter makes Json.NET write the EnumMember value, so Active goes out as
        /// "active" rather than 0.
        /// </summary>
        [JsonConverter(typeof(StringEnumConverter))]
        public enum ProjectStatusEnum
        {
            /// <summary>
            /// Must stay the 0 member: queries compare the status with (int)Active.
            /// </summary>
            [EnumMember(Value = "active")]
            Active
        }

        [DataMember(Name = "id", EmitDefaultValue = false)]
        public string Id { get; set; }

        [DataMember(Name = "name", EmitDefaultValue = false)]
        public string Name { get; set; }

        [DataMember(Name = "quoteId", EmitDefaultValue = false)]
        public int? QuoteId { get; set; }

        [DataMember(Name = "projectManager", EmitDefaultValue = false)]
        [Ignore]
        public User ProjectManager { get; set; }

        [DataMember(Name = "samplers", EmitDefaultValue = false)]
        [Ignore]
        public List<User> Samplers { get; set; }

        [DataMember(Name = "lab", EmitDefaultValue = false)]
        [Ignore]
        public LabReference Lab { get; set; }

        [DataMember(Name = "office", EmitDefaultValue = false)]
        public string Office { get; set; }

        [DataMember(Name = "purchaseOrderNumber", EmitDefaultValue = false)]
        public string PurchaseOrderNumber { get; set; }

        [DataMember(Name = "notificationResults", EmitDefaultValue = false)]
        [Ignore]
        public List<string> NotificationResults { get; set; }

        [DataMember(Name = "notificationInvoices", EmitDefaultValue = false)]
        [Ignore]
        public List<string> NotificationInvoices { get; set; }

        [DataMember(Name = "requiresApproval", EmitDefaultValue = false)]
        public bool? RequiresApproval { get; set; }

        [DataMember(Name = "sampleEventsUri", EmitDefaultValue = false)]
        public string SampleEventsUri { get; set; }

        /// <summary>
        /// A null status is omitted. Active is still written, because the default of the nullable
        /// is null, not Active.
        /// </summary>
        [DataMember(Name = "projectStatus", EmitDefaultValue = false)]
        public ProjectStatusEnum? ProjectStatus { get; set; }

        [DataMember(Name = "created", EmitDefaultValue = false)]
        public DateTime? Created { get; set; }

        [DataMember(Name = "modified", EmitDefaultValue = false)]
        public DateTime? Modified { get; set; }

        /// <summary>
        /// Holds the JSON text of ProjectManager for the local row, since SQLite does not store the
        /// object itself.
        /// </summary>
        public string _projectManager { get; set; }

        public string _samplers { get; set; }

        public string _lab { get; set; }

        public string _notificationResults { get; set; }

        public string _notificationInvoices { get; set; }

        /// <summary>
        /// Projects match by server Id, so a sync keeps the stored rows that are still listed.
        /// </summary>
        public override bool Equals(object obj)
        {
            // The as cast also accepts subclasses. Two projects with null Ids count as equal, and
            // two projects with Id "P1" are equal whatever their names or dates.
            var other = obj as Project;
            return other != null && Id == other.Id;
        }

        public override int GetHashCode()
        {
            // A null Id maps to 0, so the hash agrees with Equals for projects without an Id.
            // HashSet, Distinct and similar hashed operations need the two methods to agree.
            return Id == null ? 0 : Id.GetHashCode();
        }
    }
}
