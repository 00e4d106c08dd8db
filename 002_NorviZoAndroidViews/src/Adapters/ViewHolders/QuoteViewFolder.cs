/*
 * Caches the labels and two buttons of a quote card. It derives from RecyclerView.ViewHolder
 * directly, so it has no Parent property. ItemData is an open slot for a wrapper, and this class
 * never reads or writes it.
 */
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using NorviZo.BusinessLogicLayer.ViewModelItemWrappers;

namespace NorviZo.Android.Views.Adapters.ViewHolders
{
    public class QuoteViewFolder : RecyclerView.ViewHolder
    {
        public TextView QuoteName { get; private set; }
        public TextView QuoteId { get; private set; }
        public TextView NameContact { get; private set; }
        public TextView PhoneContact { get; private set; }
        public TextView EmailContact { get; private set; }
        public TextView Expire { get; private set; }
        public Button ViewQuote { get; set; }
        public Button Select { get; set; }
        /// <summary>
        /// Left null by the constructor; whatever assigns it is responsible for keeping it in step
        /// with the item on screen.
        /// </summary>
        public QuoteItemWrapper ItemData { get; set; }

        public QuoteViewFolder(View itemView) : base(itemView)
        {
            QuoteName = itemView.FindViewById<TextView>(Resource.Id.quoteName);
            QuoteId = itemView.FindViewById<TextView>(Resource.Id.quoteId);
            NameContact = itemView.FindViewById<TextView>(Resource.Id.nameContact);
            PhoneContact = itemView.FindViewById<TextView>(Resource.Id.phoneContact);
            EmailContact = itemView.FindViewById<TextView>(Resource.Id.emailContact);
            Expire = itemView.FindViewById<TextView>(Resource.Id.expireDate);
            // The button setters are public, unlike the labels' setters, so callers may replace
            // these references.
            ViewQuote = itemView.FindViewById<Button>(Resource.Id.viewbtn);
            Select = itemView.FindViewById<Button>(Resource.Id.selectbtn);

        }
    }
}
