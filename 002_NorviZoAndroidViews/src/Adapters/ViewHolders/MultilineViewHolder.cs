/*
 * Adds no members to InputViewHolder, giving adapters a distinct holder type.
 */
using Android.Views;
using Android.Widget;

namespace NorviZo.Android.Views.Adapters.ViewHolders
{
    public class MultilineViewHolder : InputViewHolder
    {
        public MultilineViewHolder(View itemView) : base(itemView)
        {
        }
    }
}
