/*
 * Opens a system chooser for picking one openable CSV document. The caller receives the result in
 * OnActivityResult under FileSelectCode. If no app can handle the request, the user sees a short
 * toast instead.
 */
using Android.App;
using Android.Content;
using Android.Widget;

namespace NorviZo.Android.Views.Extensions
{
    public class ActivityResultCode
    {
        /// <summary>
        /// The request code that OnActivityResult must match to recognise the picked file.
        /// </summary>
        public const int FileSelectCode = 10001;
    }

    public static class ActivityExtensions
    {
        public static void ShowDocumentPicker(this Activity activity, string instruction)
        {
            Intent intent = new Intent(Intent.ActionGetContent);
            intent.SetType("text/comma-separated-values");
            intent.AddCategory(Intent.CategoryOpenable);

            try
            {
                activity.StartActivityForResult(Intent.CreateChooser(intent, instruction), ActivityResultCode.FileSelectCode);
            }
            catch(ActivityNotFoundException)
            {
                Toast.MakeText(activity, "Please install a file manager", ToastLength.Short).Show();
            }
        }
    }

}
