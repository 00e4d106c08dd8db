/*
 * Base for view models that take a navigation parameter; subclasses must implement Prepare and
 * inherit the connectivity and busy state.
 */
using NorviZo.Business_Logic_Layer.Utilities;
using MvvmCross.ViewModels;

namespace NorviZo.BusinessLogicLayer.ViewModels.Base
{
    public abstract class ViewModelBase<TParameter> : ViewModelBase, IMvxViewModel<TParameter>
    {
        public abstract void Prepare(TParameter parameter);

        protected ViewModelBase(ILogger logger) : base(logger) {}
    }
}
