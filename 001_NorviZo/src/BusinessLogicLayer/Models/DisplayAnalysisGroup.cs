using System.Runtime.Serialization;

namespace NorviZo.BusinessLogicLayer.Models
{
    /// <summary>
    /// An analysis group shown as a column of a sample event's grid.
    /// </summary>
    [DataContract]
    public class DisplayAnalysisGroup : BusinessEntity
    {
        public DisplayAnalysisGroup()
        {
        }

        public DisplayAnalysisGroup(int? analysisGroupId)
        {
            AnalysisGroupId = analysisGroupId;
        }

        [DataMember(Name = "analysisGroupId", EmitDefaultValue = false)]
        public int? AnalysisGroupId { get; set; }
    }
}
