/*
 * Base for view models that take a parameter and return a result, adding an abstract Prepare to
 * the close-result handling.
 */
using NorviZo.Business_Logic_Layer.Utilities;
using MvvmCross.ViewModels;

namespace NorviZo.BusinessLogicLayer.ViewModels.Base
{
    public abstract class ViewModelBase<TParameter, TResult>
            : ViewModelBaseResult<TResult>, IMvxViewModel<TParameter, TResult>
    {
        public abstract void Prepare(TParameter parameter);
        
        protected ViewModelBase(ILogger logger) : base(logger) {}
    }
}
