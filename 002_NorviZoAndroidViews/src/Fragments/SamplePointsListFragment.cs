using System;
using System.Collections.Specialized;
using System.ComponentModel;
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.Fragment.App;
using NorviZo.Android.Views.Adapters;
using NorviZo.BusinessLogicLayer.ViewModels;

namespace NorviZo.Android.Views.Fragments
{
    /// <summary>
    /// The COC's sample points, numbered from 1 with the selected one highlighted. Tapping a row
    /// selects it; Add creates a sample point. The list follows SamplePoints and the selection.
    /// </summary>
    public class SamplePointsListFragment : Fragment
    {
        ListView samplePointsList;
        Button addSamplePoint;
        SamplePointsEventAdapter _adapter;

        /// <summary>
        /// Only set by NewInstance; it is not kept in the fragment's arguments.
        /// </summary>
        public SamplePointsViewModel ViewModel { get; internal set; }

        public static SamplePointsListFragment NewInstance(SamplePointsViewModel viewModel)
        {
            return new SamplePointsListFragment()
            {
                ViewModel = viewModel
            };
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            var view = inflater.Inflate(Resource.Layout.fragment_sample_points_list, container, false);

            samplePointsList = view.FindViewById<ListView>(Resource.Id.samplePointsList);
            _adapter = new SamplePointsEventAdapter(ViewModel, samplePointsList);
            samplePointsList.Adapter = _adapter;

            addSamplePoint = view.FindViewById<Button>(Resource.Id.addSamplePoint);
            addSamplePoint.Click += AddSamplePointClicked;

            // Removed again in OnDestroyView, with the adapter's own subscription.
            ViewModel.SamplePoints.CollectionChanged += SamplePoints_CollectionChanged;
            ViewModel.SelectedSamplePoint.PropertyChanged += SelectedSamplePoint_PropertyChanged;

            return view;
        }

        public override void OnDestroyView()
        {
            ViewModel.SamplePoints.CollectionChanged -= SamplePoints_CollectionChanged;
            ViewModel.SelectedSamplePoint.PropertyChanged -= SelectedSamplePoint_PropertyChanged;
            addSamplePoint.Click -= AddSamplePointClicked;
            _adapter.Cleanup();
            base.OnDestroyView();
        }

        void AddSamplePointClicked(object sender, EventArgs args)
        {
            ViewModel.DoCreateSamplePointCommand.Execute(null);
        }

        void SamplePoints_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            Activity?.RunOnUiThread(_adapter.NotifyDataSetChanged);
        }

        void SelectedSamplePoint_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            Activity?.RunOnUiThread(_adapter.NotifyDataSetChanged);
        }
    }
}
