/*
 * Signs in with a username, password and uuid, returning the authentication result asynchronously.
 */
using NorviZo.BusinessLogicLayer.DTO;
using System.Threading.Tasks;

namespace NorviZo.ServiceAccessLayer.Identity
{
    public interface IIdentityService
    {
        Task<AuthenticateDto> AuthenticateAsync(string username, string password, string uuid);
    }
}
