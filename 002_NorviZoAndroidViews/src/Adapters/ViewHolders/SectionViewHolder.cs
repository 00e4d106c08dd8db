/*
 * Holds the title TextView of a section header row, found by the list_headerTitle id; the caller
 * sets the text.
 */
using Android.Views;
using Android.Widget;

namespace NorviZo.Android.Views.Adapters.ViewHolders
{
    public class SectionViewHolder : BaseViewHolder
    {
        public TextView Title { get; set; }

        public SectionViewHolder(View itemView) : base(itemView)
        {
            Title = itemView.FindViewById<TextView>(Resource.Id.list_headerTitle);
        }
    }
}
