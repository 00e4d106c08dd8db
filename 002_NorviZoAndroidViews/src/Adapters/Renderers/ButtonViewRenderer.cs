/*
 * Creates a button row by inflating item_button unattached, wrapping it in a ButtonViewHolder and
 * storing the inflated view in ParentView, which each new creation overwrites.
 */
using Android.Views;
using AndroidX.RecyclerView.Widget;
using NorviZo.Android.Views.Adapters.ViewHolders;

namespace NorviZo.Android.Views.Adapters.Renderers
{
    public class ButtonViewRenderer : BaseViewRenderer
    {
        public override void OnBindViewHolder(RecyclerView.ViewHolder viewHolder)
        {
        }

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent)
        {
            var view = LayoutInflater.FromContext(parent.Context).Inflate(Resource.Layout.item_button, parent, false);
            var holder = new ButtonViewHolder(view);

            ParentView = view;
            return holder;
        }
    }
}
