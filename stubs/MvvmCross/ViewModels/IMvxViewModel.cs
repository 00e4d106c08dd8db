// Stands in for MvvmCross 7.1's view model interfaces.
using System.Threading.Tasks;

namespace MvvmCross.ViewModels
{
    /// <summary>
    /// A view model's lifecycle. Navigation calls Init, Start, Prepare and Initialize in that order;
    /// the view calls the View* methods as it is created, shown, hidden and destroyed.
    /// </summary>
    public interface IMvxViewModel
    {
        void ViewCreated();
        void ViewAppearing();
        void ViewAppeared();
        void ViewDisappearing();
        void ViewDisappeared();
        void ViewDestroy(bool viewFinishing = true);

        /// <summary>
        /// Hands the bundle's values to the view model's public Init methods, by parameter name.
        /// </summary>
        void Init(IMvxBundle parameters);
        void Start();
        void Prepare();
        Task Initialize();
    }

    /// <summary>
    /// A view model navigated to with a parameter, which Prepare receives before Initialize.
    /// </summary>
    public interface IMvxViewModel<TParameter> : IMvxViewModel
    {
        void Prepare(TParameter parameter);
    }

    /// <summary>
    /// A view model that returns a result to its navigator. Navigation sets the completion source;
    /// a close with a result completes it, and a view model whose view dies may cancel it.
    /// </summary>
    public interface IMvxViewModelResult<TResult> : IMvxViewModel
    {
        TaskCompletionSource<object> CloseCompletionSource { get; set; }
    }

    public interface IMvxViewModel<TParameter, TResult> : IMvxViewModel<TParameter>, IMvxViewModelResult<TResult>
    {
    }
}
