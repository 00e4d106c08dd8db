// Stands in for MvvmCross 7.1's Android platform: MvxRecyclerAdapter (MvvmCross.DroidX.RecyclerView),
// a RecyclerView adapter over an ItemsSource whose rows are inflated from ItemTemplateId.
using System;
using System.Collections;
using System.Collections.Specialized;
using System.Linq;
using Android.Runtime;
using Android.Views;
using MvvmCross.Platforms.Android.Binding.BindingContext;

namespace MvvmCross.DroidX.RecyclerView
{
    /// <summary>
    /// A row of an MvxRecyclerAdapter; DataContext is its item.
    /// </summary>
    public class MvxRecyclerViewHolder : AndroidX.RecyclerView.Widget.RecyclerView.ViewHolder
    {
        public MvxRecyclerViewHolder(View itemView) : base(itemView)
        {
        }

        public object DataContext { get; set; }
    }

    /// <summary>
    /// Shows ItemsSource, refreshing when it raises CollectionChanged.
    /// </summary>
    public class MvxRecyclerAdapter : AndroidX.RecyclerView.Widget.RecyclerView.Adapter
    {
        private IEnumerable _itemsSource;

        public MvxRecyclerAdapter(IMvxAndroidBindingContext bindingContext)
        {
            BindingContext = bindingContext;
        }

        public MvxRecyclerAdapter(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        protected IMvxAndroidBindingContext BindingContext { get; }

        public virtual int ItemTemplateId { get; set; }

        public virtual IEnumerable ItemsSource
        {
            get => _itemsSource;
            set
            {
                if (_itemsSource is INotifyCollectionChanged oldSource)
                {
                    oldSource.CollectionChanged -= OnItemsSourceCollectionChanged;
                }
                _itemsSource = value;
                if (_itemsSource is INotifyCollectionChanged newSource)
                {
                    newSource.CollectionChanged += OnItemsSourceCollectionChanged;
                }
                NotifyDataSetChanged();
            }
        }

        public override int ItemCount => _itemsSource?.Cast<object>().Count() ?? 0;

        public virtual object GetItem(int position) => _itemsSource?.Cast<object>().ElementAtOrDefault(position);

        public override AndroidX.RecyclerView.Widget.RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType) =>
            new MvxRecyclerViewHolder(LayoutInflater.From(parent.Context).Inflate(ItemTemplateId, parent, false));

        public override void OnBindViewHolder(AndroidX.RecyclerView.Widget.RecyclerView.ViewHolder holder, int position)
        {
            if (holder is MvxRecyclerViewHolder mvxHolder)
            {
                mvxHolder.DataContext = GetItem(position);
            }
        }

        protected virtual void OnItemsSourceCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            NotifyDataSetChanged();
        }
    }
}
