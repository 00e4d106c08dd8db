/*
 * Runs the login screen. Username, password and region are held as validating properties, and the
 * constructor restores a previously saved region from user preferences. CanLogin gates the login
 * command on connectivity and on all three validations. LogInAsync signs in through the shared
 * TorviTra instance with a device id and registers that id for push. If the user or client differs
 * from the one IdentityManager held before, it empties the local entity tables. It then syncs the
 * user profile and, on success, saves preferences and navigates according to which permissions are
 * still needed. IsBusy covers the whole login and is reset in the finally block.
 */
using System;
using System.Linq;
using System.Net;
using System.Text;
using System.Windows.Input;
using System.Threading.Tasks;
using System.Collections.Generic;

using MvvmCross;
using MvvmCross.ViewModels;

using Xamarin.Auth;
using MvvmCross.Commands;
using MvvmCross.Navigation;
using NorviZo.Validations;
using Plugin.Connectivity;
using NorviZo.ServiceAccessLayer;
using NorviZo.ServiceAccessLayer.Identity;
using NorviZo.ServiceAccessLayer.User;
using NorviZo.Interfaces;
using NorviZo.Extensions;
using NorviZo.DataAccessLayer;
using NorviZo.BusinessLogicLayer.Models;
using NorviZo.BusinessLogicLayer.Utilities;
using NorviZo.DataAccessLayer.Interfaces;
using NorviZo.BusinessLogicLayer.ViewModels.Base;
using NorviZo.Business_Logic_Layer.Utilities;

namespace NorviZo.BusinessLogicLayer.ViewModels
{
    public class LoginViewModel : ViewModelBase
    {
        /// <summary>
        /// Each wrapper is created once in the constructor and gets its rules from AddValidations.
        /// The property setters below only notify when a different wrapper is assigned, so changing
        /// .Value does not pass through them.
        /// </summary>
        private ValidatingProperty<string> _userName;
        private ValidatingProperty<string> _password;
        private ValidatingProperty<Region> _region;

        private readonly IPlatform _platform;

        private IMvxNavigationService _navigationService;
        private IUserService _userService;
        private IIdentityService _identityService;
        private ILocationPermissionHelper _locationPermissionHelper;
        private INotificationPermissionHelper _notificationPermissionHelper;
        private IUserPreferenceHelper _userPreferenceHelper;

        /// <summary>
        /// Local entity tables. ClearCachedData deletes every row in each of them when a different
        /// user or client logs in. GetUserAndSyncAccount passes the user, lab, account and contact
        /// managers to the profile sync.
        /// </summary>
        private UserEntityManager _userItemManager;
        private ContactEntityManager _contactItemManager;
        private LabEntityManager _labItemManager;
        private AccountEntityManager _accountItemManager;
        private QuoteEntityManager _quoteItemManager;
        private ProjectEntityManager _projectItemManager;
        private SampleEventEntityManager _sampleEventItemManager;
        private AnalysisEntityManager _analysisItemManager;
        private BottleTypeEntityManager _bottleTypeItemManager;
        private AnalysisGroupEntityManager _analysisGroupItemManager;

        #region Properties

        public ValidatingProperty<string> UserName
        {
            get
            {
                return _userName;
            }
            set
            {
                // Notification is skipped when the same wrapper is assigned again.
                if (value != _userName)
                {
                    _userName = value;
                    RaisePropertyChanged(() => UserName);
                }
            }
        }

        public ValidatingProperty<string> Password
        {
            get
            {
                return _password;
            }
            set
            {
                if (value != _password)
                {
                    _password = value;
                    RaisePropertyChanged(() => Password);
                }
            }
        }

        public ValidatingProperty<Region> Region
        {
            get
            {
                return _region;
            }
            set
            {
                if (value != _region)
                {
                    _region = value;
                    RaisePropertyChanged(() => Region);
                }
            }
        }

        /// <summary>
        /// Flipped by DoToggleSingleSignInCommand and, after a successful login, stored as the
        /// "KeepMeLoggedIn" preference.
        /// </summary>
        private bool _isSingleSignIn;
        public bool IsSingleSignIn
        {
            get { return _isSingleSignIn; }
            set
            {
                if (value != _isSingleSignIn)
                {
                    _isSingleSignIn = value;
                    RaisePropertyChanged(() => IsSingleSignIn);
                }
            }
        }

