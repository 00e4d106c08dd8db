/*
 * Carries the fields a client may write on a sample event, serialized under their data contract
 * names, with null members left out of the body. The full constructor fills every member from
 * current values. The empty constructor leaves every reference and nullable member null, so such
 * an instance sends only what is set on it afterwards.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using NorviZo.BusinessLogicLayer.Models;

namespace NorviZo.BusinessLogicLayer.DTO
{
    /// <summary>
    /// Body of the create and update sample event calls, the write-model twin of SampleEvent.
    /// Samplers are sent as emails; the server fills in the ids, COC number and sample points.
    /// </summary>
    [DataContract]
    public class EditableSampleEvent
    {
        public EditableSampleEvent()
        {
        }

        /// <summary>
        /// Enumerable arguments are copied into new lists by ToList, so later changes to the
        /// caller's sequences are not seen. The two List arguments are kept by reference and stay
        /// shared with the caller. A null sequence stays null and is therefore left out of the
        /// JSON.
        /// </summary>
        public EditableSampleEvent(SampleEventStatus? status, string name, IEnumerable<int> matrixIds, IEnumerable<DefaultMatrixInfo> defaultMatrixInfoList, string primarySamplerId, string secondarySamplerId, int? turnAroundDays, SampleEventBiohazard biohazard, List<DisplayAnalysisGroup> displayAnalysisGroups, List<MetaMatrixFieldDefinition> samplePointMeta, bool? isTemplate, string templateName, DateTime? lastModifiedDateTime)
        {
            Status = status;
            Name = name;
            MatrixIds = matrixIds?.ToList();
            DefaultMatrixInfoList = defaultMatrixInfoList?.ToList();
            PrimarySamplerId = primarySamplerId;
            SecondarySamplerId = secondarySamplerId;
            TurnAroundDays = turnAroundDays;
            Biohazard = biohazard;
            DisplayAnalysisGroups = displayAnalysisGroups;
            SamplePointMeta = samplePointMeta;
            IsTemplate = isTemplate;
            TemplateName = templateName;
            LastModifiedDateTime = lastModifiedDateTime;
        }

        /// <summary>
        /// A null status is omitted from the body rather than sent as null.
        /// </summary>
        [DataMember(Name = "status", EmitDefaultValue = false)]
        public SampleEventStatus? Status { get; set; }

        [DataMember(Name = "name", EmitDefaultValue = false)]
        public string Name { get; set; }

        [DataMember(Name = "matrixIds", EmitDefaultValue = false)]
        public List<int> MatrixIds { get; set; }

        [DataMember(Name = "defaultMatrixInfoList", EmitDefaultValue = false)]
        public List<DefaultMatrixInfo> DefaultMatrixInfoList { get; set; }

        /// <summary>
        /// The primary sampler's email.
        /// </summary>
        [DataMember(Name = "primarySamplerId", EmitDefaultValue = false)]
        public string PrimarySamplerId { get; set; }

        [DataMember(Name = "secondarySamplerId", EmitDefaultValue = false)]
        public string SecondarySamplerId { get; set; }

        /// <summary>
        /// A nullable's default is null, so EmitDefaultValue=false drops only a missing value. A
        /// turnaround of 0 days is still written as 0, and an IsTemplate of false is still written
        /// as false.
        /// </summary>
        [DataMember(Name = "turnAroundDays", EmitDefaultValue = false)]
        public int? TurnAroundDays { get; set; }

        [DataMember(Name = "biohazard", EmitDefaultValue = false)]
        public SampleEventBiohazard Biohazard { get; set; }

        [DataMember(Name = "displayAnalysisGroups", EmitDefaultValue = false)]
        public List<DisplayAnalysisGroup> DisplayAnalysisGroups { get; set; }

        [DataMember(Name = "samplePointMeta", EmitDefaultValue = false)]
        public List<MetaMatrixFieldDefinition> SamplePointMeta { get; set; }

        [DataMember(Name = "isTemplate", EmitDefaultValue = false)]
        public bool? IsTemplate { get; set; }

        [DataMember(Name = "templateName", EmitDefaultValue = false)]
        public string TemplateName { get; set; }

        [DataMember(Name = "lastModifiedDateTime", EmitDefaultValue = false)]
        public DateTime? LastModifiedDateTime { get; set; }
    }
}
