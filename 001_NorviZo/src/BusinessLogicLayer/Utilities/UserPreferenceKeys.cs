/*
 * Preference keys for staying logged in, the chosen region and the device's unique id.
 */
namespace NorviZo.BusinessLogicLayer.Utilities
{
    public static class UserPreferenceKeys
    {
        public const string KeepUserLoggedIn = "KeepMeLoggedIn";

        public const string RegionName = "RegionId";
        
        public const string DeviceUuid = "DeviceUuid";
    }
}
