/*
 * Drives a button row that swaps its caption for a progress indicator while a shared busy flag is
 * true. Configure stores the command, title and flag, hooks the click and change handlers, then
 * syncs the view at once. Later flag changes re-run the same sync, and clicks are dropped while
 * the flag is true.
 */
using System.ComponentModel;
using System.Windows.Input;
using Android.Graphics;
using Android.Views;
using Android.Widget;
using NorviZo.BusinessLogicLayer.Utilities;

namespace NorviZo.Android.Views.Adapters.ViewHolders
{
    public class ActivityButtonViewHolder : BaseViewHolder
    {
        ObservableProperty<bool> IsBusy;
        string Title;
        ICommand _actionCommand;

        public Button ActionButton { get; set; }
        public ProgressBar Progress {get;set;}

        public ActivityButtonViewHolder (View itemView) : base (itemView)
        {
            ActionButton = itemView.FindViewById<Button>(Resource.Id.actionButton);
			Progress = itemView.FindViewById<ProgressBar>(2131296892);
        }

        public void Configure (string title, ICommand action, ObservableProperty<bool> isBusy)
        {
          
            _actionCommand = action;
            // Unhooking first keeps a single click subscription when this holder is bound again to
            // another row.
            ActionButton.Click -= ActionClicked;
            ActionButton.Click += ActionClicked;
            Title = title;

            IsBusy = isBusy;
            IsBusy.PropertyChanged -= IsBusyPropertyChanged;
            IsBusy.PropertyChanged += IsBusyPropertyChanged;

            UpdateBusyState();
        }

        void IsBusyPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            UpdateBusyState();
        }

        void ActionClicked (object sender, System.EventArgs args)
        {
			// Clicks are ignored while the flag is true, and a null command is skipped.
			if (IsBusy.Value)
			{
                return;
			}
			_actionCommand?.Execute(null);
        }

        void UpdateBusyState ()
        {
            if (IsBusy.Value)
            {
                // The text is cleared while the progress indicator shows, and the stored title is
                // restored once the flag turns false.
                ActionButton.Text = string.Empty;
                Progress.Visibility = ViewStates.Visible;
            }
            else
            {
                ActionButton.Text = Title;
                Progress.Visibility = ViewStates.Gone;
            }
        }
    }
}
