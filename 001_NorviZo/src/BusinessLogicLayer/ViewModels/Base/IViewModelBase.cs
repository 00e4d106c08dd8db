using NorviZo.BusinessLogicLayer.Models;
using NorviZo.BusinessLogicLayer.Utilities;
using MvvmCross.ViewModels;

namespace NorviZo.BusinessLogicLayer.ViewModels.Base
{
    /// <summary>
    /// Base view model for NorviZo App. This interface provides a layer of abstraction for the app view model library
    /// </summary>
    public interface IViewModelBase : IMvxViewModel
    {
        /// <summary>
        /// State shared by every view model, exposed as observable properties so views can bind to
        /// it.
        /// </summary>
        ObservableProperty<bool> HasActiveConnection { get; }
        ObservableProperty<bool> IsBusy { get; }
        ObservableProperty<bool> IsEmpty { get; }
        /// <summary>
        /// The current operation. Idle when nothing is running.
        /// </summary>
        ObservableProperty<BusyState> BusyState { get; }
        /// <summary>
        /// Error and success text shown by the view.
        /// </summary>
        ObservableProperty<string> ErrorMessage { get; }
        ObservableProperty<string> SuccessMessage { get; }

        /// <summary>
        /// Identifier of the view container the model is shown in.
        /// </summary>
        string ContainerId { get; set; }
    }
}
