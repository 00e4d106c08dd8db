/*
 * Wraps a sqlite-net connection with generic CRUD helpers for business entities. It also has
 * constructors that open a file, build an in-memory copy of a file's tables, or create every table
 * in TABLE_CREATION_SEQUENCE. Every query and write helper takes one static lock, so those calls
 * are serialized across all Database instances in the process.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SQLite;
using NorviZo.BusinessLogicLayer.Models;

namespace NorviZo.DL
{
    /// <summary>
    /// SQLite Database.
    /// </summary>
    public sealed class Database : SQLiteConnection
    {
        #region Members

        // Lock for connecting to the Database.
        static readonly object padlock = new object();

        /// <summary>
        /// Types whose tables are created, in this order, by CreateDatabaseTemplate and copied by
        /// the in-memory constructor. Analysis and Region are not listed, so their tables come only
        /// from their repositories' constructors.
        /// </summary>
        Type[] TABLE_CREATION_SEQUENCE = new Type[]
        {
            typeof(Account),
            typeof(Contact),
            typeof(AnalysisGroup),
            typeof(BottleType),
            typeof(DisplayAnalysisGroup),
            typeof(Laboratory),
            typeof(Project),
            typeof(Quote),
            typeof(SampleEvent),
            typeof(SampleEventBiohazard),
            typeof(SamplePoint),
            typeof(SamplePointAdditionalInfo),
            typeof(SamplePointBottleCollectionInfo),
            typeof(SamplePointContamination),
            typeof(SelectedSamplePointAnalysisGroup),
            typeof(User),
            typeof(UserCredentials),
            typeof(UserProfile)
        };
        #endregion

        #region Constructor

        /// <summary>
        /// The second argument tells sqlite-net to store DateTime values as ticks.
        /// </summary>
        public Database(string path) : base(path, true)
        {
        }
        #endregion

        #region Database API calls

        public List<T> GetAllItems<T>() where T : IBusinessEntity, new()
        {
            lock (padlock) {
                return Table<T>().ToList();
            }
        }

        public int GetCount<T>(System.Linq.Expressions.Expression<Func<T, bool>> whereCondition) where T : IBusinessEntity, new()
        {
            lock (padlock) {
                return Table<T>().Count(whereCondition);
            }
        }

        public List<T> GetItems<T>(System.Linq.Expressions.Expression<Func<T, bool>> whereCondition) where T : IBusinessEntity, new()
        {
            lock (padlock) {
                // Unlike GetItem and GetCount, the predicate goes through AsQueryable, so LINQ
                // evaluates it over the table's rows instead of TableQuery turning it into SQL.
                return Table<T>().AsQueryable().Where(whereCondition).ToList();
            }
        }
        public T GetItem<T>(System.Linq.Expressions.Expression<Func<T, bool>> whereCondition) where T : IBusinessEntity, new()
        {
            lock (padlock) {
                // Returns the first matching row, or null when none match.
                return Table<T>().Where(whereCondition).FirstOrDefault();
            }
        }

        public int AddItem<T>(T item) where T : IBusinessEntity
        {
            lock (padlock)
            {                
                return Insert(item);
            }
        }

        public int UpdateItem<T>(T item) where T : IBusinessEntity 
        {
            lock (padlock) {

                return Update(item);
            }
        }

        public int DeleteItem<T>(T item) where T : IBusinessEntity, new()
        {
            lock (padlock) {                
                return (base.Delete(item));
            }
        }

        #endregion

        /// <summary>
        /// Opens an empty in-memory database and attaches the file at filename as schema DISK. It
        /// then copies each listed table with CREATE TABLE AS SELECT, which carries rows and
        /// columns but not keys or indexes. A listed table missing from the file makes the command
        /// throw.
        /// </summary>
        public Database(string filename, bool detachAfterCopy) : base(":memory:", SQLiteOpenFlags.Create | SQLiteOpenFlags.ReadWrite, true) 
        {
            var sql = "ATTACH ? AS DISK";
            this.CreateCommand(sql, filename).ExecuteNonQuery();

            var tableName = string.Empty;
            for (int i = 0; i < TABLE_CREATION_SEQUENCE.Length; i++)
            {
                tableName = TABLE_CREATION_SEQUENCE[i].Name;
                // The type's short name is used as the table name, so typeof(Quote) copies
                // DISK.[Quote] into [Quote].
                this.CreateCommand(string.Format("CREATE TABLE [{0}] AS SELECT * FROM DISK.[{0}];", tableName)).ExecuteNonQuery();
            }

            // When false, DISK stays attached and its tables remain reachable through the DISK
            // prefix.
            if (detachAfterCopy)
            {
                this.CreateCommand("DETACH DISK").ExecuteNonQuery();
            }
        }

        public void CreateDatabaseTemplate()
        {

            for (int i = 0; i < TABLE_CREATION_SEQUENCE.Length; i++)
            {
                Type t = TABLE_CREATION_SEQUENCE[i];
                // sqlite-net's CreateTable creates the table when absent and adds missing columns
                // when it already exists.
                CreateTable(t);
            }
        }

        /// <summary>
        /// Opens or creates the file APPDATA.DB and ensures every listed table exists.
        /// </summary>
        public Database(bool makeShell) : base("APPDATA.DB", SQLiteOpenFlags.Create | SQLiteOpenFlags.ReadWrite, true)
        {
            CreateDatabaseTemplate();
        }

        public void CloseDown() {

            Close();
        }
    }
}
