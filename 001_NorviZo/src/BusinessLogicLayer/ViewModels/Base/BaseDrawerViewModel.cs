using NorviZo.Business_Logic_Layer.Utilities;

namespace NorviZo.BusinessLogicLayer.ViewModels.Base
{
    /// <summary>
    /// Base for the screens shown in the dashboard beside the side menu.
    /// </summary>
    public abstract class BaseDrawerViewModel : ViewModelBase
    {
        protected BaseDrawerViewModel(ILogger logger) : base(logger)
        {
        }
    }
}
