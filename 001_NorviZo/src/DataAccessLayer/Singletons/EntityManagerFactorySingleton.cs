/*
 * Creates one EntityManagerFactory in its constructor and returns it from Get. Every Get call on
 * the same instance therefore hands back the same factory and the same underlying Database.
 */
using NorviZo.Business_Logic_Layer.Utilities;
using NorviZo.BusinessLogicLayer;
using NorviZo.BusinessLogicLayer.Utilities;
using NorviZo.DataAccessLayer.Interfaces;
using MvvmCross;
using SQLite;

namespace NorviZo.DataAccessLayer.Singletons
{
    public class EntityManagerFactorySingleton : IEntityManagerFactory
    {
        private readonly EntityManagerFactory _emf;

        public EntityManagerFactorySingleton(IFileHelper fileHelper, ILogger logger, string filename = "NorviZo.sqlite")
        {
            // The default file name is the same literal as the factory's own default.
            _emf = new EntityManagerFactory(fileHelper, logger, filename);
        }
        /// <summary>
        /// Gets the entity manager factory.
        /// </summary>
        /// <returns>The entity manager factory.</returns>
        public EntityManagerFactory Get()
        {
            return _emf;
        }
    }
}
