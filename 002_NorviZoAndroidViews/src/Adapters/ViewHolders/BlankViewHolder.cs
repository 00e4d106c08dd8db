/*
 * Wraps an item view without looking up or binding any child views.
 */
using Android.Views;

namespace NorviZo.Android.Views.Adapters.ViewHolders
{
    public class BlankViewHolder : BaseViewHolder
    {
        public BlankViewHolder(View itemView) : base(itemView)
        {
        }
    }
}
