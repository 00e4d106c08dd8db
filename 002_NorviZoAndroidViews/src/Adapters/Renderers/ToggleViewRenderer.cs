/*
 * Creates a toggle row: item_toggle is inflated unattached and wrapped in a ToggleViewHolder. The
 * view is kept in ParentView, replaced on every creation.
 */
using Android.Views;
using AndroidX.RecyclerView.Widget;
using NorviZo.Android.Views.Adapters.ViewHolders;

namespace NorviZo.Android.Views.Adapters.Renderers
{
    public class ToggleViewRenderer : BaseViewRenderer
    {
        public override void OnBindViewHolder(RecyclerView.ViewHolder viewHolder)
        {
        }

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent)
        {
            var view = LayoutInflater.FromContext(parent.Context).Inflate(Resource.Layout.item_toggle, parent, false);
            var holder = new ToggleViewHolder(view);

            ParentView = view;
            return holder;
        }
    }
}
