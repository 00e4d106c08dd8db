/*
 * Opens the app settings and reports location and notification permission status as text.
 */
using System.Threading.Tasks;

namespace NorviZo.Interfaces
{
    public interface IMyAccountHelper
    {
        void ShowAppSettings();

        string LocationPermissionStatus { get; }

        string NotificationStatus { get; }

        Task<string> GetNotificatoinStatusAsync();

    }
}
