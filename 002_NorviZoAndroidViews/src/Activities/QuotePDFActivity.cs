/*
 * Shows a quote's PDF inside a WebView by loading a viewer page bundled in the app's assets and
 * passing it the document address in the query string. The address is fetched asynchronously from
 * the view model each time the activity starts, so returning to the screen loads it again. Done is
 * forwarded to the view model.
 */
using Android.App;
using Android.OS;
using AndroidX.AppCompat.Widget;
using Toolbar = AndroidX.AppCompat.Widget.Toolbar;
using Android.Views;
using Android.Widget;
using Android.Webkit;
using Android.Content;
using System.Net;
using Android.Runtime;
using NorviZo.BusinessLogicLayer.ViewModels;

namespace NorviZo.Android.Views.Activities
{
    [Activity(Label = "QuotePDFActivity")]
    [Presenters.Attributes.ModalPresentation(Resource.Animation.slide_in_up)]
    public class QuotePDFActivity : BaseActivity<QuotePDFViewModel>
    {

        private Toolbar toolbar;
        private Button done;
        private WebView webView;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.activity_quote_pdf);

            toolbar = FindViewById<Toolbar>(Resource.Id.toolbar);
            SetSupportActionBar(toolbar);
            SupportActionBar.SetDisplayShowTitleEnabled(true);

            webView = FindViewById<WebView>(Resource.Id.webView);
            // The viewer page is loaded from a file URL and runs script to embed the document named
            // in its query string; embedding needs no script access to other origins.
            webView.Settings.AllowUniversalAccessFromFileURLs = false;
            webView.Settings.JavaScriptEnabled = true;

            done = FindViewById<Button>(Resource.Id.done);
            done.Click += DoneClicked;

        }

        protected override void OnStart()
        {
            base.OnStart();
            LoadQuotePdf();
        }

        async void LoadQuotePdf() {
            // When the view model returns null, nothing is loaded and the WebView keeps whatever
            // it showed before.
            var result = await ViewModel.GetQuoteUrl();
            if (result != null) {
                // The address is URL-encoded so that its own reserved characters stay inside the
                // file parameter; for example "doc.pdf?a=1&b=2" becomes "doc.pdf%3Fa%3D1%26b%3D2".
                var url = $"file:///android_asset/pdfjs/web/viewer.html?file={WebUtility.UrlEncode(result)}";
                webView.LoadUrl(url);
            }
        }

        protected override void OnDestroy()
        {
            done.Click -= DoneClicked;
            base.OnDestroy();
        }

        void DoneClicked(object sender, System.EventArgs args)
        {
            ViewModel.Done();
        }

    }
}
