/*
 * Persists Analysis rows with their Bottles list held as JSON in _bottles. Synchronize writes the
 * JSON before each save and Deserialize rebuilds the list after each fetch. Lookups by Id, name or
 * quote id go through the base class, so results come back already deserialized.
 */
using System.Collections.Generic;
using NorviZo.BusinessLogicLayer.Models;
using NorviZo.Business_Logic_Layer.Utilities;
using NorviZo.DL;
using Newtonsoft.Json;

namespace NorviZo.DataAccessLayer
{    
    public class AnalysisRepository: ItemRepository
    {

        public AnalysisRepository(Database db, ILogger logger) : base(db,logger)
        {            
            // Analysis is not in Database's creation sequence, so this call is what creates its
            // table.
            db.CreateTable<Analysis>();
        }

        public override void Synchronize<TObject>(TObject entity)
        {           
            var analysis = entity as Analysis;
            analysis._bottles = string.Empty;
            if (analysis.Bottles != null)
            {
                analysis._bottles = JsonConvert.SerializeObject(analysis.Bottles);
            }
        }

        public override void Deserialize<TObject>(TObject entity)
        {
            var analysis = entity as Analysis;
            analysis.Bottles = string.IsNullOrEmpty(analysis._bottles)
                ? null
                : JsonConvert.DeserializeObject<List<AnalysisGroupBottle>>(analysis._bottles);
            analysis._bottles = string.Empty;
        }

        public Analysis GetAnalysisById(int id)
        {
            return GetItem<Analysis>(x => x.Id == id);
        }

        public List<Analysis> GetAnalysesByQuoteId(int quoteId)
        {
            // Returns every analysis with this _quoteId, or an empty list when there are none.
            return GetItems<Analysis>(x => x._quoteId == quoteId);
        }

        public Analysis GetAnalysisByName(string analysisName)
        {
            return GetItem<Analysis>(x => x.Name == analysisName);
        }
    }
}
