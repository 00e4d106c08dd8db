// Stands in for Plugin.Connectivity (Xam.Plugin.Connectivity): connected while DeviceState.Online;
// ConnectivityChanged is raised when the device changes it.
using Plugins.Device;
using Plugin.Connectivity.Abstractions;

namespace Plugin.Connectivity.Abstractions
{
    public class ConnectivityChangedEventArgs : System.EventArgs
    {
    }

    public interface IConnectivity
    {
        bool IsConnected { get; }

        event System.EventHandler<ConnectivityChangedEventArgs> ConnectivityChanged;
    }
}

namespace Plugin.Connectivity
{
    public static class CrossConnectivity
    {
        private static readonly ConnectivityImplementation _current = new ConnectivityImplementation();

        public static IConnectivity Current => _current;

        internal static void RaiseChanged()
        {
            _current.Raise();
        }

        private class ConnectivityImplementation : IConnectivity
        {
            public bool IsConnected => DeviceState.Online;

            public event System.EventHandler<ConnectivityChangedEventArgs> ConnectivityChanged;

            public void Raise()
            {
                ConnectivityChanged?.Invoke(this, new ConnectivityChangedEventArgs());
            }
        }
    }
}
