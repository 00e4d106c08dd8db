/*
 * Feeds a two-section account screen. The constructor copies six profile rows from the current
 * identity and the stored region preference. Initialize fills the status text of two privacy rows
 * from the account helper. Both privacy commands open the app settings through that helper. Logout
 * clears the keep-logged-in preference, drops the identity tokens and navigates to authentication.
 * GetItemsCount and FormItemTypeAt together describe the table the view draws.
 */
using System;
using System.Threading.Tasks;
using NorviZo.BusinessLogicLayer.DTO.Form;
using NorviZo.BusinessLogicLayer.Utilities;
using NorviZo.BusinessLogicLayer.ViewModels.Base;
using NorviZo.Business_Logic_Layer.Utilities;
using NorviZo.DataAccessLayer.Interfaces;
using NorviZo.Interfaces;
using MvvmCross.Commands;
using MvvmCross.Navigation;
using MvvmCross.ViewModels;
using System.Windows.Input;

namespace NorviZo.BusinessLogicLayer.ViewModels
{
    public class MyAccountViewModel : ViewModelBase
    {
        #region Constructor

        IMvxNavigationService _navigationService;
        IMyAccountHelper _accountHelper;
        IUserPreferenceHelper _userPreferenceHelper;

        public MyAccountViewModel(IMvxNavigationService navigationService, IMyAccountHelper myAccountHelper,  ILogger logger) : base(logger)
        {
            this._navigationService = navigationService;
            _accountHelper = myAccountHelper;
            // The preference helper is resolved from the IoC container rather than passed into the
            // constructor.
            _userPreferenceHelper = MvvmCross.Mvx.IoCProvider.Resolve<IUserPreferenceHelper>();

            MvvmCross.Mvx.IoCProvider.Resolve<IEntityManagerFactory>();

            // The profile values are copied once at construction, so later identity changes do not
            // reach this instance.
            var user = CurrentUser;
            FirstName.Value = user.FirstName;
            LastName.Value = user.LastName;
            Email.Value = user.Email;
            Mobile.Value = user.Mobile;
            Office.Value = user.Office;

            // Region stays at its default when the stored "RegionId" preference is missing or
            // empty.
            var str = _userPreferenceHelper.GetStringValueFor("RegionId");
            if (!string.IsNullOrEmpty(str))
            {
                Region.Value = str;
            }


            // The insertion order gives ProfileDetails index 0 and PrivacySettings index 1.
            Sections.Add(new FormSection<MyAccountFormSectionType>(MyAccountFormSectionType.ProfileDetails, "Profile Details".ToUpper()));
            Sections.Add(new FormSection<MyAccountFormSectionType>(MyAccountFormSectionType.PrivacySettings,"Privacy & Settings".ToUpper()));   


        }
        #endregion

        #region Properties

        public MvxObservableCollection<FormSection<MyAccountFormSectionType>> Sections { get; private set; } = new MvxObservableCollection<FormSection<MyAccountFormSectionType>>();

        public ObservableProperty<string> FirstName { get; private set; } = new ObservableProperty<string>();
        public ObservableProperty<string> LastName { get; private set; } = new ObservableProperty<string>();
        public ObservableProperty<string> Email { get; private set; } = new ObservableProperty<string>();
        public ObservableProperty<string> Mobile { get; private set; } = new ObservableProperty<string>();
        public ObservableProperty<string> Office { get; private set; } = new ObservableProperty<string>();
        public ObservableProperty<string> Region { get; private set; } = new ObservableProperty<string>();


        public ObservableProperty<string> LocationStatus { get; private set; } = new ObservableProperty<string>();
        public ObservableProperty<string> NotificationStatus { get; private set; } = new ObservableProperty<string>();
        #endregion

        #region Commands

        public ICommand DoLocationSettingsCommand
        {
            get
            {
                return new MvxCommand(HandleLocationCommand);
            }
        }

        public ICommand DoNotificationSettingsCommand
        {
            get
            {
                return new MvxCommand(HandleNotificationCommand);
            }
        }

        #endregion

        #region Helpers

        public override Task Initialize()
        {
            UpdateLocationStatus();
            UpdateNotificationStatus();

            return base.Initialize();
        }

        public void UpdateLocationStatus()
        {
            LocationStatus.Value = _accountHelper.LocationPermissionStatus;
        }

        /// <summary>
        /// Being async void, this returns before NotificationStatus is set. The value arrives when
        /// the helper's task completes, possibly after Initialize has returned.
        /// </summary>
        public async void UpdateNotificationStatus()
        {
            NotificationStatus.Value = await _accountHelper.GetNotificatoinStatusAsync();
        }

        /// <summary>
        /// The location and notification commands both lead to the same app settings screen.
        /// </summary>
        private void HandleLocationCommand()
        {
            _accountHelper.ShowAppSettings();
        }

        private void HandleNotificationCommand()
        {
            _accountHelper.ShowAppSettings();
        }


        /// <summary>
        /// The keep-logged-in flag and the tokens are cleared before navigating, so the
        /// authentication screen starts without a remembered session.
        /// </summary>
        public void Logout()
        {
          
            _userPreferenceHelper.SetBoolValueFor("KeepMeLoggedIn", false);
            IdentityManager.Shared.RemoveTokens();
            _navigationService.Navigate<AuthenticateViewModel>();
        }

        public FormSection<MyAccountFormSectionType> GetSectionItem(int section)
        {
            return Sections[section];
        }

        public int NumberOfSections()
        {
            return Sections.Count;
        }

        public int GetItemsCount(int section)
        {
            var formItemType = GetSectionItem(section).Type;

            switch (formItemType)
            {
                // These counts must match the rows FormItemTypeAt maps: items 0–5 for profile
                // details and 0–1 for privacy settings.
                case MyAccountFormSectionType.ProfileDetails: return 6;
                case MyAccountFormSectionType.PrivacySettings: return 2;
                default: return 0;
            }
        }

        public MyAccountFormItemType? FormItemTypeAt(int section, int item)
        {
            var type = Sections[section].Type;
            switch (type)
            {
                case MyAccountFormSectionType.ProfileDetails:
                    {
                        if (item == 0)
                        {
                            return MyAccountFormItemType.FirstName;
                        }

                        if (item == 1)
                        {
                            return MyAccountFormItemType.LastName;
                        }

                        if (item == 2)
                        {
                            return MyAccountFormItemType.Email;
                        }

                        if (item == 3)
                        {
                            return MyAccountFormItemType.Mobile;
                        }

                        if (item == 4)
                        {
                            return MyAccountFormItemType.Office;
                        }

                        if (item == 5)
                        {
                            return MyAccountFormItemType.Region;
                        }

                        // An item index outside 0–5 falls through to the null return, as does one
                        // outside 0–1 in the privacy section.
                        break;
                    }
                case MyAccountFormSectionType.PrivacySettings:
                    {
                        if (item == 0)
                        {
                            return MyAccountFormItemType.Notifications;
                        }

                        if(item == 1)
                        {
                            return MyAccountFormItemType.LocationServices;
                        }
                        break;
                    }
            }

            return null;
        }

        #endregion
    }
}
