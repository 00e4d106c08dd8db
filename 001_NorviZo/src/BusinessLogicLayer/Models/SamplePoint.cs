/*
 * Defines one sample point as a wire contract, with its nested objects and lists carrying SQLite's
 * Ignore attribute. Equals decides whether two copies are the same point, first by server Id and
 * otherwise by _guId. GetHashCode stays constant so that it agrees with that two-way test, and
 * ToString gives a short label with both keys and the name.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using SQLite;

namespace NorviZo.BusinessLogicLayer.Models
{
    /// <summary>
    /// A sample point of a sample event. It is stored inside its event's _samplePoints JSON, not
    /// as a row of its own. Its create twin is DTO.CreateSamplePointDto.
    /// </summary>
    [DataContract]
    public class SamplePoint : BusinessEntity
    {
        /// <summary>
        /// Empty constructor for code that fills a point member by member.
        /// </summary>
        public SamplePoint()
        {
        }

        /// <summary>
        /// Assigns each argument to the member of the same name with no checks; for example,
        /// MinimumSoilDepth is not compared with MaximumSoilDepth.
        /// </summary>
        public SamplePoint(long? id, string name, string description, bool? onhold, SamplePointAdditionalInfo additional, List<SelectedSamplePointAnalysisGroup> selectedAnalysis, string alternativeAnalysis, List<SamplePointBottleCollectionInfo> bottleCollections, int? unknownCollections, DateTime? collectionDate, SamplePointContamination contamination, double? minimumSoilDepth, double? maximumSoilDepth, DateTime? samplingStartDate, DateTime? created, DateTime? modified, DateTime? lastModifiedDateTime)
        {
            Id = id;
            Name = name;
            Description = description;
            Onhold = onhold;
            Additional = additional;
            SelectedAnalysis = selectedAnalysis;
            AlternativeAnalysis = alternativeAnalysis;
            BottleCollections = bottleCollections;
            UnknownCollections = unknownCollections;
            CollectionDate = collectionDate;
            Contamination = contamination;
            MinimumSoilDepth = minimumSoilDepth;
            MaximumSoilDepth = maximumSoilDepth;
            SamplingStartDate = samplingStartDate;
            Created = created;
            Modified = modified;
            LastModifiedDateTime = lastModifiedDateTime;
        }

        [DataMember(Name = "id", EmitDefaultValue = false)]
        public long? Id { get; set; }

        [DataMember(Name = "name", EmitDefaultValue = false)]
        public string Name { get; set; }

        [DataMember(Name = "description", EmitDefaultValue = false)]
        public string Description { get; set; }

        /// <summary>
        /// The wire key is onHold even though the property is spelled Onhold.
        /// </summary>
        [DataMember(Name = "onHold", EmitDefaultValue = false)]
        public bool? Onhold { get; set; }

        [DataMember(Name = "additional", EmitDefaultValue = false)]
        [Ignore]
        public SamplePointAdditionalInfo Additional { get; set; }

        [DataMember(Name = "selectedAnalysis", EmitDefaultValue = false)]
        [Ignore]
        public List<SelectedSamplePointAnalysisGroup> SelectedAnalysis { get; set; }

        [DataMember(Name = "alternativeAnalysis", EmitDefaultValue = false)]
        public string AlternativeAnalysis { get; set; }

        [DataMember(Name = "bottleCollections", EmitDefaultValue = false)]
        [Ignore]
        public List<SamplePointBottleCollectionInfo> BottleCollections { get; set; }

        [DataMember(Name = "unknownCollections", EmitDefaultValue = false)]
        public int? UnknownCollections { get; set; }

        [DataMember(Name = "collectionDate", EmitDefaultValue = false)]
        public DateTime? CollectionDate { get; set; }

        [DataMember(Name = "contamination", EmitDefaultValue = false)]
        [Ignore]
        public SamplePointContamination Contamination { get; set; }

        /// <summary>
        /// The depths are plain numbers; no unit or order is enforced here.
        /// </summary>
        [DataMember(Name = "minimumSoilDepth", EmitDefaultValue = false)]
        public double? MinimumSoilDepth { get; set; }

        [DataMember(Name = "maximumSoilDepth", EmitDefaultValue = false)]
        public double? MaximumSoilDepth { get; set; }

        [DataMember(Name = "samplingStartDate", EmitDefaultValue = false)]
        public DateTime? SamplingStartDate { get; set; }

        [DataMember(Name = "created", EmitDefaultValue = false)]
        public DateTime? Created { get; set; }

        [DataMember(Name = "modified", EmitDefaultValue = false)]
        public DateTime? Modified { get; set; }

        /// <summary>
        /// Modified and LastModifiedDateTime are separate members, and nothing here keeps them in
        /// step.
        /// </summary>
        [DataMember(Name = "lastModifiedDateTime", EmitDefaultValue = false)]
        public DateTime? LastModifiedDateTime { get; set; }

        /// <summary>
        /// The same point in another copy: equal Ids when both have one, else equal _guIds (a
        /// point created offline has no Id until the server answers).
        /// </summary>
        public override bool Equals(object obj)
        {
            var other = obj as SamplePoint;
            if (other == null)
                return false;
            // Ids win when both sides have one: Id 5 and Id 6 differ even when their _guIds match.
            if (Id != null && other.Id != null)
                return Id == other.Id;
            // Otherwise the _guIds decide; for example, a stored copy with Id 5 and _guId g equals
            // an offline copy with no Id and _guId g. A null _guId never matches.
            return _guId != null && _guId == other._guId;
        }

        /// <summary>
        /// Constant: equal points may differ in Id or in _guId, so neither can feed the hash.
        /// </summary>
        public override int GetHashCode()
        {
            // Hash sets and dictionaries still find the right point, because with one shared hash
            // they compare entries by Equals.
            return 0;
        }

        public override string ToString()
        {
            // A null Id or _guId prints as nothing, giving for example "SamplePoint 12  Well A"
            // when _guId is null.
            return $"SamplePoint {Id} {_guId} {Name}";
        }
    }
}
