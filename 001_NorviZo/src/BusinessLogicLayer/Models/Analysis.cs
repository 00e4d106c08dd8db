using System.Collections.Generic;
using System.Runtime.Serialization;
using SQLite;

namespace NorviZo.BusinessLogicLayer.Models
{
    /// <summary>
    /// One analysis of an analysis group. AnalysisRepository keeps its bottles as JSON text in
    /// _bottles.
    /// </summary>
    [DataContract]
    public class Analysis : BusinessEntity
    {
        [DataMember(Name = "id", EmitDefaultValue = false)]
        public int? Id { get; set; }

        [DataMember(Name = "name", EmitDefaultValue = false)]
        public string Name { get; set; }

        [DataMember(Name = "description", EmitDefaultValue = false)]
        public string Description { get; set; }

        [DataMember(Name = "bottles", EmitDefaultValue = false)]
        [Ignore]
        public List<AnalysisGroupBottle> Bottles { get; set; }

        /// <summary>
        /// The quote the analysis was stored for; local only.
        /// </summary>
        public int _quoteId { get; set; }

        public string _bottles { get; set; }
    }

    /// <summary>
    /// A bottle type an analysis needs.
    /// </summary>
    [DataContract]
    public class AnalysisGroupBottle
    {
        [DataMember(Name = "bottleTypeId", EmitDefaultValue = false)]
        public int? BottleTypeId { get; set; }
    }
}
