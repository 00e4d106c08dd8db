/*
 * Reconciles the analysis groups stored locally for a quote with the groups the quote service
 * returns. It deletes local groups that the service no longer lists. It then hands the service
 * list to the entity manager's sync. Along the way it builds a text summary of removed groups and
 * of analyses dropped from the remaining groups, and returns that summary only when something
 * changed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using NorviZo.BusinessLogicLayer.Models;
using NorviZo.DataAccessLayer.Interfaces;
using NorviZo.ServiceAccessLayer;
using MvvmCross;
using Newtonsoft.Json;

namespace NorviZo.BusinessLogicLayer.Utilities
{
    public class QuoteHelper
    {
        public QuoteHelper()
        {
        }

        /// <summary>
        /// The comparison must happen before syncing, because the summary is built from the local
        /// groups as they stood before SyncAnalysisGroups replaces them with the service list.
        /// </summary>
        public static async Task<string> SyncQuoteAnalysisGroups(int quoteId)
        {
            bool hasQuoteAnalysisGroupChanges = false;
            StringBuilder stringBuilder = new StringBuilder();
            var _dbConnectionManager = Mvx.IoCProvider.Resolve<IEntityManagerFactory>();
            QuoteService quoteService = new QuoteService();
            AnalysisGroupEntityManager _analysisGroupItemManager = _dbConnectionManager.Get().GetEntityManager<AnalysisGroupEntityManager>();
            List<AnalysisGroup> quoteAnalysisGroups = await quoteService.GetQuoteAnalysisGroups(quoteId);
            List<AnalysisGroup> activeProtocolAnalysisGroups = _analysisGroupItemManager.GetAnalysisGroupsByQuote(quoteId);
            // These are the local groups whose id also appears in the service list, so Except then
            // leaves only the groups the quote no longer contains.
            IEnumerable<AnalysisGroup> removedAnalysisGroup = activeProtocolAnalysisGroups.Where((ea) => quoteAnalysisGroups.Any((qa) => qa.Id == ea.Id));
            List<AnalysisGroup> analysisGroupsToRemove = activeProtocolAnalysisGroups.Except(removedAnalysisGroup).ToList();
            for (int i = 0; i < analysisGroupsToRemove.Count; i++)
            {
                var analysisGroup = analysisGroupsToRemove[i];
                // Puts a blank line between removed-group entries but not before the first, so two
                // removals A and B give "1.A - REMOVED", a blank line, then "2.B - REMOVED".
                if (hasQuoteAnalysisGroupChanges)
                {
                    stringBuilder.AppendLine("");
                }
                else
                {
                    hasQuoteAnalysisGroupChanges = true;
                }
                stringBuilder.AppendLine(string.Format("{0}.{1} - REMOVED", i + 1, analysisGroup.Name));
                _analysisGroupItemManager.Delete(analysisGroup);
            }
            // Re-read after the deletions so the loop below sees only the groups the service still
            // lists.
            activeProtocolAnalysisGroups = _analysisGroupItemManager.GetAnalysisGroupsByQuote(quoteId);
            foreach (var activeAnalysisGroup in activeProtocolAnalysisGroups)
            {
                // Single throws if no service group, or more than one, carries this id.
                AnalysisGroup quoteAnalysis = quoteAnalysisGroups.Single((x) => x.Id == activeAnalysisGroup.Id);
                // Finds the analyses held locally whose id is absent from the matching service
                // group's analyses.
                IEnumerable<Analysis> removedAnalysis = activeAnalysisGroup.Analysis.Where((a) => quoteAnalysis.Analysis.All((qa) => qa.Id != a.Id));
                if (removedAnalysis.Any())
                {
                    hasQuoteAnalysisGroupChanges = true;
                    stringBuilder.AppendLine(quoteAnalysis.Name + " - " + string.Join(",", removedAnalysis.Select((a) => a.Name)) + " - REMOVED");
                }
            }

            string result = null;
            if (hasQuoteAnalysisGroupChanges)
            {
                result = "The quote has been adjusted. Please see the change summary below. If you have any questions, please contact Brightwater Labs.\n\n " + stringBuilder.ToString();
            }
            _analysisGroupItemManager.SyncAnalysisGroups(quoteAnalysisGroups, quoteId);

            return result;
        }
    }
}
