/*
 * Base class for entity repositories that wraps a shared Database and surrounds each read and
 * write with hooks the subclass supplies. Writes call Synchronize to copy object properties into
 * storable columns before the row is saved. Reads call Deserialize on each returned entity to
 * rebuild those properties, so a subclass must keep the two symmetric. Add also gives the entity a
 * GUID when it has none.
 */
using System;
using System.Collections.Generic;
using NorviZo.Business_Logic_Layer.Utilities;
using NorviZo.DL;
using NorviZo.BusinessLogicLayer.Models;

namespace NorviZo.DataAccessLayer
{
    public abstract class ItemRepository
    {
        protected readonly ILogger Logger;
        public Database Database { get; private set; }
        public ItemRepository(Database db, ILogger logger)
        {
            Database = db;
            Logger = logger;
        }

        public void Add<T>(T entity) where T : IBusinessEntity
        {
            // Order matters: the GUID and the JSON columns must be set before the row is inserted.
            CheckGuid<T>(entity);
            Synchronize<T>(entity);
            Database.AddItem<T>(entity);
        }

       

        public int Delete<T>(T entity) where T : IBusinessEntity, new()
        {
           // Deletes without calling Synchronize, since sqlite-net matches the row by primary key
           // only.
           return Database.DeleteItem<T>(entity);
        }

        public int DeleteAll<T>() where T : IBusinessEntity, new()
        {
            // Removes every row of T's table and returns how many were deleted.
            return Database.DeleteAll<T>();
        }


        public void Update<T>(T entity) where T : IBusinessEntity
        {
            // Synchronize is needed here because Deserialize blanks the JSON columns after each
            // read; saving without it would store empty columns.
            Synchronize<T>(entity);
            Database.UpdateItem<T>(entity);
        }

        public T GetItem<T>(System.Linq.Expressions.Expression<Func<T, bool>> whereCondition) where T : IBusinessEntity, new()
        {
            T entity = Database.GetItem(whereCondition);
            // A missing row comes back as null and is returned without calling Deserialize.
            if (entity != null)
            {
                Deserialize(entity);
            }
            return entity;        
        }

        public List<T> GetAllItems<T>() where T : IBusinessEntity, new()
        {
            List<T> list = Database.GetAllItems<T>();
            if (list!=null) {
                foreach (T entity in list) {
                    Deserialize<T>(entity);
                }
            }
            return list;
        }

        public List<T> GetItems<T>(System.Linq.Expressions.Expression<Func<T, bool>> whereCondition) where T : IBusinessEntity, new()
        {
            List<T> list = Database.GetItems<T>(whereCondition);
            if (list != null){
                for (int i=0; i<list.Count; i++) {
                    if (list[i] != null) {
                        Deserialize<T>(list[i]);
                    }
                }
            }            
            return list;
        }

        public int GetCount<T>(System.Linq.Expressions.Expression<Func<T, bool>> whereCondition) where T : IBusinessEntity, new()
        {
            return Database.GetCount<T>(whereCondition);
        }

        public void CheckGuid<T>(T entity) where T : IBusinessEntity
        {
            // An existing GUID is kept; a null or empty one gets a new value in "N" format, which
            // is 32 hex digits without hyphens.
            if (string.IsNullOrEmpty(entity._guId))
            {
                Guid guid = System.Guid.NewGuid();
                entity._guId = guid.ToString("N");
            }
        }

        /// <summary>
        /// Turns a SQL LIKE pattern into an anchored regex. Regex.Escape leaves _ and % alone, so
        /// "ab_%" becomes "^ab..*$", where _ matches one character and % matches any run.
        /// </summary>
        public static string LikeToRegex(string value)
        {
            // Escape all regular expression characters 
            // and unescape the SQL wildcard characters.
            return "^" +
            System.Text.RegularExpressions.Regex.Escape(value)
                .Replace("_", ".")
                .Replace("%", ".*") + "$";
        }


        /// <summary>
        /// Each subclass casts the entity to its own model with as, so these hooks must be called
        /// with that model type.
        /// </summary>
        public abstract void Synchronize<TObject>(TObject entity);
        public abstract void Deserialize<TObject>(TObject entity);
    }
}
