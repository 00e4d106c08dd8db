/*
 * Opens one Database at the path the file helper gives for the file name, which defaults to
 * NorviZo.sqlite. Every repository it creates is given that same Database and logger.
 */
using System;
using NorviZo.Business_Logic_Layer.Utilities;
using NorviZo.DataAccessLayer;
using NorviZo.DL;

namespace NorviZo.BusinessLogicLayer
{
    public class EntityManagerFactory
    {
        private readonly IFileHelper _fileHelper;
        private readonly Database _database;
        private readonly ILogger _logger;
        private const string _defFileName = "NorviZo.sqlite";

        public EntityManagerFactory(IFileHelper fileHelper, ILogger logger, string filename = _defFileName)
        {
            _fileHelper = fileHelper;
            _database = new Database(fileHelper.GetLocalFilePath(filename));
            _logger = logger;
        }

        /// <summary>
        /// Gets the entity manager.
        /// </summary>
        /// <typeparam name="TItemRepository">The item repository type.</typeparam>
        /// <returns>The entity manager.</returns>
        public TItemRepository GetEntityManager<TItemRepository>() where TItemRepository : ItemRepository
        {
            // The repository type needs a public constructor that takes (Database, ILogger), or
            // Activator throws at run time.
            return (TItemRepository)Activator.CreateInstance(typeof(TItemRepository), new object[] { _database, _logger });
        }
    }
}
