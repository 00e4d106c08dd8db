/*
 * Reports whether location access still has to be requested, and requests it asynchronously.
 */
using System.Threading.Tasks;

namespace NorviZo.Interfaces
{
    public interface ILocationPermissionHelper
    {
        bool RequiresAuthorization { get; }

        Task<bool> RequestAuthorizationAsync();
    }
}
