namespace NorviZo.BusinessLogicLayer.Utilities
{
    /// <summary>
    /// Defines the platforms for push notifications.
    /// </summary>
    public struct Platform
    {
        /// <summary>
        /// Push service names sent when registering a device token, as in
        /// IUserService.RegisterDeviceTokenAsync.
        /// </summary>
        public const string iOS = "apns";

        /// <summary>
        /// The server matches these exact strings.
        /// </summary>
        public const string Android = "gcm";

        public const string Unsupported = "unsupported";
    }
}
