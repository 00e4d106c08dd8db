/*
 * Looks up the controls of a bottle row once, so an adapter can set them directly. Nothing is
 * bound here, and the internal setters mean only this assembly can swap the references.
 */
using Android.Widget;
using Android.Views;

namespace NorviZo.Android.Views.Adapters.ViewHolders
{
    public class BottleDisplayViewHolder : BaseViewHolder
    {
		public TextView Volume { get; internal set; }
		public TextView Description { get; internal set; }
		public TextView ExtraInfo { get; internal set; }
		public ImageView TickBtn { get; internal set; }
		public ImageView BottleIcon { get; internal set; }
		public View FilterView { get; internal set; }

		public BottleDisplayViewHolder(View itemView) : base(itemView)
		{
			Volume = itemView.FindViewById<TextView>(Resource.Id.volume);
			ExtraInfo = itemView.FindViewById<TextView>(Resource.Id.extraInfo);
			Description = itemView.FindViewById<TextView>(Resource.Id.description);
			BottleIcon = itemView.FindViewById<ImageView>(Resource.Id.bottleIcon);
			// The tick image uses the switchBtn id, and FilterView is fetched as a plain View from
			// blockBottle.
			TickBtn = itemView.FindViewById<ImageView>(Resource.Id.switchBtn);
			FilterView = itemView.FindViewById(Resource.Id.blockBottle);
		}
    }
}
