/*
 * Hosts the sign-in screen. The first time the view appears, it navigates to LoginViewModel with a
 * bundle that names this view as the host container. It also exposes a command that opens the
 * configured registration URL in a browser.
 */
using System;
using MvvmCross.Commands;
using NorviZo.BusinessLogicLayer.ViewModels.Base;
using MvvmCross.Navigation;
using MvvmCross.Plugin.WebBrowser;
using MvvmCross.ViewModels;
using System.Collections.Generic;
using NorviZo.BusinessLogicLayer.Utilities;
using NorviZo.Business_Logic_Layer.Utilities;

namespace NorviZo.BusinessLogicLayer.ViewModels
{
    public class AuthenticateViewModel : ViewModelBase
    {
        #region Properties and Backing Fields

        private readonly IMvxNavigationService _navigationService;
        IMvxWebBrowserTask _webBrowserTask;
        /// <summary>
        /// ViewAppearing runs each time the view shows, and this flag keeps the login view from
        /// being pushed more than once.
        /// </summary>
        private bool _didPresentLoginView;
        private string _registerUrl;

        #endregion

        #region Commands

        public System.Windows.Input.ICommand DoRegisterCommand
        {
            get
            {
                // Each read of the property builds a new command object.
                return new MvxCommand(() => Register());
            }
        }
        #endregion

        #region Constructor

        public AuthenticateViewModel(IMvxNavigationService navigationService, IMvxWebBrowserTask webBrowserTask, IConfigurationSettings configuration, ILogger logger)
            : base(logger)
        {
            this._navigationService = navigationService ?? throw new ArgumentNullException(nameof(navigationService));
            this._webBrowserTask = webBrowserTask;
            // The URL is read once at construction, so later changes to the configuration are not
            // seen by Register.
            this._registerUrl = configuration.RegisterUrl;
            ContainerId = "AuthenticateView";
        }

        #endregion

        #region Overrides

        public override void ViewCreated()
        {
            base.ViewCreated();
        }

        public override void ViewAppearing()
        {
            base.ViewAppearing();
            if (!_didPresentLoginView)
            {
                // The bundle maps the ViewHost key to this view's ContainerId, so the login view
                // can be shown inside this container.
                var bundle = new MvxBundle(new Dictionary<string, string> { { ViewHost, ContainerId } });
                _navigationService.Navigate<LoginViewModel>(bundle);
                _didPresentLoginView = true;
            }
        }
        #endregion

        #region Private Methods

        private void Register()
        {
            _webBrowserTask.ShowWebPage(_registerUrl);
        }

        #endregion
    }
}
