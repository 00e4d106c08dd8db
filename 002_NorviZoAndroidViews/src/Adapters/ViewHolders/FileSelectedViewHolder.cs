/*
 * Displays one file name: the text view is found once, and Configure replaces its text on each
 * bind.
 */
using Android.Views;
using Android.Widget;

namespace NorviZo.Android.Views.Adapters.ViewHolders
{
    public class FileSelectedViewHolder : BaseViewHolder
    {
        public TextView FileName { get; internal set; }

        public FileSelectedViewHolder(View itemView) : base(itemView)
        {
            FileName = itemView.FindViewById<TextView>(Resource.Id.fileName);
		}

        public void Configure(string fileName)
        {
            FileName.Text = fileName;
        }
    }
}
