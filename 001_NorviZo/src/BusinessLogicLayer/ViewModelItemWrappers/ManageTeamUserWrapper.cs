/*
 * Wraps a team member for a list row. Its commands forward status, invitation and phone-call
 * actions to the team-management view model, each carrying the wrapped user.
 */
using System.Windows.Input;
using NorviZo.BusinessLogicLayer.Models;
using NorviZo.BusinessLogicLayer.ViewModels;
using NorviZo.BusinessLogicLayer.ViewModels.Base;
using MvvmCross.Commands;

namespace NorviZo.BusinessLogicLayer.ViewModelItemWrappers
{
	public class ManageTeamUserWrapper : ExtendedBindableObject
	{
		private ManageTeamViewModel _viewModel;
		private User _user;

		public ManageTeamViewModel ViewModel { get { return _viewModel; } }
		public User User { get { return _user; } }

		public ICommand DoUpdateUserStatusCommand
		{
			get
			{
				// Each read of these command properties creates a new command bound to this
				// wrapper's methods.
				return new MvxCommand(UpdateUserStatus);
			}
		}

		public ICommand DoResendInvitationCommand
		{
			get
			{
				return new MvxCommand(ResendInvitation);
			}
		}

		public ICommand DoMakePhoneCallCommand
		{
			get
			{
				return new MvxCommand(MakePhoneCall);
			}
		}

		public void UpdateUserStatus()
		{
			// Hands the user to the view model by assigning a property rather than by running one
			// of its commands.
			_viewModel.UserNeedsToUpdateStatus = _user;
		}

		void ResendInvitation()
		{
			((ICommand)_viewModel.DoResendInviteCommand).Execute(_user);
		}

		void MakePhoneCall()
		{
			_viewModel.DoMakePhoneCallCommand.Execute(_user);
		}

		public ManageTeamUserWrapper(User user, ManageTeamViewModel viewModel)
		{
			_user = user;
			_viewModel = viewModel;
		}
	}
}
