/*
 * Web service settings: a base address, a registration address, an environment name, and one
 * endpoint string for each API call, grouped by area from sign-in and users through projects,
 * sample events and sample points.
 */
using System;

namespace NorviZo
{
    /// <summary> 
    /// Encapsulates the web service configuration settings.
    /// </summary>
    public interface IConfigurationSettings
    {

        /// <summary>
        /// Gets the base URL of the REST web service.
        /// </summary>
        Uri WebServiceBaseUrl { get; }

        /// <summary>
        /// Kept as a string, unlike WebServiceBaseUrl, which is a Uri.
        /// </summary>
        string RegisterUrl { get; }

        string Environment { get; }

        #region [ APIs ]

        #region [ Authenticate ]
        /// <summary>
        /// Each API_ member from here on names one endpoint as a string.
        /// </summary>
        string API_Authenticate { get; }

        #endregion

        #region [ Region ]
        string API_Region { get; }

        #endregion

        #region [ User ]

        string API_User { get; }

        string API_User_Invite { get; }

        string API_User_Device { get; }

        string API_User_Profile { get; }

        /// <summary>
        /// Password reset is grouped with the user endpoints.
        /// </summary>
        string API_Forgot_Password { get; }

        #endregion

        #region [ Bottle Type ]

        string API_BottleTypes { get; }

        /// <summary>
        /// Bottle type images have their own endpoint, apart from the bottle type list.
        /// </summary>
        string API_BottleTypeImages { get; }

        #endregion

        #region [ Quote ]

        string API_Quote { get; }

        string API_Quote_Analysis { get; }

        string API_Quote_Pdf { get; }

        #endregion

        #region [ Renew Token ]

        /// <summary>
        /// Endpoint for renewing the sign-in token.
        /// </summary>
        string API_RenewToken { get; }

        #endregion

        #region [ Project ]

        string API_Project { get; }

        string API_Project_Update { get; }

        #endregion

        #region [ Sample Event ]

        string API_SampleEvent { get; }

        string API_SampleEvents { get; }

        string API_SampleEventTemplate { get; }

        /// <summary>
        /// Modify, query, bottle requests, COC requests and export each have their own endpoint
        /// beside the base sample event paths.
        /// </summary>
        string API_SampleEvent_Modify { get; }

        string API_SampleEvent_Query { get; }

        string API_SampleEvent_RequestBottles { get; }

        string API_SampleEvent_RequestCoc { get; }

        string API_SampleEvent_Export { get; }

        #endregion

        #region [ SamplePoint ]

        string API_SamplePoint { get; }

        string API_SamplePoint_Image { get; }

        /// <summary>
        /// Deleting an image uses its own endpoint, apart from API_SamplePoint_Image.
        /// </summary>
        string API_SamplePoint_Image_Delete { get; }

        #endregion

        #endregion

    }
}
