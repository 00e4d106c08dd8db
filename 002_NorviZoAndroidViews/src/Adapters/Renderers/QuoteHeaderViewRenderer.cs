/*
 * Creates a header row from item_header and wraps it in a ListHeaderViewHolder, inflated without
 * attaching to the parent. The view is stored in ParentView.
 */
using Android.Views;
using AndroidX.RecyclerView.Widget;
using NorviZo.Android.Views.Adapters.ViewHolders;

namespace NorviZo.Android.Views.Adapters.Renderers
{
    public class QuoteHeaderViewRenderer : BaseViewRenderer
    {
        public override void OnBindViewHolder(RecyclerView.ViewHolder viewHolder)
        {
        }

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent)
        {
            var view = LayoutInflater.FromContext(parent.Context).Inflate(Resource.Layout.item_header, parent, false);
            var holder = new ListHeaderViewHolder(view);

            ParentView = view;
            return holder;
        }
    }
}
