using System.Collections.Generic;
using NorviZo.BusinessLogicLayer.ViewModelItemWrappers;
using NorviZo.BusinessLogicLayer.Models;

namespace NorviZo.Extensions
{
    public static class ActiveAnalysisGroupSelectedAnalysesExtensions
    {
        public static List<ActiveListItem> GetActiveListItems(this ActiveAnalysisGroupSelectedAnalysesItemWrapper activeAnalysisGroupSelectedAnalyses)
        {
            var items = new List<ActiveListItem>();
            var analyses = activeAnalysisGroupSelectedAnalyses.Analyses;
            // The selected ids are fetched once, outside the loop.
            var selectedIds = activeAnalysisGroupSelectedAnalyses.GetSelectedAnalysisIds();

            for (var i = 0; i < analyses.Count; i++)
            {
                var item = analyses[i];
                // A fully selected group marks every analysis selected. An unselected group marks
                // none.
                var isSelected = activeAnalysisGroupSelectedAnalyses.IsSelected && !activeAnalysisGroupSelectedAnalyses.IsPartial;
                if (activeAnalysisGroupSelectedAnalyses.IsSelected && activeAnalysisGroupSelectedAnalyses.IsPartial)
                {
                    // A partially selected group looks up each analysis by id. Item.Id.Value
                    // throws if an id is null.
                    isSelected = selectedIds.Contains(item.Id.Value);
                }

                // The final argument is always null for these items.
                var activeListItem = new ActiveListItem(item.Id, item.Name, item.Description, isSelected, null);
                items.Add(activeListItem);
            }
            return items;
        }
    }
}
