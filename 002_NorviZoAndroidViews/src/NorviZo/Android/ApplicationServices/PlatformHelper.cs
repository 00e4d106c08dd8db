/*
 * Reports the platform name as the fixed string gcm.
 */
using NorviZo.Interfaces;
namespace NorviZo.Android.ApplicationServices
{
    public class PlatformHelper : IPlatform
    {
        public string Name => "gcm";
    }
}
