using System.Collections.Generic;
using System.Runtime.Serialization;
using SQLite;

namespace NorviZo.BusinessLogicLayer.Models
{
    /// <summary>
    /// An analysis group chosen for a sample point. An empty subset list means the whole group.
    /// </summary>
    [DataContract]
    public class SelectedSamplePointAnalysisGroup : BusinessEntity
    {
        public SelectedSamplePointAnalysisGroup()
        {
        }

        public SelectedSamplePointAnalysisGroup(int? analysisGroupId, List<SelectedSamplePointAnalysis> analysisSubsets)
        {
            AnalysisGroupid = analysisGroupId;
            AnalysisSubsets = analysisSubsets;
        }

        [DataMember(Name = "analysisGroupid", EmitDefaultValue = false)]
        public int? AnalysisGroupid { get; set; }

        [DataMember(Name = "analysisSubsets", EmitDefaultValue = false)]
        [Ignore]
        public List<SelectedSamplePointAnalysis> AnalysisSubsets { get; set; }
    }

    /// <summary>
    /// One analysis chosen out of a group.
    /// </summary>
    [DataContract]
    public class SelectedSamplePointAnalysis
    {
        [DataMember(Name = "analysisId", EmitDefaultValue = false)]
        public int? AnalysisId { get; set; }
    }
}
