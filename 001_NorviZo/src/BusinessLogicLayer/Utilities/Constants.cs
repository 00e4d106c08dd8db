namespace NorviZo.BusinessLogicLayer.Utilities
{
    /// <summary>
    /// Shared constants; imported statically by the repositories, none defined yet.
    /// </summary>
    public static class Constants
    {
    }
}
