/*
 * Wires the region screen to RegionsViewModel. OnCreate inflates the layout and finds its views,
 * then gives the RecyclerView a RegionRowAdapter over ViewModel.Regions. It hooks up the search
 * box, both buttons and the view model's IsBusy and IsEmpty. Typing copies the text into
 * SearchText, and the buttons and the back key await Done or Cancel, so the view model decides
 * what is returned and when the screen closes. Busy and empty changes are moved to the UI thread,
 * where they show or hide the progress bar and the no-regions text. OnDestroy removes exactly the
 * handlers OnCreate added, so the two lists must be kept in step.
 */
using System;
using System.ComponentModel;
using Android.App;
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using NorviZo.Android.Views.Adapters;
using NorviZo.BusinessLogicLayer.ViewModels;

namespace NorviZo.Android.Views.Activities
{
    /// <summary>
    /// Region picker: a searchable list of the regions; a tap selects one, Done returns it and
    /// Cancel or back returns none.
    /// </summary>
    [Activity(Label = "Regions")]
    public class RegionsActivity : BaseActivity<RegionsViewModel>
    {
        EditText _searchText;
        ProgressBar _progress;
        TextView _emptyText;
        RecyclerView _regionList;
        Button _doneButton;
        Button _cancelButton;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            SetContentView(Resource.Layout.activity_regions);
            _searchText = FindViewById<EditText>(Resource.Id.searchRegion);
            _progress = FindViewById<ProgressBar>(Resource.Id.progressRegions);
            _emptyText = FindViewById<TextView>(Resource.Id.tvNoRegions);
            _regionList = FindViewById<RecyclerView>(Resource.Id.regionList);
            _doneButton = FindViewById<Button>(Resource.Id.btnDone);
            _cancelButton = FindViewById<Button>(Resource.Id.btnCancel);

            _regionList.SetLayoutManager(new LinearLayoutManager(this));
            // The nested RegionRowAdapter adds tap handling and the name text on top of
            // RegionListAdapter's own binding, and ItemsSource is the same Regions collection the
            // taps index into.
            _regionList.SetAdapter(new RegionRowAdapter(ViewModel, BindingContext)
            {
                ItemTemplateId = Resource.Layout.item_region,
                ItemsSource = ViewModel.Regions
            });

            _searchText.AfterTextChanged += SearchTextChanged;
            _doneButton.Click += DoneClick;
            _cancelButton.Click += CancelClick;
            ViewModel.IsBusy.PropertyChanged += ListStateChanged;
            ViewModel.IsEmpty.PropertyChanged += ListStateChanged;
            // Called once so the progress bar and empty text are right before either property
            // raises its first change.
            UpdateListState();
        }

        protected override void OnDestroy()
        {
            // Undoes each subscription from OnCreate, so later view-model changes no longer run
            // handlers that touch this activity's views.
            _searchText.AfterTextChanged -= SearchTextChanged;
            _doneButton.Click -= DoneClick;
            _cancelButton.Click -= CancelClick;
            ViewModel.IsBusy.PropertyChanged -= ListStateChanged;
            ViewModel.IsEmpty.PropertyChanged -= ListStateChanged;

            base.OnDestroy();
        }

        public override async void OnBackPressed()
        {
            // base.OnBackPressed is never called, so a back press does not finish the activity by
            // itself; only Cancel decides what happens.
            await ViewModel.Cancel();
        }

        void SearchTextChanged(object sender, global::Android.Text.AfterTextChangedEventArgs e)
        {
            ViewModel.SearchText.Value = _searchText.Text;
        }

        async void DoneClick(object sender, EventArgs e)
        {
            await ViewModel.Done();
        }

        async void CancelClick(object sender, EventArgs e)
        {
            await ViewModel.Cancel();
        }

        void ListStateChanged(object sender, PropertyChangedEventArgs e)
        {
            // Whatever thread raised PropertyChanged, the view updates run on the UI thread.
            RunOnUiThread(UpdateListState);
        }

        void UpdateListState()
        {
            _progress.Visibility = ViewModel.IsBusy.Value ? ViewStates.Visible : ViewStates.Gone;
            // Busy takes precedence: with IsBusy true and IsEmpty true the spinner shows and the
            // empty text stays hidden; only when IsBusy is false does IsEmpty true show the text.
            _emptyText.Visibility = !ViewModel.IsBusy.Value && ViewModel.IsEmpty.Value ? ViewStates.Visible : ViewStates.Gone;
        }

        /// <summary>
        /// Shows each region's name in its row (the item template's text) and hands a tapped
        /// region to the view model.
        /// </summary>
        class RegionRowAdapter : RegionListAdapter
        {
            readonly RegionsViewModel _viewModel;

            public RegionRowAdapter(RegionsViewModel viewModel, IMvxAndroidBindingContext bindingContext) : base(viewModel, bindingContext)
            {
                _viewModel = viewModel;
            }

            public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
            {
                var holder = base.OnCreateViewHolder(parent, viewType);
                // The handler is attached once when the holder is created, not on each bind,
                // because holders are reused for other rows; the position is read when the tap
                // happens, so it matches the row shown at that moment.
                holder.ItemView.Click += (s, e) =>
                {
                    // NoPosition means the holder is not currently shown, and indexing Regions
                    // with -1 would throw.
                    if (holder.AbsoluteAdapterPosition != RecyclerView.NoPosition)
                        _viewModel.DoRegionSelectionCommand.Execute(_viewModel.Regions[holder.AbsoluteAdapterPosition]);
                };
                return holder;
            }

            public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
            {
                base.OnBindViewHolder(holder, position);
                // Runs after the base binding, so this name text is what the row finally shows.
                holder.ItemView.FindViewById<TextView>(Resource.Id.tvRegionName).Text = _viewModel.Regions[position].Name;
            }
        }
    }
}
