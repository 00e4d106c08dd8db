/*
 * Builds a pickable list from a group wrapper's analyses and writes the user's pick back into the
 * same wrapper. GetActiveListItems marks each analysis as selected or not from the group's
 * selection state. PickAnalyses sends that list to ActiveAnalysesViewModel through MvvmCross
 * navigation and awaits the list it returns. On a non-null result, it hands the ids of the
 * selected items to UpdateSelectedAnalysis.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using MvvmCross.Navigation;
using NorviZo.BusinessLogicLayer.ViewModelItemWrappers;
using NorviZo.BusinessLogicLayer.Models;
using NorviZo.BusinessLogicLayer.ViewModels;

namespace NorviZo.Extensions
{
    public static class ActiveAnalysisGroupSelectedAnalysesExtensions
    {
        public static List<ActiveListItem> GetActiveListItems(this ActiveAnalysisGroupSelectedAnalysesItemWrapper activeAnalysisGroupSelectedAnalyses)
        {
            var items = new List<ActiveListItem>();
            var analyses = activeAnalysisGroupSelectedAnalyses.Analyses;
            var selectedIds = activeAnalysisGroupSelectedAnalyses.GetSelectedAnalysisIds();

            for (var i = 0; i < analyses.Count; i++)
            {
                var item = analyses[i];
                // A fully selected group marks every analysis selected, and an unselected group
                // marks none. For example, IsSelected true with IsPartial false gives true for
                // every item.
                var isSelected = activeAnalysisGroupSelectedAnalyses.IsSelected && !activeAnalysisGroupSelectedAnalyses.IsPartial;
                // In a partial selection each analysis is checked on its own: only those whose Id
                // value is in selectedIds come out selected.
                if (activeAnalysisGroupSelectedAnalyses.IsSelected && activeAnalysisGroupSelectedAnalyses.IsPartial)
                {
                    isSelected = selectedIds.Contains(item.Id.Value);
                }

                var activeListItem = new ActiveListItem(item.Id, item.Name, item.Description, isSelected, null);
                items.Add(activeListItem);
            }
            return items;
        }

        /// <summary>
        /// Lets the user pick the group's analyses and takes the pick; false when the picker is
        /// cancelled.
        /// </summary>
        public static async Task<bool> PickAnalyses(this ActiveAnalysisGroupSelectedAnalysesItemWrapper wrapper, IMvxNavigationService navigationService)
        {
            // The picker gets a freshly built list and returns its edited copy. A null result
            // leaves the wrapper unchanged.
            var items = await navigationService.Navigate<ActiveAnalysesViewModel, List<ActiveListItem>, List<ActiveListItem>>(wrapper.GetActiveListItems());
            if (items == null)
            {
                return false;
            }
            // Only items whose IsSelected value is true pass their Id values on; unselected items
            // are dropped, not sent as false.
            wrapper.UpdateSelectedAnalysis(items.Where(item => item.IsSelected.Value).Select(item => item.Id.Value));
            return true;
        }
    }
}
