/*
 * Stores analysis groups per quote. Save stamps the quote onto a group and upserts it by Id,
 * taking the stored _guId on a match. SyncAnalysisGroups runs Save over a list, and
 * GetAnalysisGroupsByQuote reads back the groups whose _QuoteId equals the quote.
 */
using System.Collections.Generic;
using NorviZo.Business_Logic_Layer.Utilities;
using NorviZo.BusinessLogicLayer.Models;
using NorviZo.DataAccessLayer;
using NorviZo.DL;

namespace NorviZo.BusinessLogicLayer
{
	public class AnalysisGroupEntityManager : AnalysisGroupRepository
	{
		public AnalysisGroupEntityManager(Database db, ILogger logger) : base(db, logger)
		{
		}

        public List<AnalysisGroup> GetAnalysisGroupsByQuote(int quoteId)
        {
            return GetItems<AnalysisGroup>(x => x._QuoteId == quoteId);
        }

        public void Save(AnalysisGroup item, int quoteId)
        {
            // Set before the lookup so that both the insert path and the update path write the
            // quote.
            item._QuoteId = quoteId;
            var dbItem = GetAnalysisGroupById(item.Id.Value);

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

        public void SyncAnalysisGroups(List<AnalysisGroup> analysisGroups, int quoteId)
        {
            // A null list is a no-op, so nothing is saved.
            if (analysisGroups == null) return;

            foreach (var item in analysisGroups)
            {
                Save(item, quoteId);
            }
        }

        public void DeleteAll()
        {
            DeleteAll<AnalysisGroup>();
        }
    }
}
