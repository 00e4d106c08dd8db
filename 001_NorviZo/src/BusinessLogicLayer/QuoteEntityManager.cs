/*
 * Keeps stored quotes in step with a supplied list and queries them through the QuoteRepository
 * base. SyncQuotes and Save match each incoming quote to a stored one by Id: they add it when no
 * match exists, and otherwise update it under the stored _guId. SyncQuotes also removes stored
 * quotes missing from the input.
 */
using NorviZo.Business_Logic_Layer.Utilities;
using NorviZo.BusinessLogicLayer.Models;
using NorviZo.BusinessLogicLayer.Utilities;
using NorviZo.DataAccessLayer;
using NorviZo.DL;
using NorviZo.Extensions;
using System;
using System.Collections.Generic;
using System.Linq;

namespace NorviZo.BusinessLogicLayer
{
    public class QuoteEntityManager: QuoteRepository
    {
        public QuoteEntityManager(Database db, ILogger logger) : base(db, logger)
        {
        }

        public void SyncQuotes(List<Quote> quotes)
        {
            foreach (Quote qt in quotes) { 
                
                Quote currentQuote = GetQuoteById(qt.Id.Value);
                if (currentQuote == null)
                {
                    Add(qt);
                }else
                {
                    // Copies the stored record's _guId onto the incoming quote so that Update
                    // receives the identifier of the record already held.
                    qt._guId = currentQuote._guId;
                    Update(qt);

                }
                
            }

            // Runs after all adds and updates. A stored quote survives only if List.Contains finds
            // an equal item in the input, so the match relies on Quote's equality rather than the
            // Id lookup used above.
            var toDelete = GetAllItems<Quote>().Where(qt => !quotes.Contains(qt)).ToList();
            foreach(var item in toDelete)
            {
                Delete(item);
            }
        }

        public List<Quote> GetAllQuotes()
        {
            return GetAllItems<Quote>();
        }

        public List<Quote> ActiveQuotesOnly(List<Quote> quotes)
        {
            // Filters in memory against DateHelper.Ceiling of local time with a one-day span,
            // while the overload below compares Expiration to UtcNow.
            var dt = NorviZo.BusinessLogicLayer.Utilities.DateHelper.Ceiling(DateTime.Now, TimeSpan.FromDays(1));
            return quotes.FindAll(x => x.QuoteStatus == Quote.QuoteStatusEnum.Active && x.Expiration >= dt);
        }

        public List<Quote> ActiveQuotesOnly(string searchQuery = null)
        {
            var utcNow = DateTime.UtcNow;
            List<Quote> quotes;
            // A null or empty query returns every active, unexpired quote; otherwise Name or
            // QuoteIdentifier must contain it, ignoring case.
            if (string.IsNullOrEmpty(searchQuery))
                quotes = this.GetItems<Quote>(x => x.QuoteStatus == Quote.QuoteStatusEnum.Active && x.Expiration >= utcNow);
            else
                quotes = this.GetItems<Quote>(x => x.QuoteStatus == Quote.QuoteStatusEnum.Active && x.Expiration >= utcNow && (x.Name.Contains(searchQuery, StringComparison.OrdinalIgnoreCase) || x.QuoteIdentifier.Contains(searchQuery, StringComparison.OrdinalIgnoreCase)));

            return quotes;
        }

        public void Save(Quote item)
        {
            Quote quote = GetQuoteById(item.Id.Value);
            if (quote != null)
            {
                item._guId = quote._guId;
                Update(item);
            }
            else
                Add(item);
        }

        public void DeleteAll()
		{
			DeleteAll<Quote>();
		}
    }
}
