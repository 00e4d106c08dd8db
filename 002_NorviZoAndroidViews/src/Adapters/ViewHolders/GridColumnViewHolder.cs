/*
 * Keeps a reference to the title label of a grid column so the adapter can set its text.
 */
using Android.Views;
using Android.Widget;

namespace NorviZo.Android.Views.Adapters.ViewHolders
{
    public class GridColumnViewHolder : BaseViewHolder
    {
        public TextView Title { get; internal set; }

        public GridColumnViewHolder(View view) : base(view)
        {
            Title = view.FindViewById<TextView>(Resource.Id.title);
        }
    }
}
