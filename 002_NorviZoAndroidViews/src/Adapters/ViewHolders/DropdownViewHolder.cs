/*
 * Shows a labelled, read-only value for a dropdown row, with fallback text when the value is
 * empty. One overload reads the value from an ObservableProperty by property name. The other takes
 * the value directly.
 */
using Android.Views;
using Android.Widget;
using NorviZo.Extensions;
using NorviZo.BusinessLogicLayer.Utilities;

namespace NorviZo.Android.Views.Adapters.ViewHolders
{
    public class DropdownViewHolder : BaseViewHolder
    {
        public TextView InputLabel { get; set; }
        public TextView Initial { get; set; }
        public TextView InputValue { get; set; }
        public ImageView Drop { get; set; }

        public DropdownViewHolder(View itemView) : base(itemView)
        {
            InputLabel = itemView.FindViewById<TextView>(Resource.Id.list_headerTitle);
            InputValue = itemView.FindViewById<TextView>(Resource.Id.input_editText);
            Drop = itemView.FindViewById<ImageView>(Resource.Id.input_downArrow);
        }

        public void Configure<T>(string title, ObservableProperty<T> dataContext, string propertyName, string fallback)
        {
            InputLabel.Text = title;
            // A null result from GetPropertyValue, like an empty string, leads to the fallback
            // text.
            var value = dataContext.Value.GetPropertyValue(propertyName)?.ToString();
            InputValue.Text = !string.IsNullOrEmpty(value) ? value : fallback;
        }

        /// <summary>
        /// The default fallback is "Please select" when the caller passes none.
        /// </summary>
        public void Configure(string title, string value, string fallbackValue = "Please select")
        {
            InputLabel.Text = title;
            InputValue.Text = !string.IsNullOrEmpty(value) ? value : fallbackValue;
        }
    }
}
