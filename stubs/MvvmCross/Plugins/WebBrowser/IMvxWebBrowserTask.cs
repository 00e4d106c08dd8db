// Stands in for MvvmCross 7.1's WebBrowser plugin interface; the platform implements it.
namespace MvvmCross.Plugin.WebBrowser
{
    public interface IMvxWebBrowserTask
    {
        void ShowWebPage(string url);
    }
}
