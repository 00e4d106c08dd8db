/*
 * Persists AnalysisGroup rows, keeping their Analysis and Bottles lists as JSON in the
 * _analysisList and _bottles columns. Synchronize writes the JSON before ItemRepository inserts or
 * updates a row. Deserialize restores the lists after a fetch and blanks the columns.
 */
using System.Collections.Generic;
using NorviZo.BusinessLogicLayer.Models;
using NorviZo.Business_Logic_Layer.Utilities;
using NorviZo.DL;
using Newtonsoft.Json;

namespace NorviZo.DataAccessLayer
{    
    public class AnalysisGroupRepository: ItemRepository
    {

        public AnalysisGroupRepository(Database db, ILogger logger) : base(db,logger)
        {            
            db.CreateTable<AnalysisGroup>();
        }

        public override void Synchronize<TObject>(TObject entity)
        {           
            var analysisGroup = entity as AnalysisGroup;
            // Reset before serializing, so a null list is saved as an empty string, which
            // Deserialize turns back into null.
            analysisGroup._analysisList = string.Empty;
            if (analysisGroup.Analysis != null)
            {
                analysisGroup._analysisList = JsonConvert.SerializeObject(analysisGroup.Analysis);
            }
            analysisGroup._bottles = string.Empty;
            if (analysisGroup.Bottles != null)
            {
                analysisGroup._bottles = JsonConvert.SerializeObject(analysisGroup.Bottles);
            }
        }

        public override void Deserialize<TObject>(TObject entity)
        {
            var analysisGroup = entity as AnalysisGroup;
            analysisGroup.Analysis = string.IsNullOrEmpty(analysisGroup._analysisList)
                ? null
                : JsonConvert.DeserializeObject<List<Analysis>>(analysisGroup._analysisList);
            // Blanked once read; Synchronize must run again before the group is saved.
            analysisGroup._analysisList = string.Empty;

            analysisGroup.Bottles = string.IsNullOrEmpty(analysisGroup._bottles)
                ? null
                : JsonConvert.DeserializeObject<List<AnalysisGroupBottles>>(analysisGroup._bottles);
            analysisGroup._bottles = string.Empty;
        }

        public AnalysisGroup GetAnalysisGroupById(int agroupId)
        {
            // Returns null when no group has this Id.
            return GetItem<AnalysisGroup>(x => x.Id == agroupId);
        }




    }
}
