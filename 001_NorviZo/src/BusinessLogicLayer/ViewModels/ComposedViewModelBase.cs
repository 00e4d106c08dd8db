/*
 * Adds nothing to ViewModelBase: its constructor only passes the logger to the base, and it
 * declares no other members.
 */
using NorviZo.Business_Logic_Layer.Utilities;
using NorviZo.BusinessLogicLayer.Models;
using NorviZo.BusinessLogicLayer.ViewModels.Base;

namespace NorviZo.BusinessLogicLayer.ViewModels
{
    public class ComposedViewModelBase : ViewModelBase
    {
        public ComposedViewModelBase(Business_Logic_Layer.Utilities.ILogger logger) : base(logger)
        {
        }
    }
}
