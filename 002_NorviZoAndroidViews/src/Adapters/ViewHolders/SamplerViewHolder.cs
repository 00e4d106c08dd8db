/*
 * Shows a titled user value that tracks an observable User property. Configure sets the label,
 * moves its change handler to the new property and renders the short name and initials. Each later
 * change re-renders from the property that raised it.
 */
using System.ComponentModel;
using Android.Views;
using Android.Widget;
using NorviZo.BusinessLogicLayer.Models;
using NorviZo.BusinessLogicLayer.Utilities;

namespace NorviZo.Android.Views.Adapters.ViewHolders
{
    public class SamplerViewHolder : BaseViewHolder
    {
        public  TextView InputLabel { get; set; }
        public  TextView Initial { get; set; }
        public  TextView InputValue { get; set; }

        /// <summary>
        /// The property currently bound, kept so the next Configure can unsubscribe from it.
        /// </summary>
        private ObservableProperty<User> _dataContext;

        public SamplerViewHolder(View itemView) : base(itemView)
        {
            InputLabel = itemView.FindViewById<TextView>(Resource.Id.InputLabel);
            Initial = itemView.FindViewById<TextView>(Resource.Id.Initial);
            InputValue = itemView.FindViewById<TextView>(Resource.Id.InputValue);
        }
        public void Configure(string title, ObservableProperty<User> dataContext)
        {
            InputLabel.Text = title;

            // The handler is removed from the previous property, the UI filled, then the
            // handler added to this one, so one subscription remains.
            if (_dataContext != null)
                _dataContext.PropertyChanged -= DataContext_PropertyChanged;
            _dataContext = dataContext;
            UpdateUI(dataContext);
            dataContext.PropertyChanged += DataContext_PropertyChanged;
        }

        void DataContext_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // The cast relies on this handler being attached only to ObservableProperty<User>
            // instances, as in Configure.
            UpdateUI(sender as ObservableProperty<User>);
        }

        private void UpdateUI(ObservableProperty<User> dataContext)
        {
            // Null-conditional access lets a property holding no user clear both texts instead of
            // throwing.
            InputValue.Text = dataContext.Value?.ShortName;
            Initial.Text = dataContext.Value?.Initials;
        }
    }
}
