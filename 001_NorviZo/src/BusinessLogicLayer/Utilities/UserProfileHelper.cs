/*
 * Loads the signed-in user's profile from the user service and stores its parts through the local
 * entity managers. The account's labs and users are synced first, and then the account is saved
 * under the user's email. The contact id is copied onto the user, and the current region name goes
 * into user preferences. The user is saved last, so the saved record includes the contact id.
 */
using System;
using System.Threading.Tasks;
using NorviZo.BusinessLogicLayer.Models;
using NorviZo.BusinessLogicLayer.DTO;
using Newtonsoft.Json;
using NorviZo.Interfaces;
using NorviZo.ServiceAccessLayer.User;
using MvvmCross;

namespace NorviZo.BusinessLogicLayer.Utilities
{
    public static class UserProfileHelper
    {
        public static async Task<User> GetUserAndSync(IUserService userService,
            UserEntityManager userItemManager, LabEntityManager labItemManager,
            AccountEntityManager accountItemManager, ContactEntityManager contactItemManager,
            IUserPreferenceHelper userPreferenceHelper)
        {
            try
            {

                User u = null;
                var data = await userService.GetUserProfileAsync();
                if (data != null)
                {
                    u = data.User;
                    var acc = data.Account;
                    var userContact = data.Contact;

                    if (acc != null)
                    {
                        var labs = acc.Labs;
                        if (labs != null)
                            labItemManager.SyncLaboratories(labs);

                        if (acc.Users != null)
                            userItemManager.SyncUsers(acc.Users);

                        // The account is saved with the user's email as its user key.
                        acc._userId = u.Email;
                        accountItemManager.Save(acc);
                    }

                    if (userContact != null)
                    {
                        u.ClientContactId = userContact.Id;
                        contactItemManager.Save(userContact);
                    }

                    if (data.CurrentRegionName != null)
                    {
                        // The region name is stored under the "RegionId" preference key.
                        userPreferenceHelper.SetStringValueFor("RegionId", data.CurrentRegionName);
                    }

                    userItemManager.SaveUser(u);

                }
                // This is null when the service returned no profile, and in that case nothing is
                // saved.
                return u;
            }
            catch (Exception e)
            {
                throw e;
            }
        }
    }
}
