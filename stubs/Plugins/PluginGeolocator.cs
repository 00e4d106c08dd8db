// Stands in for Plugin.Geolocator (Xam.Plugin.Geolocator): the phone's last known fix is
// DeviceState.Position; no position means no location service.
using System;
using System.Threading.Tasks;
using Plugins.Device;
using Plugin.Geolocator.Abstractions;

namespace Plugin.Geolocator.Abstractions
{
    public class Position
    {
        public Position(double latitude, double longitude)
        {
            Latitude = latitude;
            Longitude = longitude;
            Timestamp = DateTimeOffset.Now;
        }

        public double Latitude { get; }

        public double Longitude { get; }

        public DateTimeOffset Timestamp { get; set; }

        public double Altitude { get; }

        public double AltitudeAccuracy { get; }

        public double Accuracy { get; }

        public double Heading { get; }

        public double Speed { get; }
    }

    public interface IGeolocator
    {
        /// <summary>In metres.</summary>
        double DesiredAccuracy { get; set; }

        bool IsGeolocationAvailable { get; }

        bool IsGeolocationEnabled { get; }

        Task<Position> GetLastKnownLocationAsync();
    }
}

namespace Plugin.Geolocator
{
    public static class CrossGeolocator
    {
        public static bool IsSupported => true;

        public static IGeolocator Current { get; } = new GeolocatorImplementation();

        private class GeolocatorImplementation : IGeolocator
        {
            public double DesiredAccuracy { get; set; } = 100;

            public bool IsGeolocationAvailable => DeviceState.Position != null;

            public bool IsGeolocationEnabled => DeviceState.Position != null;

            public Task<Position> GetLastKnownLocationAsync()
            {
                var fix = DeviceState.Position;
                if (fix == null)
                {
                    return Task.FromResult<Position>(null);
                }

                return Task.FromResult(new Position(fix.Value.Latitude, fix.Value.Longitude) { Timestamp = DeviceState.PositionTime });
            }
        }
    }
}
