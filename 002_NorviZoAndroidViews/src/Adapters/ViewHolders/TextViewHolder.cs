/*
 * Sets a title label and shows or hides a bottom line. Hiding uses Invisible, so the line keeps
 * its space and the row height is the same whether or not the bar shows.
 */
using Android.Views;
using Android.Widget;

namespace NorviZo.Android.Views.Adapters.ViewHolders
{
    public class TextViewHolder : BaseViewHolder
    {
		public TextView Title { get; internal set; }
		public View BottomLine { get; internal set; }

		public TextViewHolder(View view) : base(view)
		{
			Title = view.FindViewById<TextView>(Resource.Id.title);
			BottomLine = view.FindViewById(Resource.Id.bottomLine);
		}

		public void Configure(string title, bool showbar = false) {
			Title.Text = title;
			BottomLine.Visibility = showbar ? ViewStates.Visible : ViewStates.Invisible;
		}
    }
}
