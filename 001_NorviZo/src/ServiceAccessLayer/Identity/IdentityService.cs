/*
 * Implements IIdentityService, but AuthenticateAsync ignores its username, password and uuid and
 * always completes with null.
 */
using NorviZo.BusinessLogicLayer.DTO;
using System.Threading.Tasks;

namespace NorviZo.ServiceAccessLayer.Identity
{
    public class IdentityService : IIdentityService
    {
        public IdentityService()
        {
        }

        public async Task<AuthenticateDto> AuthenticateAsync(string username, string password, string uuid)
        {
            return null;
        }
    }
}
