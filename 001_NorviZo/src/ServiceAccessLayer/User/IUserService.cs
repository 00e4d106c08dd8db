/*
 * Asynchronous user calls: reset a password by e-mail, fetch the profile, invite a user, register
 * a push token with a platform string, and update a status.
 */
using NorviZo.BusinessLogicLayer.DTO;
using NorviZo.BusinessLogicLayer.Models;
using System.Threading.Tasks;

namespace NorviZo.ServiceAccessLayer.User
{
    public interface IUserService
    {
        Task ResetPasswordAsync(string email);

        Task<UserAccountResponseDto> GetUserProfileAsync();

        Task<BusinessLogicLayer.Models.User> InviteUserAsync(string email);

        Task<bool> RegisterDeviceTokenAsync(string deviceToken, string platform);

        Task<bool> UpdateUserStatusAsync(BusinessLogicLayer.Models.User user);
    }
}
