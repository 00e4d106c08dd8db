using Android.Content;
using Android.OS;
using Android.Views;
using NorviZo.Android.Helpers;
using NorviZo.Android.Views.Activities;
using NorviZo.Android.Views.Adapters;
using NorviZo.Android.Views.Popup;

namespace NorviZo.Android.Views.Helpers
{
    public class SampleOptionsHelper
    {
        /// <summary>
        /// Tablets get an anchored popup. Phones open SampleEventOptionActivity instead, which has
        /// to find the adapter by key because an adapter object cannot travel in an Intent.
        /// </summary>
        public static void ShowSampleOptions(Context context, string adapterKey, SampleEventOptionsAdapter adapter, View anchorView)
        {
            if(context.Resources.GetBoolean(Resource.Boolean.UseTabletStyle))
            {
                var popup = new SampleOptionsPopup(context, adapterKey, adapter, anchorView);
                popup.Show();
            }
            else
            {
                // Push the adapter global so it link can have access to the adapter
                SampleOptionsActionHelper.Instance.AddAdapter(adapterKey, adapter);

                // Attempt to start an expanded event options page so user can interact with the options
                var expandedPageActivityIntent = new Intent(context, typeof(SampleEventOptionActivity));
                // The key is nested in a bundle stored under "Adapter". The reading activity must
                // use both names.
                var bundle = new Bundle();
                bundle.PutString("AdapterKey", adapterKey);
                expandedPageActivityIntent.PutExtra("Adapter", bundle);
                context.StartActivity(expandedPageActivityIntent);
            }
        }
    }
}
