/*
 * Inflates the sample point form through MvvmCross binding inflation and lists its rows in a
 * vertical RecyclerView driven by a SamplePointDetailsAdapter, which gets the view model and the
 * activity's fragment manager. The fragment's ErrorMessage, SuccessMessage and BusyState
 * properties and the collect bottles button are bound to the view model. The adapter is created in
 * OnCreateView and cleaned up in OnDestroyView, so the two calls come in pairs.
 */
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using NorviZo.Android.Views.Adapters;
using NorviZo.BusinessLogicLayer.ViewModels;

namespace NorviZo.Android.Views.Fragments
{
    /// <summary>
    /// The form of one sample point. Changes are saved by the view model when the view goes away;
    /// Close closes the view model, and the host then removes this fragment.
    /// </summary>
    public class SamplePointDetailsFragment : BaseFragment<SamplePointDetailsViewModel>
    {
        RecyclerView dataView;
        Button collectBottles;
        SamplePointDetailsAdapter _adapter;
        SamplePointDetailsViewModel _viewModel;

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);

            var view = this.BindingInflate(Resource.Layout.fragment_sample_point_details, null);

            _viewModel = ViewModel as SamplePointDetailsViewModel;

            dataView = view.FindViewById<RecyclerView>(Resource.Id.dataView);
            collectBottles = view.FindViewById<Button>(Resource.Id.collectBottles);
            // A RecyclerView lays out no rows without a layout manager; a LinearLayoutManager with
            // its defaults stacks them vertically.
            dataView.SetLayoutManager(new LinearLayoutManager(Activity));
            _adapter = new SamplePointDetailsAdapter(dataView, _viewModel, Activity.SupportFragmentManager);
            dataView.SetAdapter(_adapter);

            ConfigureBindings();
            return view;
        }

        public override void OnDestroyView()
        {
            // The adapter is cleaned up before the base tears down the view. _adapter is set only
            // in OnCreateView, so this relies on that having run.
            _adapter.Cleanup();
            base.OnDestroyView();
        }

        public void Close()
        {
            _viewModel.Close();
        }

        void ConfigureBindings()
        {
            // Bindings declared on the set take effect only when Apply runs at the end.
            var set = this.CreateBindingSet<SamplePointDetailsFragment, SamplePointDetailsViewModel>();

            // The path goes through each view model property's Value, so the fragment property
            // follows changes of Value.
            set.Bind(this)
                .For(v => v.ErrorMessage)
                .To(vm => vm.ErrorMessage.Value);
            set.Bind(this)
                .For(v => v.SuccessMessage)
                .To(vm => vm.SuccessMessage.Value);
            set.Bind(this)
                .For(v => v.BusyState)
                .To(vm => vm.BusyState.Value);
            // With no For, MvvmCross uses the button's default click binding, so a tap executes
            // the command.
            set.Bind(collectBottles)
                .To(vm => vm.DoCollectBottlesCommand);

            set.Apply();
        }
    }
}
