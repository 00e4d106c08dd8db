/*
 * Holds the web service's base address and the path templates of its endpoints. The base address
 * is read from the environment once, when an instance is built. Every other member returns a fixed
 * string, so the values stay the same for the life of the instance. Paths containing {0}, {1} and
 * so on are composite-format templates that callers fill with ids in order.
 */
using System;

namespace NorviZo.BusinessLogicLayer
{
    /// <summary>
    /// The web service's address and paths. The base URL comes from the NORVIZO_SERVER_URL
    /// environment variable, by default the server on this machine; the paths are relative to the
    /// host root, {n} marks the ids the services format in.
    /// </summary>
    public class ConfigurationSettings : IConfigurationSettings
    {
        public const string ServerUrlVariable = "NORVIZO_SERVER_URL";

        /// <summary>
        /// This is evaluated once per instance. A value that is not an absolute URI makes the
        /// constructor throw UriFormatException.
        /// </summary>
        public Uri WebServiceBaseUrl { get; } = new Uri(System.Environment.GetEnvironmentVariable(ServerUrlVariable) ?? "http://127.0.0.1:5080/");

        public string RegisterUrl => new Uri(WebServiceBaseUrl, "register").ToString();

        /// <summary>
        /// This stays "Local" whatever the base address is.
        /// </summary>
        public string Environment => "Local";

        public string API_Authenticate => "/api/authenticate";

        public string API_Region => "/api/region";

        public string API_User => "/api/user/{0}";

        public string API_User_Invite => "/api/user/invite";

        public string API_User_Device => "/api/user/device";

        public string API_User_Profile => "/api/user/{0}";

        public string API_Forgot_Password => "/api/user/forgotpassword";

        public string API_BottleTypes => "/api/bottletype";

        public string API_BottleTypeImages => "/api/bottletype/images";

        public string API_Quote => "/api/quote";

        public string API_Quote_Analysis => "/api/quote/{0}/analysis";

        public string API_Quote_Pdf => "/api/quote/{0}/pdf";

        public string API_RenewToken => "/api/authenticate/renew";

        public string API_Project => "/api/project";

        public string API_Project_Update => "/api/project/{0}";

        public string API_SampleEvent => "/api/sampleevent/{0}";

        public string API_SampleEvents => "/api/project/{0}/sampleevent";

        public string API_SampleEventTemplate => "/api/project/{0}/sampleevent/template";

        /// <summary>
        /// The project id comes first: string.Format(API_SampleEvent_Modify, 12, 34) gives
        /// /api/project/12/sampleevent/34.
        /// </summary>
        public string API_SampleEvent_Modify => "/api/project/{0}/sampleevent/{1}";

        public string API_SampleEvent_Query => "/api/sampleevent";

        public string API_SampleEvent_RequestBottles => "/api/project/{0}/sampleevent/{1}/requestbottles";

        public string API_SampleEvent_RequestCoc => "/api/project/{0}/sampleevent/{1}/requestcoc";

        public string API_SampleEvent_Export => "/api/project/{0}/sampleevent/{1}/export";

        public string API_SamplePoint => "/api/project/{0}/sampleevent/{1}/samplepoint";

        public string API_SamplePoint_Image => "/api/project/{0}/sampleevent/{1}/samplepoint/{2}/image";

        /// <summary>
        /// Its four placeholders are, in order, the project, the sample event, the sample point and
        /// the image.
        /// </summary>
        public string API_SamplePoint_Image_Delete => "/api/project/{0}/sampleevent/{1}/samplepoint/{2}/image/{3}";
    }
}
