/*
 * Shows one bottle entry for reading only: its image, decoded from a local file path, along with
 * its name, volume and quantity.
 */
using Android.Graphics;
using Android.Views;
using Android.Widget;
using NorviZo.BusinessLogicLayer.ViewModelItemWrappers;


namespace NorviZo.Android.Views.Adapters.ViewHolders
{
    public class BottleChecklistViewHolder : BaseViewHolder
    {
        public TextView Name { get; private set; }
        public TextView Volume { get; private set; }
        public TextView Count { get; private set; }
        public ImageView BottleImage { get; private set; }

        public BottleChecklistViewHolder(View itemView) : base(itemView)
        {
            Name = itemView.FindViewById<TextView>(Resource.Id.name);
            Volume = itemView.FindViewById<TextView>(Resource.Id.volume);
            Count = itemView.FindViewById<TextView>(Resource.Id.count);
            BottleImage = itemView.FindViewById<ImageView>(2131296379);
        }

        public void Configure(BottleChecklistWrapper bottle, int index)
        {
            // The file is decoded into a new bitmap on every bind. Unlike the stepper holder, no
            // bitmap is cached here.
            BottleImage.SetImageBitmap(BitmapFactory.DecodeFile(bottle.LocalImageUrl));
            Name.Text = bottle.Name;
            Volume.Text = bottle.Volume;
            // A quantity of 3 displays as "x3".
            Count.Text = $"x{bottle.Quantity.Value}";
        }

    }
}
