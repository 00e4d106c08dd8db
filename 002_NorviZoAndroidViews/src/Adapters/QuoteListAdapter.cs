/*
 * Binds quote wrappers to quote cards in a RecyclerView. Each bind stores the wrapper on the
 * holder. The four click handlers attached once per holder run the commands of whichever wrapper
 * it holds when tapped.
 */
using System;
using System.Collections.Generic;
using Android.Graphics;
using Android.Views;
using AndroidX.RecyclerView.Widget;
using MvvmCross.ViewModels;
using NorviZo.Android.Views.Adapters.ViewHolders;
using NorviZo.BusinessLogicLayer.ViewModelItemWrappers;

namespace NorviZo.Android.Views.Adapters
{
    /// <summary>
    /// One card per quote: name, identifier, contact and expiry. View and Select run the
    /// wrapper's commands; tapping the phone or e-mail calls or mails the contact.
    /// </summary>
    public class QuoteListAdapter : RecyclerView.Adapter
    {
        private MvxObservableCollection<QuoteItemWrapper> _data;
        private readonly Dictionary<string, Typeface> _fonts;

        public QuoteListAdapter(MvxObservableCollection<QuoteItemWrapper> data, Dictionary<string, Typeface> fonts)
        {
            _data = data;
            _fonts = fonts;
        }

        /// <summary>
        /// Setting the data redraws the whole list.
        /// </summary>
        public MvxObservableCollection<QuoteItemWrapper> Data
        {
            set
            {
                _data = value;
                NotifyDataSetChanged();
            }
        }

        /// <summary>
        /// A null collection shows as an empty list.
        /// </summary>
        public override int ItemCount => _data?.Count ?? 0;

        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            var quoteHolder = holder as QuoteViewFolder;
            var item = _data[position];
            quoteHolder.ItemData = item;

            var quote = item.Quote;
            quoteHolder.QuoteName.Text = quote.Name;
            quoteHolder.QuoteId.Text = "Quote ID #" + quote.QuoteIdentifier;
            // A quote without a contact leaves name, phone and e-mail blank, as does any missing
            // field of a contact.
            quoteHolder.NameContact.Text = quote.Contact?.FullName;
            quoteHolder.PhoneContact.Text = quote.Contact?.Phone;
            quoteHolder.EmailContact.Text = quote.Contact?.Email;
            // Uses the day without a leading zero, the abbreviated month name of the current
            // culture and a four-digit year. With no expiration the line is blank.
            quoteHolder.Expire.Text = quote.Expiration.HasValue ? "Expires " + quote.Expiration.Value.ToString("d MMM yyyy") : null;
        }

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            var itemView = LayoutInflater.From(parent.Context).Inflate(Resource.Layout.item_quote, parent, false);
            var holder = new QuoteViewFolder(itemView);

            // Without the fonts dictionary or that key, the name keeps the layout's typeface.
            if (_fonts != null && _fonts.TryGetValue("SFProTextSemibold", out var titleFont))
            {
                holder.QuoteName.Typeface = titleFont;
            }

            // The handlers act on whatever quote the recycled holder shows at the time.
            holder.ViewQuote.Click += (sender, args) => holder.ItemData?.DoViewQuoteCommand.Execute(null);
            holder.Select.Click += (sender, args) => holder.ItemData?.DoSelectQuoteCommand.Execute(null);
            // The phone and e-mail text views act as buttons; with no wrapper bound yet, a tap
            // does nothing.
            holder.PhoneContact.Click += (sender, args) => holder.ItemData?.DoCallContactCommand.Execute(null);
            holder.EmailContact.Click += (sender, args) => holder.ItemData?.DoEmailContactCommand.Execute(null);
            return holder;
        }
    }
}
