/*
 * Lists the view model's suggested bottles, one row per bottle, all using the same layout and with
 * no click handling. The row count and each row's content come straight from SuggestedBottles at
 * the matching position.
 */
using Android.Graphics;
using Android.Runtime;
using Android.Views;
using AndroidX.AppCompat.App;
using AndroidX.RecyclerView.Widget;
using NorviZo.Android.Views.Adapters.ViewHolders;
using NorviZo.Android.Views.Fragments;
using NorviZo.BusinessLogicLayer.DTO.Form;
using NorviZo.BusinessLogicLayer.ViewModels;
using NorviZo.BusinessLogicLayer.ViewModels.Base;

namespace NorviZo.Android.Views.Adapters
{
    public class SuggestedBottlesAdapter : RecyclerView.Adapter
    {
        RecyclerView _parent;
        BottleCollectionSuggestedBottlesViewModel _viewModel;

        public SuggestedBottlesAdapter(BottleCollectionSuggestedBottlesViewModel viewModel, RecyclerView recyclerView)
        {
            _viewModel = viewModel;
            _parent = recyclerView;
        }

        /// <summary>
        /// Read each time it is called, so the count follows the list's current size.
        /// </summary>
        public override int ItemCount => _viewModel.SuggestedBottles.Count;

        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            (holder as SuggestedBottleViewHolder).Configure(_viewModel.SuggestedBottles[position]);
        }

        public override RecyclerView.ViewHolder? OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            // The inflater comes from the RecyclerView passed to the constructor, and the row is
            // still inflated against parent with attachToRoot false so RecyclerView can attach it.
            var inflater = LayoutInflater.FromContext(_parent.Context);
            var item = inflater.Inflate(Resource.Layout.SuggestedBottle, parent, false);
           
            return new SuggestedBottleViewHolder(item!);
        }
    }
}
