/*
 * Binds one row to a wrapper whose IsSelected, GroupName, Status and ActiveColor drive a switch,
 * two labels and the switch's track tint. Changes flow both ways: a PropertyChanged on the wrapper
 * reruns UpdateViews, and toggling the switch writes IsSelected back and retints.
 */
using System.ComponentModel;
using Android.Graphics;
using Android.Views;
using Android.Widget;
using AndroidX.AppCompat.Widget;
using NorviZo.BusinessLogicLayer.ViewModelItemWrappers;
using Color = Android.Graphics.Color;

namespace NorviZo.Android.Views.Adapters.ViewHolders
{
    public class AnalysisGroupViewHolder : BaseViewHolder
    {
        private ActiveAnalysisGroupSelectedAnalysesItemWrapper _dataContext;
        public TextView TitleLabel { get; set; }
        public TextView DetailLabel { get; set; }
        public SwitchCompat Switch { get; set; }
        private Color _enabledColor;
        private Color _disabledColor;

        public AnalysisGroupViewHolder(View itemView) : base(itemView)
        {
            TitleLabel = itemView.FindViewById<TextView>(Resource.Id.Title);
            DetailLabel = itemView.FindViewById<TextView>(Resource.Id.Detail);
            Switch = itemView.FindViewById<SwitchCompat>(Resource.Id.switchBtn);
        }
        
        /// <summary>
        /// Removing the handler before adding it keeps it attached only once to a given wrapper,
        /// even when the same wrapper is configured again.
        /// </summary>
        public void Configure(ActiveAnalysisGroupSelectedAnalysesItemWrapper dataContext)
        {
            _dataContext = dataContext;
            _dataContext.PropertyChanged -= DataContext_PropertyChanged;
            _dataContext.PropertyChanged += DataContext_PropertyChanged;
            UpdateViews();
        }

        private void DataContext_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            UpdateViews();
        }

        /// <summary>
        /// Also re-attaches the switch handler with the same remove-then-add step, so repeated
        /// updates never stack it.
        /// </summary>
        private void UpdateViews()
        {
            Switch.Checked = _dataContext.IsSelected;
            TitleLabel.Text = _dataContext.GroupName;
            DetailLabel.Text = _dataContext.Status;

            Switch.CheckedChange -= SwitchToggled;
            Switch.CheckedChange += SwitchToggled;

            _disabledColor = new Color(216, 216, 216);
            // The wrapper's color is rebuilt from its R, G and B parts only, and it becomes the
            // track tint whenever IsSelected is true.
            _enabledColor = new Color(_dataContext.ActiveColor.R, _dataContext.ActiveColor.G, _dataContext.ActiveColor.B);
            UpdateTint();
        }

        private void SwitchToggled(object sender, CompoundButton.CheckedChangeEventArgs args)
        {
            _dataContext.IsSelected = args.IsChecked;
            UpdateTint();
        }

        /// <summary>
        /// SrcAtop paints the track drawable with the chosen color: the wrapper's color while
        /// selected, the fixed 216,216,216 one otherwise.
        /// </summary>
        private void UpdateTint() {
            if (_dataContext.IsSelected) {
                Switch.TrackDrawable.SetColorFilter(_enabledColor, PorterDuff.Mode.SrcAtop);
            } else {
                Switch.TrackDrawable.SetColorFilter(_disabledColor, PorterDuff.Mode.SrcAtop);
            }
        }
    }
}
