/*
 * Upserts accounts through the inherited repository, matching each one by Id. A stored match
 * passes its _guId to the incoming account, which is then updated, and no match means an insert.
 * SyncAccount does this over a list, Save for one account.
 */
using System.Collections.Generic;
using NorviZo.Business_Logic_Layer.Utilities;
using NorviZo.BusinessLogicLayer.Models;
using NorviZo.DataAccessLayer;
using NorviZo.DL;

namespace NorviZo.BusinessLogicLayer
{
    public class AccountEntityManager : AccountRepository
    {
        public AccountEntityManager(Database db, ILogger logger) : base(db, logger)
        {
        }

        /// <summary>
        /// An account whose Id has no value makes Id.Value throw, and accounts earlier in the list
        /// have already been written by then.
        /// </summary>
        public void SyncAccount(List<Account> accounts)
        {
            foreach (var item in accounts)
            {
                var dbItem = GetAccountById(item.Id.Value);
                if (dbItem == null)
                {
                    Add(item);
                }
                else
                {
                    item._guId = dbItem._guId;
                    Update(item);
                }
            }
        }

        public void Save(Account item)
        {
            var dbItem = GetAccountById(item.Id.Value);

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
            DeleteAll<Account>();
        }
    }
}
