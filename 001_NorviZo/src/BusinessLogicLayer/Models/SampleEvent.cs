/*
 * Holds one sample event as both a server contract and a local SQLite row. Scalar members such as
 * Id, Status, QuoteId, names and dates map straight to columns. Every object or list member
 * carries SQLite's Ignore attribute, so it reaches the row only through the underscore string of
 * the same name. DataMember names give the camelCase wire keys, and with EmitDefaultValue false a
 * null member is left out of what is serialized. Equality by Id lets a stored copy and a fetched
 * copy be matched.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using SQLite;

namespace NorviZo.BusinessLogicLayer.Models
{
    /// <summary>
    /// A sample event (COC) of a project, with its sample points. SampleEventRepository keeps the
    /// object and list members as JSON text in the underscore columns, the whole point list in
    /// _samplePoints, and rebuilds Matrices from the account. Its write-model twin is
    /// DTO.EditableSampleEvent.
    /// </summary>
    [DataContract]
    public class SampleEvent : BusinessEntity
    {
        /// <summary>
        /// Needed wherever an event is created empty and then filled member by member, as when
        /// SQLite maps a row.
        /// </summary>
        public SampleEvent()
        {
        }

        /// <summary>
        /// Assigns each argument to the member of the same name and nothing more, so Matrices and
        /// the eight underscore text columns stay null here.
        /// </summary>
        public SampleEvent(long? id, SampleEventStatus? status, int? quoteId, string projectId, string cocNumber, string name, List<int> matrixIds, List<DefaultMatrixInfo> defaultMatrixInfoList, User primarySampler, User secondarySampler, int? turnAroundDays, SampleEventBiohazard biohazard, List<DisplayAnalysisGroup> displayAnalysisGroups, List<MetaMatrixFieldDefinition> samplePointMeta, List<SamplePoint> samplePoints, DateTime? created, DateTime? modified, bool? isTemplate, string templateName)
        {
            Id = id;
            Status = status;
            QuoteId = quoteId;
            ProjectId = projectId;
            CocNumber = cocNumber;
            Name = name;
            MatrixIds = matrixIds;
            DefaultMatrixInfoList = defaultMatrixInfoList;
            PrimarySampler = primarySampler;
            SecondarySampler = secondarySampler;
            TurnAroundDays = turnAroundDays;
            Biohazard = biohazard;
            DisplayAnalysisGroups = displayAnalysisGroups;
            SamplePointMeta = samplePointMeta;
            SamplePoints = samplePoints;
            Created = created;
            Modified = modified;
            IsTemplate = isTemplate;
            TemplateName = templateName;
        }

        [DataMember(Name = "id", EmitDefaultValue = false)]
        public long? Id { get; set; }

        [DataMember(Name = "status", EmitDefaultValue = false)]
        public SampleEventStatus? Status { get; set; }

        [DataMember(Name = "quoteId", EmitDefaultValue = false)]
        public int? QuoteId { get; set; }

        [DataMember(Name = "projectId", EmitDefaultValue = false)]
        public string ProjectId { get; set; }

        [DataMember(Name = "cocNumber", EmitDefaultValue = false)]
        public string CocNumber { get; set; }

        [DataMember(Name = "name", EmitDefaultValue = false)]
        public string Name { get; set; }

        /// <summary>
        /// Ignored by SQLite like every list or object member below; the ids reach the row only as
        /// the _matrixIds text.
        /// </summary>
        [DataMember(Name = "matrixIds", EmitDefaultValue = false)]
        [Ignore]
        public List<int> MatrixIds { get; set; }

        [DataMember(Name = "defaultMatrixInfoList", EmitDefaultValue = false)]
        [Ignore]
        public List<DefaultMatrixInfo> DefaultMatrixInfoList { get; set; }

        [DataMember(Name = "primarySampler", EmitDefaultValue = false)]
        [Ignore]
        public User PrimarySampler { get; set; }

        [DataMember(Name = "secondarySampler", EmitDefaultValue = false)]
        [Ignore]
        public User SecondarySampler { get; set; }

        [DataMember(Name = "turnAroundDays", EmitDefaultValue = false)]
        public int? TurnAroundDays { get; set; }

        [DataMember(Name = "biohazard", EmitDefaultValue = false)]
        [Ignore]
        public SampleEventBiohazard Biohazard { get; set; }

        [DataMember(Name = "displayAnalysisGroups", EmitDefaultValue = false)]
        [Ignore]
        public List<DisplayAnalysisGroup> DisplayAnalysisGroups { get; set; }

        [DataMember(Name = "samplePointMeta", EmitDefaultValue = false)]
        [Ignore]
        public List<MetaMatrixFieldDefinition> SamplePointMeta { get; set; }

        [DataMember(Name = "samplePoints", EmitDefaultValue = false)]
        [Ignore]
        public List<SamplePoint> SamplePoints { get; set; }

        /// <summary>
        /// The account's matrices named by MatrixIds; rebuilt on load, neither stored nor sent.
        /// </summary>
        [Ignore]
        public List<Matrix> Matrices { get; set; }

        [DataMember(Name = "created", EmitDefaultValue = false)]
        public DateTime? Created { get; set; }

        [DataMember(Name = "modified", EmitDefaultValue = false)]
        public DateTime? Modified { get; set; }

        [DataMember(Name = "isTemplate", EmitDefaultValue = false)]
        public bool? IsTemplate { get; set; }

        [DataMember(Name = "templateName", EmitDefaultValue = false)]
        public string TemplateName { get; set; }

        /// <summary>
        /// The underscore strings are plain SQLite columns without DataMember, so they are stored
        /// but never serialized; each one mirrors the Ignore member of the same name.
        /// </summary>
        public string _samplePointMeta { get; set; }

        public string _displayAnalysisGroups { get; set; }

        public string _samplePoints { get; set; }

        public string _biohazard { get; set; }

        public string _primarySampler { get; set; }

        public string _secondarySampler { get; set; }

        public string _matrixIds { get; set; }

        public string _defaultMatrixInfoList { get; set; }

        /// <summary>
        /// Events match by server Id, so a sync keeps the stored rows that are still listed. An
        /// event without an Id equals only itself.
        /// </summary>
        public override bool Equals(object obj)
        {
            // Trace: two copies that both have Id 42 are equal whatever their other members hold,
            // while two unsaved events with null Ids are equal only when they are the same object.
            var other = obj as SampleEvent;
            return other != null && (Id == null ? ReferenceEquals(this, other) : Id == other.Id);
        }

        public override int GetHashCode()
        {
            // The hash follows the same split as Equals. Setting the Id of an event that already
            // sits in a hash set or serves as a dictionary key changes its hash, and the event can
            // then no longer be found there, so set the Id before it is hashed.
            return Id == null ? base.GetHashCode() : Id.GetHashCode();
        }
    }
}
