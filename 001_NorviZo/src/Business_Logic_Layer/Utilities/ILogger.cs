using System;

namespace NorviZo.Business_Logic_Layer.Utilities
{
    /// <summary>
    /// This is used for various logging operations within the NorviZo app
    /// </summary>
    public interface ILogger
    {
        /// <summary>
        /// This logs a debug message.
        /// </summary>
        void Debug(string message);

        /// <summary>
        /// This logs a warning message
        /// </summary>
        void Warning(string message);

        /// <summary>
        /// This logs an error message
        /// </summary>
        void Error(string message, Exception exception);
    }
}