        #endregion

        public LoginViewModel(IMvxNavigationService navigationService,
                              IIdentityService identityService,
                              IUserService userService,
                              ILocationPermissionHelper locationServicesHelper,
                              INotificationPermissionHelper notificationPermissionHelper,
                              IPlatform platform,
                              ILogger logger)
            : base(logger)
        {
            _platform = platform;

            _navigationService = navigationService;
            _identityService = identityService;
            _userService = userService;
            _locationPermissionHelper = locationServicesHelper;
            _notificationPermissionHelper = notificationPermissionHelper;
            // The preference helper and entity manager factory are resolved from the MvvmCross IoC
            // container here rather than passed into the constructor.
            _userPreferenceHelper = Mvx.IoCProvider.Resolve<IUserPreferenceHelper>();
            IEntityManagerFactory entityManagerFactory = Mvx.IoCProvider.Resolve<IEntityManagerFactory>();
            _userItemManager = entityManagerFactory.Get().GetEntityManager<UserEntityManager>();
            _contactItemManager = entityManagerFactory.Get().GetEntityManager<ContactEntityManager>();
            _labItemManager = entityManagerFactory.Get().GetEntityManager<LabEntityManager>();
            _accountItemManager = entityManagerFactory.Get().GetEntityManager<AccountEntityManager>();
            _quoteItemManager = entityManagerFactory.Get().GetEntityManager<QuoteEntityManager>();
            _projectItemManager = entityManagerFactory.Get().GetEntityManager<ProjectEntityManager>();
            _sampleEventItemManager = entityManagerFactory.Get().GetEntityManager<SampleEventEntityManager>();
            _analysisItemManager = entityManagerFactory.Get().GetEntityManager<AnalysisEntityManager>();
            _bottleTypeItemManager = entityManagerFactory.Get().GetEntityManager<BottleTypeEntityManager>();
            _analysisGroupItemManager = entityManagerFactory.Get().GetEntityManager<AnalysisGroupEntityManager>();
            // The wrappers must exist before the saved region is assigned to _region.Value and
            // before AddValidations attaches rules to them.
            _userName = new ValidatingProperty<string>();
            _password = new ValidatingProperty<string>();
            _region = new ValidatingProperty<Region>();


            // Reads back what HandleDidAuthenticate saved. Despite the key "RegionId", the stored
            // value is the region's Name, so it is resolved with GetRegionByName. With nothing
            // saved, the region stays empty and fails validation until one is chosen.
            var selectedRegion = _userPreferenceHelper.GetStringValueFor("RegionId");
            if (!string.IsNullOrEmpty(selectedRegion))
            {
                RegionEntityManager regionEntityManager = entityManagerFactory.Get().GetEntityManager<RegionEntityManager>();
                _region.Value = regionEntityManager.GetRegionByName(selectedRegion);
            }

            AddValidations();

            IsBusy.Value = false;
        }

        /// <summary>
        /// Each command getter builds a new command object on every read.
        /// </summary>
        public ICommand DoToggleSingleSignInCommand
        {
            get
            {
                return new MvxCommand(ToggleSingleSignIn);
            }
        }

        public ICommand DoForgotPasswordCommand
        {
            get
            {
                return new MvxCommand(ForgotPassword);
            }
        }

        public ICommand DoChangeRegionCommand
        {
            get
            {
                return new MvxAsyncCommand(ChangeRegionAsync);
            }
        }

        public ICommand DoLoginCommand
        {
            get
            {
                // CanLogin is the can-execute check, so every time executability is queried it
                // runs all validations and may set error messages.
                return new MvxAsyncCommand(LogInAsync, CanLogin);
            }
        }

        #region Private Functions

        private void ToggleSingleSignIn()
        {
            IsSingleSignIn = !_isSingleSignIn;
        }

        private bool CanLogin()
        {
            // Being offline takes precedence: the message is set and false is returned without
            // validating any field.
            if (!CrossConnectivity.Current.IsConnected)
            {
                this.ErrorMessage.Value = "Please check your internet connection.";
                return false;
            }
            return IsValid();
        }

