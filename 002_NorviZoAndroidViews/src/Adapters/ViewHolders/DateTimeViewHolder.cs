/*
 * Shows a titled date value that follows an observable string. Configure sets the title, hint and
 * current text, then subscribes to the property so later changes rewrite the value view. The
 * holder keeps the bound property so the next Configure can detach from it.
 */
using System.ComponentModel;
using Android.Views;
using Android.Widget;
using NorviZo.BusinessLogicLayer.Utilities;

namespace NorviZo.Android.Views.Adapters.ViewHolders
{
    public class DateTimeViewHolder : BaseViewHolder
    {
        public TextView Title { get; set; }
        public TextView Value { get; set; }

        ObservableProperty<string> boundProperty;

        public DateTimeViewHolder(View itemView) : base(itemView)
        {
            Title = itemView.FindViewById<TextView>(Resource.Id.DateLabel);
            Value = itemView.FindViewById<TextView>(Resource.Id.Value);
        }

        public void Configure(string title, string hint, ObservableProperty<string> dataProperty)
        {
            Title.Text = title;
            Value.Hint = hint;
            // A null value leaves the text empty, so the hint shows in its place.
            Value.Text = dataProperty?.Value;

            // The handler leaves the previously bound property before joining this one, so one
            // handler stays however often the holder is rebound. The handler reads its sender.
            if (boundProperty != null)
                boundProperty.PropertyChanged -= DataProperty_PropertyChanged;
            boundProperty = dataProperty;
            dataProperty.PropertyChanged += DataProperty_PropertyChanged;
        }

        void DataProperty_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Reading from the sender gives the value of whichever property raised the change.
            Value.Text = (sender as ObservableProperty<string>).Value;
        }
    }
}
