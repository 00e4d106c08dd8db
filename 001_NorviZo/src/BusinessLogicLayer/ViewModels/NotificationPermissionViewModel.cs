/*
 * Shows a notification-permission step in which enabling and skipping both end on the projects
 * screen. Enabling first awaits the permission helper's authorization request and then navigates.
 * Skipping navigates straight away. The outcome of the request is not read, so the next screen is
 * the same whatever the user answers.
 */
using System;
using System.Windows.Input;
using NorviZo.Business_Logic_Layer.Utilities;
using NorviZo.BusinessLogicLayer.ViewModels.Base;
using NorviZo.DataAccessLayer.Interfaces;
using NorviZo.Interfaces;
using NorviZo.ServiceAccessLayer.User;
using MvvmCross.Commands;
using MvvmCross.Navigation;

namespace NorviZo.BusinessLogicLayer.ViewModels
{
    public class NotificationPermissionViewModel : ViewModelBase
    {
        IUserService _userService;
        readonly IPlatform _platform;
        IMvxNavigationService _navigationService;
        INotificationPermissionHelper _permissionHelper;

        /// <summary>
        /// Each read of this property builds a new MvxCommand that wraps DoEnableNotifications.
        /// </summary>
        public ICommand DoEnableNotificationsCommand => new MvxCommand(DoEnableNotifications);
        public ICommand DoSkipCommand => new MvxCommand(DoSkip);

        public NotificationPermissionViewModel(IMvxNavigationService navigationService, INotificationPermissionHelper permissionHelper,
        ILogger logger,
                                               IUserService userService,
                                               IPlatform platform) : base(logger)
        {
            _navigationService = navigationService;
            _permissionHelper = permissionHelper;
            _userService = userService;
            _platform = platform;
        }

        async void DoEnableNotifications()
        {
            // Awaiting here makes the navigation wait until the authorization request has
            // finished.
            await _permissionHelper.RequestAuthorizationAsync();
            DoNextNavigation();
        }

        void DoSkip()
        {
            DoNextNavigation();
        }

        /// <summary>
        /// Both paths use this one method, so enabling and skipping always lead to the same screen.
        /// </summary>
        void DoNextNavigation()
        {
            _navigationService.Navigate<ProjectsViewModel>();
        }
    }
}
