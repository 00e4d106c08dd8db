/*
 * Holds the title TextView of a list header row, found by the list_headerTitle id; callers set its
 * text directly.
 */
using Android.Views;
using Android.Widget;

namespace NorviZo.Android.Views.Adapters.ViewHolders
{
    public class ListHeaderViewHolder : BaseViewHolder
    {
        public TextView Title;

        public ListHeaderViewHolder(View itemView) : base(itemView)
        {
            Title = itemView.FindViewById<TextView>(Resource.Id.list_headerTitle);
        }
    }
}
