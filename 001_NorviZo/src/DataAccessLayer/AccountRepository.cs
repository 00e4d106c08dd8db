/*
 * Stores Account rows, turning the Users, Labs and Matrices lists into JSON string columns on
 * write and rebuilding them on read. ItemRepository calls Synchronize before an insert or update
 * and Deserialize after each fetch. The lookups here all go through GetItem, so results arrive
 * already deserialized, or as null.
 */
using System;
using System.Collections.Generic;
using NorviZo.Business_Logic_Layer.Utilities;
using NorviZo.DL;
using NorviZo.BusinessLogicLayer.Models;
using Newtonsoft.Json;

namespace NorviZo.DataAccessLayer
{
    public class AccountRepository : ItemRepository
    {

        public AccountRepository(Database db, ILogger logger) : base(db, logger)
        {

            // Ensures the Account table exists before any query.
            db.CreateTable<Account>();
        }

        public override void Synchronize<TObject>(TObject entity)
        {
            var account = entity as Account;
            // The backing strings are reset first, so a list set to null is saved as an empty
            // string, not as stale JSON.
            account._users = string.Empty;
            account._labs = string.Empty;
            account._matrices = string.Empty;
            if (account.Users != null)
            {
                account._users = JsonConvert.SerializeObject(account.Users);
            }
            if (account.Labs != null)
            {
                account._labs = JsonConvert.SerializeObject(account.Labs);
            }
            if (account.Matrices != null)
            {
                account._matrices = JsonConvert.SerializeObject(account.Matrices);
            }
        }

        public override void Deserialize<TObject>(TObject entity)
        {
            var account = entity as Account;
            // An empty string reads back as null, while an empty list, saved as "[]", reads back
            // as an empty list.
            account.Users = string.IsNullOrEmpty(account._users) ? null : JsonConvert.DeserializeObject<List<User>>(account._users);
            account.Labs = string.IsNullOrEmpty(account._labs) ? null: JsonConvert.DeserializeObject<List<Laboratory>>(account._labs);
            account.Matrices = string.IsNullOrEmpty(account._matrices) ? null : JsonConvert.DeserializeObject<List<Matrice>>(account._matrices);
            // Cleared after reading, so only Synchronize refills them before the next save.
            account._users = string.Empty;
            account._labs = string.Empty;
            account._matrices = string.Empty;
        }

        public Account GetAccountByUser(string userEmail)
        {
            return GetItem<Account>(x => x._userId.ToLower() == userEmail.ToLower());       
        }

        public Account GetAccountById(int id)
        {
            return GetItem<Account>(x => x.Id == id);
        }

        public Account GetAccountByName(string accountName)
        {
            return GetItem<Account>(x => x.Name == accountName);
        }
    }
}
