/*
 * Shows a status badge, a title and a count that follows an observable integer. Configure detaches
 * from the previous property, styles and fills the row, and then attaches to the new one. The
 * change handler refreshes only the count and uses the sender as its source.
 */
using System.ComponentModel;
using Android.Views;
using Android.Widget;
using NorviZo.Android.Views.Extensions;
using NorviZo.BusinessLogicLayer.Utilities;

namespace NorviZo.Android.Views.Adapters.ViewHolders
{
    public class SamplePointStatusViewHolder : BaseViewHolder
    {
        public TextView Status { get; set; }
        public TextView Description { get; set; }

        public TextView Count { get; set; }

        /// <summary>
        /// Remembered so that the next Configure can unsubscribe from it; it is null before the
        /// first bind.
        /// </summary>
        ObservableProperty<int> boundContext;

        public SamplePointStatusViewHolder(View itemView) : base(itemView)
        {
            Status = itemView.FindViewById<TextView>(2131296939);
            Description = itemView.FindViewById<TextView>(Resource.Id.description);
            Count = itemView.FindViewById<TextView>(Resource.Id.count);
        }

        /// <summary>
        /// Only the count follows the property. The status style and the title are fixed at bind
        /// time. The handler leaves the previously bound property first, so one subscription stays.
        /// </summary>
        public void Configure (SamplePointStatusLabelType status, string title, ObservableProperty<int> dataContext)
        {
            if (boundContext != null)
                boundContext.PropertyChanged -= DataContext_PropertyChanged;
            Status.ApplyStatusStyle(status);
            Description.Text = title;
            UpdateUI(dataContext);
            dataContext.PropertyChanged += DataContext_PropertyChanged;
            boundContext = dataContext;
        }

        void DataContext_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // The sender is cast back to the property type, so the count shown comes from
            // whichever property raised the event.
            UpdateUI(sender as ObservableProperty<int>);
        }

        void UpdateUI (ObservableProperty<int> dataContext)
        {
            // For example, a value of 7 shows "7".
            Count.Text = $"{dataContext.Value}";
        }

        
    }
}
