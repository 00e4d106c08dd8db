/*
 * Shows the chosen sampler in a dropdown row. With no user selected, the initials badge is hidden
 * and "Please select" is shown. Otherwise the badge shows the user's initials and the value shows
 * the full name.
 */
using Android.Views;
using Android.Widget;
using NorviZo.BusinessLogicLayer.Utilities;
using NorviZo.BusinessLogicLayer.Models;

namespace NorviZo.Android.Views.Adapters.ViewHolders
{
    public class SamplerDropdownViewHolder : BaseViewHolder
    {
        public TextView InputLabel { get; set; }
        public TextView Initial { get; set; }
        public TextView InputValue { get; set; }
        public ImageView Drop { get; set; }

        public SamplerDropdownViewHolder(View itemView) : base(itemView)
        {
            InputLabel = itemView.FindViewById<TextView>(Resource.Id.list_headerTitle);
            Initial = itemView.FindViewById<TextView>(Resource.Id.samplerdropdown_initial);
            InputValue = itemView.FindViewById<TextView>(Resource.Id.input_editText);
            Drop = itemView.FindViewById<ImageView>(Resource.Id.input_downArrow);

        }

        public void Configure(string title, ObservableProperty<User> dataContext)
        {
            InputLabel.Text = title;

            if (dataContext.Value == null)
            {
                // Gone takes the badge out of layout entirely, so it occupies no space.
                Initial.Visibility = ViewStates.Gone;
                InputValue.Text = "Please select";
            }
            else
            {
                // Visibility is set in both branches because a recycled holder may still have the
                // badge hidden from an earlier null value.
                Initial.Visibility = ViewStates.Visible;
                InputValue.Text = dataContext.Value?.FullName;
                Initial.Text = dataContext.Value?.Initials;
            }
        }
    }
}
