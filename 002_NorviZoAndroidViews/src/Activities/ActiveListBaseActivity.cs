/*
 * Builds a searchable on/off list from a shared layout and links it both ways to an
 * ItemListBaseViewModel. User input flows in: the three filter tabs set FilterIndex, and the
 * search box sets SearchText.Value. The view model pushes changes back out: changes to ListItems
 * refresh the adapter, and changes to ActiveStatus or FilterStatus rewrite the two status labels.
 * Every handler attached in OnCreate is detached in OnDestroy, so the view model's events keep no
 * reference to a destroyed activity.
 */
using System;
using System.Collections.Specialized;
using System.ComponentModel;
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using NorviZo.Android.Views.Adapters;
using NorviZo.BusinessLogicLayer.ViewModels.Base;

namespace NorviZo.Android.Views.Activities
{
    /// <summary>
    /// A searchable list of items switched on and off, with filter tabs from the view model's
    /// filter titles. Done returns the items; Cancel and back return nothing.
    /// </summary>
    public class ActiveListBaseActivity<TViewModel> : BaseActivity<TViewModel>
        where TViewModel : ItemListBaseViewModel
    {
        private Button done;
        private Button cancel;
        private TextView activeStatus;
        private TextView filterStatus;
        private EditText searchText;
        private Button[] filterButtons;
        private RecyclerView dataView;
        /// <summary>
        /// Kept as a field so ListItems_CollectionChanged can refresh the same adapter the
        /// RecyclerView shows.
        /// </summary>
        private ActiveListAdapter _adapter;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            // The layout must be set before the FindViewById calls below, which look up views
            // inside it.
            SetContentView(Resource.Layout.activity_active_list);

            done = FindViewById<Button>(Resource.Id.done);
            cancel = FindViewById<Button>(Resource.Id.cancel);
            activeStatus = FindViewById<TextView>(Resource.Id.activeStatus);
            filterStatus = FindViewById<TextView>(Resource.Id.filterStatus);
            searchText = FindViewById<EditText>(Resource.Id.searchText);

            dataView = FindViewById<RecyclerView>(Resource.Id.dataView);
            dataView.SetLayoutManager(new LinearLayoutManager(this));
            // The adapter gets both the list and the view model.
            _adapter = new ActiveListAdapter(dataView, ViewModel);
            dataView.SetAdapter(_adapter);

            // One tab per filter title; a tab without a title is hidden.
            var titles = ViewModel.GetFilterTitles();
            // The order of this array defines the filter index: FilterClicked sends a button's
            // position here as FilterIndex, and the position also picks that button's title.
            filterButtons = new[]
            {
                FindViewById<Button>(Resource.Id.firstButton),
                FindViewById<Button>(Resource.Id.secondButton),
                FindViewById<Button>(Resource.Id.thirdButton)
            };
            for (var i = 0; i < filterButtons.Length; i++)
            {
                // With two titles, the first two buttons show them and the third gets no text and
                // is Gone; titles beyond the third get no tab.
                filterButtons[i].Text = i < titles.Length ? titles[i] : null;
                filterButtons[i].Visibility = i < titles.Length ? ViewStates.Visible : ViewStates.Gone;
                // Hidden buttons also get the handler, but a Gone view cannot be tapped.
                filterButtons[i].Click += FilterClicked;
            }

            // The box is seeded before AfterTextChanged is attached, so setting the initial text
            // does not write it straight back to SearchText.
            searchText.Text = ViewModel.SearchText.Value;
            searchText.AfterTextChanged += SearchTextChanged;
            done.Click += DoneClicked;
            cancel.Click += CancelClicked;

            ViewModel.ListItems.CollectionChanged += ListItems_CollectionChanged;
            ViewModel.ActiveStatus.PropertyChanged += Status_PropertyChanged;
            ViewModel.FilterStatus.PropertyChanged += Status_PropertyChanged;
            // PropertyChanged only reports later changes, so the labels are filled once here with
            // the current values.
            UpdateStatus();
        }

        protected override void OnDestroy()
        {
            ViewModel.ListItems.CollectionChanged -= ListItems_CollectionChanged;
            ViewModel.ActiveStatus.PropertyChanged -= Status_PropertyChanged;
            ViewModel.FilterStatus.PropertyChanged -= Status_PropertyChanged;
            foreach (var button in filterButtons)
            {
                button.Click -= FilterClicked;
            }
            searchText.AfterTextChanged -= SearchTextChanged;
            done.Click -= DoneClicked;
            cancel.Click -= CancelClicked;
            base.OnDestroy();
        }

        /// <summary>
        /// base.OnBackPressed is not called, so back does not finish the activity here; whether the
        /// screen closes is left to Cancel.
        /// </summary>
        public override void OnBackPressed()
        {
            ViewModel.Cancel();
        }

        void FilterClicked(object sender, EventArgs args)
        {
            // IndexOf finds the tapped button in filterButtons: a tap on secondButton sets
            // FilterIndex to 1.
            ViewModel.FilterIndex = Array.IndexOf(filterButtons, sender);
        }

        void SearchTextChanged(object sender, EventArgs args)
        {
            // Runs after every edit, so each keystroke writes the whole current text to
            // SearchText.Value.
            ViewModel.SearchText.Value = searchText.Text;
        }

        void DoneClicked(object sender, EventArgs args)
        {
            ViewModel.Done();
        }

        void CancelClicked(object sender, EventArgs args)
        {
            ViewModel.Cancel();
        }

        void ListItems_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Any change to ListItems, whether an add, a remove or a reset, redraws the whole list
            // rather than only the changed rows.
            _adapter.NotifyDataSetChanged();
        }

        void Status_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Both status properties share this handler, so a change to either one rewrites both
            // labels.
            UpdateStatus();
        }

        void UpdateStatus()
        {
            activeStatus.Text = ViewModel.ActiveStatus.Value;
            filterStatus.Text = ViewModel.FilterStatus.Value;
        }
    }
}
