// Stands in for Microsoft.AppCenter, .Analytics and .Crashes: nothing is sent; what the app gives is
// written to the log (standard error). No LogLevel here: Logger.cs's bare LogLevel is the project's own.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Microsoft.AppCenter
{
    public static class AppCenter
    {
        internal static bool Started { get; private set; }

        public static void Start(string appSecret, params Type[] services)
        {
            Started = true;
            Log("started with " + string.Join(", ", services.Select(s => s.Name)));
            if (services.Contains(typeof(Analytics.Analytics)))
            {
                Analytics.Analytics.Enabled = true;
            }
        }

        internal static void Log(string message)
        {
            Console.Error.WriteLine("AppCenter: " + message);
        }
    }
}

namespace Microsoft.AppCenter.Analytics
{
    public static class Analytics
    {
        internal static bool Enabled { get; set; }

        /// <summary>Ignored before App Center starts, as the service is not running yet.</summary>
        public static Task SetEnabledAsync(bool enabled)
        {
            if (AppCenter.Started)
            {
                Enabled = enabled;
            }

            return Task.CompletedTask;
        }

        public static Task<bool> IsEnabledAsync()
        {
            return Task.FromResult(Enabled);
        }

        public static void TrackEvent(string name, IDictionary<string, string> properties = null)
        {
            if (!Enabled)
            {
                return;
            }

            var pairs = properties == null ? string.Empty : string.Join("; ", properties.Select(p => p.Key + "=" + p.Value));
            AppCenter.Log("event " + name + ": " + pairs);
        }
    }
}

namespace Microsoft.AppCenter.Crashes
{
    public static class Crashes
    {
    }
}
