namespace NorviZo.BusinessLogicLayer.ViewModels.Base
{
    /// <summary>
    /// Defines the status of the view model
    /// </summary>
    public enum NavigationStatus
    {
        /// <summary>
        /// None status
        /// </summary>
        None,
        /// <summary>
        /// Indicates adding an entity.
        /// </summary>
        Add,

        /// <summary>
        /// Indicates updating an existing entity.
        /// </summary>
        Update,

        /// <summary>
        /// Indicates deleting an existing entity.
        /// </summary>
        Delete,

        /// <summary>
        /// Indicates that the navigation failed.
        /// </summary>
        Failure,
    }
}
