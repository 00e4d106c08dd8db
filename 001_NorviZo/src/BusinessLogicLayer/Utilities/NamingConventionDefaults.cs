namespace NorviZo.BusinessLogicLayer.Utilities
{
    /// <summary>
    /// This defines the defaults (when none is provided) when applying a dynamic title to an entity.
    /// When none is provided we still need to enter a value
    /// </summary>
    public static class NamingConventionDefaults
    {
        /// <summary>
        /// Used when no title is provided, so a title is never left empty.
        /// </summary>
        public const string Untitled = "Untitled";
    }
}
