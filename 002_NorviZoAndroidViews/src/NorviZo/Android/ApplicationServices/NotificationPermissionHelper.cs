/*
 * Treats notifications as needing no authorization: RequiresAuthorization is false, and a request
 * completes with true without prompting.
 */
using System;
using NorviZo.Interfaces;
using System.Threading.Tasks;

namespace NorviZo.Android.ApplicationServices
{

    public class NotificationPermissionHelper : INotificationPermissionHelper
    {
        #region Properties

        public bool RequiresAuthorization => false;

        #endregion

        public async Task<bool> RequestAuthorizationAsync()
        {
            var response = await Task.FromResult(true);
            return response;
          
        }

       
    }
}
