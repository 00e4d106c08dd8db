/*
 * Lists regions through MvvmCross binding and highlights one selected row by setting the item
 * view's Selected state. The selected position starts from the view model's SelectedIndex. A row
 * tap moves it to that row, and a change to the items source moves it back to the view model's
 * index. Each move notifies both the old and the new row so both rebind.
 */
using System;
using Android.Runtime;
using Android.Views;
using AndroidX.RecyclerView.Widget;
using NorviZo.BusinessLogicLayer.ViewModels;
using MvvmCross.Platforms.Android.Binding.BindingContext;

namespace NorviZo.Android.Views.Adapters
{
    public class RegionListAdapter : MvvmCross.DroidX.RecyclerView.MvxRecyclerAdapter
    {
        RegionsViewModel _viewModel;
        /// <summary>
        /// -1 stands for no row selected.
        /// </summary>
        int _selectedPosition = -1;

        public RegionListAdapter(RegionsViewModel viewModel, IMvxAndroidBindingContext bindingContext) : base(bindingContext)
        {
            _viewModel = viewModel;
            _selectedPosition = viewModel.SelectedIndex;
        }

        /// <summary>
        /// Constructor used when the Android runtime recreates the adapter from a Java handle. It
        /// leaves _viewModel unset.
        /// </summary>
        public RegionListAdapter(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            var holder = base.OnCreateViewHolder(parent, viewType);
            holder.ItemView.Click += (s, e) =>
            {
                // The position is read when the tap happens, not when the holder is created,
                // because the holder is later rebound to other rows.
                SelectIndex(holder.AbsoluteAdapterPosition);
            };
            return holder;
        }

        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            base.OnBindViewHolder(holder, position);
            // Set on every bind because recycled views keep their previous Selected state.
            holder.ItemView.Selected = _selectedPosition == position;
        }

        protected override void OnItemsSourceCollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            base.OnItemsSourceCollectionChanged(sender, e);

            // After the list changes, the highlight is reset to the view model's index rather than
            // kept at the old position.
            SelectIndex(_viewModel.SelectedIndex);
        }

        void SelectIndex(int index)
        {
            // The old row is notified before the field changes, so it rebinds unselected and the
            // new row rebinds selected.
            NotifyItemChanged(_selectedPosition);
            _selectedPosition = index;
            NotifyItemChanged(_selectedPosition);
        }
    }
}
