using NorviZo.BusinessLogicLayer;

namespace NorviZo.DataAccessLayer.Interfaces
{
    /// <summary>
    /// The super factory that manages the creation of uniquely created entity/model manager factories.
    /// An instance of this interface can be directly created
    /// from the BusinessLogicLayer and the <code>IEntityManagerFactory.Get()</code> method can be used 
    /// to lazy load a manager. You can reduce the coupling further by creating a new IEntityManagerFactory that
    /// only references the entity/model manager you are interested in.
    /// </summary>
    public interface IEntityManagerFactory
    {
        /// <summary>
        /// Returns the factory for entity managers, from which a manager is obtained.
        /// </summary>
        EntityManagerFactory Get();
    }
}
