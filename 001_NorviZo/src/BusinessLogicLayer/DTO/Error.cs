namespace NorviZo.BusinessLogicLayer.Utilities
{
    /// <summary>
    /// The error a content-loading screen shows (see IContentLoading); nothing reads its members.
    /// </summary>
    public class Error
    {
    }
}
