/*
 * Shows a title and the matrix currently held by an observable property, as an icon plus a
 * description. Both refresh whenever the property raises PropertyChanged.
 */
using System.ComponentModel;
using Android.Views;
using Android.Widget;
using NorviZo.Android.ValueConverters;
using NorviZo.BusinessLogicLayer.Models;
using NorviZo.BusinessLogicLayer.Utilities;
using NorviZo.BusinessLogicLayer.ViewModels.Base;

namespace NorviZo.Android.Views.Adapters.ViewHolders
{
    public class SampleTypeDropdownViewHolder : BaseViewHolder
    {
        private ObservableProperty<Matrix> _selectedSampleType;
        public TextView Title { get; set; }
        public ImageView Icon { get; set; }
        public TextView Name { get; set; }
        public ImageView Drop { get; set; }

        public SampleTypeDropdownViewHolder(View itemView) : base(itemView)
        {
            Title = itemView.FindViewById<TextView>(Resource.Id.Title);
            Icon = itemView.FindViewById<ImageView>(Resource.Id.typeImage);
            Name = itemView.FindViewById<TextView>(Resource.Id.typeName);
            Drop = itemView.FindViewById<ImageView>(Resource.Id.dropIcon);
        }

        /// <summary>
        /// Views are filled before subscribing, and the remove-then-add keeps one subscription per
        /// property even when Configure repeats with the same one.
        /// </summary>
        public void Configure(string title, ObservableProperty<Matrix> selectedSampleType)
        {
            _selectedSampleType = selectedSampleType;
            Title.Text = title;
            UpdateViews();

            _selectedSampleType.PropertyChanged -= SelectedSampleTypePropertyChanged;
            _selectedSampleType.PropertyChanged += SelectedSampleTypePropertyChanged;
        }

        private void UpdateViews()
        {
            var c = new MatrixToIconImageConverter();
            var img = c.Convert(_selectedSampleType.Value);

            // The converter returns a drawable resource id. Only a positive id is applied, so for
            // 0 the icon keeps whatever it showed before.
            if (img > 0)
            {
                Icon.SetImageResource(img);
            }

            // A null matrix leaves the name text null instead of throwing.
            Name.Text = _selectedSampleType.Value?.Description;
        }

        private void SelectedSampleTypePropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            UpdateViews();
        }
    }
}
