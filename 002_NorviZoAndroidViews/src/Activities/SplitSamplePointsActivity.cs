/*
 * Shows a modal sheet for choosing sample points to split from the current COC into a new one. A
 * list driven by SplitSamplePointsAdapter handles selection. The activity keeps the heading and a
 * selected-status label in step with the view model by listening to SampleEventName,
 * SelectedStatus and the SelectedSamplePoints collection. Done asks for confirmation in a
 * ConfirmSplitFragment before DoSplit can run, while Cancel goes straight to the view model. Every
 * subscription made in OnCreate is removed in OnDestroy.
 */
using System;
using System.Collections.Specialized;
using System.ComponentModel;
using Android.App;
using Android.Graphics;
using Android.OS;
using Android.Widget;
using AndroidX.AppCompat.Widget;
using AndroidX.RecyclerView.Widget;
using NorviZo.Android.Presenters.Attributes;
using NorviZo.Android.Views.Adapters;
using NorviZo.Android.Views.Alerts;
using NorviZo.Android.Views.Helpers;
using NorviZo.BusinessLogicLayer.ViewModels;
using Toolbar = AndroidX.AppCompat.Widget.Toolbar;

namespace NorviZo.Android.Views.Activities
{
    [Activity(Label = "SplitSamplePointsActivity")]
    [ModalPresentation(Resource.Style.ModalSheetPresentationTheme)]
    public class SplitSamplePointsActivity : BaseActivity<SplitSamplePointsViewModel>
    {
        Toolbar toolbar;
        Button cancel, done;
        RecyclerView _dataList;
        TextView heading;
        SplitSamplePointsAdapter _adapter;
        TextView selectedStatus;
        
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.activity_split_sample_points);
            toolbar = FindViewById<Toolbar>(Resource.Id.toolbar);
            SetSupportActionBar(toolbar);
            SupportActionBar.SetDisplayShowTitleEnabled(true);

            heading = FindViewById<TextView>(Resource.Id.heading);
            selectedStatus = FindViewById<TextView>(Resource.Id.selectedStatus);
            cancel = FindViewById<Button>(Resource.Id.cancelBtn);
            done = FindViewById<Button>(Resource.Id.done);

            // Initial values are written before the change handlers are attached, so the labels
            // are filled even if no change event ever fires.
            UpdateSelectedStatus();
            UpdateTitle();

            _dataList = FindViewById<RecyclerView>(Resource.Id.dataList);
            _dataList.SetLayoutManager(new LinearLayoutManager(this));
            _adapter = new SplitSamplePointsAdapter(_dataList, ViewModel);
            _dataList.SetAdapter(_adapter);

            cancel.Click += CancelClicked;
            done.Click += DoneClicked;
            ViewModel.SampleEventName.PropertyChanged += SampleEventNameChanged;
            ViewModel.SelectedStatus.PropertyChanged += SelectedStatusChanged;
            // A status property change and a change to the selected collection both refresh the
            // same status label.
            ViewModel.SelectedSamplePoints.CollectionChanged += ViewModelCollectionChanged;
        }

        protected override void OnDestroy()
        {
            cancel.Click -= CancelClicked;
            done.Click -= DoneClicked;
            ViewModel.SampleEventName.PropertyChanged -= SampleEventNameChanged;
            ViewModel.SelectedStatus.PropertyChanged -= SelectedStatusChanged;
            // Removing these handlers drops the references that the view-model objects hold to
            // this activity through its handler methods.
            ViewModel.SelectedSamplePoints.CollectionChanged -= ViewModelCollectionChanged;
            base.OnDestroy();
        }



        void CancelClicked(object sender, EventArgs args)
        {
            ViewModel.Cancel();
        }

        void DoneClicked(object sender, EventArgs args)
        {
            // When the split command can't run, Done does nothing and no dialog appears.
            if (!ViewModel.DoSplitCommand.CanExecute(null))
                return;

            ConfirmSplitFragment confirmSplitAlertFragment;
            // DoSplit runs only when the fragment invokes this callback, not at the moment Done is
            // pressed.
            confirmSplitAlertFragment = ConfirmSplitFragment.NewInstance(() => { ViewModel.DoSplit(); });
            // With 3 points selected, the message reads "Confirm splitting 3 samples from current
            // COC into a new COC?".
            confirmSplitAlertFragment.Message = String.Format("Confirm splitting {0} samples from current COC into a new COC?", ViewModel.SelectedSamplePointsCount);
            confirmSplitAlertFragment.Show(SupportFragmentManager, "ConfirmSplit");
        }
        void SampleEventNameChanged(object sender, PropertyChangedEventArgs args)
        {
            UpdateTitle();
        }
        void SelectedStatusChanged(object sender, PropertyChangedEventArgs args)
        {
            UpdateSelectedStatus();
        }
        void UpdateSelectedStatus()
        {
            selectedStatus.Text = ViewModel.SelectedStatus.Value;
        }
        void UpdateTitle()
        {
            heading.Text = ViewModel.SampleEventName.Value;
        }
        /// <summary>
        /// The event arguments are ignored, so any add, remove or reset simply rereads
        /// SelectedStatus.
        /// </summary>
        void ViewModelCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            UpdateSelectedStatus();
        }
    }
}
