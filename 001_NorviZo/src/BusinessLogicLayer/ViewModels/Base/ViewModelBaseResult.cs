using System.Threading.Tasks;
using NorviZo.Business_Logic_Layer.Utilities;
using MvvmCross.ViewModels;

namespace NorviZo.BusinessLogicLayer.ViewModels.Base
{
    /// <summary>
    /// Used to pass back results from a ViewModel back to the Navigation, that should be closed. Models
    /// need to be mark as MvxViewModelResult.
    /// </summary>
    public abstract class ViewModelBaseResult<TResult> : ViewModelBase, IMvxViewModelResult<TResult>
    {
        /// <summary>
        /// Assigned by the navigation service; completing it hands the result back to the screen
        /// that navigated here.
        /// </summary>
        public TaskCompletionSource<object> CloseCompletionSource { get; set; }

        public override void ViewDestroy(bool viewFinishing = true)
        {
            // Only when the view is finishing and no result has been set yet: the pending
            // navigation is cancelled so the caller's await does not hang.
            if (viewFinishing
                && CloseCompletionSource != null
                && !CloseCompletionSource.Task.IsCompleted
                && !CloseCompletionSource.Task.IsFaulted
            )
            {
                CloseCompletionSource?.TrySetCanceled();
            }

            base.ViewDestroy(viewFinishing);
        }

        protected ViewModelBaseResult(ILogger logger) : base(logger) {}
    }
}
