/*
 * Shows a quote number row. Configure copies a title and the current value of an
 * ObservableProperty<string> into two text views once, without following later changes.
 */
using Android.Views;
using Android.Widget;
using NorviZo.BusinessLogicLayer.Utilities;

namespace NorviZo.Android.Views.Adapters.ViewHolders
{
    public class QuoteNumberViewHolder : BaseViewHolder
    {
        public TextView QuoteTitle { get; set; }
        public TextView QuoteValue { get; set; }

        public QuoteNumberViewHolder(View itemView) : base(itemView)
        {
            QuoteTitle = itemView.FindViewById<TextView>(Resource.Id.quotenumber_title);
            QuoteValue = itemView.FindViewById<TextView>(Resource.Id.quotenumber_value);
        }

        public void Configure(string title, ObservableProperty<string> dataProperty)
        {
            QuoteTitle.Text = title;
            QuoteValue.Text = dataProperty.Value;
        }
    }
}
