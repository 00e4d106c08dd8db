// Stands in for MvvmCross 7.1's IMvxViewPresenter.
using System.Threading.Tasks;
using MvvmCross.ViewModels;

namespace MvvmCross.Presenters
{
    /// <summary>
    /// Shows and closes the view of a view model; the platform registers one. Navigation calls it on
    /// the main thread.
    /// </summary>
    public interface IMvxViewPresenter
    {
        Task<bool> Show(MvxViewModelRequest request);
        Task<bool> ChangePresentation(MvxPresentationHint hint);
        Task<bool> Close(IMvxViewModel viewModel);
    }
}
