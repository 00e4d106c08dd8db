/*
 * Repository for Contact rows with no JSON columns; lookup by Id and deletion go straight through
 * the base class.
 */
using NorviZo.BusinessLogicLayer.Models;
using NorviZo.Business_Logic_Layer.Utilities;
using NorviZo.DL;
using Newtonsoft.Json;

namespace NorviZo.DataAccessLayer
{    
    public class ContactRepository: ItemRepository
    {

        public ContactRepository(Database db, ILogger logger) : base(db,logger)
        {            
            db.CreateTable<Contact>();
        }

        public override void Synchronize<TObject>(TObject entity)
        {

        }

        public override void Deserialize<TObject>(TObject entity)
        {
           
        }

        public Contact GetContactById(int id)
        {
            return GetItem<Contact>(x => x.Id == id);
        }

        /// <summary>
        /// The count returned by Delete is discarded.
        /// </summary>
        public void DeleteContact(Contact contact) {

            Delete(contact);        
        }
    }
}
