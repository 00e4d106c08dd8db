/*
 * Upserts analyses keyed by Id. A stored match lends its _guId to the incoming item, which is then
 * updated; otherwise the item is added. SyncAnalyses also tags every analysis with the given quote
 * before saving it.
 */
using System.Collections.Generic;
using NorviZo.Business_Logic_Layer.Utilities;
using NorviZo.BusinessLogicLayer.Models;
using NorviZo.DataAccessLayer;
using NorviZo.DL;

namespace NorviZo.BusinessLogicLayer
{
	public class AnalysisEntityManager : AnalysisRepository
	{
		public AnalysisEntityManager(Database db, ILogger logger) : base(db, logger)
		{
		}

		public void SyncAnalyses(List<Analysis> analyses, int quoteId)
		{
			foreach(var item in analyses)
			{
				item._quoteId = quoteId;
				var dbItem = GetAnalysisById(item.Id.Value);
				if(dbItem == null)
				{
					Add(item);
				}
				else
				{
					item._guId = dbItem._guId;
					Update(item);
				}
			}
		}

        /// <summary>
        /// Unlike SyncAnalyses, this leaves _quoteId as the caller set it.
        /// </summary>
        public void Save(Analysis item)
        {
            var dbItem = GetAnalysisById(item.Id.Value);

            if (dbItem != null)
            {
                item._guId = dbItem._guId;
                Update(item);
            }
            else
            {
                Add(item);
            }
        }

        public void DeleteAll()
        {
            DeleteAll<Analysis>();
        }
    }
}
