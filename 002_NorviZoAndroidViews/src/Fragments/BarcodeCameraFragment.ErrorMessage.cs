using Android.Views;
using Android.Widget;
using AndroidX.AppCompat.App;

namespace NorviZo.Android.Views.Fragments
{
    public abstract partial class BarcodeCameraFragment
    {
        /// <summary>
        /// Shows the message in a dialog closed by its OK button, on the UI thread because the
        /// permission check calls this from a worker. An open dialog takes the new text.
        /// </summary>
        private void ShowErrorMessage(string message)
        {
            var activity = Activity;
            if (activity == null)
            {
                return;
            }

            activity.RunOnUiThread(() =>
            {
                if (errorDialog == null)
                {
                    errorDialog = new AlertDialog.Builder(activity).Create();
                    errorDialog.SetView(LayoutInflater.From(activity).Inflate(Resource.Layout.dialog_error_popup, null));
                    errorDialog.FindViewById<Button>(Resource.Id.errorPopupButton).Click += HandleErrorDialogOkClicked;
                }

                errorDialog.FindViewById<TextView>(Resource.Id.errorPopupMessage).Text = message;
                errorDialog.Show();
            });
        }
    }
}
