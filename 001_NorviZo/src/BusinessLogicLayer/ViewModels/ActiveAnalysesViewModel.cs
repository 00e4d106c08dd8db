/*
 * Supplies only display text to the shared item-list base for a list of analyses: filter titles, a
 * format string for each filter type and an active-status format, with navigation and logging
 * passed straight to the base constructor.
 */
using NorviZo.BusinessLogicLayer.ViewModels.Base;
using NorviZo.Business_Logic_Layer.Utilities;
using MvvmCross.Navigation;

namespace NorviZo.BusinessLogicLayer.ViewModels
{
    public class ActiveAnalysesViewModel : ItemListBaseViewModel
    {
        public ActiveAnalysesViewModel(IMvxNavigationService navigationService, ILogger logger) : base(navigationService , logger)
        {
        }

        public override string[] GetFilterTitles()
        {
            // Titles follow the same All, Active, Inactive order as the cases below.
            return new string[] { "All Analysis", "Active Analysis", "Inactive Analysis" };
        }

        protected override string GetFilterStatusFormatForFilterType(FilterType filterType)
        {
            switch (filterType)
            {
                case FilterType.All:
                    return "All Analysis ({0})";
                case FilterType.Active:
                    return "Active Analysis ({0})";
                case FilterType.Inactive:
                    return "Inactive Analysis ({0})";
                default:
                    // Any other FilterType value yields null.
                    return null;
            }
        }

        protected override string GetActiveStatusFormat()
        {
            // With arguments 3 and 8 this formats as "3 of 8 Analysis active".
            return "{0} of {1} Analysis active";
        }
    }
}
