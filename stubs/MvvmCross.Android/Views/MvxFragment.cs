// Stands in for MvvmCross 7.1's Android platform: MvxFragment and MvxDialogFragment, AndroidX
// fragments whose view model the presenter sets and which see the fragment's lifecycle.
using Android.OS;
using Android.Views;
using AndroidX.Fragment.App;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MvvmCross.ViewModels;

namespace MvvmCross.Platforms.Android.Views.Fragments
{
    public class MvxFragment : Fragment, IMvxAndroidView
    {
        private IMvxViewModel _viewModel;

        public IMvxAndroidBindingContext BindingContext { get; } = new MvxAndroidBindingContext();

        public virtual IMvxViewModel ViewModel
        {
            get => _viewModel;
            set
            {
                _viewModel = value;
                BindingContext.DataContext = value;
            }
        }

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            ViewModel?.ViewCreated();
        }

        public override void OnStart()
        {
            base.OnStart();
            ViewModel?.ViewAppearing();
        }

        public override void OnResume()
        {
            base.OnResume();
            ViewModel?.ViewAppeared();
        }

        public override void OnPause()
        {
            base.OnPause();
            ViewModel?.ViewDisappearing();
        }

        public override void OnStop()
        {
            base.OnStop();
            ViewModel?.ViewDisappeared();
        }

        public override void OnDestroyView()
        {
            base.OnDestroyView();
            BindingContext.ClearAllBindings();
        }

        public override void OnDestroy()
        {
            base.OnDestroy();
            ViewModel?.ViewDestroy();
        }

        public View BindingInflate(int resourceId, ViewGroup viewGroup) => LayoutInflater.Inflate(resourceId, viewGroup);

        public MvxFluentBindingDescriptionSet<TTarget, TSource> CreateBindingSet<TTarget, TSource>()
            where TTarget : class
        {
            return new MvxFluentBindingDescriptionSet<TTarget, TSource>(BindingContext);
        }
    }

    /// <summary>
    /// The dialog form of MvxFragment, with the same view model and lifecycle calls.
    /// </summary>
    public abstract class MvxDialogFragment : DialogFragment, IMvxAndroidView
    {
        private IMvxViewModel _viewModel;

        public IMvxAndroidBindingContext BindingContext { get; } = new MvxAndroidBindingContext();

        public virtual IMvxViewModel ViewModel
        {
            get => _viewModel;
            set
            {
                _viewModel = value;
                BindingContext.DataContext = value;
            }
        }

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            ViewModel?.ViewCreated();
        }

        public override void OnStart()
        {
            base.OnStart();
            ViewModel?.ViewAppearing();
        }

        public override void OnResume()
        {
            base.OnResume();
            ViewModel?.ViewAppeared();
        }

        public override void OnPause()
        {
            base.OnPause();
            ViewModel?.ViewDisappearing();
        }

        public override void OnStop()
        {
            base.OnStop();
            ViewModel?.ViewDisappeared();
        }

        public override void OnDestroyView()
        {
            base.OnDestroyView();
            BindingContext.ClearAllBindings();
        }

        public override void OnDestroy()
        {
            base.OnDestroy();
            ViewModel?.ViewDestroy();
        }

        public View BindingInflate(int resourceId, ViewGroup viewGroup) => LayoutInflater.Inflate(resourceId, viewGroup);

        public MvxFluentBindingDescriptionSet<TTarget, TSource> CreateBindingSet<TTarget, TSource>()
            where TTarget : class
        {
            return new MvxFluentBindingDescriptionSet<TTarget, TSource>(BindingContext);
        }
    }
}
