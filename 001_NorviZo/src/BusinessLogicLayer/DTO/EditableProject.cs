/*
 * Carries the editable fields of a project, with value-style Equals and GetHashCode plus ToString
 * and ToJson output. Instances come from one of three places. From takes the core fields directly
 * from a caller. Clone flattens a Project, reducing its samplers and manager to email values and
 * its lab to an id. Json.NET uses the protected parameterless constructor, which bypasses the
 * required checks. The public constructor rejects a null QuoteId, Name or ProjectManagerId with
 * InvalidDataException; every other member may be null.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization;
using System.Text;
using System.Linq;
using Newtonsoft.Json;
using SQLite;
using NorviZo.BusinessLogicLayer.Models;

namespace NorviZo.BusinessLogicLayer.DTO
{ 
    /// <summary>
    /// The three list properties carry SQLite's Ignore attribute, so a SQLite-net mapping of this
    /// type stores only the scalar members. For JSON, the DataMember names give the keys and
    /// EmitDefaultValue=false drops null members.
    /// </summary>
    [DataContract]
    public class EditableProject :  IEquatable<EditableProject>
    {

        /// <summary>
        /// Initializes a new instance of the <see cref="EditableProject" /> class.
        /// </summary>
        [JsonConstructorAttribute]
        protected EditableProject() { }

        /// <summary>
        /// Wraps the constructor with named arguments for the fields a caller edits. QuoteId
        /// arrives as a non-nullable int, so it always passes the required check, while a null Name
        /// or ProjectManagerId throws. SampleEventsUri, Created and Modified stay null. The lists
        /// are stored as passed, so later changes the caller makes to them show through this
        /// object.
        /// </summary>
        public static EditableProject From(int QuoteId, string Name, string ProjectManagerId, bool RequiresApproval, List<string> SamplerIds, int? LabId, string Office, string PurchaseOrderNumber, List<string> NotificationResults, List<string> NotificationInvoices)
        {
            return new EditableProject(
                QuoteId: QuoteId,
                Name: Name,
                ProjectManagerId: ProjectManagerId,
                RequiresApproval: RequiresApproval,
                SamplerIds: SamplerIds,
                LabId: LabId,
                Office: Office,
                PurchaseOrderNumber: PurchaseOrderNumber,
                NotificationResults: NotificationResults,
                NotificationInvoices: NotificationInvoices
                );
        }
                
        /// <summary>
        /// Initializes a new instance of the <see cref="EditableProject" /> class.
        /// </summary>
        /// <param name="QuoteId">QuoteId (required).</param>
        /// <param name="Name">Name (required).</param>
        /// <param name="ProjectManagerId">ProjectManagerId (required).</param>
        /// <param name="RequiresApproval">RequiresApproval.</param>
        /// <param name="SamplerIds">SamplerIds.</param>
        /// <param name="LabId">LabId.</param>
        /// <param name="Office">Office.</param>
        /// <param name="PurchaseOrderNumber">PurchaseOrderNumber.</param>
        /// <param name="NotificationResults">NotificationResults.</param>
        /// <param name="NotificationInvoices">NotificationInvoices.</param>
        /// <param name="SampleEventsUri">SampleEventsUri.</param>
        /// <param name="Created">Created.</param>
        /// <param name="Modified">Modified.</param>
        public EditableProject(int? QuoteId= default(int?), string Name= default(string), string ProjectManagerId= default(string), bool? RequiresApproval= default(bool?), List<string> SamplerIds= default(List<string>), int? LabId= default(int?), string Office= default(string), string PurchaseOrderNumber= default(string), List<string> NotificationResults= default(List<string>), List<string> NotificationInvoices= default(List<string>), string SampleEventsUri= default(string), DateTime? Created= default(DateTime?), DateTime? Modified= default(DateTime?))
        {
            // to ensure "QuoteId" is required (not null)
            if (QuoteId == null)
            {
                // Checks run in the order QuoteId, Name, ProjectManagerId and stop at the first
                // null; an empty string passes. Called with no arguments, the constructor fails on
                // QuoteId.
                throw new InvalidDataException("QuoteId is a required property for EditableProject and cannot be null");
            }
            else
            {
                this.QuoteId = QuoteId;
            }
            // to ensure "Name" is required (not null)
            if (Name == null)
            {
                throw new InvalidDataException("Name is a required property for EditableProject and cannot be null");
            }
            else
            {
                this.Name = Name;
            }
            // to ensure "ProjectManagerId" is required (not null)
            if (ProjectManagerId == null)
            {
                throw new InvalidDataException("ProjectManagerId is a required property for EditableProject and cannot be null");
            }
            else
            {
                this.ProjectManagerId = ProjectManagerId;
            }
            // The optional members are copied as given. Lists are kept by reference, not copied.
            this.RequiresApproval = RequiresApproval;
            this.SamplerIds = SamplerIds;
            this.LabId = LabId;
            this.Office = Office;
            this.PurchaseOrderNumber = PurchaseOrderNumber;
            this.NotificationResults = NotificationResults;
            this.NotificationInvoices = NotificationInvoices;
            this.SampleEventsUri = SampleEventsUri;
            this.Created = Created;
            this.Modified = Modified;
        }
        
        /// <summary>
        /// Builds a new EditableProject from a Project and neither reads nor changes this instance.
        /// Each sampler is reduced to its Email, in Samplers order, and the project manager's Email
        /// becomes ProjectManagerId. The loop and the member accesses need Samplers, ProjectManager
        /// and Lab to be set on the source. A null QuoteId, Name or manager Email on the source
        /// makes the constructor throw InvalidDataException.
        /// </summary>
        public EditableProject Clone(Project projectSource)
        {
            List<string> samplersId = new List<string>();
            
            foreach (User sampler in projectSource.Samplers)
                samplersId.Add(sampler.Email);

            // The arguments are positional, so they must stay in the constructor's parameter
            // order. Reordering constructor parameters of the same type would silently shift
            // values, for example swapping Office and PurchaseOrderNumber. NotificationResults and
            // NotificationInvoices are passed on exactly as Project returns them.
            return new EditableProject(projectSource.QuoteId, projectSource.Name, projectSource.ProjectManager.Email,
                projectSource.RequiresApproval, samplersId, projectSource.Lab.Id, projectSource.Office,
                projectSource.PurchaseOrderNumber,
                projectSource.NotificationResults, projectSource.NotificationInvoices, projectSource.SampleEventsUri,
                projectSource.Created, projectSource.Modified);
        }

        /// <summary>
        /// Gets or Sets QuoteId
        /// </summary>
        [DataMember(Name="quoteId", EmitDefaultValue=false)]
        public int? QuoteId { get; set; }

        /// <summary>
        /// Gets or Sets Name
        /// </summary>
        [DataMember(Name="name", EmitDefaultValue=false)]
        public string Name { get; set; }

        /// <summary>
        /// Gets or Sets ProjectManagerId
        /// </summary>
        [DataMember(Name="projectManagerId", EmitDefaultValue=false)]
        public string ProjectManagerId { get; set; }

        /// <summary>
        /// Gets or Sets RequiresApproval
        /// </summary>
        [DataMember(Name="requiresApproval", EmitDefaultValue=false)]
        public bool? RequiresApproval { get; set; }

        /// <summary>
        /// Gets or Sets SamplerIds
        /// </summary>
        [DataMember(Name="samplerIds", EmitDefaultValue=false)]
        [Ignore]
        public List<string> SamplerIds { get; set; }

        /// <summary>
        /// Gets or Sets LabId
        /// </summary>
        [DataMember(Name="labId", EmitDefaultValue=false)]
        public int? LabId { get; set; }

        /// <summary>
        /// Gets or Sets Office
        /// </summary>
        [DataMember(Name="office", EmitDefaultValue=false)]
        public string Office { get; set; }

        /// <summary>
        /// Gets or Sets PurchaseOrderNumber
        /// </summary>
        [DataMember(Name="purchaseOrderNumber", EmitDefaultValue=false)]
        public string PurchaseOrderNumber { get; set; }

        /// <summary>
        /// Gets or Sets NotificationResults
        /// </summary>
        [DataMember(Name="notificationResults", EmitDefaultValue=false)]
        [Ignore]
        public List<string> NotificationResults { get; set; }

        /// <summary>
        /// Gets or Sets NotificationInvoices
        /// </summary>
        [DataMember(Name="notificationInvoices", EmitDefaultValue=false)]
        [Ignore]
        public List<string> NotificationInvoices { get; set; }

        /// <summary>
        /// Gets or Sets SampleEventsUri
        /// </summary>
        [DataMember(Name="sampleEventsUri", EmitDefaultValue=false)]
        public string SampleEventsUri { get; set; }

        /// <summary>
        /// Gets or Sets Created
        /// </summary>
        [DataMember(Name="created", EmitDefaultValue=false)]
        public DateTime? Created { get; set; }

        /// <summary>
        /// Gets or Sets Modified
        /// </summary>
        [DataMember(Name="modified", EmitDefaultValue=false)]
        public DateTime? Modified { get; set; }

        /// <summary>
        /// Returns the string presentation of the object
        /// </summary>
        /// <returns>String presentation of the object</returns>
        public override string ToString()
        {
            // Writes one "  Property: value" line per property, with nothing after the colon when
            // the value is null. List members are printed through their own ToString, which for
            // List<T> is the type name rather than the items.
            var sb = new StringBuilder();
            sb.Append("class EditableProject {\n");
            sb.Append("  QuoteId: ").Append(QuoteId).Append("\n");
            sb.Append("  Name: ").Append(Name).Append("\n");
            sb.Append("  ProjectManagerId: ").Append(ProjectManagerId).Append("\n");
            sb.Append("  RequiresApproval: ").Append(RequiresApproval).Append("\n");
            sb.Append("  SamplerIds: ").Append(SamplerIds).Append("\n");
            sb.Append("  LabId: ").Append(LabId).Append("\n");
            sb.Append("  Office: ").Append(Office).Append("\n");
            sb.Append("  PurchaseOrderNumber: ").Append(PurchaseOrderNumber).Append("\n");
            sb.Append("  NotificationResults: ").Append(NotificationResults).Append("\n");
            sb.Append("  NotificationInvoices: ").Append(NotificationInvoices).Append("\n");
            sb.Append("  SampleEventsUri: ").Append(SampleEventsUri).Append("\n");
            sb.Append("  Created: ").Append(Created).Append("\n");
            sb.Append("  Modified: ").Append(Modified).Append("\n");
            sb.Append("}\n");
            return sb.ToString();
        }
  
        /// <summary>
        /// Returns the JSON string presentation of the object
        /// </summary>
        /// <returns>JSON string presentation of the object</returns>
        public string ToJson()
        {
            // Produces indented Json.NET output keyed by the DataMember names, such as "quoteId"
            // and "samplerIds", with null members left out.
            return JsonConvert.SerializeObject(this, Formatting.Indented);
        }

        /// <summary>
        /// Returns true if objects are equal
        /// </summary>
        /// <param name="input">Object to be compared</param>
        /// <returns>Boolean</returns>
        public override bool Equals(object input)
        {
            // Any argument that is not an EditableProject, null included, becomes null through as
            // and compares unequal.
            return this.Equals(input as EditableProject);
        }

        /// <summary>
        /// Returns true if EditableProject instances are equal
        /// </summary>
        /// <param name="input">Instance of EditableProject to be compared</param>
        /// <returns>Boolean</returns>
        public bool Equals(EditableProject input)
        {
            // A null argument never counts as equal.
            if (input == null)
                return false;

            // There are thirteen clauses, each true when == holds (including both sides null) or
            // when Equals on this side agrees. The three string lists must both be non-null and
            // satisfy SequenceEqual, so order and duplicates count: ["a", "b"] differs from ["b",
            // "a"] and from ["a", "b", "b"]. String members compare ordinally and
            // case-sensitively, so "Office" and "office" differ.
            return 
                (
                    this.QuoteId == input.QuoteId ||
                    this.QuoteId != null &&
                    this.QuoteId.Equals(input.QuoteId)
                ) && 
                (
                    this.Name == input.Name ||
                    this.Name != null &&
                    this.Name.Equals(input.Name)
                ) && 
                (
                    this.ProjectManagerId == input.ProjectManagerId ||
                    this.ProjectManagerId != null &&
                    this.ProjectManagerId.Equals(input.ProjectManagerId)
                ) && 
                (
                    this.RequiresApproval == input.RequiresApproval ||
                    this.RequiresApproval != null &&
                    this.RequiresApproval.Equals(input.RequiresApproval)
                ) && 
                (
                    this.SamplerIds == input.SamplerIds ||
                    this.SamplerIds != null &&
                    input.SamplerIds != null &&
                    this.SamplerIds.SequenceEqual(input.SamplerIds)
                ) && 
                (
                    this.LabId == input.LabId ||
                    this.LabId != null &&
                    this.LabId.Equals(input.LabId)
                ) && 
                (
                    this.Office == input.Office ||
                    this.Office != null &&
                    this.Office.Equals(input.Office)
                ) && 
                (
                    this.PurchaseOrderNumber == input.PurchaseOrderNumber ||
                    this.PurchaseOrderNumber != null &&
                    this.PurchaseOrderNumber.Equals(input.PurchaseOrderNumber)
                ) && 
                (
                    this.NotificationResults == input.NotificationResults ||
                    this.NotificationResults != null &&
                    input.NotificationResults != null &&
                    this.NotificationResults.SequenceEqual(input.NotificationResults)
                ) && 
                (
                    this.NotificationInvoices == input.NotificationInvoices ||
                    this.NotificationInvoices != null &&
                    input.NotificationInvoices != null &&
                    this.NotificationInvoices.SequenceEqual(input.NotificationInvoices)
                ) && 
                (
                    this.SampleEventsUri == input.SampleEventsUri ||
                    this.SampleEventsUri != null &&
                    this.SampleEventsUri.Equals(input.SampleEventsUri)
                ) && 
                (
                    this.Created == input.Created ||
                    this.Created != null &&
                    this.Created.Equals(input.Created)
                ) && 
                (
                    this.Modified == input.Modified ||
                    this.Modified != null &&
                    this.Modified.Equals(input.Modified)
                );
        }

        /// <summary>
        /// Gets the hash code
        /// </summary>
        /// <returns>Hash code</returns>
        public override int GetHashCode()
        {
            // Folds the thirteen properties in the same order Equals uses, starting from seed 41
            // with multiplier 59. Null properties are skipped without a multiply step, and
            // unchecked lets the arithmetic wrap. Example: if QuoteId is 7 and everything else is
            // null, int's hash is its own value, so the result is 41 * 59 + 7 = 2426.
            unchecked // Overflow is fine, just wrap
            {
                int hash = 41;
                if (this.QuoteId != null)
                    hash = hash * 59 + this.QuoteId.GetHashCode();
                if (this.Name != null)
                    hash = hash * 59 + this.Name.GetHashCode();
                if (this.ProjectManagerId != null)
                    hash = hash * 59 + this.ProjectManagerId.GetHashCode();
                if (this.RequiresApproval != null)
                    hash = hash * 59 + this.RequiresApproval.GetHashCode();
                if (this.SamplerIds != null)
                    hash = hash * 59 + this.SamplerIds.GetHashCode();
                if (this.LabId != null)
                    hash = hash * 59 + this.LabId.GetHashCode();
                if (this.Office != null)
                    hash = hash * 59 + this.Office.GetHashCode();
                if (this.PurchaseOrderNumber != null)
                    hash = hash * 59 + this.PurchaseOrderNumber.GetHashCode();
                if (this.NotificationResults != null)
                    hash = hash * 59 + this.NotificationResults.GetHashCode();
                if (this.NotificationInvoices != null)
                    hash = hash * 59 + this.NotificationInvoices.GetHashCode();
                if (this.SampleEventsUri != null)
                    hash = hash * 59 + this.SampleEventsUri.GetHashCode();
                if (this.Created != null)
                    hash = hash * 59 + this.Created.GetHashCode();
                if (this.Modified != null)
                    hash = hash * 59 + this.Modified.GetHashCode();
                return hash;
            }
        }

    }

}
