using System;
using System.Linq;
using System.Text;
using Newtonsoft.Json;
using NorviZo.BusinessLogicLayer.DTO;
using NorviZo.ServiceAccessLayer;
using NorviZo.ServiceAccessLayer.User;
using Xamarin.Auth;

namespace NorviZo.BusinessLogicLayer.Utilities
{
    /// <summary>
    /// The signed-in identity: user and client ids, the tokens and the user's profile. Everything
    /// is kept in the platform's account store, so a later launch starts with the stored identity.
    /// </summary>
    public sealed class IdentityManager
    {
        private const string ServiceId = "NorviZo.Identity";
        private const string UserIdKey = "UserId";
        private const string ClientIdKey = "ClientId";
        private const string AuthTokenKey = "AuthToken";
        private const string RenewTokenKey = "RenewToken";
        private const string UserKey = "User";

        private static readonly Lazy<IdentityManager> _shared = new Lazy<IdentityManager>(() => new IdentityManager());

        private readonly AccountStore _store;
        private readonly Account _account;

        public static IdentityManager Shared => _shared.Value;

        public string UserId => Get(UserIdKey);

        public string ClientId => Get(ClientIdKey);

        public string AuthToken => Get(AuthTokenKey);

        public IUser User { get; private set; }

        /// <summary>
        /// Rebuilt from the stored tokens; null when no auth token is held or it can't be read.
        /// </summary>
        public Token Token
        {
            get
            {
                var payload = AuthToken == null ? null : ValidateAuthToken(AuthToken);
                return payload == null ? null : new Token(payload, AuthToken, Get(RenewTokenKey));
            }
        }

        private IdentityManager()
        {
            _store = AccountStore.Create();
            _account = _store.FindAccountsForService(ServiceId).FirstOrDefault() ?? new Account();
            var user = Get(UserKey);
            User = user == null ? null : JsonConvert.DeserializeObject<AuthenticatedUser>(user);
        }

        public void SetIdentity(IUser user)
        {
            User = user;
            Set(UserKey, user == null ? null : JsonConvert.SerializeObject(user));
        }

        public void SetUserId(string userId)
        {
            Set(UserIdKey, userId);
        }

        public void SetClientId(string clientId)
        {
            Set(ClientIdKey, clientId);
        }

        public void UpdateTokens(string authKey, string renewKey)
        {
            _account.Properties[RenewTokenKey] = renewKey;
            Set(AuthTokenKey, authKey);
        }

        /// <summary>
        /// Drops both tokens; the user and client ids stay, so the next sign-in can tell whether
        /// the user changed.
        /// </summary>
        public void RemoveTokens()
        {
            _account.Properties.Remove(RenewTokenKey);
            Set(AuthTokenKey, null);
        }

        /// <summary>
        /// Decodes the payload of a JWT (header.payload.signature, base64url). Returns null when
        /// the token is malformed or carries no user id. Expiry is not checked here: Token.IsExpired
        /// drives renewal.
        /// </summary>
        public JwtPayloadDto ValidateAuthToken(string jwt)
        {
            try
            {
                var parts = jwt.Split('.');
                if (parts.Length != 3)
                {
                    return null;
                }
                var payload = parts[1].Replace('-', '+').Replace('_', '/');
                payload = payload.PadRight(payload.Length + (4 - payload.Length % 4) % 4, '=');
                var dto = JsonConvert.DeserializeObject<JwtPayloadDto>(Encoding.UTF8.GetString(Convert.FromBase64String(payload)));
                return string.IsNullOrEmpty(dto?.id) ? null : dto;
            }
            catch (Exception)
            {
                return null;
            }
        }

        private string Get(string key)
        {
            return _account.Properties.TryGetValue(key, out var value) ? value : null;
        }

        private void Set(string key, string value)
        {
            if (value == null)
            {
                _account.Properties.Remove(key);
            }
            else
            {
                _account.Properties[key] = value;
            }
            _store.Save(_account, ServiceId);
        }
    }
}
