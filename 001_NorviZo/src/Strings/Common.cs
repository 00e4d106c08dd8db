/*
 * Shared UI text: the no-connection message, a select prompt and an e-mail placeholder.
 */
namespace NorviZo.Strings
{
    public static class Common
    {
        public const string EmptyMessageNoConnection = "No Connection. Please check your internet and try again.";

        public const string PleaseSelect = "Please select";

        public const string AddEmailAddressPlaceholder = "Add email address";
    }
}
