namespace NorviZo.BusinessLogicLayer.Utilities
{
    /// <summary>
    /// Marks the helpers that sync local changes with the server.
    /// </summary>
    public interface ISyncHelper
    {
    }
}