        private async Task LogInAsync()
        {
            IsBusy.Value = true;
            Logger.Debug("Running LogInAsync");
            var deviceUuid = GetDeviceUUID();
            try
            {
                var torviTra = TorviTra.Shared;
                IdentityManager idManager = IdentityManager.Shared;
                // The previous user and client ids are captured before the login call. That call
                // receives idManager, and the comparison below needs the values from before this
                // login.
                var existingUserId = idManager.UserId;
                var clientId = idManager.ClientId;

                var token = await torviTra.Login(UserName.Value, Password.Value, 
                                                      deviceUuid, _region.Value?.Name,
                                                      _platform.Name, idManager);
                // A null token ends the attempt quietly, with no error message; the finally block
                // still clears IsBusy.
                if (token != null)
                {
                    // A failure to register the push token is only logged and does not stop the
                    // login.
                    try
                    {
                        await _userService.RegisterDeviceTokenAsync(deviceUuid, _platform.Name);
                    }
                    catch (System.Exception err)
                    {

                        Logger.Error("Failed to register device for Push Notifications", err);
                    }

                    // The cache is cleared only when a previous user id existed and the new user
                    // id or client id differs, ignoring case. For example, a previous "ABC" with
                    // token "abc" and the same client keeps the cache. With no previous user id,
                    // stored rows are kept.
                    if (!string.IsNullOrEmpty(existingUserId))
                    {
                        if (!token.UserId.Equals(existingUserId, StringComparison.OrdinalIgnoreCase)
                            || !token.ClientId.Equals(clientId, StringComparison.OrdinalIgnoreCase)) 
                        {
                            ClearCachedData();
                        }
                    }

                    var user = await GetUserAndSyncAccount();
                    // A null user from the profile sync leaves the user on this screen with a
                    // generic error, even though the token was obtained.
                    if (user != null)
                    {
                        HandleDidAuthenticate();
                    }
                    else
                    {
                        ErrorMessage.Value = "Failed to login in.";
                    }
                }
            }
            catch (APIException err)
            {
                // A 401 maps to a fixed credentials message logged as a warning. Any other API
                // status shows the exception's own message.
                if (err.StatusCode == HttpStatusCode.Unauthorized)
                {
                    ErrorMessage.Value = "Unauthorised user, please check your username and password.";
                    Logger.Warning(ErrorMessage.Value);
                }
                else
                {
                    Logger.Error(err.Message, err);
                    ErrorMessage.Value = err.Message;
                }
            }
            catch (Exception err)
            {
                ErrorMessage.Value = err.Message;
                Logger.Error(err.Message, err);
            }
            finally
            {
                IsBusy.Value = false;
            }
        }
        /// <summary>
        /// Sets the bottle type and quote timestamps to null and empties all ten entity tables held
        /// by this view model. The region table is not among them.
        /// </summary>
        private void ClearCachedData()
        {
            ITimestampHelper timestampHelper = Mvx.IoCProvider.Resolve<ITimestampHelper>();
            timestampHelper.SetTimestampFor(TimestampTypeEnum.BottleType, null);
            timestampHelper.SetTimestampFor(TimestampTypeEnum.Quote, null);
            _userItemManager.DeleteAll();
            _contactItemManager.DeleteAll();
            _labItemManager.DeleteAll();
            _accountItemManager.DeleteAll();
            _quoteItemManager.DeleteAll();
            _projectItemManager.DeleteAll();
            _sampleEventItemManager.DeleteAll();
            _analysisItemManager.DeleteAll();
            _bottleTypeItemManager.DeleteAll();
            _analysisGroupItemManager.DeleteAll();
        }

        /// <summary>
        /// Fetching and storing the profile is delegated to UserProfileHelper.GetUserAndSync. When
        /// a user comes back, an AuthenticatedUser is built from its fields and set as the shared
        /// identity. A null result is passed through unchanged, and LogInAsync reports it as a
        /// failed login.
        /// </summary>
        private async Task<User> GetUserAndSyncAccount()
        {
            var user = await UserProfileHelper.GetUserAndSync(_userService, 
                                                              _userItemManager,
                                                              _labItemManager,
                                                              _accountItemManager,
                                                              _contactItemManager,
                                                              _userPreferenceHelper);
            if (user != null)
            {
                var authenticatedUser = new AuthenticatedUser(user.Email, user.FirstName, user.LastName, user.Mobile,
                                                              user.Office, user.Role, user.Status);
                IdentityManager.Shared.SetIdentity(authenticatedUser);
            }

            return user;
        }

