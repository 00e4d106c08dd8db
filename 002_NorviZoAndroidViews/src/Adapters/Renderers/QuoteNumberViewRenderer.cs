/*
 * Creates a quote number row from item_quotenumber and wraps it in a QuoteNumberViewHolder,
 * inflated without attaching to the parent. The view is stored in ParentView.
 */
using Android.Views;
using AndroidX.RecyclerView.Widget;
using NorviZo.Android.Views.Adapters.ViewHolders;

namespace NorviZo.Android.Views.Adapters.Renderers
{
    public class QuoteNumberViewRenderer : BaseViewRenderer
    {
        public override void OnBindViewHolder(RecyclerView.ViewHolder viewHolder)
        {
        }

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent)
        {
            var view = LayoutInflater.FromContext(parent.Context).Inflate(Resource.Layout.item_quotenumber, parent, false);
            var holder = new QuoteNumberViewHolder(view);

            ParentView = view;
            return holder;
        }
    }
}
