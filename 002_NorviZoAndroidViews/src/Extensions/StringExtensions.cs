/*
 * Turns strings into ISpanned text, either parsed from HTML or wrapped unchanged as plain spanned
 * text.
 */
using Android.Runtime;
using Android.Text;
using Android.Widget;
using static Android.Text.Html;

namespace NorviZo.Android.Views.Extensions
{
    public static class StringExtensions
    {
        public static ISpanned FromHtml(this string html)
        {
            // From API 24 the one-argument overload is deprecated; ModeLegacy keeps the old
            // output, with block elements separated by blank lines.
            if((int)global::Android.OS.Build.VERSION.SdkInt < 24)
            {
                return global::Android.Text.Html.FromHtml(html);
            }
            else
            {
                return global::Android.Text.Html.FromHtml(html, FromHtmlOptions.ModeLegacy);
            }
        }

        public static ISpanned ToSpannedString(this string value)
        {
            return new SpannedString(value);
        }
    }
}
