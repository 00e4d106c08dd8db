/*
 * Confirmation screen after a password reset, shown in the "ResetPasswordSuccessfulView"
 * container. It offers two exits: one opens the login screen, the other closes this screen.
 */
using System;
using System.Windows.Input;
using NorviZo.Business_Logic_Layer.Utilities;
using NorviZo.BusinessLogicLayer.ViewModels.Base;
using NorviZo.ServiceAccessLayer;
using MvvmCross.Commands;
using MvvmCross.Navigation;

namespace NorviZo.BusinessLogicLayer.ViewModels
{
    public class ResetPasswordSuccessfulViewModel : ViewModelBase
    {
        private readonly IMvxNavigationService _navigationService;
        
        public ICommand DoBackToLoginCommand => new MvxCommand(BackToLogin);
        public ICommand CloseCommand => new MvxCommand(CloseRecover);
        
        public ResetPasswordSuccessfulViewModel(IMvxNavigationService navigationService, ILogger logger) : base(logger)
        {
            _navigationService = navigationService;
            ContainerId = "ResetPasswordSuccessfulView";
        }

        private async void BackToLogin()
        {
            // Navigates forward to LoginViewModel without closing this view model first.
            await _navigationService.Navigate<LoginViewModel>();
        }

        private void CloseRecover()
        {
	        _navigationService.Close(this);
        }
    }
}
