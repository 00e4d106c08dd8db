// Stands in for MvvmCross 7.1's MvxNavigationService.
using System;
using System.Threading;
using System.Threading.Tasks;
using MvvmCross.Base;
using MvvmCross.Presenters;
using MvvmCross.ViewModels;

namespace MvvmCross.Navigation
{
    /// <summary>
    /// Builds each view model through the container (constructor injection), runs Init (with the
    /// presentation bundle's values), Start, Prepare, Prepare(parameter) and starts Initialize, asks
    /// the registered IMvxViewPresenter to show it, then awaits Initialize.
    /// </summary>
    public class MvxNavigationService : IMvxNavigationService
    {
        public virtual async Task<bool> Navigate<TViewModel>(IMvxBundle presentationBundle = null, CancellationToken cancellationToken = default)
            where TViewModel : IMvxViewModel
        {
            var viewModel = (TViewModel)Mvx.IoCProvider.IoCConstruct(typeof(TViewModel));
            var initialize = RunLifecycle(viewModel, presentationBundle);
            return await ShowAndInitialize(viewModel, presentationBundle, initialize);
        }

        public virtual async Task<bool> Navigate<TViewModel, TParameter>(TParameter param, IMvxBundle presentationBundle = null, CancellationToken cancellationToken = default)
            where TViewModel : IMvxViewModel<TParameter>
        {
            var viewModel = (TViewModel)Mvx.IoCProvider.IoCConstruct(typeof(TViewModel));
            var initialize = RunLifecycle(viewModel, presentationBundle, () => viewModel.Prepare(param));
            return await ShowAndInitialize(viewModel, presentationBundle, initialize);
        }

        public virtual async Task<TResult> Navigate<TViewModel, TResult>(IMvxBundle presentationBundle = null, CancellationToken cancellationToken = default)
            where TViewModel : IMvxViewModelResult<TResult>
        {
            var viewModel = (TViewModel)Mvx.IoCProvider.IoCConstruct(typeof(TViewModel));
            var closed = ExpectResult(viewModel, cancellationToken);
            var initialize = RunLifecycle(viewModel, presentationBundle);
            await ShowAndInitialize(viewModel, presentationBundle, initialize);
            return await WaitForResult<TResult>(closed);
        }

        public virtual async Task<TResult> Navigate<TViewModel, TParameter, TResult>(TParameter param, IMvxBundle presentationBundle = null, CancellationToken cancellationToken = default)
            where TViewModel : IMvxViewModel<TParameter, TResult>
        {
            var viewModel = (TViewModel)Mvx.IoCProvider.IoCConstruct(typeof(TViewModel));
            var closed = ExpectResult(viewModel, cancellationToken);
            var initialize = RunLifecycle(viewModel, presentationBundle, () => viewModel.Prepare(param));
            await ShowAndInitialize(viewModel, presentationBundle, initialize);
            return await WaitForResult<TResult>(closed);
        }

        public virtual Task<bool> Close(IMvxViewModel viewModel, CancellationToken cancellationToken = default)
        {
            return MvxMainThread.Run(() => Presenter.Close(viewModel));
        }

        /// <summary>
        /// Closes the view model, then hands the result to its navigator. The completion source is
        /// taken off the view model first, so the view's destruction cannot cancel it.
        /// </summary>
        public virtual async Task<bool> Close<TResult>(IMvxViewModelResult<TResult> viewModel, TResult result, CancellationToken cancellationToken = default)
        {
            var closeCompletionSource = viewModel.CloseCompletionSource;
            viewModel.CloseCompletionSource = null;
            bool closed;
            try
            {
                closed = await Close(viewModel, cancellationToken);
            }
            catch (Exception e)
            {
                closeCompletionSource?.TrySetException(e);
                throw;
            }

            if (closed)
            {
                closeCompletionSource?.TrySetResult(result);
            }
            else
            {
                viewModel.CloseCompletionSource = closeCompletionSource;
            }
            return closed;
        }

        public virtual Task<bool> ChangePresentation(MvxPresentationHint hint, CancellationToken cancellationToken = default)
        {
            return MvxMainThread.Run(() => Presenter.ChangePresentation(hint));
        }

        /// <summary>
        /// This stub resolves the presenter from the container at each use and calls it through
        /// MvxMainThread, while MvvmCross's service goes through the registered IMvxViewDispatcher
        /// instead.
        /// </summary>
        protected virtual IMvxViewPresenter Presenter => Mvx.IoCProvider.Resolve<IMvxViewPresenter>();

        /// <summary>
        /// Runs the lifecycle up to Initialize, which is started and returned (not awaited).
        /// </summary>
        protected virtual Task RunLifecycle(IMvxViewModel viewModel, IMvxBundle presentationBundle, Action prepareWithParameter = null)
        {
            // This stub never reloads saved state, unlike MvvmCross, whose lifecycle calls
            // ReloadState between Init and Start when saved state is present.
            viewModel.Init(presentationBundle ?? new MvxBundle());
            viewModel.Start();
            viewModel.Prepare();
            prepareWithParameter?.Invoke();
            return viewModel.Initialize();
        }

        private async Task<bool> ShowAndInitialize(IMvxViewModel viewModel, IMvxBundle presentationBundle, Task initialize)
        {
            var request = new MvxViewModelInstanceRequest(viewModel, presentationBundle);
            var shown = await MvxMainThread.Run(() => Presenter.Show(request));
            await initialize;
            return shown;
        }

        private static Task<object> ExpectResult<TResult>(IMvxViewModelResult<TResult> viewModel, CancellationToken cancellationToken)
        {
            var closeCompletionSource = new TaskCompletionSource<object>(TaskCreationOptions.RunContinuationsAsynchronously);
            if (cancellationToken.CanBeCanceled)
            {
                cancellationToken.Register(() => closeCompletionSource.TrySetCanceled());
            }
            viewModel.CloseCompletionSource = closeCompletionSource;
            return closeCompletionSource.Task;
        }

        /// <summary>
        /// The close result, or the default when the navigation was cancelled (the view died first).
        /// </summary>
        private static async Task<TResult> WaitForResult<TResult>(Task<object> closed)
        {
            try
            {
                return await closed is TResult result ? result : default;
            }
            catch (OperationCanceledException)
            {
                return default;
            }
        }
    }
}
