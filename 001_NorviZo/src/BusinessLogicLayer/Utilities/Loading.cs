namespace NorviZo.BusinessLogicLayer.Utilities
{
    /// <summary>
    /// Handed to a content-loading step (see IContentLoading).
    /// </summary>
    public class Loading
    {
    }
}
