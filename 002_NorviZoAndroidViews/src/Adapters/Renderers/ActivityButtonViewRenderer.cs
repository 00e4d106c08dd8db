/*
 * Creates the activity button row: inflates item_activity_button without attaching it, wraps it in
 * an ActivityButtonViewHolder and keeps the view in ParentView.
 */
using Android.Views;
using AndroidX.RecyclerView.Widget;
using NorviZo.Android.Views.Adapters.ViewHolders;

namespace NorviZo.Android.Views.Adapters.Renderers
{
    public class ActivityButtonViewRenderer : BaseViewRenderer
    {
        public override void OnBindViewHolder(RecyclerView.ViewHolder viewHolder)
        {
        }

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent)
        {
            var view = LayoutInflater.FromContext(parent.Context).Inflate(Resource.Layout.item_activity_button, parent, false);
            var holder = new ActivityButtonViewHolder(view);

            // ParentView is overwritten on each creation, so it holds the latest row.
            ParentView = view;
            return holder;
        }
    }
}
