/*
 * Supplies only display text to the shared item-list base for a list of analysis groups: filter
 * titles, one format string for each filter type and an active-status format.
 */
using NorviZo.BusinessLogicLayer.ViewModels.Base;
using NorviZo.Business_Logic_Layer.Utilities;
using MvvmCross.Navigation;

namespace NorviZo.BusinessLogicLayer.ViewModels
{
    public class ActiveAnalysisGroupsViewModel : ItemListBaseViewModel
    {
        public ActiveAnalysisGroupsViewModel(IMvxNavigationService navigationService, ILogger logger) : base(navigationService , logger)
        {
        }
        
        public override string[] GetFilterTitles()
        {
            // Titles follow the same All, Active, Inactive order as the cases below.
            return new string[] { "All Groups", "Active Groups", "Inactive Groups" };
        }

        protected override string GetFilterStatusFormatForFilterType(FilterType filterType)
        {
            switch (filterType)
            {
                // Each format has a single placeholder, {0}.
                case FilterType.All:
                    return "All Groups ({0})";
                case FilterType.Active:
                    return "Active Groups ({0})";
                case FilterType.Inactive:
                    return "Inactive Groups ({0})";
                default:
                    // Any other FilterType value yields null.
                    return null;
            }
        }

        protected override string GetActiveStatusFormat()
        {
            // With arguments 3 and 8 this formats as "3 of 8 Groups active".
            return "{0} of {1} Groups active";
        }
    }
}