        /// <summary>
        /// Returns the device id that is sent with the login and used for push registration: the
        /// Firebase token stored under "DeviceUuid", else a new "default-" id.
        /// </summary>
        private string GetDeviceUUID()
        {
            var accountStore = AccountStore.Create();
            var serviceId = "DeviceUuid";
            // Only the first account stored for the service is read, and the id sits under a
            // property whose key equals the service id.
            var storedDeviceUuid = accountStore.FindAccountsForService(serviceId).FirstOrDefault();
            if (storedDeviceUuid != null && storedDeviceUuid.Properties != null &&
                storedDeviceUuid.Properties.ContainsKey(serviceId))
            {
                return storedDeviceUuid.Properties[serviceId];
            }
            else
            {
                // The fallback is generated fresh on each call and not saved here. Every login
                // without a stored token therefore sends a different id, both to login and to push
                // registration.
                var newDeviceUuid = Encoding.UTF8.GetBytes($"default-{Guid.NewGuid()}");
                return newDeviceUuid.ConvertDeviceTokenToString();
            }
        }

        private void ForgotPassword()
        {
            MvxBundle bundle = null;
            // The username is carried over as "email" only when it is non-null and its wrapper
            // reports valid. Otherwise the forgot-password screen opens with a null bundle.
            if (UserName.Value != null && UserName.IsValid)
            {
                bundle = new MvxBundle(new Dictionary<string, string> { { "email", UserName.Value } });
            }

            _navigationService.Navigate<ForgotPasswordViewModel>(bundle);
        }

        private async Task ChangeRegionAsync()
        {
            // The region picker receives the current region and returns the chosen one. A null
            // result keeps the current selection.
            var region = await _navigationService.Navigate<RegionsViewModel, Region, Region>(_region.Value);
            if (region != null)
            {
                _region.Value = region;
            }
        }

        private void HandleDidAuthenticate()
        {
            // Preferences are written before navigating, so the next launch of this screen
            // restores the region by name.
            _userPreferenceHelper.SetBoolValueFor("KeepMeLoggedIn", IsSingleSignIn);

            if (_region.Value != null)
            {
                _userPreferenceHelper.SetStringValueFor("RegionId", _region.Value.Name);
            }

            // The first screen still needing permission wins, with location checked before
            // notifications. Projects are shown only when neither needs authorization. The
            // navigation tasks are not awaited.
            if (_locationPermissionHelper.RequiresAuthorization)
            {
                _navigationService.Navigate<LocationServicesPermissionViewModel>();
            }
            else if (_notificationPermissionHelper.RequiresAuthorization)
            {
                _navigationService.Navigate<NotificationPermissionViewModel>();
            }
            else
            {
                _navigationService.Navigate<ProjectsViewModel>();
            }
        }

        private bool IsValid()
        {
            // Each validator runs into its own variable so all three fields update their error
            // state in one pass. Chaining the calls with && would skip the password and region
            // checks whenever the username failed.
            var isUserNameValid = ValidateUserName();
            var isPasswordValid = ValidatePassword();
            var isRegionValid = ValidateRegion();
            return isUserNameValid && isPasswordValid && isRegionValid;
        }

        private bool ValidateUserName()
        {
            return _userName.Validate();
        }

        private bool ValidatePassword()
        {
            return _password.Validate();
        }

        private bool ValidateRegion()
        {
            return _region.Validate();
        }

        private void AddValidations()
        {
            // The username needs two rules, non-empty and valid email format, each with its own
            // message. The password and region only need to be non-empty.
            _userName.AddValidation(new IsNotNullOrEmptyRule<string>
            {
                ValidationMessage = "A username is required."
            },
            new IsValidEmailRule<string>
            {
                ValidationMessage = "Username must be a valid email."
            });
            _password.AddValidation(new IsNotNullOrEmptyRule<string>
            {
                ValidationMessage = "A password is required."
            });
            _region.AddValidation(new IsNotNullOrEmptyRule<Region>
            {
                ValidationMessage = "A region must be selected."
            });
        }
        #endregion
    }
}
