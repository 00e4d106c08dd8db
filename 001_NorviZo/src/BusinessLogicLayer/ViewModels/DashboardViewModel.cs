/*
 * Gives the dashboard view model its container id "DashboardView" and otherwise relies entirely on
 * the base class.
 */
using NorviZo.Business_Logic_Layer.Utilities;
using NorviZo.BusinessLogicLayer.ViewModels.Base;


namespace NorviZo.BusinessLogicLayer.ViewModels
{
    public class DashboardViewModel : ViewModelBase
    {
        public DashboardViewModel(ILogger logger) : base(logger)
        {
            ContainerId = "DashboardView";
        }
    }
}
