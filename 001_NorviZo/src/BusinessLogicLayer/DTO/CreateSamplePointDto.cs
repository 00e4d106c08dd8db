/*
 * Holds the data for creating a sample point, with value-style comparison and text output. Callers
 * either use FromName, which fills every required member with an empty container and stamps the
 * modification time, or call the full constructor, which throws InvalidDataException on the first
 * required member that is null. Json.NET instead goes through the protected parameterless
 * constructor and the property setters, so deserialized instances skip those null checks. Equals
 * and GetHashCode walk the same fourteen properties in the same order, comparing and hashing lists
 * element by element.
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
    /// Because the class is a DataContract, Json.NET uses the camelCase DataMember names as JSON
    /// keys, and EmitDefaultValue=false drops members that are null. The complex members carry
    /// SQLite's Ignore attribute, so a SQLite-net table mapping of this type stores only the scalar
    /// properties, while JSON carries all of them.
    /// </summary>
    [DataContract]
    public class CreateSamplePointDto : BusinessEntity, IEquatable<CreateSamplePointDto>
    {

        /// <summary>
        /// Initializes a new instance of the <see cref="CreateSamplePointDto" /> class.
        /// </summary>
        [JsonConstructorAttribute]
        protected CreateSamplePointDto() { }

        /// <summary>
        /// Builds a minimal DTO from a name: the required collections start empty, contamination
        /// starts as a new default object, and the matrix and sub-matrix ids go into the additional
        /// info. Description, OnHold, CollectionDate, SamplingStartDate and the other optional
        /// members stay null. A null name still reaches the constructor and throws
        /// InvalidDataException there. Example: FromName("P1", 3) gives Additional.MatrixId 3,
        /// SubMatrixId null, both depths null, and LastModifiedDateTime set to the current UTC
        /// time.
        /// </summary>
        public static CreateSamplePointDto FromName(string name, int? matrixId, int? subMatrixId = null, double? minimumSoilDepth = null, double? maximumSoilDepth = null)
        {
            // Empty lists, not null ones, are needed to pass the constructor's required checks for
            // SelectedAnalysis and BottleCollections.
            List<SelectedSamplePointAnalysisGroup> selectedAnalysis = new List<SelectedSamplePointAnalysisGroup>();
            SamplePointAdditionalInfo additional = new SamplePointAdditionalInfo()
            {
                MatrixId = matrixId,
                SubMatrixId = subMatrixId
            };
            List<SamplePointBottleCollectionInfo> bottleCollections = new List<SamplePointBottleCollectionInfo>();
            // Contamination is also required by the constructor, so a default instance is supplied
            // instead of null.
            SamplePointContamination contamination = new SamplePointContamination();
            // The name goes in positionally as the first parameter and everything else by name, so
            // this call does not depend on the order of the optional parameters. UtcNow keeps the
            // stamp independent of the device's time zone.
            return new CreateSamplePointDto(
                name,
                Additional: additional,
                SelectedAnalysis: selectedAnalysis,
                BottleCollections: bottleCollections,
                Contamination: contamination,
                MinimumSoilDepth: minimumSoilDepth,
                MaximumSoilDepth: maximumSoilDepth,
                LastModifiedDateTime: DateTime.UtcNow
                );
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="CreateSamplePointDto" /> class.
        /// </summary>
        /// <param name="Name">Name (required).</param>
        /// <param name="Description">Description.</param>
        /// <param name="OnHold">OnHold.</param>
        /// <param name="Additional">Additional (required).</param>
        /// <param name="SelectedAnalysis">SelectedAnalysis (required).</param>
        /// <param name="AlternativeAnalysis">AlternativeAnalysis.</param>
        /// <param name="BottleCollections">BottleCollections (required).</param>
        /// <param name="UnknownCollections">UnknownCollections.</param>
        /// <param name="CollectionDate">CollectionDate.</param>
        /// <param name="Contamination">Contamination (required).</param>
        /// <param name="MinimumSoilDepth">MinimumSoilDepth.</param>
        /// <param name="MaximumSoilDepth">MaximumSoilDepth.</param>
        /// <param name="SamplingStartDate">SamplingStartDate.</param>
        /// <param name="LastModifiedDateTime">LastModifiedDateTime.</param>
        public CreateSamplePointDto(string Name= default(string), string Description= default(string), bool? OnHold= default(bool?), SamplePointAdditionalInfo Additional= default(SamplePointAdditionalInfo), List<SelectedSamplePointAnalysisGroup> SelectedAnalysis= default(List<SelectedSamplePointAnalysisGroup>), string AlternativeAnalysis = default(string), List<SamplePointBottleCollectionInfo> BottleCollections= default(List<SamplePointBottleCollectionInfo>), int? UnknownCollections= default(int?), DateTime? CollectionDate= default(DateTime?), SamplePointContamination Contamination= default(SamplePointContamination), double? MinimumSoilDepth = default(double?), double? MaximumSoilDepth = default(double?), DateTime? SamplingStartDate = default(DateTime?), DateTime? LastModifiedDateTime = default(DateTime?))
        {
            // to ensure "Name" is required (not null)
            if (Name == null)
            {
                // Required members are checked in the order Name, Additional, SelectedAnalysis,
                // BottleCollections, Contamination, and the first null one throws, so the message
                // names only that member and no instance is returned. Because every parameter
                // defaults to null, a call with no arguments fails on Name. Empty strings and
                // empty lists pass these checks.
                throw new InvalidDataException("Name is a required property for CreateSamplePointDto and cannot be null");
            }
            else
            {
                this.Name = Name;
            }
            // to ensure "Additional" is required (not null)
            if (Additional == null)
            {
                throw new InvalidDataException("Additional is a required property for CreateSamplePointDto and cannot be null");
            }
            else
            {
                this.Additional = Additional;
            }
            // to ensure "SelectedAnalysis" is required (not null)
            if (SelectedAnalysis == null)
            {
                throw new InvalidDataException("SelectedAnalysis is a required property for CreateSamplePointDto and cannot be null");
            }
            else
            {
                this.SelectedAnalysis = SelectedAnalysis;
            }
            // to ensure "BottleCollections" is required (not null)
            if (BottleCollections == null)
            {
                throw new InvalidDataException("BottleCollections is a required property for CreateSamplePointDto and cannot be null");
            }
            else
            {
                this.BottleCollections = BottleCollections;
            }
            // to ensure "Contamination" is required (not null)
            if (Contamination == null)
            {
                throw new InvalidDataException("Contamination is a required property for CreateSamplePointDto and cannot be null");
            }
            else
            {
                this.Contamination = Contamination;
            }
            // The remaining members are optional and copied as given, null included. No ordering
            // between MinimumSoilDepth and MaximumSoilDepth is enforced here.
            this.Description = Description;
            this.OnHold = OnHold;
            this.AlternativeAnalysis = AlternativeAnalysis;
            this.UnknownCollections = UnknownCollections;
            this.CollectionDate = CollectionDate;
            this.MinimumSoilDepth = MinimumSoilDepth;
            this.MaximumSoilDepth = MaximumSoilDepth;
            this.SamplingStartDate = SamplingStartDate;
            this.LastModifiedDateTime = LastModifiedDateTime;
        }
        
        /// <summary>
        /// Gets or Sets Name
        /// </summary>
        [DataMember(Name="name", EmitDefaultValue=false)]
        public string Name { get; set; }

        /// <summary>
        /// Gets or Sets Description
        /// </summary>
        [DataMember(Name="description", EmitDefaultValue=false)]
        public string Description { get; set; }

        /// <summary>
        /// Gets or Sets OnHold
        /// </summary>
        [DataMember(Name="onHold", EmitDefaultValue=false)]
        public bool? OnHold { get; set; }

        /// <summary>
        /// Gets or Sets Additional
        /// </summary>
        [DataMember(Name="additional", EmitDefaultValue=false)]
        [Ignore]
        public SamplePointAdditionalInfo Additional { get; set; }

        /// <summary>
        /// Gets or Sets SelectedAnalysis
        /// </summary>
        [DataMember(Name="selectedAnalysis", EmitDefaultValue=false)]
        [Ignore]
        public List<SelectedSamplePointAnalysisGroup> SelectedAnalysis { get; set; }

        /// <summary>
        /// Gets or Sets AlternativeAnalysis
        /// </summary>
        [DataMember(Name="alternativeAnalysis", EmitDefaultValue=false)]
        public string AlternativeAnalysis { get; set; }

        /// <summary>
        /// Gets or Sets BottleCollections
        /// </summary>
        [DataMember(Name="bottleCollections", EmitDefaultValue=false)]
        [Ignore]
        public List<SamplePointBottleCollectionInfo> BottleCollections { get; set; }

        /// <summary>
        /// Gets or Sets UnknownCollections
        /// </summary>
        [DataMember(Name="unknownCollections", EmitDefaultValue=false)]
        public int? UnknownCollections { get; set; }

        /// <summary>
        /// Gets or Sets CollectionDate
        /// </summary>
        [DataMember(Name="collectionDate", EmitDefaultValue=false)]
        public DateTime? CollectionDate { get; set; }

        /// <summary>
        /// Gets or Sets Contamination
        /// </summary>
        [DataMember(Name="contamination", EmitDefaultValue=false)]
        [Ignore]
        public SamplePointContamination Contamination { get; set; }

        /// <summary>
        /// Gets or Sets MaximumSoilDepth
        /// </summary>
        [DataMember(Name="maximumSoilDepth", EmitDefaultValue=false)]
        public double? MaximumSoilDepth { get; set; }

        /// <summary>
        /// Gets or Sets MinimumSoilDepth
        /// </summary>
        [DataMember(Name="minimumSoilDepth", EmitDefaultValue=false)]
        public double? MinimumSoilDepth { get; set; }

        /// <summary>
        /// Gets or Sets SamplingStartDate
        /// </summary>
        [DataMember(Name="samplingStartDate", EmitDefaultValue=false)]
        public DateTime? SamplingStartDate { get; set; }

        /// <summary>
        /// Gets or Sets LastModifiedDateTime
        /// </summary>
        [DataMember(Name="lastModifiedDateTime", EmitDefaultValue=false)]
        public DateTime? LastModifiedDateTime { get; set; }

        /// <summary>
        /// Returns the string presentation of the object
        /// </summary>
        /// <returns>String presentation of the object</returns>
        public override string ToString()
        {
            // Builds a multi-line dump with one "  Property: value" line per property. A null
            // value appends nothing, so that line ends right after the colon and space. Members
            // are appended through their own ToString, so a List<T> shows its type name rather
            // than its items.
            var sb = new StringBuilder();
            sb.Append("class CreateSamplePointDto {\n");
            sb.Append("  Name: ").Append(Name).Append("\n");
            sb.Append("  Description: ").Append(Description).Append("\n");
            sb.Append("  OnHold: ").Append(OnHold).Append("\n");
            sb.Append("  Additional: ").Append(Additional).Append("\n");
            sb.Append("  SelectedAnalysis: ").Append(SelectedAnalysis).Append("\n");
            sb.Append("  AlternativeAnalysis: ").Append(AlternativeAnalysis).Append("\n");
            sb.Append("  BottleCollections: ").Append(BottleCollections).Append("\n");
            sb.Append("  UnknownCollections: ").Append(UnknownCollections).Append("\n");
            sb.Append("  CollectionDate: ").Append(CollectionDate).Append("\n");
            sb.Append("  Contamination: ").Append(Contamination).Append("\n");
            sb.Append("  MaximumSoilDepth: ").Append(MaximumSoilDepth).Append("\n");
            sb.Append("  MinimumSoilDepth: ").Append(MinimumSoilDepth).Append("\n");
            sb.Append("  SamplingStartDate: ").Append(SamplingStartDate).Append("\n");
            sb.Append("  LastModifiedDateTime: ").Append(LastModifiedDateTime).Append("\n");
            sb.Append("}\n");
            return sb.ToString();
        }
  
        /// <summary>
        /// Returns the JSON string presentation of the object
        /// </summary>
        /// <returns>JSON string presentation of the object</returns>
        public string ToJson()
        {
            // Serializes with Json.NET in indented form. Because of the DataContract attributes,
            // keys follow the DataMember names, such as "minimumSoilDepth", and null members are
            // left out.
            return JsonConvert.SerializeObject(this, Formatting.Indented);
        }

        /// <summary>
        /// Returns true if objects are equal
        /// </summary>
        /// <param name="input">Object to be compared</param>
        /// <returns>Boolean</returns>
        public override bool Equals(object input)
        {
            // The as cast turns any argument that is not a CreateSamplePointDto, including null,
            // into null, and the typed overload answers null with false.
            return this.Equals(input as CreateSamplePointDto);
        }

        /// <summary>
        /// Returns true if CreateSamplePointDto instances are equal
        /// </summary>
        /// <param name="input">Instance of CreateSamplePointDto to be compared</param>
        /// <returns>Boolean</returns>
        public bool Equals(CreateSamplePointDto input)
        {
            // A null argument never counts as equal.
            if (input == null)
                return false;

            // Each clause holds when == already holds, which covers both sides being null;
            // otherwise it calls Equals on this side, and nullable numbers and dates compare by
            // value, so 2.5 equals 2.5. Lists must both be non-null and satisfy SequenceEqual:
            // same length and element-wise Equals in the same order, so [a, b] and [b, a] differ.
            // Only the properties declared in this class are compared, not members inherited from
            // BusinessEntity.
            return 
                (
                    this.Name == input.Name ||
                    this.Name != null &&
                    this.Name.Equals(input.Name)
                ) && 
                (
                    this.Description == input.Description ||
                    this.Description != null &&
                    this.Description.Equals(input.Description)
                ) && 
                (
                    this.OnHold == input.OnHold ||
                    this.OnHold != null &&
                    this.OnHold.Equals(input.OnHold)
                ) && 
                (
                    this.Additional == input.Additional ||
                    this.Additional != null &&
                    this.Additional.Equals(input.Additional)
                ) && 
                (
                    this.SelectedAnalysis == input.SelectedAnalysis ||
                    this.SelectedAnalysis != null &&
                    input.SelectedAnalysis != null &&
                    this.SelectedAnalysis.SequenceEqual(input.SelectedAnalysis)
                ) && 
                (
                    this.AlternativeAnalysis == input.AlternativeAnalysis ||
                    this.AlternativeAnalysis != null &&
                    this.AlternativeAnalysis.Equals(input.AlternativeAnalysis)
                ) && 
                (
                    this.BottleCollections == input.BottleCollections ||
                    this.BottleCollections != null &&
                    input.BottleCollections != null &&
                    this.BottleCollections.SequenceEqual(input.BottleCollections)
                ) && 
                (
                    this.UnknownCollections == input.UnknownCollections ||
                    this.UnknownCollections != null &&
                    this.UnknownCollections.Equals(input.UnknownCollections)
                ) && 
                (
                    this.CollectionDate == input.CollectionDate ||
                    this.CollectionDate != null &&
                    this.CollectionDate.Equals(input.CollectionDate)
                ) && 
                (
                    this.Contamination == input.Contamination ||
                    this.Contamination != null &&
                    this.Contamination.Equals(input.Contamination)
                ) && 
                (
                    this.MaximumSoilDepth == input.MaximumSoilDepth ||
                    this.MaximumSoilDepth != null &&
                    this.MaximumSoilDepth.Equals(input.MaximumSoilDepth)
                ) && 
                (
                    this.MinimumSoilDepth == input.MinimumSoilDepth ||
                    this.MinimumSoilDepth != null &&
                    this.MinimumSoilDepth.Equals(input.MinimumSoilDepth)
                ) && 
                (
                    this.SamplingStartDate == input.SamplingStartDate ||
                    this.SamplingStartDate != null &&
                    this.SamplingStartDate.Equals(input.SamplingStartDate)
                ) && 
                (
                    this.LastModifiedDateTime == input.LastModifiedDateTime ||
                    this.LastModifiedDateTime != null &&
                    this.LastModifiedDateTime.Equals(input.LastModifiedDateTime)
                );
        }

        /// <summary>
        /// Gets the hash code
        /// </summary>
        /// <returns>Hash code</returns>
        public override int GetHashCode()
        {
            // Combines the same fourteen properties that Equals compares, in the same order.
            // unchecked lets the multiply-and-add wrap on overflow instead of throwing in a
            // checked build.
            unchecked // Overflow is fine, just wrap
            {
                // With seed 41 and multiplier 59, the result depends on property order. A null
                // property is skipped entirely, with no multiply step. Example: if only Name is
                // set and its hash is h, the result is 41 * 59 + h = 2419 + h.
                int hash = 41;
                if (this.Name != null)
                    hash = hash * 59 + this.Name.GetHashCode();
                if (this.Description != null)
                    hash = hash * 59 + this.Description.GetHashCode();
                if (this.OnHold != null)
                    hash = hash * 59 + this.OnHold.GetHashCode();
                if (this.Additional != null)
                    hash = hash * 59 + this.Additional.GetHashCode();
                // Lists are hashed by content. Each element folds in as h * 31 + element hash, and
                // a null element counts as 0, which matches the element-wise SequenceEqual in
                // Equals as long as the element types keep their own Equals and GetHashCode
                // consistent. An empty list adds 0 but still multiplies the running hash by 59, so
                // it hashes differently from a null list.
                if (this.SelectedAnalysis != null)
                    hash = hash * 59 + this.SelectedAnalysis.Aggregate(0, (h, item) => h * 31 + (item == null ? 0 : item.GetHashCode()));
                if (this.AlternativeAnalysis != null)
                    hash = hash * 59 + this.AlternativeAnalysis.GetHashCode();
                if (this.BottleCollections != null)
                    hash = hash * 59 + this.BottleCollections.Aggregate(0, (h, item) => h * 31 + (item == null ? 0 : item.GetHashCode()));
                if (this.UnknownCollections != null)
                    hash = hash * 59 + this.UnknownCollections.GetHashCode();
                if (this.CollectionDate != null)
                    hash = hash * 59 + this.CollectionDate.GetHashCode();
                if (this.Contamination != null)
                    hash = hash * 59 + this.Contamination.GetHashCode();
                if (this.MaximumSoilDepth != null)
                    hash = hash * 59 + this.MaximumSoilDepth.GetHashCode();
                if (this.MinimumSoilDepth != null)
                    hash = hash * 59 + this.MinimumSoilDepth.GetHashCode();
                if (this.SamplingStartDate != null)
                    hash = hash * 59 + this.SamplingStartDate.GetHashCode();
                if (this.LastModifiedDateTime != null)
                    hash = hash * 59 + this.LastModifiedDateTime.GetHashCode();
                return hash;
            }
        }

    }

}
