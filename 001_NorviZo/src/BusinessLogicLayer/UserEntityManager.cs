/*
 * Keeps users in the local store keyed by email. Sync and save both look up an existing record by
 * Email and copy its stored _guId onto the incoming user before calling Update; when no match
 * exists, they Add the user. Also builds a trimmed full name and can clear all users.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using NorviZo.DataAccessLayer;
using NorviZo.BusinessLogicLayer.Models;

namespace NorviZo.BusinessLogicLayer
{
    public class UserEntityManager : UserRepository
    {
        public UserEntityManager(DL.Database db,Business_Logic_Layer.Utilities.ILogger logger) : base(db, logger)
        {
        }

        public string GetFullName(User item)
        {
            // Trims each part and joins them with one space, e.g. " a " and "b " give "a b".
            return item.FirstName.Trim() + " " + item.LastName.Trim();
        }

        public void SyncUsers(List<User> users)
        {
            foreach(var user in users)
            {
                var item = GetUserByEmail(user.Email);
                if (item == null)
                {
                    Add(user);
                }
                else
                {
                    user._guId = item._guId;
                    Update(user);
                }
            }
        }

        public void SaveUser(User item)
        {
            var existing = GetItem<User>(x => x.Email == item.Email);
            if (existing == null)
            {
                Add(item);
            }
            else
            {
                item._guId = existing._guId;
                Update(item);
            }
        }

        public void DeleteAll()
        {
            this.DeleteAll<User>();
        }
    }
}
