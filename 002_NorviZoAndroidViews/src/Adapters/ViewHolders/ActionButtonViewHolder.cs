/*
 * Binds a single text label for a row: the constructor finds the title view once, and Configure
 * only replaces its text on each bind.
 */
using Android.Views;
using Android.Widget;

namespace NorviZo.Android.Views.Adapters.ViewHolders
{
    public class ActionButtonViewHolder : BaseViewHolder
    {
        public TextView Title { get; private set; }

        public ActionButtonViewHolder(View itemView) : base(itemView)
        {
            Title = itemView.FindViewById<TextView>(Resource.Id.title);
        }

        public void Configure (string title)
        {
            Title.Text = title;
        }
    }
}
