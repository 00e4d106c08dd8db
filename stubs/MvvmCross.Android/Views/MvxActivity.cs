// Stands in for MvvmCross 7.1's Android platform: MvxActivity<TViewModel>, an AppCompatActivity
// whose view model comes from the navigation request and sees the activity's lifecycle.
using Android.OS;
using Android.Views;
using AndroidX.AppCompat.App;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MvvmCross.Platforms.Android.Presenters;
using MvvmCross.ViewModels;

namespace MvvmCross.Platforms.Android.Views
{
    /// <summary>
    /// A view (activity or fragment) showing a view model.
    /// </summary>
    public interface IMvxAndroidView
    {
        IMvxViewModel ViewModel { get; }
    }

    public abstract class MvxActivity<TViewModel> : AppCompatActivity, IMvxAndroidView
        where TViewModel : class, IMvxViewModel
    {
        private TViewModel _viewModel;

        public IMvxAndroidBindingContext BindingContext { get; } = new MvxAndroidBindingContext();

        /// <summary>
        /// Set in OnCreate from the request the activity was started with; OnViewModelSet follows.
        /// </summary>
        public TViewModel ViewModel
        {
            get => _viewModel;
            set
            {
                _viewModel = value;
                BindingContext.DataContext = value;
                OnViewModelSet();
            }
        }

        IMvxViewModel IMvxAndroidView.ViewModel => ViewModel;

        protected virtual void OnViewModelSet()
        {
        }

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            MvxAndroidCurrentTopActivity.OnCreated(this);
            ViewModel = (TViewModel)MvxAndroidViewPresenter.LoadViewModel(Intent, typeof(TViewModel));
            ViewModel?.ViewCreated();
        }

        protected override void OnStart()
        {
            base.OnStart();
            ViewModel?.ViewAppearing();
        }

        protected override void OnResume()
        {
            base.OnResume();
            MvxAndroidCurrentTopActivity.OnResumed(this);
            ViewModel?.ViewAppeared();
        }

        protected override void OnPause()
        {
            base.OnPause();
            ViewModel?.ViewDisappearing();
        }

        protected override void OnStop()
        {
            base.OnStop();
            ViewModel?.ViewDisappeared();
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            MvxAndroidCurrentTopActivity.OnDestroyed(this);
            BindingContext.ClearAllBindings();
            ViewModel?.ViewDestroy(IsFinishing);
        }

        /// <summary>
        /// Inflates the layout with bindings, then hands it to SetContentView(View).
        /// </summary>
        public override void SetContentView(int layoutResID)
        {
            SetContentView(BindingInflate(layoutResID, null));
        }

        public View BindingInflate(int resourceId, ViewGroup viewGroup) => LayoutInflater.Inflate(resourceId, viewGroup);

        public MvxFluentBindingDescriptionSet<TTarget, TSource> CreateBindingSet<TTarget, TSource>()
            where TTarget : class
        {
            return new MvxFluentBindingDescriptionSet<TTarget, TSource>(BindingContext);
        }
    }
}
