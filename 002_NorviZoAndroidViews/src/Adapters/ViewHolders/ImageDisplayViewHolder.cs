/*
 * Hosts a horizontal image list inside a row. Configure creates a fresh adapter for the given view
 * model and attaches it. Cleanup forwards to that adapter, so it must be called after Configure.
 */
using Android.Views;
using Android.Widget;
using NorviZo.BusinessLogicLayer.ViewModels;
using NorviZo.BusinessLogicLayer.ViewModelItemWrappers;
using AndroidX.RecyclerView.Widget;

namespace NorviZo.Android.Views.Adapters.ViewHolders
{
    public class ImageDisplayViewHolder : BaseViewHolder
    {
        private BottleCollectionViewModel _viewModel;
        private ImageDisplayAdapter _adapter;
        public TextView Label { get; internal set; }
        public RecyclerView ImageList { get; internal set; }

        public ImageDisplayViewHolder(View itemView) : base(itemView)
        {
            Label = itemView.FindViewById<TextView>(Resource.Id.label);
            ImageList = itemView.FindViewById<RecyclerView>(2131296660);
            // The layout manager is set only once, here in the constructor, so rebinding only
            // swaps adapters.
            ImageList.SetLayoutManager(new LinearLayoutManager(ImageList.Context, LinearLayoutManager.Horizontal, false));
        }

        public void Configure (BottleCollectionViewModel viewModel)
        {
            _viewModel = viewModel;
            _adapter = new ImageDisplayAdapter(_viewModel, ImageList);
            ImageList.SetAdapter(_adapter);
        }

        public void Cleanup ()
        {
            // The adapter field is still null until Configure has run.
            _adapter.Cleanup();
        }
    }
}
