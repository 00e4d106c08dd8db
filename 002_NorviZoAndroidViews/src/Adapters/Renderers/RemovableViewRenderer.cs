/*
 * Creates a removable row from item_removable and wraps it in a RemovableViewHolder, inflated
 * without attaching to the parent. The view is stored in ParentView.
 */
using Android.Views;
using AndroidX.RecyclerView.Widget;
using NorviZo.Android.Views.Adapters.ViewHolders;

namespace NorviZo.Android.Views.Adapters.Renderers
{
    public class RemovableViewRenderer : BaseViewRenderer
    {
        public override void OnBindViewHolder(RecyclerView.ViewHolder viewHolder)
        {
        }

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent)
        {
            var view = LayoutInflater.FromContext(parent.Context).Inflate(Resource.Layout.item_removable, parent, false);
            var holder = new RemovableViewHolder(view);

            ParentView = view;
            return holder;
        }
    }
}
