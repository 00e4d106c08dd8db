/*
 * Creates the add-email row: inflates item_add_email without attaching it, since RecyclerView
 * attaches rows itself, wraps it in an AddEmailViewHolder and keeps the view in ParentView.
 */
using Android.Views;
using AndroidX.RecyclerView.Widget;
using NorviZo.Android.Views.Adapters.ViewHolders;

namespace NorviZo.Android.Views.Adapters.Renderers
{
    public class AddEmailViewRenderer : BaseViewRenderer
    {
        public override void OnBindViewHolder(RecyclerView.ViewHolder viewHolder)
        {
        }

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent)
        {
            var view = LayoutInflater.FromContext(parent.Context).Inflate(Resource.Layout.item_add_email, parent, false);
            var holder = new AddEmailViewHolder(view);

            ParentView = view;

            return holder;
        }
    }
}
