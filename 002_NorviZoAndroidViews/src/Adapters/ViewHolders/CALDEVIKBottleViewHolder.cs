/*
 * Binds one collected bottle item to a recycled row. Configure stores the item, shows its image
 * decoded from a file path or clears the icon, fills the label, volume and barcode, and wires the
 * remove icon. A tap runs the remove command of the item bound most recently, because the handler
 * reads the stored field rather than capturing the item.
 */
using Android.Views;
using Android.Widget;
using NorviZo.Android.Views.Controls;
using NorviZo.BusinessLogicLayer.Models;
using NorviZo.ValueConverters;
using NorviZo.BusinessLogicLayer.ViewModelItemWrappers;
using System;
using Android.Graphics;

namespace NorviZo.Android.Views.Adapters.ViewHolders
{
    public class CALDEVIKBottleViewHolder : BaseViewHolder
    {
        /// <summary>
        /// Item from the latest Configure call. The click handler reads it at tap time, so a reused
        /// row acts on its current item.
        /// </summary>
        CollectedBottleItem _item;

        public ImageView ImageIcon { get; private set; }

        public ImageView RemoveIcon { get; private set; }

        public TextView BottleLabel { get; private set; }

        public TextView BottleVolume { get; private set; }

        public TextView BottleBarcode { get; private set; }

        public CALDEVIKBottleViewHolder(View itemView) : base(itemView)
        {
            ImageIcon = itemView.FindViewById<ImageView>(Resource.Id.Icon);
            RemoveIcon = itemView.FindViewById<ImageView>(Resource.Id.CloseIcon);
            BottleLabel = itemView.FindViewById<TextView>(Resource.Id.BottleLabel);
            BottleVolume = itemView.FindViewById<TextView>(Resource.Id.Volume);
            BottleBarcode = itemView.FindViewById<TextView>(Resource.Id.Barcode);
        }

        public void Configure(CollectedBottleItem item)
        {
            _item = item;

            if (item.ImagePath != null)
            {
                ImageIcon.SetImageBitmap(BitmapFactory.DecodeFile(item.ImagePath));
            }
            else
            {
                // Clearing matters on reuse. Without it, a row whose item has no image would keep
                // the bitmap of the item shown there before.
                ImageIcon.SetImageBitmap(null);
            }

            BottleLabel.Text = item.Name;
            BottleVolume.Text = item.Volume;
            BottleBarcode.Text = item.Barcode;

            // Removing before adding leaves one handler on the icon however many times the holder
            // is rebound. Removing a handler that was never added does nothing.
            RemoveIcon.Click -= RemoveClicked;
            RemoveIcon.Click += RemoveClicked;
        }

        void RemoveClicked(object sender, EventArgs args)
        {
            _item.DoRemoveBottleCommand.Execute(null);
        }
    }
}
