/*
 * Section kinds and row kinds for the account screen: profile fields, then the notification and
 * location settings.
 */
namespace NorviZo.BusinessLogicLayer.DTO.Form
{
    public enum MyAccountFormSectionType
    {
        ProfileDetails,
        PrivacySettings
    }

    public enum MyAccountFormItemType
    {
        FirstName,
        LastName,
        Email,
        Mobile,
        Office,
        Region,
        Notifications,
        LocationServices
    }
}
