/*
 * Creates a dropdown row: item_dropdown is inflated unattached and wrapped in a
 * DropdownViewHolder. The view is kept in ParentView, replaced on every creation.
 */
using Android.Views;
using AndroidX.RecyclerView.Widget;
using NorviZo.Android.Views.Adapters.ViewHolders;

namespace NorviZo.Android.Views.Adapters.Renderers
{
    public class DropdownViewRenderer : BaseViewRenderer
    {
        public override void OnBindViewHolder(RecyclerView.ViewHolder viewHolder)
        {
        }

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent)
        {
            var view = LayoutInflater.FromContext(parent.Context).Inflate(Resource.Layout.item_dropdown, parent, false);
            var holder = new DropdownViewHolder(view);
            ParentView = view;
            return holder;
        }
    }
}
