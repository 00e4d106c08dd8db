/*
 * Wraps the user endpoints of the shared TorviTra client. It reads the signed-in user's profile,
 * invites a user, updates a user, requests a password reset, registers a device token with its
 * platform, and renews the token. Small request bodies are built as string dictionaries. Reading
 * the profile depends on client.Token being set, since its UserEmail goes along with the request.
 */
using NorviZo.BusinessLogicLayer.DTO;
using NorviZo.BusinessLogicLayer.Models;
using NorviZo.BusinessLogicLayer.Utilities;
using System.Collections.Generic;
using System.Net;
using System.Threading.Tasks;

namespace NorviZo.ServiceAccessLayer.User
{
    public class UserService : IUserService
    {
        public UserService()
        {
        }

        public async Task<UserAccountResponseDto> GetUserProfileAsync()
        {
            var client = TorviTra.Shared;
            var token = client.Token;
            var apiEndpoint = client.Cfg.API_User;

            // The third argument is the token's UserEmail, which Token fills from the JWT id; a
            // null Token throws before any request is sent.
            return await client.GetResponseAsync<UserAccountResponseDto>(apiEndpoint, true, token.UserEmail);
        }

        public async Task<NorviZo.BusinessLogicLayer.Models.User> InviteUserAsync(string email)
        {
            var client = TorviTra.Shared;
            var apiEndpoint = client.Cfg.API_User_Invite;

            var emailDict = new Dictionary<string, string>();
            emailDict.Add("email", email);

            return await client.PostDataAsync<NorviZo.BusinessLogicLayer.Models.User, Dictionary<string, string>>(apiEndpoint, true, emailDict);
        }

        public async Task<bool> UpdateUserStatusAsync(NorviZo.BusinessLogicLayer.Models.User user)
        {
            var client = TorviTra.Shared;
            // The route is keyed by the user's Email, and the whole user object is the PUT body.
            var apiEndpoint = string.Format(client.Cfg.API_User_Profile, user.Email);

            var statusCode = await client.PutDataAsync<HttpStatusCode, NorviZo.BusinessLogicLayer.Models.User>(apiEndpoint, true, user);
            // Unlike the other bool methods, both 200 OK and 204 No Content count as success here.
            return statusCode == HttpStatusCode.OK || statusCode == HttpStatusCode.NoContent;
        }

        public async Task ResetPasswordAsync(string email)
        {
            var client = TorviTra.Shared;
            var token = client.Token;
            var apiEndpoint = client.Cfg.API_Forgot_Password;

            var emailDict = new Dictionary<string, string>();
            emailDict.Add("email", email);

            // The only request in this file that passes false as its second argument. Its
            // AuthenticateDto result is discarded, so callers learn nothing unless it throws.
            await client.PostDataAsync<AuthenticateDto, Dictionary<string, string>>(apiEndpoint, false, emailDict);
        }

        public async Task<bool> RegisterDeviceTokenAsync(string deviceToken, string platform)
        {
            var client = TorviTra.Shared;
            var apiEndpoint = client.Cfg.API_User_Device;

            var deviceTokenDict = new Dictionary<string, string>();
            deviceTokenDict.Add("deviceToken", deviceToken);
            deviceTokenDict.Add("platform", platform);

            var statusCode = await client.PostDataAsync<HttpStatusCode, Dictionary<string, string>>(apiEndpoint, true, deviceTokenDict);
            // Only 204 No Content counts as a registered token.
            return statusCode == HttpStatusCode.NoContent;
        }

        /// <summary>
        /// Renewal is left entirely to the shared client's Renew.
        /// </summary>
        public async Task RenewToken() => await TorviTra.Shared.Renew();
    }
}
