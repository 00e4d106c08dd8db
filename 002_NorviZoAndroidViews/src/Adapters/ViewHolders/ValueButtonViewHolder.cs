/*
 * Shows a titled value with an action button whose click handler the caller supplies. Configure
 * copies the property's current value once, with no change subscription, and swaps the button
 * handler so only the newest one stays attached.
 */
using System;
using Android.Views;
using Android.Widget;
using AndroidX.Core.Content;
using NorviZo.BusinessLogicLayer.Utilities;

namespace NorviZo.Android.Views.Adapters.ViewHolders
{
    public class ValueButtonViewHolder : BaseViewHolder
    {
        /// <summary>
        /// Handler from the previous Configure, kept so it can be detached. Without it, a recycled
        /// row would fire every handler it was ever given.
        /// </summary>
        EventHandler _actionButtonHandler;
        public TextView Title { get; set; }
        public TextView Value { get; set; }
        public TextView ActionButton { get; set; }

        public ValueButtonViewHolder(View itemView) : base(itemView)
        {
            Title = itemView.FindViewById<TextView>(Resource.Id.DateLabel);
            Value = itemView.FindViewById<TextView>(Resource.Id.Value);
            ActionButton = itemView.FindViewById<TextView>(Resource.Id.ActionButton);
        }

        public void Configure(string title, string buttonTitle, ObservableProperty<string> dataProperty, EventHandler actionButtonHandler)
        {
            Title.Text = title;
            // A null property leaves the value text empty. Later changes to the property are not
            // reflected here.
            Value.Text = dataProperty?.Value;
            ActionButton.Text = buttonTitle;

            if (_actionButtonHandler != null)
            {
                ActionButton.Click -= _actionButtonHandler;
            }

            _actionButtonHandler = actionButtonHandler;

            ActionButton.Click += actionButtonHandler;
        }

        public void SetValueTextColor(int colorId)
        {
            // colorId is a color resource id resolved through the value view's context, not a raw
            // color value.
            Value.SetTextColor(ContextCompat.GetColorStateList(Value.Context, colorId));
        }
    }
}
