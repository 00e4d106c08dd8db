/*
 * Provides one shared HttpClient subclass that sends JSON GET, POST, PUT and DELETE calls to the
 * configured base address, attaches the current token's Authorization header, and turns failures
 * into OfflineException, UnauthorisedException or APIException. Each public request method checks
 * connectivity, applies the auth header, then loops up to defaultRetryTimes. A 401 or 403 on an
 * authorized call goes through HandleFailedResponse to RenewTokenIfNecessary, and the loop repeats
 * only when Renew obtains a new token, which DoRenew writes into the shared default headers. Renew
 * serializes renewals through a static semaphore so concurrent callers reuse one new token. Login
 * stores the authenticated token in IdentityManager and the device id in the platform account
 * store.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Xamarin.Auth;
using Xamarin.Essentials;
using MvvmCross;
using MvvmCross.Navigation;

using NorviZo.Interfaces;
using NorviZo.BusinessLogicLayer.Utilities;
using NorviZo.BusinessLogicLayer.Models;
using NorviZo.BusinessLogicLayer.DTO;
using NorviZo.BusinessLogicLayer.ViewModels;

using NorviZo.Business_Logic_Layer.Utilities;

namespace NorviZo.ServiceAccessLayer
{
    /// <summary>
    /// There is one instance, created privately and exposed through Shared, so its
    /// DefaultRequestHeaders, including Authorization, are shared by every call made through it. A
    /// call with authorize false leaves whatever Authorization value an earlier call set.
    /// </summary>
    public class TorviTra : HttpClient
    {
        /// <summary>
        /// Built when the type's static fields are initialized, so by then the IoC container must
        /// already resolve IConfigurationSettings and IdentityManager.Shared must be usable.
        /// </summary>
        private static readonly TorviTra _shared = CreateSharedInstance();
        /// <summary>
        /// Guards token renewal in Renew and lets one holder in at a time.
        /// </summary>
        private static SemaphoreSlim _semaphore;
        /// <summary>
        /// Current token; replaced by Login and DoRenew, and read by the auth-header code and by
        /// Renew to detect a renewal done by another caller.
        /// </summary>
        private Token _token;
        private IConfigurationSettings _configSettings;
        /// <summary>
        /// Number of send attempts per call; a second attempt happens only after a 401 or 403 has
        /// led to a successful renewal.
        /// </summary>
        private const int defaultRetryTimes = 2;

        private class AuthenticatedHttpHandler : HttpClientHandler
        {
            public AuthenticatedHttpHandler() { }
        }

        /// <summary>
        /// Resolved on first use, so building the client does not need a logger to be registered
        /// yet.
        /// </summary>
        private readonly Lazy<ILogger> _logger = new Lazy<ILogger>(() => Mvx.IoCProvider.Resolve<ILogger>());

        /// <summary>
        /// Starts from the token IdentityManager already holds, which may be null until Login or
        /// DoRenew sets one.
        /// </summary>
        private TorviTra() : base(new AuthenticatedHttpHandler())
        {
            _configSettings = Mvx.IoCProvider.Resolve<IConfigurationSettings>();
            _token = IdentityManager.Shared.Token;
        }

        private static TorviTra CreateSharedInstance()
        {
            try
            {
                // The semaphore starts with no free slot and gets its single slot in the finally
                // block, so Renew cannot enter until construction and header setup have finished;
                // the release also runs if either of them throws.
                _semaphore = new SemaphoreSlim(0, 1);
                TorviTra instance = new TorviTra();
                instance.SetDefaultHeader();
                return instance;
            }
            finally
            {
                _semaphore.Release(1);
            }
        }

        public static TorviTra Shared
        {
            get { return _shared; }
        }

        public Token Token
        {
            get { return _token; }
        }

        public string Environment
        {
            get
            {
                return _configSettings.Environment;
            }
        }

        public IConfigurationSettings Cfg
        {
            get { return _configSettings; }
        }

        /// <summary>
        /// Fetches with WebRequest rather than through this client, so BaseAddress and the default
        /// headers, Authorization included, are not applied and a relative url fails. Any failure
        /// is logged and yields null instead of an exception.
        /// </summary>
        public async Task<byte[]> DownloadImage(string url)
        {
            try
            {
                using (WebResponse response = await WebRequest.Create(url).GetResponseAsync())
                {
                    using (MemoryStream memoryStream = new MemoryStream())
                    {
                        await response.GetResponseStream().CopyToAsync(memoryStream);
                        return memoryStream.ToArray();
                    }
                }
            }
            catch (Exception e)
            {
                _logger.Value.Error("Failed to load the image", e);
            }

            return null;
        }

        /// <summary>
        /// Called without a response before sending, it only renews a missing or expired token.
        /// Called with a 401 or 403 response, it returns normally only after a successful renewal,
        /// which lets the caller's loop retry; if the token is still valid, the rejection is not
        /// about expiry and becomes an APIException with the response status. A failed renewal
        /// clears the session, opens the login screen and throws UnauthorisedException.
        /// </summary>
        private async Task RenewTokenIfNecessary(HttpResponseMessage response = null)
        {
            // Token Empty or Expired
            if (this._token == null || this._token.IsExpired)
            {
                if (!await this.Renew())
                {
                    this.NavigateToLogin();
                    throw new UnauthorisedException();
                }
            }
            else if (response != null)
            {
                var apiException = new APIException(response.StatusCode, response.ReasonPhrase);
                throw apiException;
            }
        }

        /// <summary>
        /// Renewal applies only to calls that sent a token; for calls with authorize false, such as
        /// AuthenticateAsync, a 401 is reported through the error body like any other failure.
        /// </summary>
        private bool ShouldRenewToken(HttpStatusCode statusCode, bool authorize)
        {
            return (statusCode == HttpStatusCode.Unauthorized || statusCode == HttpStatusCode.Forbidden) && authorize;
        }

        /// <summary>
        /// Returns normally only after a token renewal, so each caller's loop runs again only in
        /// that case. Otherwise it throws an APIException that carries the body parsed as a list of
        /// APIError when there is a body; a body that is not a JSON list makes JsonConvert throw
        /// instead.
        /// </summary>
        private async Task HandleFailedResponse(HttpResponseMessage response, bool authorize)
        {
            if (this.ShouldRenewToken(response.StatusCode, authorize))
            {
                await this.RenewTokenIfNecessary(response);
                return;
            }

            string jsonResult = await response.Content.ReadAsStringAsync();
            if (string.IsNullOrEmpty(jsonResult))
            {
                throw new APIException(response.StatusCode, response.ReasonPhrase);
            }

            var errors = JsonConvert.DeserializeObject<List<APIError>>(jsonResult);
            throw new APIException(response.StatusCode, response.ReasonPhrase, errors);
        }

        private async Task<T> HandleSuccessResponse<T>(HttpResponseMessage response)
        {
            string jsonResult = await response.Content.ReadAsStringAsync();
            T result = default(T);
            // default(T) is a boxed HttpStatusCode only when T is HttpStatusCode itself, so
            // callers asking for that type get the response status instead of parsed JSON; for
            // nullable or reference types the test is false.
            if (result is HttpStatusCode)
            {
                return (T)Convert.ChangeType(response.StatusCode, typeof(T));
            }
            // An empty body, a 204 response, or a body starting with "[]" or "{}" returns
            // default(T), so a list type yields null rather than an empty list and a class type
            // yields null rather than an empty object.
            if (!string.IsNullOrEmpty(jsonResult) && response.StatusCode != HttpStatusCode.NoContent
                && !jsonResult.StartsWith("[]", StringComparison.CurrentCultureIgnoreCase) && !jsonResult.StartsWith("{}", StringComparison.CurrentCultureIgnoreCase))
            {
                result = JsonConvert.DeserializeObject<T>(jsonResult);
            }
            return result;
        }

        /// <summary>
        /// Relative api_uri values in every call resolve against this BaseAddress. HttpClient
        /// refuses changes to BaseAddress once a request has been sent, so calling this method
        /// after that throws InvalidOperationException.
        /// </summary>
        public void SetDefaultHeader(string acceptType = "application/json")
        {
            this.BaseAddress = _configSettings.WebServiceBaseUrl;
            // Clearing first leaves the Accept header with exactly one media type.
            this.DefaultRequestHeaders.Accept.Clear();
            this.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue(acceptType));
        }

        /// <summary>
        /// Any exception, including UnauthorisedException from a failed renewal, is logged here and
        /// not rethrown. The request is then still sent with whatever Authorization header is
        /// already in place, and the server's answer decides what follows.
        /// </summary>
        private async Task ApplyAuthHeader(bool authorize)
        {
            try
            {
                if (authorize)
                {
                    await this.RenewTokenIfNecessary();
                    this.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue(this._token.TokenType, this._token.AuthKey);
                }
            }
            catch (Exception e)
            {
                _logger.Value.Error(e.Message, e);
            }
        }

        /// <summary>
        /// Serializes with Newtonsoft using the SerializerCommitIgnore contract resolver and wraps
        /// the JSON as UTF-8 application/json content. The callers build this content once and
        /// reuse the same object for every attempt.
        /// </summary>
        private StringContent GetPayloadStringContent<T>(T payload)
        {
            string json = JsonConvert.SerializeObject(payload, Formatting.Indented, new JsonSerializerSettings { ContractResolver = new SerializerCommitIgnore() });
            return new StringContent(json, Encoding.UTF8, "application/json");
        }

        /// <summary>
        /// An HttpRequestException means no HTTP response arrived. While the device reports
        /// Internet access it becomes an APIException with RequestTimeout, otherwise an
        /// OfflineException; the cast gives the conditional expression a single type.
        /// </summary>
        private Exception GetHTTPRequestExceptionType()
        {
            return IsConnected ? new APIException(HttpStatusCode.RequestTimeout) : new OfflineException() as Exception;
        }

        /// <summary>
        /// api_uri is a composite format string: "orders/{0}/lines/{1}" with args 7 and 3 becomes
        /// "orders/7/lines/3", so any literal braces in it must be doubled.
        /// </summary>
        public async Task<T> GetResponseAsync<T>(string api_uri, bool authorize = true, params object[] args)
        {
            if (!IsConnected)
                throw new OfflineException();
            try
            {
                await this.ApplyAuthHeader(authorize);
                string restcall = string.Format(api_uri, args);
                int retryCount = defaultRetryTimes;

                // With defaultRetryTimes at 2, a first 401 followed by a good renewal gives a
                // second try. A second rejection becomes an APIException unless the token counts
                // as expired again; in that case a further renewal ends the loop and
                // InternalServerError is thrown. A first 404 throws from HandleFailedResponse at
                // once.
                do
                {
                    HttpResponseMessage response = await this.GetAsync(restcall);
                    if (response.IsSuccessStatusCode)
                        return await this.HandleSuccessResponse<T>(response); ;

                    await this.HandleFailedResponse(response, authorize);
                } while (--retryCount > 0);

                throw new APIException(HttpStatusCode.InternalServerError);
            }
            catch (HttpRequestException)
            {
                // Only transport failures are remapped; the APIException, UnauthorisedException
                // and OfflineException thrown inside the try pass through the general catch with
                // their type unchanged.
                throw this.GetHTTPRequestExceptionType();
            }
            catch (Exception e)
            {
                throw e;
            }
        }

        /// <summary>
        /// Sends the given content as it is and reports success as true without reading the
        /// response body; failures follow the same renewal and exception rules as GetResponseAsync.
        /// </summary>
        public async Task<bool> PostDataAsync(string api_uri, bool authorize, HttpContent body, string acceptType = "application/json")
        {
            if (!IsConnected)
                throw new OfflineException();

            try
            {
                await this.ApplyAuthHeader(authorize);
                int retryCount = defaultRetryTimes;

                do
                {
                    HttpResponseMessage response = await this.PostAsync(api_uri, body);
                    if (response.IsSuccessStatusCode)
                        return true;

                    await this.HandleFailedResponse(response, authorize);
                } while (--retryCount > 0);

                throw new APIException(HttpStatusCode.InternalServerError);
            }
            catch (HttpRequestException)
            {
                throw this.GetHTTPRequestExceptionType();
            }
            catch (Exception e)
            {
                throw e;
            }
        }

        /// <summary>
        /// Serializes parameters once and posts them; the response is parsed into T by
        /// HandleSuccessResponse. AuthenticateAsync uses this method with authorize false.
        /// </summary>
        public async Task<T> PostDataAsync<T, U>(string api_uri, bool authorize, U parameters, string acceptType = "application/json")
        {
            if (!IsConnected)
                throw new OfflineException();

            try
            {
                await this.ApplyAuthHeader(authorize);
                HttpContent content = this.GetPayloadStringContent<U>(parameters);
                int retryCount = defaultRetryTimes;

                do
                {
                    HttpResponseMessage response = await this.PostAsync(api_uri, content);
                    if (response.IsSuccessStatusCode)
                        return await this.HandleSuccessResponse<T>(response);

                    await this.HandleFailedResponse(response, authorize);
                } while (--retryCount > 0);

                throw new APIException(HttpStatusCode.InternalServerError);
            }
            catch (HttpRequestException)
            {
                throw this.GetHTTPRequestExceptionType();
            }
            catch (Exception e)
            {
                throw e;
            }
        }

        /// <summary>
        /// Returns the status of the first successful response. When the attempts run out, this
        /// method returns the last failure status instead of throwing; that can only happen after
        /// renewals, because any other failure throws from HandleFailedResponse.
        /// </summary>
        public async Task<HttpStatusCode> DeleteDataAsync(string api_uri, bool authorize = true, params object[] args)
        {
            if (!IsConnected)
                throw new OfflineException();

            try
            {
                // Placeholder status; every pass of the loop overwrites it before it is read.
                HttpResponseMessage responseMessage = new HttpResponseMessage(HttpStatusCode.NotImplemented);
                await this.ApplyAuthHeader(authorize);
                string restcall = string.Format(api_uri, args);
                int retryCount = defaultRetryTimes;

                do
                {
                    responseMessage = await this.DeleteAsync(restcall);
                    if (responseMessage.IsSuccessStatusCode)
                        return responseMessage.StatusCode;

                    await this.HandleFailedResponse(responseMessage, authorize);
                } while (--retryCount > 0);

                return responseMessage.StatusCode;
            }
            catch (HttpRequestException)
            {
                throw this.GetHTTPRequestExceptionType();
            }
            catch (Exception e)
            {
                throw e;
            }
        }

        /// <summary>
        /// Returns the parsed response body like PostDataAsync&lt;T, U&gt;, but sends the JSON
        /// payload with DELETE.
        /// </summary>
        public async Task<T> DeleteDataPayloadAsync<T, U>(string api_uri, bool authorize, U payload)
        {
            if (!IsConnected)
                throw new OfflineException();

            try
            {
                HttpResponseMessage responseMessage = new HttpResponseMessage(HttpStatusCode.NotImplemented);
                await this.ApplyAuthHeader(authorize);
                HttpContent content = this.GetPayloadStringContent<U>(payload);

                int retryCount = defaultRetryTimes;
                do
                {
                    // DeleteAsync takes no body, so the request is built by hand. A new
                    // HttpRequestMessage is created for each attempt because HttpClient will not
                    // send the same message twice, while the content object is shared.
                    responseMessage = await base.SendAsync(new HttpRequestMessage(HttpMethod.Delete, api_uri) { Content = content });
                    if (responseMessage.IsSuccessStatusCode)
                        return await this.HandleSuccessResponse<T>(responseMessage);;

                    await this.HandleFailedResponse(responseMessage, authorize);
                } while (--retryCount > 0);

                throw new APIException(HttpStatusCode.InternalServerError);
            }
            catch (HttpRequestException)
            {
                throw this.GetHTTPRequestExceptionType();
            }
            catch (Exception e)
            {
                throw e;
            }
        }

        public async Task<T> PutDataAsync<T, U>(string api_uri, bool authorize, U parameters)
        {
            if (!IsConnected)
                throw new OfflineException();

            try
            {
                // The auth step is done inline instead of through ApplyAuthHeader, so an
                // UnauthorisedException from a failed renewal reaches the caller here rather than
                // being logged and swallowed.
                if (authorize)
                {
                    await this.RenewTokenIfNecessary();
                    this.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue(this._token.TokenType, this._token.AuthKey);
                }

                HttpContent content = this.GetPayloadStringContent<U>(parameters);
                int retryCount = defaultRetryTimes;

                do
                {
                    HttpResponseMessage response = await this.PutAsync(api_uri, content);
                    if (response.IsSuccessStatusCode)
                        return await this.HandleSuccessResponse<T>(response); ;

                    await this.HandleFailedResponse(response, authorize);
                } while (--retryCount > 0);

                throw new APIException(HttpStatusCode.InternalServerError);
            }
            catch (HttpRequestException)
            {
                throw this.GetHTTPRequestExceptionType();
            }
            catch (Exception e)
            {
                throw e;
            }
        }

        /// <summary>
        /// Acts only while IdentityManager still holds an auth token: it turns off the
        /// KeepMeLoggedIn preference, drops the stored tokens and navigates to
        /// AuthenticateViewModel.
        /// </summary>
        private void NavigateToLogin()
        {
            IdentityManager identityManager = IdentityManager.Shared;

            if(identityManager.AuthToken != null)
            {
                var navigationService = Mvx.IoCProvider.Resolve<IMvxNavigationService>();
                var userPreferenceHelper = Mvx.IoCProvider.Resolve<IUserPreferenceHelper>();

                userPreferenceHelper.SetBoolValueFor("KeepMeLoggedIn", false);
                identityManager.RemoveTokens();

                navigationService.Navigate<AuthenticateViewModel>();
            }
        }

        /// <summary>
        /// Only full Internet access counts; Xamarin.Essentials states such as ConstrainedInternet
        /// or Local are treated as offline, so every request method then throws OfflineException
        /// before sending anything.
        /// </summary>
        public bool IsConnected { get { return Connectivity.NetworkAccess == NetworkAccess.Internet; } }

        public async Task<bool> Renew()
        {
            // Captured before waiting, so that once the semaphore is held, a different and
            // unexpired _token shows that another caller renewed in the meantime. For example, two
            // calls get a 401 together: the first renews, and the second finds the new token and
            // returns true without a second renewal request.
            Token previous = _token;
            await _semaphore.WaitAsync();
            try
            {
                if (previous != _token && _token != null && !_token.IsExpired)
                    return true;
                return await DoRenew();
            }
            catch (Exception e)
            {
                // Any failure, including a network error in DoRenew, becomes false, which makes
                // RenewTokenIfNecessary send the user to login.
                _logger.Value.Error(e.Message,e);
                return false;
            }
            finally
            {
                // Released in finally so a renewal that throws cannot leave later renewals
                // blocked.
                _semaphore.Release();
            }
        }

        private async Task<bool> DoRenew()
        {
            // Without a token, a renew key or connectivity, nothing is sent and the renewal counts
            // as failed.
            if (_token == null || string.IsNullOrEmpty(_token.RenewKey) || !IsConnected)
                return false;

            var request = new HttpRequestMessage(HttpMethod.Post, _configSettings.API_RenewToken);
            request.Headers.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
            // The renew key, not the auth key, is the credential for this call; it is set on this
            // request only, so the shared Authorization header keeps its value.
            request.Headers.Authorization = new AuthenticationHeaderValue(this._token.TokenType, this._token.RenewKey);

            // The body is empty but marked as JSON; the renew key in the header is the only
            // credential sent.
            var payload = new StringContent(string.Empty, Encoding.UTF8, "application/json");
            request.Content = payload;
            var response = await SendAsync(request);
            // A non-success status, a body that is empty, 204, "[]" or "{}", a null DTO, or a
            // token that ValidateAuthToken rejects all fall through to false.
            if (response.IsSuccessStatusCode)
            {
                var jsonResult = await response.Content.ReadAsStringAsync();
                if (!string.IsNullOrEmpty(jsonResult) && response.StatusCode != HttpStatusCode.NoContent
                    && !jsonResult.StartsWith("[]", StringComparison.CurrentCultureIgnoreCase)
                    && !jsonResult.StartsWith("{}", StringComparison.CurrentCultureIgnoreCase)
                    )
                {
                    var dto = JsonConvert.DeserializeObject<AuthenticateDto>(jsonResult);

                    if(dto != null)
                    {
                        IdentityManager identityManager = IdentityManager.Shared;
                        var jwtPayload = identityManager.ValidateAuthToken(dto.Token);

                        if(jwtPayload != null)
                        {
                            // The new token is stored here and in IdentityManager before the
                            // header is updated, so this client and IdentityManager hold the same
                            // keys when the caller retries.
                            _token = new Token(jwtPayload, dto.Token, dto.RefreshToken);

                            identityManager.UpdateTokens(_token.AuthKey, _token.RenewKey);
                            // Puts the new auth key into the shared header.
                            this.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue(this._token.TokenType, this._token.AuthKey);
                            return true;
                        }
                    }                    
                }
            }

            return false;
        }
        /// <summary>
        /// Sends the credentials as a JSON object with authorize false, so no token is needed or
        /// renewed, and a 401 comes back as an APIException built from the error body.
        /// </summary>
        private async Task<AuthenticateDto> AuthenticateAsync(string username, string password, string uuid, string regionName, string platform)
        {
            Dictionary<string, string> requestParams = new Dictionary<string, string>
            {
                { "username", username },
                { "password", password },
                { "uuid", uuid },
                { "platform", platform },
                { "currentRegion", regionName }
            };

            var authenticateResult = await PostDataAsync<AuthenticateDto, Dictionary<string, string>>(_configSettings.API_Authenticate, false, requestParams);
            return authenticateResult;
        }
        /// <summary>
        /// When the server answers with an empty, 204, "[]" or "{}" body, this returns the current
        /// _token unchanged, which may be null or an earlier token. With a valid JWT it replaces
        /// the token and stores the user id, client id and keys in the given IdentityManager.
        /// </summary>
        public async Task<Token> Login(string username, string password, string deviceUUID, string regionName, string platform, IdentityManager identityManager)
        {
            var authenticateDto = await AuthenticateAsync(username, password, deviceUUID, regionName, platform);
            if (authenticateDto != null)
            {
                var jwtPayload = identityManager.ValidateAuthToken(authenticateDto.Token);

                if (jwtPayload != null)
                {
                    _token = new Token(jwtPayload, authenticateDto.Token, authenticateDto.RefreshToken);

                    identityManager.SetUserId(_token.UserId);
                    identityManager.SetClientId(_token.ClientId);
                    identityManager.UpdateTokens(_token.AuthKey, _token.RenewKey);

                    // The device id is saved only when the JWT's Uuid matches deviceUUID exactly,
                    // using an ordinal, case-sensitive comparison.
                    if (jwtPayload.Uuid.Equals(deviceUUID))
                    {
                        SetDeviceUUID(jwtPayload.Uuid);
                    }
                }
                else
                {
                    // With no errors attached, APIException's Message override ignores this text
                    // and shows the Unauthorized wording instead.
                    throw new APIException(HttpStatusCode.Unauthorized, "Invalid JWT Payload");
                }
            }

            return _token;
        }
        private void SetDeviceUUID(string deviceTokenString)
        {
            var uuidKey = "DeviceUuid";
            var userAccountStore = AccountStore.Create();
            Xamarin.Auth.Account ac = new Xamarin.Auth.Account();
            // For a missing key, FirstOrDefault gives a default pair whose Value is null, so that
            // case takes the add branch; a differing value is removed and added again.
            var alreadyPresent = ac.Properties.FirstOrDefault(x => x.Key == uuidKey);
            if (string.IsNullOrWhiteSpace(alreadyPresent.Value))
            {
                ac.Properties.Add(uuidKey, deviceTokenString);
            }
            else
            {
                if (string.CompareOrdinal(alreadyPresent.Value, deviceTokenString) != 0)
                {
                    ac.Properties.Remove(uuidKey);
                    ac.Properties.Add(uuidKey, deviceTokenString);
                }
            }
            // Saved in the platform account store under the service id "DeviceUuid".
            userAccountStore.Save(ac, uuidKey);
        }
    }

    /// <summary>
    /// Its Message is fixed text. It is thrown before any request when IsConnected is false, and
    /// for transport failures while offline.
    /// </summary>
    public class OfflineException : Exception
    {
        public override string Message
        {
            get
            {
                return "Please check your internet connection";
            }
        }
    }

    /// <summary>
    /// Thrown after a failed renewal, once NavigateToLogin has run; its Message is fixed text.
    /// </summary>
    public class UnauthorisedException : Exception
    {
        public override string Message
        {
            get
            {
                return "Please log back in to continue using the app.";
            }
        }
    }

    public class APIException : Exception
    {
        public HttpStatusCode StatusCode { get; }
        public List<APIError> Errors { get; }

        /// <summary>
        /// Message is derived rather than taken from the constructor. With no errors it comes from
        /// StatusCode: 500 gives "Internal Server Error" and 418 gives "An error occurred: 418".
        /// With errors, each one is trimmed, bulleted and put on its own line, so " Name required "
        /// and "Email invalid" give "• Name required\n• Email invalid".
        /// </summary>
        public override string Message
        {
            get
            {
                if (Errors == null || Errors.Count <= 0)
                {
                    switch (StatusCode)
                    {
                        case HttpStatusCode.InternalServerError:
                            return "Internal Server Error";
                        case HttpStatusCode.RequestTimeout:
                            return "Request Timed Out";
                        case HttpStatusCode.Forbidden:
                            return "Authorisation error.";
                        case HttpStatusCode.Unauthorized:
                            return "Session Expired. Please log off and log back in.";
                        default:
                            return "An error occurred: " + (int)StatusCode;
                    }
                }

                var messages = Errors.Select(e => $"\u2022 {e.Message.Trim()}");
                return string.Join("\n", messages);
            }
        }

        public APIException(HttpStatusCode statusCode, List<APIError> error = null)
        {
            this.StatusCode = statusCode;
            this.Errors = error;
        }

        public APIException(HttpStatusCode statusCode, string message, List<APIError> error = null) : base(message)
        {
            this.StatusCode = statusCode;
            this.Errors = error;
        }

        public APIException(HttpStatusCode statusCode, string message, Exception inner, List<APIError> error = null) : base(message, inner)
        {
            this.StatusCode = statusCode;
            this.Errors = error;
        }

        /// <summary>
        /// Builds a multi-line dump with the status, the derived Message, the error list and the
        /// base exception text.
        /// </summary>
        public override string ToString()
        {
            var sb = new StringBuilder();
            sb.Append("class APIException {\n");
            sb.Append("   HttpStatusCode: ").Append(this.StatusCode).Append("\n");
            sb.Append("   Message: ").Append(this.Message).Append("\n");
            sb.Append("   APIError: ").Append(this.Errors).Append("\n");
            sb.Append("   Base Exception: ").Append(base.ToString()).Append("\n");
            sb.Append("}\n");
            return sb.ToString();
        }
    }

}
