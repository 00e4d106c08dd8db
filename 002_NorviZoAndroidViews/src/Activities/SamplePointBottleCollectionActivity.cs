/*
 * Shows one sample point with two tabs, "Details" and "Bottle Collection", above a single
 * RecyclerView whose adapter reads from the view model. The tabs are inflated in code and tagged
 * with their index; tapping one sets the view model's SelectedPageIndex, and the activity reacts
 * to that property change by restyling the tabs, showing the bottle buttons only away from the
 * first tab, and redrawing the list. Cancel, back and Done go to the view model, while the
 * checklist and add-bottle buttons run view model commands.
 */
using Android.App;
using Android.OS;
using AndroidX.AppCompat.Widget;
using Toolbar = AndroidX.AppCompat.Widget.Toolbar;
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using Android.Content;
using NorviZo.Android.Views.Adapters;
using NorviZo.BusinessLogicLayer.ViewModels;
using System.ComponentModel;
using System.Collections.Generic;
using NorviZo.Android.Views.Adapters.ViewHolders;

namespace NorviZo.Android.Views.Activities
{
    [Activity(Label = "SamplePointBottleCollectionActivity")]
    [Presenters.Attributes.ModalPresentation(Resource.Animation.slide_in_up)]
    public class SamplePointBottleCollectionActivity : BaseActivity<BottleCollectionViewModel>
    {

        private Toolbar toolbar;
        private LinearLayout segmentParent;
        private LinearLayout buttonContainer;
        private Button checklist;
        private Button addBottle;
        private Button cancel;
        private Button done;
        private SamplePointBottleCollectionAdapter _adapter;
        private RecyclerView _dataList;
        /// <summary>
        /// The position of each label is the page index written to SelectedPageIndex and matched
        /// against it when restyling.
        /// </summary>
        private string[] Segments = { "Details", "Bottle Collection" };
        /// <summary>
        /// Filled by LoadSegments in the same order as Segments, so _segments[i] holds the views of
        /// the tab for index i.
        /// </summary>
        private List<SegmentViewHolder> _segments = new List<SegmentViewHolder>();

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.activity_sample_point_bottle_collection);

            toolbar = FindViewById<Toolbar>(Resource.Id.toolbar);
            SetSupportActionBar(toolbar);
            SupportActionBar.SetDisplayShowTitleEnabled(true);

            var pointName = FindViewById<TextView>(Resource.Id.sampleName);
            pointName.Text = ViewModel.SamplePointName.Value;

            var sampleDepth = FindViewById<TextView>(Resource.Id.sampleDepth);
            var depth = ViewModel.SamplePointSoilDepth.Value;
            sampleDepth.Text = depth;
            // A null or empty depth hides the line entirely, so no blank row is left, while a
            // value such as "10 cm" is shown.
            sampleDepth.Visibility = string.IsNullOrEmpty(depth) ? ViewStates.Gone : ViewStates.Visible;

            segmentParent = FindViewById<LinearLayout>(Resource.Id.segmentParent);
            _dataList = FindViewById<RecyclerView>(Resource.Id.dataList);

            _dataList.SetLayoutManager(new LinearLayoutManager(this));
            _adapter = new SamplePointBottleCollectionAdapter(ViewModel, _dataList);
            _dataList.SetAdapter(_adapter);

            cancel = FindViewById<Button>(Resource.Id.cancel);
            done = FindViewById<Button>(Resource.Id.done);
            checklist = FindViewById<Button>(Resource.Id.checklist);
            addBottle = FindViewById<Button>(Resource.Id.addBottle);
            cancel.Click += CancelClicked;
            done.Click += DoneClicked;
            checklist.Click += ChecklistClicked;
            addBottle.Click += AddBottleClicked;
            buttonContainer = FindViewById<LinearLayout>(Resource.Id.buttonContainer);
            // Subscribed before SelectedPageIndex is set below, so that assignment can reach the
            // handler.
            ViewModel.PropertyChanged += ViewModelPropertyChanged;

