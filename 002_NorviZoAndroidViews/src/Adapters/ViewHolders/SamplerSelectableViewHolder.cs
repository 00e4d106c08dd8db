/*
 * Shows one sampler in a selectable list. Configure writes the initials, full name and mobile
 * number, and sets the tick image's Selected state from whether the sampler is chosen.
 */
using Android.Views;
using Android.Widget;

namespace NorviZo.Android.Views.Adapters.ViewHolders
{
    public class SamplerSelectableViewHolder : BaseViewHolder
    {
        public TextView Initial { get; set; }
        public TextView Name { get; set; }
        public ImageView TickBtn { get; set; }
        public TextView PhoneNum { get; set; }
        public ImageView Drop { get; set; }
        public SamplerSelectableViewHolder(View itemView) : base(itemView)
        {
            Initial = itemView.FindViewById<TextView>(Resource.Id.samplerdropdown_initial);
            Name = itemView.FindViewById<TextView>(Resource.Id.samplerselectable_fullname);
            TickBtn = itemView.FindViewById<ImageView>(Resource.Id.samplerselectable_tickbutton);
            PhoneNum = itemView.FindViewById<TextView>(Resource.Id.samplerselectable_mobileNumber);
            Drop = itemView.FindViewById<ImageView>(Resource.Id.input_downArrow);
        }

        public void Configure(string initials , string fullName, string mobile , bool isSamplerSelected)
        {
            Initial.Text = initials;
            Name.Text = fullName;
            PhoneNum.Text = mobile;
            // Selected is set on every call, true or false, so a recycled row never keeps the tick
            // of the sampler it showed before.
            TickBtn.Selected = isSamplerSelected;
        }
    }
}
