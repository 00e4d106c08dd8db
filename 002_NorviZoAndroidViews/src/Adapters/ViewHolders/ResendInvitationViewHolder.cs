/*
 * Shows a team member's email with a resend button that runs the bound wrapper's resend invitation
 * command. The wrapper is kept in a field, and the handler is detached and reattached on each
 * Configure. A recycled row therefore has one handler, which acts on its latest wrapper.
 */
using System;
using Android.Views;
using Android.Widget;
using NorviZo.BusinessLogicLayer.ViewModelItemWrappers;

namespace NorviZo.Android.Views.Adapters.ViewHolders
{
    public class ResendInvitationViewHolder : BaseViewHolder
    {
        ManageTeamUserWrapper _wrapper;

        public TextView Email { get; private set; }

        public Button Resend { get; private set; }

        public ResendInvitationViewHolder(View itemView) : base(itemView)
        {
            Email = itemView.FindViewById<TextView>(Resource.Id.Email);
            Resend = itemView.FindViewById<Button>(Resource.Id.ResendBtn);
        }

        public void Configure(ManageTeamUserWrapper wrapper)
        {
            _wrapper = wrapper;

            Email.Text = _wrapper.User.Email;

            Resend.Click -= ResendClicked;
            Resend.Click += ResendClicked;
        }

        void ResendClicked(object sender, EventArgs args)
        {
            // The wrapper is read at click time, not captured at bind time.
            _wrapper.DoResendInvitationCommand.Execute(null);
        }
    }
}
