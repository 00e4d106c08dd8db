/*
 * Shows a header for a sample event: its name, COC number, last-update date, a type icon and the
 * sample point count. Configure stores the observable item, renders it at once, and subscribes so
 * that any later change to the property redraws the whole header.
 */
using System.ComponentModel;
using Android.Views;
using Android.Widget;
using NorviZo.BusinessLogicLayer.Utilities;
using NorviZo.BusinessLogicLayer.ViewModelItemWrappers;

namespace NorviZo.Android.Views.Adapters.ViewHolders
{
    public class BottleChecklistHeaderViewHolder : BaseViewHolder
    {
        private ObservableProperty<SampleEventInfoItem> _dataContext;

        TextView locationName;
        TextView cocNumber;
        TextView dateLabel;
        ImageView typeIcon;
        TextView sampleCount;

        public BottleChecklistHeaderViewHolder(View itemView) : base(itemView)
        {
            locationName = itemView.FindViewById<TextView>(Resource.Id.locationName);
            cocNumber = itemView.FindViewById<TextView>(Resource.Id.cocNumber);
            dateLabel = itemView.FindViewById<TextView>(Resource.Id.dateLabel);
            typeIcon = itemView.FindViewById<ImageView>(Resource.Id.typeIcon);
            sampleCount = itemView.FindViewById<TextView>(2131296941);
        }

        public void Configure(ObservableProperty<SampleEventInfoItem> dataContext)
        {
            // Removing from the incoming property before adding keeps one subscription when the
            // same property is bound again.
            dataContext.PropertyChanged -= DataContext_PropertyChanged;
			_dataContext = dataContext;
            UpdateUI();
            dataContext.PropertyChanged += DataContext_PropertyChanged;
        }

        void DataContext_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            UpdateUI();
        }

        void UpdateUI ()
        {
        
            locationName.Text = _dataContext.Value.Name;
            cocNumber.Text = "COC No. " + _dataContext.Value.Identifier;
            var date = _dataContext.Value.LastUpdated.Value;
            dateLabel.Text = DateHelper.FormatDate(date);
            var matrices = _dataContext.Value.Matrices;
            // Icon choice: two or more matrices use one fixed drawable, and exactly one uses the
            // converter's icon for that matrix. Zero matrices leave the id at 0. For example,
            // Count 3 takes the first branch and Count 0 skips both.
            var iconResource = 0;
            if (matrices.Count >= 2)
            {
                iconResource = 2131165523;
            }
            else if (matrices.Count == 1)
            {
                var firstMatrix = matrices[0];
                var converter = new ValueConverters.MatrixToIconImageConverter();
                iconResource = converter.Convert(firstMatrix);
            }
            // Only a positive id is applied; otherwise the background stays as it was.
            if (iconResource > 0)
                typeIcon.SetBackgroundResource(iconResource);
            // For example, NumSamplePoints 5 gives "5 Sample Points".
            sampleCount.Text =_dataContext.Value.NumSamplePoints + " Sample Points";
        }
    }
}
