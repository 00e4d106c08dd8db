/*
 * Reports whether notification permission still has to be requested, and requests it
 * asynchronously.
 */
using System.Threading.Tasks;

namespace NorviZo.Interfaces
{
    public interface INotificationPermissionHelper
    {
        bool RequiresAuthorization { get; }

        Task<bool> RequestAuthorizationAsync();
    }
}
