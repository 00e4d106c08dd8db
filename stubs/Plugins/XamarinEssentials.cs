// Stands in for Xamarin.Essentials (Connectivity, DeviceInfo, Geolocation): answers from DeviceState;
// DeviceInfo describes one fixed phone.
using System;
using System.Threading.Tasks;
using Plugins.Device;

namespace Xamarin.Essentials
{
    public enum NetworkAccess
    {
        None,
        Internet,
    }

    public static class Connectivity
    {
        public static NetworkAccess NetworkAccess => DeviceState.Online ? NetworkAccess.Internet : NetworkAccess.None;
    }

    public enum DevicePlatform
    {
        Android,
    }

    public enum DeviceIdiom
    {
        Phone,
        Tablet,
    }

    public static class DeviceInfo
    {
        public static DevicePlatform Platform => DevicePlatform.Android;

        public static string VersionString => "13";

        public static DeviceIdiom Idiom => DeviceIdiom.Phone;

        public static string Model => "NorviZo stand-in phone";
    }

    public enum GeolocationAccuracy
    {
        Best,
    }

    public class GeolocationRequest
    {
        public GeolocationRequest(GeolocationAccuracy accuracy, TimeSpan timeout)
        {
        }
    }

    public class Location
    {
        public double Latitude { get; set; }

        public double Longitude { get; set; }
    }

    public static class Geolocation
    {
        /// <summary>The device's fix, or null when it has no location service.</summary>
        public static Task<Location> GetLocationAsync(GeolocationRequest request)
        {
            var position = DeviceState.Position;
            if (position == null)
            {
                return Task.FromResult<Location>(null);
            }

            return Task.FromResult(new Location { Latitude = position.Value.Latitude, Longitude = position.Value.Longitude });
        }
    }
}
