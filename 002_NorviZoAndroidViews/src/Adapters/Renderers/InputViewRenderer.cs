/*
 * Creates a text input row: item_input is inflated unattached and wrapped in an InputViewHolder.
 * The view is kept in ParentView, replaced on every creation.
 */
using Android.Views;
using AndroidX.RecyclerView.Widget;
using NorviZo.Android.Views.Adapters.ViewHolders;

namespace NorviZo.Android.Views.Adapters.Renderers
{
    public class InputViewRenderer : BaseViewRenderer
    {
        public override void OnBindViewHolder(RecyclerView.ViewHolder viewHolder)
        {
        }

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent)
        {
            var view = LayoutInflater.FromContext(parent.Context).Inflate(Resource.Layout.item_input, parent, false);
            var holder = new InputViewHolder(view);

            ParentView = view;
            return holder;
        }
    }
}
