/*
 * Base for renderers that each create one kind of RecyclerView row and keep the last inflated view
 * in ParentView; subclasses supply creation and binding.
 */
using Android.Content;
using Android.Views;
using AndroidX.RecyclerView.Widget;

namespace NorviZo.Android.Views.Adapters.Renderers
{
    public abstract class BaseViewRenderer
    {
        public View ParentView { get; set; }
        public Context Context { get; }
        public abstract void OnBindViewHolder(RecyclerView.ViewHolder viewHolder);
        public abstract RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent);
    }
}
