using System.Collections.Generic;
using System.Runtime.Serialization;
using SQLite;

namespace NorviZo.BusinessLogicLayer.Models
{
    /// <summary>
    /// A group of analyses on a quote, with the bottles the group needs. AnalysisGroupRepository
    /// keeps both lists as JSON text in _analysisList and _bottles.
    /// </summary>
    [DataContract]
    public class AnalysisGroup : BusinessEntity
    {
        [DataMember(Name = "id", EmitDefaultValue = false)]
        public int? Id { get; set; }

        [DataMember(Name = "name", EmitDefaultValue = false)]
        public string Name { get; set; }

        [DataMember(Name = "analysis", EmitDefaultValue = false)]
        [Ignore]
        public List<Analysis> Analysis { get; set; }

        [DataMember(Name = "bottles", EmitDefaultValue = false)]
        [Ignore]
        public List<AnalysisGroupBottles> Bottles { get; set; }

        /// <summary>
        /// The quote the group was stored for; local only.
        /// </summary>
        public int _QuoteId { get; set; }

        public string _analysisList { get; set; }

        public string _bottles { get; set; }
    }

    /// <summary>
    /// How many bottles of one type an analysis group needs.
    /// </summary>
    [DataContract]
    public class AnalysisGroupBottles
    {
        public AnalysisGroupBottles()
        {
        }

        public AnalysisGroupBottles(int? bottleTypeId, int? quantity)
        {
            BottleTypeId = bottleTypeId;
            Quantity = quantity;
        }

        [DataMember(Name = "bottleTypeId", EmitDefaultValue = false)]
        public int? BottleTypeId { get; set; }

        [DataMember(Name = "quantity", EmitDefaultValue = false)]
        public int? Quantity { get; set; }
    }
}
