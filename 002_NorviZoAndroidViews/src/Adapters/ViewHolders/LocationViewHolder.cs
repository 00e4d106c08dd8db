/*
 * Shows a title, the latitude and longitude from an observable coordinate, and a button that runs
 * a location command. The click handler is attached once in the constructor and removed by
 * Cleanup. Configure rebinds the coordinate and command on each reuse, and coordinate changes
 * re-run the same refresh that Configure does.
 */
using System.ComponentModel;
using System.Windows.Input;
using Android.Views;
using Android.Widget;
using NorviZo.BusinessLogicLayer.Models;
using NorviZo.BusinessLogicLayer.Utilities;
using NorviZo.ValueConverters;

namespace NorviZo.Android.Views.Adapters.ViewHolders
{
    public class LocationViewHolder : BaseViewHolder
    {
        private ObservableProperty<Coordinate> _dataContext;
        private CoordinateStringConverter _converter;
        private ICommand _getLocationCommand;

        public TextView Label { get; internal set; }
        public TextView Latitude { get; internal set; }
        public TextView Longitude { get; internal set; }
        public View RecordButton { get; private set; }

        public LocationViewHolder(View itemView) : base(itemView)
        {
            _converter = new CoordinateStringConverter();
            Label = itemView.FindViewById<TextView>(2131296683);
            Latitude = itemView.FindViewById<TextView>(Resource.Id.latitude);
            Longitude = itemView.FindViewById<TextView>(Resource.Id.longitude);
            RecordButton = itemView.FindViewById(2131296604);
            // The handler is hooked here rather than in Configure, so it lasts for the holder's
            // lifetime; Cleanup is the matching removal.
            RecordButton.Click += RecordLocationClicked;
        }

        public void Cleanup()
        {
            RecordButton.Click -= RecordLocationClicked;
        }

        public void Configure(string title, ObservableProperty<Coordinate> dataContext, ICommand getLocationCommand)
        {
            _dataContext = dataContext;
            // A null coordinate is allowed: no subscription is made and both values stay hidden.
            if (_dataContext != null)
            {
                _dataContext.PropertyChanged -= DataContextPropertyChanged;
                _dataContext.PropertyChanged += DataContextPropertyChanged;
            }

            _getLocationCommand = getLocationCommand;


            Label.Text = title;
            UpdateLocationValues();
        }

        private void RecordLocationClicked (object sender, System.EventArgs args)
        {
            // Runs the command supplied by the most recent Configure.
            _getLocationCommand.Execute(null);
        }

        private void DataContextPropertyChanged (object sender, PropertyChangedEventArgs args)
        {
            UpdateLocationValues();
        }

        private void UpdateLocationValues()
		{
			// Hiding both lines first means that a missing coordinate or a null component leaves
			// its line hidden rather than showing the previous row's value.
			Longitude.Visibility = Latitude.Visibility = ViewStates.Gone;
			if (_dataContext != null && _dataContext.Value != null)
			{
				float? lat = _dataContext.Value.Lat;
				float? lng = _dataContext.Value.Lng;
				if (lat.HasValue)
				{
					Latitude.Visibility = ViewStates.Visible;
					// The prefix is passed as the converter parameter, so a latitude of 12.5 goes
					// in as the value 12.5 with "Lat: ".
					Latitude.Text = _converter.Convert(lat, typeof(string), "Lat: ", null)
					             .ToString();
				}

                if (lng.HasValue)
				{
					Longitude.Visibility = ViewStates.Visible;
					Longitude.Text = _converter.Convert(lng, typeof(string), "Long: ", null)
					              .ToString();
				}
			}
		}
    }
}
