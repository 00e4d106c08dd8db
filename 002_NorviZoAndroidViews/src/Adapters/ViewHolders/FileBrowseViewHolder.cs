/*
 * Shows a fixed caption read from string resources and rendered as HTML through a FromHtml
 * extension. The holder has no Configure step.
 */
using Android.Views;
using Android.Widget;
using NorviZo.Android.Views.Extensions;

namespace NorviZo.Android.Views.Adapters.ViewHolders
{
    public class FileBrowseViewHolder : BaseViewHolder
    {
        public TextView Title { get; internal set; }

        public FileBrowseViewHolder(View itemView) : base(itemView)
        {
            Title = itemView.FindViewById<TextView>(Resource.Id.title);
            var source = Title.Context.Resources.GetString(Resource.String.attachment_browse_button_title);
            Title.TextFormatted = source.FromHtml();
        }
    }
}
