// Stands in for MvvmCross 7.1's Email plugin interfaces; the platform implements them.
namespace MvvmCross.Plugin.Email
{
    public interface IMvxComposeEmailTask
    {
        void ComposeEmail(string to, string cc = null, string subject = null, string body = null, bool isHtml = false, string dialogTitle = null);
    }

    public interface IMvxComposeEmailTaskEx : IMvxComposeEmailTask
    {
        /// <summary>
        /// Whether the device has a way to send e-mail.
        /// </summary>
        bool CanSendEmail { get; }
    }
}
