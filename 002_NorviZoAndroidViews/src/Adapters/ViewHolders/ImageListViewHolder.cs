/*
 * Holds only a label view, looked up in the constructor. Nothing else in the row is bound here,
 * and the holder has no Configure method.
 */
using Android.Content;
using Android.Graphics;
using Android.Net;
using Android.Provider;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using NorviZo.BusinessLogicLayer.ViewModelItemWrappers;

namespace NorviZo.Android.Views.Adapters.ViewHolders
{
    public class ImageListViewHolder : BaseViewHolder
    {
        public TextView Label { get; internal set; }

        public ImageListViewHolder(View itemView) : base(itemView)
        {
            Label = itemView.FindViewById<TextView>(Resource.Id.label);
        }
    }
}
