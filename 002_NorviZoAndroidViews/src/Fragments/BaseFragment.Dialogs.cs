using Android.App;
using Android.Views;
using Android.Widget;

namespace NorviZo.Android.Views.Fragments
{
    public abstract partial class BaseFragment
    {
        /// <summary>
        /// Shows the message in a dialog closed by its OK button; an open dialog takes the new
        /// text. Null or empty text shows nothing.
        /// </summary>
        public void ShowErrorMessage(string errorMessage)
        {
            if (string.IsNullOrEmpty(errorMessage) || Activity == null)
            {
                return;
            }

            if (errorDialog == null)
            {
                errorDialog = new AlertDialog.Builder(Activity).Create();
                errorDialog.SetView(LayoutInflater.From(Activity).Inflate(Resource.Layout.dialog_error_message, null));
                errorDialog.FindViewById<Button>(Resource.Id.buttonOk).Click += HandleErrorDialogOkClicked;
            }

            errorDialog.FindViewById<TextView>(Resource.Id.errorMessage).Text = errorMessage;
            errorDialog.Show();
        }

        /// <summary>
        /// Opens the loader, or relabels it when one is already open; HideLoader closes it.
        /// </summary>
        void ShowLoader(string message)
        {
            if (Activity == null)
            {
                return;
            }

            if (loaderDialog == null)
            {
                loaderDialog = new Dialog(Activity);
                loaderDialog.SetContentView(Resource.Layout.dialog_loader);
            }

            loaderDialog.FindViewById<TextView>(Resource.Id.loaderMessage).Text = message;
            loaderDialog.Show();
        }
    }
}
