/*
 * Builds a three-section team screen for the signed-in user's account: an invite row, the active
 * and suspended members, and the pending invitations. ReloadUser rebuilds both member lists from
 * the locally stored account. It runs from cache in Initialize, again after the background profile
 * sync, and after each successful invite or resend. Invites and status changes go to the user
 * service. A returned or updated User is merged into the account's user list by email and written
 * back through the user and account entity managers. Failures surface through ErrorMessage, and
 * BusyState brackets each service call.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using NorviZo.BusinessLogicLayer.DTO.Form;
using NorviZo.BusinessLogicLayer.ViewModels.Base;
using MvvmCross.Commands;
using MvvmCross.Navigation;
using MvvmCross.ViewModels;
using System.Windows.Input;
using NorviZo.ServiceAccessLayer.User;
using NorviZo.Interfaces;
using MvvmCross.Plugin.PhoneCall;
using NorviZo.Validations;
using NorviZo.BusinessLogicLayer.Utilities;
using NorviZo.BusinessLogicLayer.Models;
using NorviZo.ServiceAccessLayer;
using NorviZo.Business_Logic_Layer.Utilities;
using NorviZo.BusinessLogicLayer.ViewModelItemWrappers;
using NorviZo.DataAccessLayer.Interfaces;

namespace NorviZo.BusinessLogicLayer.ViewModels
{
    public class ManageTeamViewModel: ViewModelBase
    {
      

        #region Properties

        readonly IMvxNavigationService _navigationService;

        readonly IMvxPhoneCallTask _phoneCallTask;

        private UserEntityManager _userItemManager;
        private AccountEntityManager _accountItemManager;
        private ContactEntityManager _contactItemManager;
        private readonly IUserPreferenceHelper _userPreferenceHelper;
        private LabEntityManager _labItemManager;
        private IUserService _userService;


        /// <summary>
        /// Set by ReloadUser from the stored account. SaveUser reads its Email to find the account,
        /// so ReloadUser must have run first.
        /// </summary>
        private User _currentUserDetails;
        public User CurrentUserDetails
        {
            get
            {
                return _currentUserDetails;
            }
            set
            {
                _currentUserDetails = value;
            }
        }


        private User _userNeedsToUpdateStatus; 
        public User UserNeedsToUpdateStatus
        {
            get
            {
                return _userNeedsToUpdateStatus;
            }
            set
            {
                _userNeedsToUpdateStatus = value;
                RaisePropertyChanged(() => UserNeedsToUpdateStatus);
            }
        }

        /// <summary>
        /// Users always starts with the current user, followed by the other Active or Suspended
        /// members. PendingUsers holds every Pending entry in account order.
        /// </summary>
        public MvxObservableCollection<ManageTeamUserWrapper> Users { get; private set; } = new MvxObservableCollection<ManageTeamUserWrapper>();
        public MvxObservableCollection<ManageTeamUserWrapper> PendingUsers { get; private set; } = new MvxObservableCollection<ManageTeamUserWrapper>();
        public ValidatingProperty<string> InviteUserEmail { get; private set; } = new ValidatingProperty<string>();
        public ValidatingProperty<string> ReInviteUserEmail { get; private set; } = new ValidatingProperty<string>();

        #region Commands

        public ICommand DoInviteUserCommand
        {
            // Each read builds a new command. CanInviteUser is its can-execute check, and it also
            // rewrites ErrorMessage whenever it runs.
            get { return new MvxAsyncCommand(InviteNewUser, CanInviteUser); }
        }

        public IMvxCommand DoResendInviteCommand
        {
            get
            {
                // The bound User is the command parameter. The Task from ResendInvitation is
                // awaited inside the lambda, so the command never sees its bool result.
                return new MvxCommand<User>(async (user) => await ResendInvitation(user));
            }
        }

        public ICommand DoUpdateUserStatusCommand
        {
            get { return new MvxCommand<User>(async (user) => await UpdateUserStatus(user)); }
        }

        #endregion

        public List<FormSection<ManageTeamFormSectionType>> Sections { get; private set; } = new List<FormSection<ManageTeamFormSectionType>>();

        #endregion

        #region ICommands

        public ICommand DoMakePhoneCallCommand
        {
            get { return new MvxCommand<User>(CallUser); }
        }

        private void CallUser(User user)
        {
            // Dials only when a mobile number is present; FullName is passed along with it.
            if (!string.IsNullOrEmpty(user.Mobile))
                _phoneCallTask.MakePhoneCall(user.FullName, user.Mobile);
        }
        #endregion

        #region Constructor

        public ManageTeamViewModel(IMvxNavigationService navigationService, IMvxPhoneCallTask phoneCallTask, IUserPreferenceHelper userPreferenceHelper, ILogger logger) : base(logger)
        {
            this._navigationService = navigationService;
            this._phoneCallTask = phoneCallTask;
            // Each entity manager is fetched through the IoC-resolved factory, calling Get() once
            // per manager.
            var entityManagerFactory = MvvmCross.Mvx.IoCProvider.Resolve<IEntityManagerFactory>();
            _userItemManager = entityManagerFactory.Get().GetEntityManager<UserEntityManager>();
            _accountItemManager = entityManagerFactory.Get().GetEntityManager<AccountEntityManager>();
            _labItemManager = entityManagerFactory.Get().GetEntityManager<LabEntityManager>();
            _contactItemManager = entityManagerFactory.Get().GetEntityManager<ContactEntityManager>();
            _userPreferenceHelper = userPreferenceHelper;
            _userService = new UserService();

            // The order added here fixes the section indexes (0 invite, 1 users, 2 pending) that
            // GetItemsCount and FormItemTypeAt look up.
            Sections.Add(new FormSection<ManageTeamFormSectionType>(ManageTeamFormSectionType.InviteNewUser, "Add Sampler".ToUpper()));
            Sections.Add(new FormSection<ManageTeamFormSectionType>(ManageTeamFormSectionType.UserDesplay, "Users".ToUpper()));
            Sections.Add(new FormSection<ManageTeamFormSectionType>(ManageTeamFormSectionType.Pending, "Pending".ToUpper()));

            // Only the new-invite email gets a rule. ReInviteUserEmail has none, and resends use
            // the user's stored email instead.
            InviteUserEmail.Validations.Add(new IsValidEmailRule<string>
            {
                ValidationMessage = "Not a valid email address."
            });
        }
        #endregion


        #region Helpers

        public override Task Initialize()
        {
            ReloadUser();
            // Not awaited, so Initialize finishes before the fetch; a failure only sets
            // ErrorMessage and the cached lists stay. Started on the calling (main) thread, so the
            // lists the screen is showing are reloaded there, not from a pool thread.
            _ = FetchUser();
            return base.Initialize();
        }

        private async Task FetchUser()
        {
            User userDetails = null;
            try
            {
                // If the sync throws, userDetails stays null, so the identity and the lists are
                // left as they were.
                userDetails = await UserProfileHelper.GetUserAndSync(_userService, _userItemManager, _labItemManager, _accountItemManager,_contactItemManager ,_userPreferenceHelper);
            }
            catch (Exception ex)
            {
                ErrorMessage.Value = ex.Message;
            }

            if(userDetails!= null)
            {
                // The identity is replaced before ReloadUser so that CurrentUser already carries
                // the freshly synced profile when the lists are rebuilt.
                var user = new AuthenticatedUser(userDetails.Email, userDetails.FirstName, userDetails.LastName, userDetails.Mobile, userDetails.Office, userDetails.Role, userDetails.Status);
                IdentityManager.Shared.SetIdentity(user);
                ReloadUser();
            }

           
        }


        private void ReloadUser()
        {
            var user = CurrentUser;
            // The account is located by the email of the current identity.
            var account = _accountItemManager.GetAccountByUser(user.Email);

            // Find gives null when the current email is not among the account's users.
            _currentUserDetails = account.Users.Find(x => x.Email == user.Email);
            PendingUsers.Clear();
            foreach (var i in account.Users.FindAll( x => x.Status == User.StatusEnum.Pending))
            {
                PendingUsers.Add(new ManageTeamUserWrapper(i, this)); ;
            }
           
            // Example: the account holds self (Active), B (Active), C (Suspended) and D (Pending).
            // Users becomes [self, B, C] and PendingUsers becomes [D].
            var remaining = account.Users.FindAll(x => (x.Email != user.Email && ((x.Status == User.StatusEnum.Active) || (x.Status == User.StatusEnum.Suspended))));

            Users.Clear();

            Users.Add(new ManageTeamUserWrapper(_currentUserDetails, this)); 

            foreach (var item in remaining)
            {
                Users.Add(new ManageTeamUserWrapper(item, this));
            }
        }

        public int NumberOfSections()
        {
            return Sections.Count;
        }

        /// <summary>
        /// The invite section always shows one row; the other two track their collections' counts.
        /// </summary>
        public int GetItemsCount(int section)
        {
            ManageTeamFormSectionType formItemType = GetSectionItem(section).Type;

            switch (formItemType)
            {
                case ManageTeamFormSectionType.InviteNewUser: return 1;
                case ManageTeamFormSectionType.UserDesplay:   return Users.Count;
                case ManageTeamFormSectionType.Pending: return PendingUsers.Count;
                default: return 0;
            }
        }

        public FormSection<ManageTeamFormSectionType> GetSectionItem(int section)
        { 
            return Sections[section];
        }

        /// <summary>
        /// The item index is not used here. Every row in a section has the same form item type, and
        /// an unmatched section type yields null.
        /// </summary>
        public ManageTeamFormItemType? FormItemTypeAt(int section, int item)
        {
            var type = Sections[section].Type;
            switch (type)
            {
                case ManageTeamFormSectionType.InviteNewUser: return ManageTeamFormItemType.InviteUser;
                case ManageTeamFormSectionType.UserDesplay: return ManageTeamFormItemType.UserDetail;
                case ManageTeamFormSectionType.Pending: return ManageTeamFormItemType.PendingUser;
               
            }

            return null;
        }

        /// <summary>
        /// The entry field is cleared whether or not the invite succeeded.
        /// </summary>
        public async Task<bool> InviteNewUser()
        {
            var result = await InviteUser(InviteUserEmail.Value);
            InviteUserEmail.Value = "";
            return result;
        }

        public async Task<bool> ResendInvitation(User user)
        {
            return await InviteUser(user.Email);
        }

        public void Cancel()
        {
            Logger.Debug("Cancelled");
        }

        /// <summary>
        /// Example: for an invalid address, ErrorMessage becomes "• Not a valid email address." and
        /// the result is false. For a valid one it becomes an empty string and the result is true.
        /// </summary>
        private bool CanInviteUser()
        {
            var errorList = new List<string>();
         
            if (!InviteUserEmail.Validate())
            {
                errorList.AddRange(InviteUserEmail.Errors);
            }

            var errorMessages = errorList.Select(e => $"• {e.Trim()}");

            ErrorMessage.Value = string.Join("\n", errorMessages);

            return errorList.Count == 0;
        }

        /// <summary>
        /// The result is true only when the service returned a user. Either kind of exception
        /// leaves it null, so the result is false and the message is shown.
        /// </summary>
        private async Task<bool> InviteUser(string email)
        {
            BusyState.Value = Models.BusyState.Request;

            User inviteResult = null;
            try
            {
                inviteResult = await _userService.InviteUserAsync(email);
                if (inviteResult != null)
                {
                    SaveUser(inviteResult);
                    ReloadUser();
                }
               
            }
            catch (NorviZo.ServiceAccessLayer.APIException ex)
            {
                ErrorMessage.Value = ex.Message;
            }
            catch (Exception ex)
            {
                ErrorMessage.Value = ex.Message;
            }
            finally
            {
                BusyState.Value = Models.BusyState.Idle;
            }

            return inviteResult != null;
        }

        /// <summary>
        /// Overwrites every entry whose email matches the given user, or appends the user if none
        /// matches. Then it syncs the user list and the account to local storage.
        /// </summary>
        private void SaveUser(User user)
        {
            var account =   _accountItemManager.GetAccountByUser(_currentUserDetails.Email);
            var userInList = false;
            for(int i = 0; i< account.Users.Count; i++)
            {
                if(account.Users[i].Email == user.Email)
                {
                    account.Users[i] = user;
                    userInList = true;
                }
            }

            if(!userInList)
            {
                account.Users.Add(user);
            }

            if (account.Users != null)
            {
                _userItemManager.SyncUsers(account.Users);
            }

            _accountItemManager.SyncAccount(new List<Account> { account });

        }

        /// <summary>
        /// The lists are not rebuilt here. The wrapper rows keep showing the same User objects
        /// whose Status was changed in place.
        /// </summary>
        public async Task<bool> UpdateUserStatus(User user)
        {
            // The status is flipped before the request so that the service receives the new value.
            // For example, an Active user is sent as Suspended.
            user.Status = NextStatus(user.Status);


            BusyState.Value = Models.BusyState.Request;

            var result = false;
            try
            {
                // A blank mobile is sent as ten zeros. After success it is turned back into an
                // empty string before the user is saved locally.
                user.Mobile = string.IsNullOrWhiteSpace(user.Mobile) ? "0000000000" : user.Mobile;
                result = await _userService.UpdateUserStatusAsync(user);
                if (result)
                {
                    user.Mobile = user.Mobile == "0000000000" ? string.Empty: user.Mobile;
                    SaveUser(user);
                }
                else
                {
                    // A refused update applies NextStatus again. For Active or Suspended users
                    // this gives back the value they had before.
                    user.Status = NextStatus(user.Status);
                }
            }
            catch (NorviZo.ServiceAccessLayer.APIException ex)
            {
                user.Status = NextStatus(user.Status);
                this.ErrorMessage.Value = ex.Message;
            }
            catch (Exception ex)
            {
                // On an unexpected exception the flipped status and any zero-filled mobile are
                // restored, and the message is shown.
                user.Status = NextStatus(user.Status);
                user.Mobile = user.Mobile == "0000000000" ? string.Empty : user.Mobile;
                this.ErrorMessage.Value = ex.Message;
                Logger.Error("Unknown exception updating user status", ex);
            }
            finally
            {
                BusyState.Value = Models.BusyState.Idle;
            }

            return result;
        }

        /// <summary>
        /// Toggles Active and Suspended. Pending and any other status map to Active.
        /// </summary>
        private User.StatusEnum NextStatus(User.StatusEnum currentStatus)
        {
            switch (currentStatus)
            {
                case User.StatusEnum.Active: return User.StatusEnum.Suspended;
                case User.StatusEnum.Suspended: return User.StatusEnum.Active;
                default: return User.StatusEnum.Active;
            }
        }

        #endregion

    }
}
