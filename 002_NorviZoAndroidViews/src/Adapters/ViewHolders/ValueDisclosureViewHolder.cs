/*
 * Shows a title and a value that tracks an observable string. Configure stores the property,
 * subscribes to its changes and renders the current value. Each later change re-reads the stored
 * property into the value view.
 */
using System;
using Android.Views;
using Android.Widget;
using NorviZo.BusinessLogicLayer.ViewModels.Base;
using NorviZo.BusinessLogicLayer.Utilities;

namespace NorviZo.Android.Views.Adapters.ViewHolders
{
    public class ValueDisclosureViewHolder : BaseViewHolder
    {
        ObservableProperty<string> _valueDataContext;
        public TextView Title { get; set; }
        public TextView Value { get; set; }
        public RelativeLayout ValueParent { get; set; }


        public ValueDisclosureViewHolder(View itemView) : base(itemView)
        {

            Title = itemView.FindViewById<TextView>(Resource.Id.Title);
            Value = itemView.FindViewById<TextView>(Resource.Id.Value);
            ValueParent = itemView.FindViewById<RelativeLayout>(Resource.Id.ValueParent);
        }

        public void Configure(string title, ObservableProperty<string> valueDataContext)
        {
            Title.Text = title;
            _valueDataContext = valueDataContext;

            // Removing before adding stops the same property from gaining a second handler when
            // the holder is bound to it again.
            _valueDataContext.PropertyChanged -= ValueDataContextChanged;
            _valueDataContext.PropertyChanged += ValueDataContextChanged;
            UpdateValueTitle();
        }

        /// <summary>
        /// The handler ignores its sender and reads _valueDataContext, the property from the latest
        /// Configure.
        /// </summary>
        void ValueDataContextChanged(object sender, EventArgs args)
        {
            UpdateValueTitle();
        }

        void UpdateValueTitle()
        {
            // Reads the stored property, so the text always matches the property bound last.
            Value.Text = _valueDataContext.Value;
        }
    }
}
