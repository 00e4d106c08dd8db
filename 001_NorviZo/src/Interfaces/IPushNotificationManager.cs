namespace NorviZo.Interfaces
{
    /// <summary>
    /// Platform hooks used when handling push notifications.
    /// </summary>
    public interface IPushNotificationManager
    {
        /// <summary>
        /// Opens a url in the device's default browser.
        /// </summary>
        /// <param name="url">
        /// The url to open in the browser
        /// </param>
        void ShowWebPage(string url);
    }
}
