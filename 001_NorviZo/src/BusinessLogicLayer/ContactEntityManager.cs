/*
 * Upserts contacts keyed by _guId rather than by an Id: a stored contact with the same _guId is
 * updated, and any other contact is added.
 */
using NorviZo.Business_Logic_Layer.Utilities;
using NorviZo.BusinessLogicLayer.Models;
using NorviZo.DataAccessLayer;
using NorviZo.DL;

namespace NorviZo.BusinessLogicLayer
{
	public class ContactEntityManager : ContactRepository
    {
		public ContactEntityManager(Database db, ILogger logger) : base(db, logger)
		{
		}

        public void Save(Contact item)
        {
            // An item whose _guId matches nothing stored falls through to Add.
            var dbItem = GetItem<Contact>(x => x._guId == item._guId);
            if (dbItem != null)
            {
                item._guId = dbItem._guId;
                Update(item);
            }
            else
            {
                Add(item);
            }
        }

        public void DeleteAll()
        {
            DeleteAll<Contact>();
        }
    }
}
