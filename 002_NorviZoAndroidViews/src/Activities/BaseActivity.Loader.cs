using Android.App;
using Android.Widget;

namespace NorviZo.Android.Views.Activities
{
    public partial class BaseActivity<TViewModel>
    {
        /// <summary>
        /// Opens the loader, or relabels it when one is already open (moving between busy
        /// states); HideLoader closes it.
        /// </summary>
        private void ShowLoader(string message)
        {
            if (loaderDialog == null)
            {
                loaderDialog = new Dialog(this);
                loaderDialog.SetContentView(Resource.Layout.dialog_loader);
            }

            loaderDialog.FindViewById<TextView>(Resource.Id.loaderMessage).Text = message;
            loaderDialog.Show();
        }
    }
}
