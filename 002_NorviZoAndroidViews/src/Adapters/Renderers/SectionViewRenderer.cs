/*
 * Creates a section header row from item_section_sampler and wraps it in a SectionViewHolder,
 * inflated without attaching to the parent. The view is stored in ParentView.
 */
using Android.Views;
using AndroidX.RecyclerView.Widget;
using NorviZo.Android.Views.Adapters.ViewHolders;

namespace NorviZo.Android.Views.Adapters.Renderers
{
    public class SectionViewRenderer : BaseViewRenderer
    {
        public override void OnBindViewHolder(RecyclerView.ViewHolder viewHolder)
        {
        }

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent)
        {
            var view = LayoutInflater.FromContext(parent.Context).Inflate(Resource.Layout.item_section_sampler, parent, false);
            var holder = new SectionViewHolder(view);

            ParentView = view;
            return holder;
        }
    }
}
