/*
 * Displays the bottle guide PDF inside a WebView. It loads a viewer page bundled in the app's
 * assets and passes the view model's PDF URL as that page's file query parameter.
 */
using MvvmCross.Platforms.Android.Binding.BindingContext;
using System.Net;
using Android.OS;
using Android.Views;
using Android.Webkit;
using NorviZo.BusinessLogicLayer.ViewModels;
using MvvmCross.Binding.BindingContext;
using MvvmCross.ViewModels;

namespace NorviZo.Android.Views.Fragments
{
	public class PocketGuideFragment : BaseFragment<PocketGuideViewModel>
	{
		WebView webView;

		/// <summary>
		/// Re-evaluates the cast on each access instead of caching it in a field.
		/// </summary>
		PocketGuideViewModel _viewModel => ViewModel as PocketGuideViewModel;

		public override void OnCreate(Bundle savedInstanceState)
		{
			base.OnCreate(savedInstanceState);
		}

		public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
		{
			base.OnCreateView(inflater, container, savedInstanceState);

			var view = this.BindingInflate(Resource.Layout.fragment_pocketguide, null);

			webView = view.FindViewById<WebView>(Resource.Id.pocketguide_webview);

			webView.Settings.AllowUniversalAccessFromFileURLs = true;
			webView.Settings.JavaScriptEnabled = true;

            LoadPdf();
            return view;
		}

		private void LoadPdf()
		{
			var pdfUrl = _viewModel.BottleGuidePdfUrl;
			// With no URL nothing is loaded, and the WebView stays blank.
			if (pdfUrl != null)
			{
				// Encoding keeps the PDF URL's own "?" and "&" from being read as extra viewer
				// parameters, so "a?x=1&y=2" stays whole inside file=.
				var encodedPdfUrl = WebUtility.UrlEncode(pdfUrl);
				var viewerUrl = $"file:///android_asset/pdfjs/web/viewer.html?file={encodedPdfUrl}";
				webView.LoadUrl(viewerUrl);
			}
		}
	}
}
