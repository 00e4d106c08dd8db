/*
 * Renders one team member row and routes its taps to commands on the bound wrapper. Configure
 * stores the wrapper and whether the row is the current user, then picks one of two presentations.
 * Other users get an underlined blue phone number and their short name. The current user gets
 * "You", a black number and hidden status controls. Phone and status taps read the stored fields,
 * so handlers reset on each bind act on the latest wrapper.
 */
using System;
using Android.Content;
using Android.Graphics;
using Android.Text;
using Android.Text.Style;
using Android.Views;
using Android.Widget;
using AndroidX.Core.Content;
using NorviZo.BusinessLogicLayer.ViewModelItemWrappers;

namespace NorviZo.Android.Views.Adapters.ViewHolders
{
    public class UserDisplayViewHolder : BaseViewHolder
    {
        ManageTeamUserWrapper _wrapper;
        /// <summary>
        /// Kept for PhoneClicked, which ignores taps on the current user's row.
        /// </summary>
        bool _isCurrentUser;

        public TextView Initial { get; private set; }
        
        public TextView Name { get; private set; }

        public TextView PhoneNum { get; private set; }

        public RelativeLayout PhoneParent { get; private set; }

        public ImageView TickBtn { get; private set; }

        public TextView UserStatus { get; private set; }

        public ImageView BottomBorder { get; private set; }

        public UserDisplayViewHolder(View itemView) : base(itemView)
        {
            Initial = itemView.FindViewById<TextView>(Resource.Id.Initial);
            Name = itemView.FindViewById<TextView>(Resource.Id.Name);
            PhoneNum = itemView.FindViewById<TextView>(Resource.Id.PhoneNum);
            PhoneParent = itemView.FindViewById<RelativeLayout>(Resource.Id.PhoneParent);
            TickBtn = itemView.FindViewById<ImageView>(Resource.Id.TickImage);
            UserStatus = itemView.FindViewById<TextView>(Resource.Id.UserStatus);
            BottomBorder = itemView.FindViewById<ImageView>(Resource.Id.BottomBorder);
        }

        public void Configure(ManageTeamUserWrapper wrapper, bool isCurrentUser)
        {
            _wrapper = wrapper;
            _isCurrentUser = isCurrentUser;
            var user = _wrapper.User;
            var mobile = user.Mobile;

            if (isCurrentUser == false)
            {
                if (!string.IsNullOrEmpty(mobile))
                {
                    SpannableString content = new SpannableString(mobile);
                    // The underline span covers the whole number, from 0 to its length, for
                    // example 0 to 11 for an 11-character number.
                    content.SetSpan(new UnderlineSpan(), 0, mobile.Length, SpanTypes.InclusiveInclusive);

                    PhoneNum.TextFormatted = content;
                    PhoneNum.SetTextColor(ContextCompat.GetColorStateList(PhoneNum.Context, Resource.Color.material_blue));
                }
                else
                {
                    // Clearing the text matters on recycled rows, which would otherwise keep the
                    // previous user's number.
                    PhoneNum.Text = string.Empty;
                }

                Name.Text = user.ShortName;
                Name.SetTextColor(ContextCompat.GetColorStateList(Name.Context, Resource.Color.black));
            }
            else
            {
                // The current user's row shows the literal "You" and the number as plain black
                // text with no underline span.
                Name.Text = "You";
                Name.SetTextColor(ContextCompat.GetColorStateList(Name.Context, Resource.Color.black));

                PhoneNum.Text = mobile;
                PhoneNum.SetTextColor(ContextCompat.GetColorStateList(PhoneNum.Context, Resource.Color.black));
            }

            // Invisible rather than Gone keeps the space these views take, so both kinds of row
            // keep the same layout.
            UserStatus.Visibility = isCurrentUser ? ViewStates.Invisible : ViewStates.Visible;
            TickBtn.Visibility = isCurrentUser ? ViewStates.Invisible : ViewStates.Visible;

            // Any status other than Active reads as Suspended.
            UserStatus.Text = user.Status == BusinessLogicLayer.Models.User.StatusEnum.Active ? "Active" : "Suspended";

            Initial.Text = user.Initials;

            // The tick mirrors the same Active test, so an active user shows a selected tick.
            TickBtn.Selected = BusinessLogicLayer.Models.User.StatusEnum.Active == user.Status;

            // Each click event is detached then attached, so a rebind keeps one handler. The tick
            // and the status label share StatusClicked.
            PhoneParent.Click -= PhoneClicked;
            PhoneParent.Click += PhoneClicked;

            TickBtn.Click -= StatusClicked;
            TickBtn.Click += StatusClicked;

            UserStatus.Click -= StatusClicked;
            UserStatus.Click += StatusClicked;
        }

        void PhoneClicked(object sender, EventArgs args)
        {
            // The current user's row ignores phone taps even though the handler is attached.
            if(_isCurrentUser)
            {
                return;
            }
            _wrapper.DoMakePhoneCallCommand.Execute(null);
        }

        void StatusClicked(object sender, EventArgs args)
        {
            _wrapper.DoUpdateUserStatusCommand.Execute(null);
        }
    }
}
