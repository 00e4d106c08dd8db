// The phone's own state behind the plugin stand-ins, set by the device program (stubs/Device) and,
// for DataFolder, by the Android stand-in:
// - Online: network state (default true); setting it raises Plugin.Connectivity's ConnectivityChanged.
//   Xamarin.Essentials' Connectivity.NetworkAccess reads it too.
// - Position: the GPS fix; null means no location service (Plugin.Geolocator and Essentials' Geolocation).
// - PhotoFile: the picture the camera takes (Plugin.Media); null means the user cancels the camera.
// - DataFolder: the app's data folder (Xamarin.Auth's account store, photos); default NORVIZO_DATA, else
//   ./norvizo-data.
// - Permissions by Android name ("android.permission.CAMERA"): as on a fresh install none is granted
//   until requested; a request grants it unless the device set it refused (SetPermission). The answers
//   are kept in permissions.json in the data folder, as the phone keeps them from one start to the next.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using Plugin.Connectivity;

namespace Plugins.Device
{
    public static class DeviceState
    {
        private static readonly object _permissionsLock = new object();
        private static Dictionary<string, bool> _permissions;
        private static bool _online = true;
        private static (double Latitude, double Longitude)? _position;
        private static string _dataFolder;

        public static bool Online
        {
            get { return _online; }
            set
            {
                if (_online == value)
                {
                    return;
                }

                _online = value;
                CrossConnectivity.RaiseChanged();
            }
        }

        public static (double Latitude, double Longitude)? Position
        {
            get { return _position; }
            set
            {
                _position = value;
                PositionTime = DateTimeOffset.Now;
            }
        }

        /// <summary>When the device last set Position.</summary>
        internal static DateTimeOffset PositionTime { get; private set; }

        public static string PhotoFile { get; set; }

        public static string DataFolder
        {
            get
            {
                if (_dataFolder == null)
                {
                    var fromEnvironment = Environment.GetEnvironmentVariable("NORVIZO_DATA");
                    _dataFolder = string.IsNullOrEmpty(fromEnvironment)
                        ? Path.Combine(Directory.GetCurrentDirectory(), "norvizo-data")
                        : fromEnvironment;
                }

                return _dataFolder;
            }
            set { _dataFolder = value; }
        }

        private static string PermissionsFile => Path.Combine(DataFolder, "permissions.json");

        private static Dictionary<string, bool> Permissions => _permissions ??= File.Exists(PermissionsFile)
            ? JsonSerializer.Deserialize<Dictionary<string, bool>>(File.ReadAllText(PermissionsFile))
            : new Dictionary<string, bool>();

        private static void SavePermissions()
        {
            Directory.CreateDirectory(DataFolder);
            File.WriteAllText(PermissionsFile, JsonSerializer.Serialize(_permissions));
        }

        public static bool IsGranted(string permission)
        {
            lock (_permissionsLock)
            {
                return Permissions.TryGetValue(permission, out var granted) && granted;
            }
        }

        /// <summary>True once the user has refused the permission (Android then shows a rationale).</summary>
        public static bool IsRefused(string permission)
        {
            lock (_permissionsLock)
            {
                return Permissions.TryGetValue(permission, out var granted) && !granted;
            }
        }

        /// <summary>The user's answer, given ahead (device) or recorded from a permission result.</summary>
        public static void SetPermission(string permission, bool granted)
        {
            lock (_permissionsLock)
            {
                Permissions[permission] = granted;
                SavePermissions();
            }
        }

        /// <summary>Asks the user for the permission; returns whether it is granted.</summary>
        public static bool RequestPermission(string permission)
        {
            lock (_permissionsLock)
            {
                if (!Permissions.ContainsKey(permission))
                {
                    Permissions[permission] = true;
                    SavePermissions();
                }

                return Permissions[permission];
            }
        }
    }
}
