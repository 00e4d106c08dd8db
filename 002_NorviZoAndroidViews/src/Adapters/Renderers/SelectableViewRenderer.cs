/*
 * Creates a selectable sampler row from item_samplerselectable and wraps it in a
 * SamplerSelectableViewHolder, inflated unattached. The view is stored in ParentView.
 */
using Android.Views;
using AndroidX.RecyclerView.Widget;
using NorviZo.Android.Views.Adapters.ViewHolders;

namespace NorviZo.Android.Views.Adapters.Renderers
{
    public class SelectableViewRenderer : BaseViewRenderer
    {
        public override void OnBindViewHolder(RecyclerView.ViewHolder viewHolder)
        {
        }

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent)
        {
            var view = LayoutInflater.FromContext(parent.Context).Inflate(Resource.Layout.item_samplerselectable, parent, false);
            var holder = new SamplerSelectableViewHolder(view);

            ParentView = view;

            return holder;
        }
    }
}
