/*
 * Handles the forgot-password screen. The email field must be non-empty and well formed, and a
 * valid address is sent to the user service to request a reset. After the request the screen moves
 * on to ResetPasswordSuccessfulViewModel, and Cancel returns to login.
 */
using System;
using System.Windows.Input;
using NorviZo.Business_Logic_Layer.Utilities;
using NorviZo.BusinessLogicLayer.ViewModels.Base;
using NorviZo.ServiceAccessLayer;
using NorviZo.ServiceAccessLayer.User;
using NorviZo.Validations;
using MvvmCross.Commands;
using MvvmCross.Navigation;
using MvvmCross.ViewModels;

namespace NorviZo.BusinessLogicLayer.ViewModels
{
	public class ForgotPasswordViewModel : ViewModelBase
	{
		private readonly IMvxNavigationService _navigationService;

		private IUserService _userService;

		private ValidatingProperty<string> _email;

		public ICommand DoCancelCommand
		{
			get
			{
				return new MvxCommand(new Action(this.Cancel));
			}
		}

		public ICommand DoSendCommand
		{
			get
			{
				return new MvxCommand(new Action(this.ResetPasswordAsync));
			}
		}

		public ValidatingProperty<string> Email
		{
			get
			{
				return this._email;
			}
			set
			{
				// This is a reference comparison, so the change is raised only when a different
				// ValidatingProperty instance is assigned, not when its Value changes.
				bool flag = (object)value != (object)this._email;
				if (flag)
				{
					this._email = value;
					this.RaisePropertyChanged<ValidatingProperty<string>>((() => this.Email));
				}
			}
		}

        public void Init(string email)
        {
			// A null email leaves whatever the field already holds.
			if (email == null)
			{
				return;
			}

			this._email.Value = email;
        }

		public ForgotPasswordViewModel(IUserService userService, IMvxNavigationService navigationService, ILogger logger) : base(logger)
		{
			this._userService = userService;
			this._navigationService = navigationService;
			this._email = new ValidatingProperty<string>();
			this.AddValidations();
			this.AddBindings();
		}

		public async void ResetPasswordAsync()
		{
			// Invalid input returns before IsBusy is set, so nothing is sent.
			bool flag = !this.IsValid();
			if (!flag)
			{
				this.IsBusy.Value = true;
				try
				{
					await this._userService.ResetPasswordAsync(this._email.Value);
				}
				catch (APIException)
				{
				}
				finally
				{
					// Navigation sits in finally, so the success screen opens whether the reset
					// call succeeds or throws an APIException, which is ignored.
					await this._navigationService.Navigate<ResetPasswordSuccessfulViewModel>((IMvxBundle)null, new System.Threading.CancellationToken());
				}
				this.IsBusy.Value = false;
			}
		}

		public void Cancel()
		{
			this._navigationService.Navigate<LoginViewModel>((IMvxBundle)null, new System.Threading.CancellationToken());
		}

		private void AddBindings()
		{
		}

		private bool IsValid()
		{
			return this.ValidateUserName();
		}

		private bool ValidateUserName()
		{
			return this._email.Validate();
		}

		private void AddValidations()
		{
			// There are two rules: an empty email fails the first and a malformed one fails the
			// second.
			this._email.Validations.Add(new IsNotNullOrEmptyRule<string>
			{
				ValidationMessage = "An email is required."
			});
			this._email.Validations.Add(new IsValidEmailRule<string>
			{
				ValidationMessage = "Must be a valid email."
			});
		}
	}
}
