/*
 * Creates a sampler dropdown row from item_sampler_dropdown and wraps it in a
 * SamplerDropdownViewHolder, inflated unattached. The view is stored in ParentView.
 */
using Android.Views;
using AndroidX.RecyclerView.Widget;
using NorviZo.Android.Views.Adapters.ViewHolders;

namespace NorviZo.Android.Views.Adapters.Renderers
{
    public class SamplerDropdownViewRenderer : BaseViewRenderer
    {
        public override void OnBindViewHolder(RecyclerView.ViewHolder viewHolder)
        {
        }

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent)
        {
            var view = LayoutInflater.FromContext(parent.Context).Inflate(Resource.Layout.item_sampler_dropdown, parent, false);
            var holder = new SamplerDropdownViewHolder(view);
            ParentView = view;
            return holder;
        }
    }
}
