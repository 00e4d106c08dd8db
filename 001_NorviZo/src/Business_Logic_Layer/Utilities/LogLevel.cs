namespace NorviZo.Business_Logic_Layer.Utilities
{
    /// <summary>
    /// Log levels; the name is sent as the analytics event name.
    /// </summary>
    public enum LogLevel
    {
        Debug,
        Warn,
        Error
    }
}
