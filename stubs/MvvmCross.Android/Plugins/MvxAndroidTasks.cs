// Stands in for MvvmCross 7.1's Android platform: the PhoneCall, Email and WebBrowser plugins,
// which send intents to other apps (dialler, e-mail, browser).
using System;
using System.Linq;
using Android.App;
using Android.Content;
using MvvmCross.Platforms.Android;

namespace MvvmCross.Platforms.Android
{
    /// <summary>
    /// Starts an intent from the top activity, or from the application as a new task.
    /// </summary>
    public abstract class MvxAndroidTask
    {
        protected void StartActivity(Intent intent)
        {
            var activity = Mvx.IoCProvider.Resolve<IMvxAndroidCurrentTopActivity>().Activity;
            if (activity != null)
            {
                activity.StartActivity(intent);
                return;
            }
            intent.AddFlags(ActivityFlags.NewTask);
            Application.Context.StartActivity(intent);
        }
    }
}

namespace MvvmCross.Plugin.PhoneCall.Platforms.Android
{
    public class MvxPhoneCallTask : MvxAndroidTask, IMvxPhoneCallTask
    {
        /// <summary>
        /// Opens the dialler with the number (ACTION_DIAL); the name is not passed on.
        /// </summary>
        public void MakePhoneCall(string name, string number)
        {
            StartActivity(new Intent("android.intent.action.DIAL", global::Android.Net.Uri.FromParts("tel", number, null)));
        }
    }
}

namespace MvvmCross.Plugin.Email.Platforms.Android
{
    public class MvxComposeEmailTask : MvxAndroidTask, IMvxComposeEmailTaskEx
    {
        public bool CanSendEmail => true;

        /// <summary>
        /// Opens an e-mail app (ACTION_SENDTO) on a mailto: address carrying cc, subject and body.
        /// </summary>
        public void ComposeEmail(string to, string cc = null, string subject = null, string body = null, bool isHtml = false, string dialogTitle = null)
        {
            var query = string.Join("&", new[] { ("cc", cc), ("subject", subject), ("body", body) }
                .Where(p => !string.IsNullOrEmpty(p.Item2))
                .Select(p => p.Item1 + "=" + Uri.EscapeDataString(p.Item2)));
            var address = (to ?? string.Empty) + (query.Length == 0 ? string.Empty : "?" + query);
            StartActivity(new Intent("android.intent.action.SENDTO", global::Android.Net.Uri.FromParts("mailto", address, null)));
        }
    }
}

namespace MvvmCross.Plugin.WebBrowser.Platforms.Android
{
    public class MvxWebBrowserTask : MvxAndroidTask, IMvxWebBrowserTask
    {
        /// <summary>
        /// Opens the browser on the url (ACTION_VIEW).
        /// </summary>
        public void ShowWebPage(string url)
        {
            var colon = url.IndexOf(':');
            StartActivity(new Intent("android.intent.action.VIEW", global::Android.Net.Uri.FromParts(url.Substring(0, colon), url.Substring(colon + 1), null)));
        }
    }
}
