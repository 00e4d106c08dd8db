/*
 * Shows a single message line. Configure is internal, so only code in the same assembly can set
 * the text.
 */
using Android.Views;
using Android.Widget;

namespace NorviZo.Android.Views.Adapters.ViewHolders
{
    public class SampleEventsEmptyViewHolder : BaseViewHolder
    {
        public TextView MessageTextView { get; internal set; }

        public SampleEventsEmptyViewHolder(View itemView) : base(itemView)
        {
            MessageTextView = itemView.FindViewById<TextView>(Resource.Id.message);
        }

        internal void Configure (string message)
        {
            MessageTextView.Text = message;
        }
    }
}
