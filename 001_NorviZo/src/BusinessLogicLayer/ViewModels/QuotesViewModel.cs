/*
 * Lists active quotes from the local quote manager, filtered by search text. It lets the user call
 * or email a contact, open a quote PDF, or pick a quote to create a project. The screen returns a
 * Project to whoever opened it: SelectQuote stores the project that the create screen returns, and
 * the next ViewAppeared closes this screen with it. Viewing and selecting a quote need a network
 * connection, and the checks report the offline case through ErrorMessage.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using NorviZo.BusinessLogicLayer.Utilities;
using Connectivity = Plugin.Connectivity.CrossConnectivity;
using NorviZo.Business_Logic_Layer.Utilities;
using NorviZo.BusinessLogicLayer.ViewModelItemWrappers;
using NorviZo.BusinessLogicLayer.ViewModels.Base;
using NorviZo.BusinessLogicLayer.Models;
using NorviZo.DataAccessLayer.Interfaces;
using NorviZo.ServiceAccessLayer;
using MvvmCross;
using MvvmCross.Commands;
using MvvmCross.Navigation;
using MvvmCross.Plugin.Email;
using MvvmCross.Plugin.PhoneCall;
using MvvmCross.ViewModels;
using static NorviZo.BusinessLogicLayer.Models.Quote;

namespace NorviZo.BusinessLogicLayer.ViewModels
{
    public class QuotesViewModel : ViewModelBaseResult<Project>
    {
        public MvxObservableCollection<QuoteItemWrapper> QuoteItemWrappers { get; internal set; } = new MvxObservableCollection<QuoteItemWrapper>();
        public ObservableProperty<string> SearchText { get; private set; } = new ObservableProperty<string>();
        public ICommand DoCallContactCommand => new MvxCommand<Contact>(CallContact);
        public ICommand DoEmailContactCommand => new MvxCommand<Contact>(EmailContact);
        /// <summary>
        /// The can-execute callbacks check connectivity, and each sets ErrorMessage when offline.
        /// Querying CanExecute while offline therefore sets the error message as a side effect.
        /// </summary>
        public ICommand DoViewQuoteCommand => new MvxCommand<Quote>(ViewQuote, CanViewQuote);
        public ICommand DoSelectQuoteCommand => new MvxCommand<Quote>(SelectQuote, CanSelectQuote);
        public bool IsSearching => !string.IsNullOrEmpty(SearchText.Value);

        /// <summary>
        /// Raised after every list rebuild, once IsEmpty has been updated.
        /// </summary>
        public event EventHandler DataChanged;
        /// <summary>
        /// Stops Close from being called twice when ViewAppeared fires again after a project was
        /// created.
        /// </summary>
        private bool _isClosing = false;

        IMvxPhoneCallTask _phoneCallTask;
        IMvxComposeEmailTaskEx _composeEmailTask;

        QuoteEntityManager _quoteItemManager;
        QuoteService _quoteService;
        private IMvxNavigationService _navigationService;
        private Project _createdProject;

        void LoadData()
        {
            // The reload is synchronous, so busy is raised and cleared within this one call.
            IsBusy.Value = true;

            ReloadQuotesList();

            IsBusy.Value = false;
        }

        public override Task Initialize()
        {
            // The list is filled before the base Initialize task is returned.
            LoadData();
            return base.Initialize();
        }

        public override void ViewAppeared()
        {
            base.ViewAppeared();
            // Runs when this view reappears after the create screen closes. With a created
            // project, this screen closes and hands it back to its caller, such as
            // ProjectsViewModel.CreateProject.
            if (_createdProject != null)
            {
                if (!_isClosing)
                {
                    _isClosing = true;
                    _navigationService.Close(this, _createdProject);
                }
            }
        }

        public QuotesViewModel(IMvxNavigationService navigationService, IMvxPhoneCallTask phoneCallTask, IMvxComposeEmailTaskEx composeEmailTask, ILogger logger) : base(logger)
        {
            _navigationService = navigationService;
            _phoneCallTask = phoneCallTask;
            _composeEmailTask = composeEmailTask;
            var entityManagerFactory = Mvx.IoCProvider.Resolve<IEntityManagerFactory>();

            _quoteItemManager = entityManagerFactory.Get().GetEntityManager<QuoteEntityManager>();
            _quoteService = new QuoteService();

            SearchText.PropertyChanged += SearchTextDidChange;
        }

        bool CanViewQuote(Quote quote)
        {
            if (Connectivity.Current.IsConnected)
            {
                return true;
            }
            else
            {
                ErrorMessage.Value = "Cannot view the quote when you are offline.";
                return false;
            }
        }

        void ViewQuote(Quote quote)
        {
            _navigationService.Navigate<QuotePDFViewModel, Quote>(quote);
        }

        public void Cancel()
        {
            _navigationService.Close(this);
        }

        async void SelectQuote(Quote quote)
        {
            // A null result, when the create screen is dismissed, leaves _createdProject null, so
            // the quote list stays open on return.
            var createdProject = await _navigationService.Navigate<CreateProjectViewModel, Quote, Project>(quote);
            _createdProject = createdProject;
        }

        bool CanSelectQuote(Quote quote)
        {
            if (Connectivity.Current.IsConnected)
            {
                return true;
            }
            else
            {
                ErrorMessage.Value = "Cannot create a project when you are offline.";
                return false;
            }
        }

        private void CallContact(Contact contact)
        {
            // FirstName is passed as the name shown with the phone number.
            _phoneCallTask.MakePhoneCall(contact.FirstName, contact.Phone);
        }

        private void EmailContact(Contact contact)
        {
            // When the device can't send email, only an error message is set.
            if (_composeEmailTask.CanSendEmail)
            {
                _composeEmailTask.ComposeEmail(contact.Email);
            }
            else
            {
                ErrorMessage.Value = "This device isn't configured to send emails.";
            }
        }

        void SearchTextDidChange(object sender, PropertyChangedEventArgs e)
        {
            var searchText = SearchText.Value;
            // An empty search becomes a null argument, so ActiveQuotesOnly receives either null or
            // a non-empty string.
            if (string.IsNullOrEmpty(searchText))
            {
                ReloadQuotesList();
                return;
            }
            ReloadQuotesList(searchText);
        }

        void ReloadQuotesList(string searchText = null)
        {
            // Cleared before the query runs, so if ActiveQuotesOnly throws, the list is left
            // empty.
            QuoteItemWrappers.Clear();
            List<Quote> quotes = _quoteItemManager.ActiveQuotesOnly(searchText);

            QuoteItemWrappers.AddRange(quotes.Select((q) => new QuoteItemWrapper(this, q)));
            IsEmpty.Value = QuoteItemWrappers.Count <= 0;

            DataChanged?.Invoke(this, EventArgs.Empty);
        }
    }
}
