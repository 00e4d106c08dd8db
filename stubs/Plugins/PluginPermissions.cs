// Stands in for Plugin.Permissions (enum-based API): permission state lives in DeviceState, keyed by
// the Android permission name; a request is answered there at once.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Plugins.Device;
using Plugin.Permissions.Abstractions;

namespace Plugin.Permissions.Abstractions
{
    public enum Permission
    {
        Camera,
    }

    public enum PermissionStatus
    {
        Denied,
        Granted,
    }

    public interface IPermissions
    {
        Task<PermissionStatus> CheckPermissionStatusAsync(Permission permission);

        Task<bool> ShouldShowRequestPermissionRationaleAsync(Permission permission);

        Task<Dictionary<Permission, PermissionStatus>> RequestPermissionsAsync(params Permission[] permissions);
    }
}

namespace Plugin.Permissions
{
    public static class CrossPermissions
    {
        public static IPermissions Current => PermissionsImplementation.Current;
    }

    public class PermissionsImplementation : IPermissions
    {
        public static PermissionsImplementation Current { get; } = new PermissionsImplementation();

        public Task<PermissionStatus> CheckPermissionStatusAsync(Permission permission)
        {
            return Task.FromResult(DeviceState.IsGranted(AndroidName(permission)) ? PermissionStatus.Granted : PermissionStatus.Denied);
        }

        public Task<bool> ShouldShowRequestPermissionRationaleAsync(Permission permission)
        {
            return Task.FromResult(DeviceState.IsRefused(AndroidName(permission)));
        }

        public Task<Dictionary<Permission, PermissionStatus>> RequestPermissionsAsync(params Permission[] permissions)
        {
            var results = new Dictionary<Permission, PermissionStatus>();
            foreach (var permission in permissions)
            {
                results[permission] = DeviceState.RequestPermission(AndroidName(permission)) ? PermissionStatus.Granted : PermissionStatus.Denied;
            }

            return Task.FromResult(results);
        }

        /// <summary>
        /// Records an activity's permission results. grantResults are Android.Content.PM.Permission
        /// values, taken by name so that this project needs no Android reference.
        /// </summary>
        public void OnRequestPermissionsResult<TResult>(int requestCode, string[] permissions, TResult[] grantResults)
            where TResult : Enum
        {
            for (var i = 0; i < permissions.Length && i < grantResults.Length; i++)
            {
                DeviceState.SetPermission(permissions[i], grantResults[i].ToString() == "Granted");
            }
        }

        private static string AndroidName(Permission permission)
        {
            return "android.permission." + permission.ToString().ToUpperInvariant();
        }
    }
}