            LoadSegments();
            // Set after LoadSegments because the change handler indexes _segments by position and
            // would find it empty before.
            ViewModel.SelectedPageIndex = 0;

        }

        protected override void OnDestroy()
        {
            _adapter.Cleanup();

            cancel.Click -= CancelClicked;
            done.Click -= DoneClicked;
            checklist.Click -= ChecklistClicked;
            addBottle.Click -= AddBottleClicked;
            ViewModel.PropertyChanged -= ViewModelPropertyChanged;

            base.OnDestroy();
        }

        /// <summary>
        /// Redraws the list each time the screen returns to the foreground so rows reflect the view
        /// model's current data.
        /// </summary>
        protected override void OnResume()
        {
            base.OnResume();
            _adapter.NotifyDataSetChanged();
        }

        void LoadSegments() {
            for (int i = 0; i < Segments.Length; i++)
            {
                var label = Segments[i];
                // Inflated with attachToRoot false so that AddView below attaches it once, after
                // its layout parameters are set.
                var control = LayoutInflater.Inflate(Resource.Layout.view_sample_point_detail_segment, segmentParent, false);
                // Width 0 with weight 1 splits the parent's width equally among the tabs: with two
                // tabs, each gets half.
                control.LayoutParameters = new LinearLayout.LayoutParams(0, ViewGroup.LayoutParams.MatchParent, 1);
                // Stored as a Java Integer because a view's Tag must be a Java object;
                // SegmentSelected converts it back to int.
                control.Tag = new Java.Lang.Integer(i);
                var segmentLabel = control.FindViewById<TextView>(Resource.Id.label);
                var bar = control.FindViewById(Resource.Id.bar);
                segmentLabel.Text = label;
                segmentParent.AddView(control);
                control.Click += SegmentSelected;

                _segments.Add(new SegmentViewHolder
                {
                    label = segmentLabel,
                    bar = bar,
                });
            }

        }

        /// <summary>
        /// Only records the choice in the view model; all visual changes follow from the resulting
        /// property change.
        /// </summary>
        void SegmentSelected(object sender, System.EventArgs args)
        {
            var v = sender as View;
            var index = (int)v.Tag;
            ViewModel.SelectedPageIndex = index;
        }

        /// <summary>
        /// Back is treated the same as the Cancel button instead of simply finishing the activity.
        /// </summary>
        public override void OnBackPressed()
        {
            ViewModel.Cancel();
        }

        void CancelClicked(object sender, System.EventArgs args)
        {
            ViewModel.Cancel();
        }

        void DoneClicked(object sender, System.EventArgs args)
        {
            ViewModel.Done();
        }

        void ChecklistClicked(object sender, System.EventArgs args)
        {
            ViewModel.DoViewBottleChecklistCommand.Execute(null);
        }

        void AddBottleClicked(object sender, System.EventArgs args)
        {
            ViewModel.DoAddBottlesCommand.Execute(null);
        }

        void ViewModelPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (nameof(ViewModel.SelectedPageIndex) == e.PropertyName)
            {
                // The action buttons are hidden on the Details tab (index 0) and shown on any
                // other tab.
                buttonContainer.Visibility = ViewModel.SelectedPageIndex == 0 ? ViewStates.Gone : ViewStates.Visible;
                for (int i = 0; i < Segments.Length; i++)
                {
                    var vh = _segments[i];
                    // The selected tab gets the primary color for its label and bar; every other
                    // tab gets the unselected text color and a light blue bar.
                    if (ViewModel.SelectedPageIndex == i)
                    {
                        vh.label.SetTextColor(AndroidX.Core.Content.ContextCompat.GetColorStateList(this, Resource.Color.colorPrimary));
                        vh.bar.SetBackgroundResource(Resource.Color.colorPrimary);
                    }
                    else
                    {
                        vh.label.SetTextColor(AndroidX.Core.Content.ContextCompat.GetColorStateList(this, Resource.Color.btn_tertiary_selected_text));
                        vh.bar.SetBackgroundResource(Resource.Color.sample_point_light_blue);
                    }
                }
                // The one list is shared by both tabs, so it is redrawn whenever the selected page
                // changes.
                _adapter.NotifyDataSetChanged();
            }
        }

    }
}
