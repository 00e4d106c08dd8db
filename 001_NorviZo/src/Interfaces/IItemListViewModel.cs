/*
 * Contract for a filterable list view model: a settable filter index, observable list items,
 * active and filter status text, and Done or Cancel to close it.
 */
using NorviZo.BusinessLogicLayer.Utilities;
using NorviZo.BusinessLogicLayer.ViewModelItemWrappers;
using MvvmCross.ViewModels;

namespace NorviZo.Interfaces
{
    public interface IItemListViewModel 
    {
        int FilterIndex { get; set; }

        MvxObservableCollection<ActiveListItem> ListItems { get; }
        ObservableProperty<string> ActiveStatus { get; }
        ObservableProperty<string> FilterStatus { get; }

        void Done();
        void Cancel();
    }
}
