using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using NorviZo.Business_Logic_Layer.Utilities;
using MvvmCross.Navigation;
using MvvmCross.ViewModels;
using NorviZo.BusinessLogicLayer.Utilities;
using NorviZo.BusinessLogicLayer.ViewModelItemWrappers;
using NorviZo.Extensions;
using NorviZo.Interfaces;

namespace NorviZo.BusinessLogicLayer.ViewModels.Base
{
    /// <summary>
    /// Base for pick lists: Prepare copies the incoming items, the user toggles them, and Done
    /// returns the edited list while Cancel returns null.
    /// </summary>
    public abstract class ItemListBaseViewModel
        : ViewModelBase<List<ActiveListItem>, List<ActiveListItem>>,
          IItemListViewModel
    {

        /// <summary>
        /// Observable Property that the UI reacts to
        /// </summary>
        public MvxObservableCollection<ActiveListItem> ListItems { get; private set; } = 
                new MvxObservableCollection<ActiveListItem>();
        
        /// <summary>
        /// Observable Property that the UI reacts to
        /// </summary>
        public ObservableProperty<string> ActiveStatus { get; private set; } = 
                new ObservableProperty<string>();
        
        /// <summary>
        /// Observable Property that the UI reacts to
        /// </summary>
        public ObservableProperty<string> FilterStatus { get; private set; } = 
                new ObservableProperty<string>();
        
        /// <summary>
        /// Observable Property that the UI reacts to
        /// </summary>
        public ObservableProperty<string> SearchText { get; private set; } =
                new ObservableProperty<string>();
        
        protected IMvxNavigationService _navigationService { get; }
        
        /// <summary>
        /// List of ActiveListItems, items should be set by the view or configuration of this model.
        /// It contains state of every item wether it is selected or not. 
        /// </summary>
        protected List<ActiveListItem> _allListItems; 

        /// <summary>
        /// Holds a FilterType ordinal: 0 All, 1 Active, 2 Inactive. Any other value makes the
        /// switch leave items null, so the list stays empty.
        /// </summary>
        private int _filterIndex;
        
        public int FilterIndex
        {
            get { return _filterIndex; }
            set
            {
                // Assigning the index always rebuilds the list, even when the value is unchanged;
                // Prepare relies on this to fill ListItems the first time.
                _filterIndex = value;
                
                UpdateListWithFilterType((FilterType) _filterIndex, SearchText.Value);
                
                RaisePropertyChanged(() => FilterIndex);
            }
        }

        public ItemListBaseViewModel(IMvxNavigationService navigationService, ILogger logger) : base(logger)
        {
            _navigationService = navigationService;
            
            // Any change to the search text re-runs the current filter, so typing narrows the list
            // at once.
            SearchText.PropertyChanged += SearchTextDidChange;
        }

        protected enum FilterType
        {
            All,
            Active,
            Inactive,
        }
        
        /// <summary>
        /// Updates ListItems and FilterText with the supplied FilterType
        /// </summary>
        /// <param name="filterType"></param>
        private void UpdateListWithFilterType(FilterType filterType, string searchText)
        {
            // Cleared before the null checks, so a null format or an unknown filter leaves an
            // empty list and an empty status.
            ListItems.Clear();
            FilterStatus.Value = "";

            List<ActiveListItem> items = null;
            var filterStatus = GetFilterStatusFormatForFilterType(filterType);
            
            switch (filterType)
            {
                case FilterType.All:
                    // The All case reuses _allListItems itself; the later search step replaces
                    // items with a new list, so the master list is never shortened.
                    items = _allListItems;
                    break;
                case FilterType.Active:
                    items = _allListItems
                            .Where(arg => arg.IsSelected.Value)
                            .ToList();
                    break;
                case FilterType.Inactive:
                    items = _allListItems
                            .Where(arg => !arg.IsSelected.Value)
                            .ToList();
                    break;
            }

            // A subclass can return null from GetFilterStatusFormatForFilterType to show nothing
            // for that filter.
            if (items != null && filterStatus != null)
            {
                if (!string.IsNullOrEmpty(searchText))
                {
                    // Case-insensitive substring match on Name. For example "ph" matches "pH
                    // Metals" and "Phosphate". An empty search shows every item of the filter.
                    items = items.Where(obj => obj.Name.Contains(searchText, StringComparison.OrdinalIgnoreCase))
                                 .ToList();
                }
                
                ListItems.AddRange(items);
                // The count is taken after searching. For example "Active: {0}" with 3 matches
                // gives "ACTIVE: 3".
                FilterStatus.Value = string.Format(filterStatus, items.Count).ToUpper();
            }
        }
        
        public abstract string[] GetFilterTitles();
        
        /// <summary>
        /// Returns which string format to use when displaying the Filter Status
        /// You can use this to define something like
        /// "Showing Active Analysis Groups: {0}" instead of "Active Analysis Groups: {0}"
        /// </summary>
        /// <param name="filterType"></param>
        /// <returns></returns>
        protected abstract string GetFilterStatusFormatForFilterType(FilterType filterType);
        
        /// <summary>
        /// Should return the format in which the active status label should be displayed.
        /// {0} is replaced with the count of the currently active items and {1} with the
        /// total count of items.
        /// </summary>
        protected abstract string GetActiveStatusFormat();

        /// <summary>
        /// Returns the copies made in Prepare with their current selection, not the caller's
        /// original objects.
        /// </summary>
        public async void Done()
        {
            await _navigationService.Close(this, _allListItems);
        }

        public async void Cancel()
        {
            await _navigationService.Close(this, null);
        }

        public override void Prepare(List<ActiveListItem> parameter)
        {
            // Each item is rebuilt with HandleIsSelectedPropertyChanged attached, so toggling it
            // refreshes the active count, and edits stay off the caller's items until Done. A null
            // parameter throws here.
            _allListItems = new List<ActiveListItem>(parameter.Count);
            _allListItems.AddRange(parameter.Select(
                    arg => new ActiveListItem(
                            arg.Id, 
                            arg.Name, 
                            arg.Description, 
                            arg.IsSelected.Value,
                            HandleIsSelectedPropertyChanged)));
                
            // Must run after _allListItems is filled, because the filter reads it.
            FilterIndex = 0;
            UpdateActiveStatus();
        }

        private void HandleIsSelectedPropertyChanged(object sender, PropertyChangedEventArgs eventArgs)
        {
            UpdateActiveStatus();
        }

        private void UpdateActiveStatus()
        {
            var activeCount = _allListItems
                .Where(arg => arg.IsSelected.Value)
                .Count();

            var activeStatus = GetActiveStatusFormat();
            // {0} is the selected count and {1} the total. For example 2 of 5 with "{0}/{1}
            // active" gives "2/5 ACTIVE".
            ActiveStatus.Value = string.Format(activeStatus, activeCount, _allListItems.Count).ToUpper();
        }

        private void SearchTextDidChange(object sender, PropertyChangedEventArgs e)
        {
            UpdateListWithFilterType((FilterType)_filterIndex, SearchText.Value);
        }
    }
}
