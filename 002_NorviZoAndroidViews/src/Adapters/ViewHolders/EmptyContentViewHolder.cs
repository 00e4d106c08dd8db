/*
 * Shows an empty-state image and message. Configure sets the drawable by resource id and sets the
 * text, both supplied by the caller, on views found once in the constructor.
 */
using Android.Views;
using Android.Widget;

namespace NorviZo.Android.Views.Adapters.ViewHolders
{
    public class EmptyContentViewHolder : BaseViewHolder
    {
        public ImageView Image { get; internal set; }
        public TextView Description { get; internal set; }

        public EmptyContentViewHolder(View itemView) : base(itemView)
        {
            Description = itemView.FindViewById<TextView>(2131296505);
			Image = itemView.FindViewById<ImageView>(2131296658);
		}

		public void Configure(int imageResource, string message)
		{
			Image.SetImageResource(imageResource);
			Description.Text = message;
		}
	}
}
