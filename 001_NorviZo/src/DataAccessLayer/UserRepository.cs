using NorviZo.Business_Logic_Layer.Utilities;
using NorviZo.BusinessLogicLayer.Models;
using NorviZo.DL;
using SQLite;
using System;

namespace NorviZo.DataAccessLayer
{
    public class UserRepository: ItemRepository
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="UserRepository"/> class.
        /// </summary>
        /// <param name="db">The database.</param>
        /// <param name="logger">The logger.</param>
        public UserRepository(Database db, ILogger logger): base(db, logger)
        {
            // A failure to create the table is logged and swallowed, so the repository is still
            // built and later queries may fail instead.
            try
            {
                db.CreateTable<User>();
            }
            catch (Exception ex)
            {
                Logger.Error(ex.Message, ex);
            }            
        }

        /// <summary>
        /// Serialize
        /// </summary>
        /// <typeparam name="TObject"></typeparam>
        /// <param name="entity"></param>
        public override void Synchronize<TObject>(TObject entity){}

        /// <summary>
        /// Deserialize
        /// </summary>
        /// <typeparam name="TObject"></typeparam>
        /// <param name="entity"></param>
        public override void Deserialize<TObject>(TObject entity){}

        /// <summary>
        /// Gets the user.
        /// </summary>
        /// <returns>The user.</returns>
        public User GetUserByEmail(string email)
        {
            // Matching ignores case on both sides, so stored and supplied addresses with different
            // casing still match.
            return GetItem<User>(x => x.Email.ToLower() == email.ToLower());
        }

        /// <summary>
        /// Deletes the user.
        /// </summary>
        /// <param name="user">The user.</param>
        public void DeleteUser(User user)
        {
            Delete(user);
        }
    }
}
