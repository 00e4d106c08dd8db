// Stands in for MvvmCross 7.1's MvxObservableCollection<T>.
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using MvvmCross.Base;

namespace MvvmCross.ViewModels
{
    /// <summary>
    /// An ObservableCollection with range operations, raising its events on the main thread when a
    /// dispatcher is registered.
    /// </summary>
    public class MvxObservableCollection<T> : ObservableCollection<T>
    {
        /// <summary>
        /// Appends the items with one Add notification.
        /// </summary>
        public void AddRange(IEnumerable<T> items)
        {
            var added = items.ToList();
            if (added.Count == 0)
            {
                return;
            }

            CheckReentrancy();
            var startIndex = Count;
            foreach (var item in added)
            {
                Items.Add(item);
            }
            RaiseCountAndIndexerChanged();
            OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Add, added, startIndex));
        }

        /// <summary>
        /// Replaces the whole content with the items, with one Reset notification.
        /// </summary>
        public void ReplaceWith(IEnumerable<T> items)
        {
            var replacement = items.ToList();
            CheckReentrancy();
            Items.Clear();
            foreach (var item in replacement)
            {
                Items.Add(item);
            }
            RaiseCountAndIndexerChanged();
            OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
        }

        protected override void OnCollectionChanged(NotifyCollectionChangedEventArgs e)
        {
            MvxMainThread.Run(() => base.OnCollectionChanged(e));
        }

        protected override void OnPropertyChanged(PropertyChangedEventArgs e)
        {
            MvxMainThread.Run(() => base.OnPropertyChanged(e));
        }

        private void RaiseCountAndIndexerChanged()
        {
            OnPropertyChanged(new PropertyChangedEventArgs(nameof(Count)));
            OnPropertyChanged(new PropertyChangedEventArgs("Item[]"));
        }
    }
}
