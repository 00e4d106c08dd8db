using NorviZo.ServiceAccessLayer;

namespace NorviZo.BusinessLogicLayer.Utilities
{
    /// <summary>
    /// Defines all the system parameters used throughout the NorviZo system.
    /// </summary>
    public static class SystemParameters
    {
        /// <summary>
        /// Defines the operation timeout value in milliseconds on the WCF channel
        /// </summary>
        public const int OperationTimeout = 120000;
    }
}
