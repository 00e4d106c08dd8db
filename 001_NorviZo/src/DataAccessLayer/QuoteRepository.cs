/*
 * Persists Quote rows, keeping the sample point field definitions and the contact as JSON in
 * _samplePointMeta and _contact. Synchronize fills these before a save. Deserialize rebuilds the
 * objects after a fetch, then blanks the strings.
 */
using System.Collections.Generic;
using NorviZo.BusinessLogicLayer.Models;
using NorviZo.Business_Logic_Layer.Utilities;
using NorviZo.DL;
using Newtonsoft.Json;

namespace NorviZo.DataAccessLayer
{    
    public class QuoteRepository: ItemRepository
    {

        public QuoteRepository(Database db, ILogger logger) : base(db,logger)
        {
            db.CreateTable<Quote>();
        }

        public override void Synchronize<TObject>(TObject entity)
        {           
            var quote = entity as Quote;
            // Reset first, so a null SamplePointMeta or Contact is saved as an empty string.
            quote._samplePointMeta = string.Empty;
            quote._contact = string.Empty;

            if (quote.SamplePointMeta != null) {
                quote._samplePointMeta = JsonConvert.SerializeObject(quote.SamplePointMeta);
            }
            if (quote.Contact != null) {
                quote._contact = JsonConvert.SerializeObject(quote.Contact);
            }
        }

        public override void Deserialize<TObject>(TObject entity)
        {
            var quote = entity as Quote;
            quote.SamplePointMeta= string.IsNullOrEmpty(quote._samplePointMeta)
                ? null
                : JsonConvert.DeserializeObject<List<MetaMatrixFieldDefinition>>(quote._samplePointMeta);
            // The contact is stored inside the quote row as JSON, not as a row of the Contact
            // table.
            quote.Contact = string.IsNullOrEmpty(quote._contact)
                ? null
                : JsonConvert.DeserializeObject<Contact>(quote._contact);
            quote._samplePointMeta = string.Empty;
            quote._contact = string.Empty;

        }

        public Quote GetQuoteById(int id)
        {
            // Returns null when no quote has this Id.
            return GetItem<Quote>(x => x.Id == id);
            
        }




    }
}
