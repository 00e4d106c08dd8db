/*
 * Common base for the holders here; it keeps the inflated row view reachable as Parent.
 */
using Android.Views;
using AndroidX.RecyclerView.Widget;

namespace NorviZo.Android.Views.Adapters.ViewHolders
{
    public class BaseViewHolder : RecyclerView.ViewHolder
    {
        public View Parent { get; set; }
        public BaseViewHolder(View itemView) : base(itemView)
        {
            Parent = itemView;
        }
    }
}
