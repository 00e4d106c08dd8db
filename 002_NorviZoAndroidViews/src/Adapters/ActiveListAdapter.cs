/*
 * Shows the view model's ListItems as toggle rows with a green toggle. Tapping a row does not
 * change any item here; it only rebinds every row, so each row reads its name, description and
 * IsSelected from the view model again.
 */
using System;
using NorviZo.BusinessLogicLayer.ViewModels.Base;
using AndroidX.RecyclerView.Widget;
using Android.Views;
using NorviZo.Android.Views.Adapters.ViewHolders;
using Android.Text;

namespace NorviZo.Android.Views.Adapters
{
    public class ActiveListAdapter : RecyclerView.Adapter
    {
		private ItemListBaseViewModel _viewModel;

		public ActiveListAdapter(RecyclerView parent, ItemListBaseViewModel viewModel)
        {
			_viewModel = viewModel;
		}

        /// <summary>
        /// A null ListItems collection gives zero rows.
        /// </summary>
        public override int ItemCount => _viewModel.ListItems?.Count ?? 0;

        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
			var viewholder = holder as ToggleViewHolder;
			// Holders are recycled and bound many times, so the handler is removed before it is
			// added; this keeps exactly one subscription per holder.
			viewholder.Parent.Click -= ParentClicked;
			viewholder.Parent.Click += ParentClicked;
			var item = _viewModel.ListItems[position];
			viewholder.Configure(item.Name, item.Description, item.IsSelected, ToggleViewHolder.ToggleColor.Green);
		}

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
			var inflater = LayoutInflater.FromContext(parent.Context);
			var rootView = inflater.Inflate(Resource.Layout.toggle_cell_view, parent, false);
			var viewholder = new ToggleViewHolder(rootView);
			return viewholder;
		}

		private void ParentClicked(object sender, EventArgs args)
        {
			NotifyDataSetChanged();
		}
	}
}
