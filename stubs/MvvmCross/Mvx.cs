// Stands in for MvvmCross 7.1: the static entry point to the IoC container.
using System.Threading;
using MvvmCross.IoC;

namespace MvvmCross
{
    /// <summary>
    /// Holds the app's container. A container is made on first use; MvxIoCProvider.Initialize makes a
    /// fresh one (setup does so on each start).
    /// </summary>
    public static class Mvx
    {
        private static IMvxIoCProvider _ioCProvider;

        public static IMvxIoCProvider IoCProvider
        {
            get
            {
                if (_ioCProvider == null)
                {
                    Interlocked.CompareExchange(ref _ioCProvider, new MvxIoCProvider(), null);
                }
                return _ioCProvider;
            }
            internal set
            {
                _ioCProvider = value;
            }
        }
    }
}
