/*
 * Fills a suggested bottle row from a SuggestedBottleItem. The name, volume and count go straight
 * to text views, the icon is decoded from the item's image file, and the status label is styled
 * from the collected state. No events are wired, so rebinding simply overwrites every view.
 */
using System;
using Android.Views;
using Android.Widget;
using NorviZo.BusinessLogicLayer.ViewModelItemWrappers;
using NorviZo.Android.Views.Extensions;
using Android.Graphics;

namespace NorviZo.Android.Views.Adapters.ViewHolders
{
    public class SuggestedBottleViewHolder : BaseViewHolder
    {
        public ImageView Icon { get; private set; }

        public TextView BottleLabel { get; private set; }

        public TextView Volume { get; private set; }

        public TextView Count { get; private set; }

        public TextView StatusLabel { get; private set; }


        public SuggestedBottleViewHolder(View itemView) : base(itemView)
        {
            Icon = itemView.FindViewById<ImageView>(Resource.Id.Icon);
            BottleLabel = itemView.FindViewById<TextView>(Resource.Id.BottleLabel);
            Volume = itemView.FindViewById<TextView>(Resource.Id.Volume);
            Count = itemView.FindViewById<TextView>(Resource.Id.Count);
            StatusLabel = itemView.FindViewById<TextView>(Resource.Id.StatusLabel);
        }

        public void Configure(SuggestedBottleItem item)
        {
            BottleLabel.Text = item.Name;
            Volume.Text = item.Volume;
            Count.Text = item.CountQuantity;
            // The file is decoded synchronously on each bind, and the new bitmap replaces whatever
            // the recycled row showed.
            Icon.SetImageBitmap(
                    BitmapFactory.DecodeFile(
                        item.ImagePath
                    )
                );
            // ApplyStatusStyle is a TextView extension that styles the label from CollectedState.
            StatusLabel.ApplyStatusStyle(item.CollectedState);
        }
    }
}
