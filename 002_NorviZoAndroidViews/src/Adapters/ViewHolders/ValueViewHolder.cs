/*
 * Shows a title and the current string of an observable property as a one-time copy; the text is
 * not refreshed when the property changes later.
 */
using Android.Content.Res;
using Android.Views;
using Android.Widget;
using AndroidX.Core.Content;
using NorviZo.BusinessLogicLayer.Models;
using NorviZo.BusinessLogicLayer.Utilities;
using NorviZo.BusinessLogicLayer.ViewModels.Base;

namespace NorviZo.Android.Views.Adapters.ViewHolders
{
    public class ValueViewHolder : BaseViewHolder
    {
        public TextView Title { get; set; }
        public TextView Value { get; set; }

        public ValueViewHolder(View itemView) : base(itemView)
        {
            Title = itemView.FindViewById<TextView>(Resource.Id.title);
            Value = itemView.FindViewById<TextView>(Resource.Id.value);
        }

        public void Configure(string title, ObservableProperty<string> dataProperty)
        {
            Title.Text = title;
            // A null property leaves the value text null.
            Value.Text = dataProperty?.Value;
        }

        /// <summary>
        /// colorId is a color resource id, resolved to a ColorStateList against the label's
        /// context.
        /// </summary>
        public void SetValueTextColor(int colorId)
        {
            Value.SetTextColor(ContextCompat.GetColorStateList(Value.Context, colorId));
        }
    }
}
