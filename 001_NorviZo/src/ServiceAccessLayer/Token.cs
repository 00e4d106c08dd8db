/*
 * Holds a session's auth and renew keys plus identity fields, built from a decoded JWT payload and
 * two token strings and serializable under the JSON names given. Expiry arrives as a timestamp
 * through the write-only ExpiresIn, which converts it into Expiration. IsExpired compares
 * Expiration with the current time.
 */
using NorviZo.BusinessLogicLayer.DTO;
using NorviZo.BusinessLogicLayer.Utilities;
using Newtonsoft.Json;
using System;

namespace NorviZo.ServiceAccessLayer
{
    public class Token
    {
        private readonly JwtPayloadDto _jwt;

        [JsonProperty(PropertyName = "userId")]
        public string UserId { get; private set; }

        [JsonProperty(PropertyName = "deviceId")]
        public string DeviceId { get; private set; }

        /// <summary>
        /// Serialized as "userName", and filled in the constructor from the payload's id, the same
        /// value as UserId.
        /// </summary>
        [JsonProperty(PropertyName = "userName")]
        public string UserEmail { get; private set; }

        [JsonProperty(PropertyName = "authKey")]
        public string AuthKey { get; private set; }

        [JsonProperty(PropertyName = "renewKey")]
        public string RenewKey { get; private set; }

        [JsonProperty(PropertyName = "tokenType")]
        public string TokenType { get; private set; }

        [JsonProperty(PropertyName = "expiresIn")]
        public long ExpiresIn
        {
            // Having no getter, this property is skipped when serializing; setting it is the only
            // path that gives Expiration a value.
            set { Expiration = DateHelper.UnixTimeStampToDateTime(value); }
        }

        public DateTime Expiration { get; private set; }

        /// <summary>
        /// At exactly the Expiration instant the token still counts as valid; it is expired only
        /// once the clock is past it.
        /// </summary>
        public bool IsExpired => DateTime.Now > Expiration;

        /// <summary>
        /// Not stored on its own; each read goes to the payload kept in _jwt.
        /// </summary>
        public string ClientId => _jwt.ClientAccountId;

        public Token(JwtPayloadDto jwtPayload, string authenticateToken, string refreshToken)
        {
            _jwt = jwtPayload;
            UserId = jwtPayload.id;
            UserEmail = jwtPayload.id;
            DeviceId = jwtPayload.Uuid;
            TokenType = "Bearer";
            AuthKey = authenticateToken;
            RenewKey = refreshToken;
            // Assigning through ExpiresIn runs the conversion, so Expiration is set by the time
            // construction ends.
            ExpiresIn = jwtPayload.exp;
        }
    }
}
