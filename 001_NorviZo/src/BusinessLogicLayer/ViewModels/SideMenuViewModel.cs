/*
 * Builds the dashboard's side menu: a fixed list of entries, each mapped by its SideMenuItemType
 * to one screen in MenuSelected. It also offers commands to call or e-mail the user's client
 * contact and to open the terms of use. The contact is looked up once in the constructor through
 * the user and contact entity managers. The call and e-mail commands can run only while it was
 * found.
 */
using System;
using System.Collections.Generic;
using System.Windows.Input;
using MvvmCross;
using MvvmCross.Commands;
using MvvmCross.Navigation;
using MvvmCross.Plugin.Email;
using MvvmCross.Plugin.PhoneCall;
using MvvmCross.Plugin.WebBrowser;
using NorviZo.Business_Logic_Layer.Utilities;
using NorviZo.BusinessLogicLayer.Models;
using NorviZo.BusinessLogicLayer.ViewModels.Base;
using NorviZo.DataAccessLayer.Interfaces;
using NorviZo.PresentationAttributes;

namespace NorviZo.BusinessLogicLayer.ViewModels
{
    /// <summary>
    /// One entry of the side menu.
    /// </summary>
    public class SideMenuItem
    {
        public string Title { get; private set; }
        public SideMenuItemType Type { get; private set; }

        public SideMenuItem(string title, SideMenuItemType type)
        {
            Title = title;
            Type = type;
        }
    }

    /// <summary>
    /// The dashboard's side menu: each entry opens its screen, and the user's client contact can
    /// be called or e-mailed.
    /// </summary>
    public class SideMenuViewModel : ViewModelBase
    {
        private readonly IMvxNavigationService _navigationService;
        private readonly IMvxPhoneCallTask _phoneCallTask;
        private readonly IMvxComposeEmailTaskEx _composeEmailTask;
        private readonly IMvxWebBrowserTask _webBrowserTask;
        private readonly IConfigurationSettings _configuration;

        /// <summary>
        /// Entries appear in this order; Title is the label and Type picks the screen.
        /// </summary>
        public IEnumerable<SideMenuItem> MenuItems { get; } = new List<SideMenuItem>
        {
            new SideMenuItem("Projects", SideMenuItemType.Projects),
            new SideMenuItem("Quotes", SideMenuItemType.Quotes),
            new SideMenuItem("Completed COCs", SideMenuItemType.CompletedSampleEvents),
            new SideMenuItem("Manage Team", SideMenuItemType.ManageTeam),
            new SideMenuItem("Pocket Guide", SideMenuItemType.PocketGuide),
            new SideMenuItem("My Account", SideMenuItemType.MyAccount)
        };

        /// <summary>
        /// The user's client contact, or null when none is stored.
        /// </summary>
        public Contact Contact { get; private set; }

        public ICommand DoMenuSelectionCommand => new MvxCommand<SideMenuItem>(MenuSelected);
        /// <summary>
        /// Disabled while Contact is null, so CallContact and EmailContact can read it without a
        /// check.
        /// </summary>
        public IMvxCommand DoCallContactCommand => new MvxCommand(CallContact, () => Contact != null);
        public IMvxCommand DoEmailContactCommand => new MvxCommand(EmailContact, () => Contact != null);
        /// <summary>
        /// The page address is "terms" resolved against WebServiceBaseUrl by the usual relative-URI
        /// rules.
        /// </summary>
        public IMvxCommand DoTermsOfUseCommand => new MvxCommand(() => _webBrowserTask.ShowWebPage(new Uri(_configuration.WebServiceBaseUrl, "terms").ToString()));

        public SideMenuViewModel(IMvxNavigationService navigationService, IMvxPhoneCallTask phoneCallTask,
            IMvxComposeEmailTaskEx composeEmailTask, IMvxWebBrowserTask webBrowserTask,
            IConfigurationSettings configuration, ILogger logger) : base(logger)
        {
            _navigationService = navigationService;
            _phoneCallTask = phoneCallTask;
            _composeEmailTask = composeEmailTask;
            _webBrowserTask = webBrowserTask;
            _configuration = configuration;

            var entityManagerFactory = Mvx.IoCProvider.Resolve<IEntityManagerFactory>().Get();
            // A missing current user, a user not stored locally, or one with no ClientContactId
            // all leave Contact null.
            var contactId = CurrentUser == null ? null : entityManagerFactory.GetEntityManager<UserEntityManager>().GetUserByEmail(CurrentUser.Email)?.ClientContactId;
            if (contactId.HasValue)
            {
                Contact = entityManagerFactory.GetEntityManager<ContactEntityManager>().GetContactById(contactId.Value);
            }
        }

        private void MenuSelected(SideMenuItem item)
        {
            // Types without a case here do nothing.
            switch (item.Type)
            {
                case SideMenuItemType.Projects:
                    _navigationService.Navigate<ProjectsViewModel>();
                    break;
                case SideMenuItemType.Quotes:
                    _navigationService.Navigate<QuotesSideMenuViewModel>();
                    break;
                case SideMenuItemType.CompletedSampleEvents:
                    _navigationService.Navigate<CompletedSampleEventsViewModel>();
                    break;
                case SideMenuItemType.ManageTeam:
                    _navigationService.Navigate<ManageTeamViewModel>();
                    break;
                case SideMenuItemType.PocketGuide:
                    _navigationService.Navigate<PocketGuideViewModel>();
                    break;
                case SideMenuItemType.MyAccount:
                    _navigationService.Navigate<MyAccountViewModel>();
                    break;
            }
        }

        private void CallContact()
        {
            // The contact's first name is passed as the name for the call.
            _phoneCallTask.MakePhoneCall(Contact.FirstName, Contact.Phone);
        }

        private void EmailContact()
        {
            // When the device has no e-mail set up, the user gets a message instead.
            if (_composeEmailTask.CanSendEmail)
            {
                _composeEmailTask.ComposeEmail(Contact.Email);
            }
            else
            {
                ErrorMessage.Value = "This device isn't configured to send emails.";
            }
        }
    }
}
