/*
 * Binds a switch row to an observable boolean. Configure sets the labels, picks the on-color from
 * ToggleColor, mirrors the value into the switch and tints its track. Toggling writes back to the
 * property and retints. No handler watches the property itself, so a later outside change is not
 * shown until Configure runs again.
 */
using Android.Graphics;
using Android.Views;
using Android.Widget;
using AndroidX.AppCompat.Widget;
using NorviZo.BusinessLogicLayer.Utilities;

namespace NorviZo.Android.Views.Adapters.ViewHolders
{
    public class ToggleViewHolder : BaseViewHolder
    {
        public enum ToggleColor {
            Green,
            Orange,
            Red
        }
        public TextView TitleLabel { get; set; }
        public TextView DetailLabel { get; set; }
        public SwitchCompat TickBtn { get; set; }
        private Color _enabledColor;
        private Color _disabledColor;

        private ObservableProperty<bool> _dataContext;

        public ToggleViewHolder(View itemView) : base(itemView)
        {
            TitleLabel = itemView.FindViewById<TextView>(Resource.Id.Title);
            DetailLabel = itemView.FindViewById<TextView>(Resource.Id.Detail);
            TickBtn = itemView.FindViewById<SwitchCompat>(Resource.Id.switchBtn);
            // Set once in the constructor, since it doesn't depend on the configured item.
            _disabledColor = new Color(216, 216, 216);
        }

        public void Configure(string title, ObservableProperty<bool> dataContext, ToggleColor toggleColor = ToggleColor.Green) {
            // The null detail makes the overload below hide the detail label.
            Configure(title, null, dataContext, toggleColor);
        }

        public void Configure(string title, string detail, ObservableProperty<bool> dataContext, ToggleColor toggleColor = ToggleColor.Green) {
            TitleLabel.Text = title;
            DetailLabel.Text = detail;
            _dataContext = dataContext;

            // RGB values for each choice; Green (68,219,94) applies when no color is passed.
            switch (toggleColor) {
                case ToggleColor.Green:  _enabledColor =  new Color(68, 219, 94); break;
                case ToggleColor.Orange: _enabledColor = new Color(245, 166, 35); break;
                case ToggleColor.Red: _enabledColor = new Color(255, 99, 93); break;
            }

            // The tint reads the property, not the switch, so the two agree right after this line.
            TickBtn.Checked = dataContext.Value;
            UpdateTint();

            // Remove-then-add keeps one handler on the switch across repeated Configure calls.
            TickBtn.CheckedChange -= TickBtnCheckedChange;
            TickBtn.CheckedChange += TickBtnCheckedChange;

            if (string.IsNullOrEmpty(detail)) {
                DetailLabel.Visibility = ViewStates.Gone;
            } else {
                DetailLabel.Visibility = ViewStates.Visible;
            }
        }

        private void TickBtnCheckedChange(object sender, CompoundButton.CheckedChangeEventArgs e)
        {
            _dataContext.Value = e.IsChecked;
            UpdateTint();
        }

        private void UpdateTint() {
            if (_dataContext.Value) {
                TickBtn.TrackDrawable.SetColorFilter(_enabledColor, PorterDuff.Mode.SrcAtop);
            } else {
                TickBtn.TrackDrawable.SetColorFilter(_disabledColor, PorterDuff.Mode.SrcAtop);
            }
        }
    }
}
