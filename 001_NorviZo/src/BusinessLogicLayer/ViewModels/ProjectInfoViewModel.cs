/*
 * Shows a project's details and lets the user open the project's quote or edit it. Prepare stores
 * the project. Initialize fills the bound fields through ReloadData and builds the ordered list of
 * row types, leaving out the Quote row for users who are not project managers. EditInfo opens the
 * edit screen when the device is online. A non-null result from that screen replaces the project,
 * reloads every field and raises DataChanged. Cancel closes this screen and returns the current
 * project, so the caller receives any edits.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows.Input;
using NorviZo.Business_Logic_Layer.Utilities;
using NorviZo.BusinessLogicLayer.DTO.Form;
using NorviZo.BusinessLogicLayer.Models;
using NorviZo.BusinessLogicLayer.Utilities;
using NorviZo.BusinessLogicLayer.ViewModels.Base;
using NorviZo.DataAccessLayer.Interfaces;
using MvvmCross;
using MvvmCross.Commands;
using MvvmCross.Navigation;

namespace NorviZo.BusinessLogicLayer.ViewModels
{
    /// <summary>
    /// Both the input and the result are a Project: the one passed in, or its edited replacement.
    /// </summary>
    public class ProjectInfoViewModel : ViewModelBase<Project, Project>
    {
        IMvxNavigationService _navigationService;
        QuoteEntityManager _quoteItemManager;
        LabEntityManager _labItemManager;

        /// <summary>
        /// The source of every displayed value. It is replaced when an edit returns a new project.
        /// </summary>
        Project _project;
        /// <summary>
        /// Kept by ReloadData so that ViewQuote opens the same quote whose name is displayed.
        /// </summary>
        Quote _quote;

        /// <summary>
        /// Raised after a successful edit, once the fields already hold the new values.
        /// </summary>
        public event EventHandler DataChanged;

        public ICommand DoViewQuoteCommand => new MvxCommand(ViewQuote);

        public bool CanEdit
        {
            get
            {
                var email = CurrentUser.Email;
                var pmEmail = _project.ProjectManager.Email;
                return email.Equals(pmEmail, StringComparison.OrdinalIgnoreCase);
            }
        }

        public bool CanViewQuote
        {
            get
            {
                return CurrentUser.IsProjectManager;
            }
        }

        /// <summary>
        /// The order of this list is the order in which rows are shown.
        /// </summary>
        public List<ProjectInfoItemType> ListItems { get; private set; } = new List<ProjectInfoItemType>();
        public ObservableProperty<string> ProjectName { get; private set; } = new ObservableProperty<string>();
        public ObservableProperty<string> Lab { get; private set; } = new ObservableProperty<string>();
        public ObservableProperty<string> Office { get; private set; } = new ObservableProperty<string>();
        public ObservableProperty<User> ProjectManager { get; private set; } = new ObservableProperty<User>();
        public ObservableProperty<string> PurchaseOrder { get; private set; } = new ObservableProperty<string>();
        public List<string> SendResultsTo { get; private set; } = new List<string>();
        public List<string> SendInvoicesTo { get; private set; } = new List<string>();
        public List<User> AssignedSamplers { get; private set; } = new List<User>();
        public ObservableProperty<string> QuoteIdentifier { get; private set; } = new ObservableProperty<string>();
        public ObservableProperty<string> QuoteName { get; private set; } = new ObservableProperty<string>();
        public ObservableProperty<string> ReviewCocRequired { get; private set; } = new ObservableProperty<string>();

        public ProjectInfoViewModel(IMvxNavigationService navigationService, ILogger logger) : base(logger)
        {
            _navigationService = navigationService;
            var manager = Mvx.IoCProvider.Resolve<IEntityManagerFactory>();
            _quoteItemManager = manager.Get().GetEntityManager<QuoteEntityManager>();
            _labItemManager = manager.Get().GetEntityManager<LabEntityManager>();
        }

        public override void Prepare(Project parameter)
        {
            _project = parameter;
        }

        public override Task Initialize()
        {
            // Fills every field before the row list is built.
            ReloadData();
            ListItems.AddRange(new List<ProjectInfoItemType>()
            {
                ProjectInfoItemType.ProjectName,
                ProjectInfoItemType.ProjectManager,
                ProjectInfoItemType.Office,
                ProjectInfoItemType.Lab,
                ProjectInfoItemType.PurchaseOrder,
                ProjectInfoItemType.SendResultsTo,
                ProjectInfoItemType.SendInvoicesTo,
                ProjectInfoItemType.AssignSamplers,
                ProjectInfoItemType.Quote,
                ProjectInfoItemType.ReviewRequired
            });
            if (!CanViewQuote)
            {
                // Removes the Quote row for users who are not project managers, which leaves nine
                // rows.
                ListItems.Remove(ProjectInfoItemType.Quote);
            }
            return base.Initialize();
        }

        public async Task Cancel()
        {
            // Returns the current project, which may be the edited one, to the screen that opened
            // this one.
            await _navigationService.Close(this, _project);
        }

        public async Task EditInfo()
        {
            // Editing needs a network connection, so an offline user only gets an error message.
            if (!Plugin.Connectivity.CrossConnectivity.Current.IsConnected)
            {
                ErrorMessage.Value = "Cannot edit a project when you are offline.";
                return;
            }
            var result = await _navigationService.Navigate<EditProjectInfoViewModel, Project, Project>(_project);
            // A null result means the edit screen closed without an update, so nothing changes.
            if (result != null)
            {
                _project = result;
                ReloadData();
                DataChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        void ReloadData()
        {
            ProjectManager.Value = _project.ProjectManager;
            ProjectName.Value = _project.Name;
            // A null purchase order is displayed as "Not Set"; the same applies to the office
            // below.
            PurchaseOrder.Value = _project.PurchaseOrderNumber ?? "Not Set";
            Office.Value = _project.Office ?? "Not Set";
            // The lab is looked up only when the project has a lab with an Id. Otherwise Lab keeps
            // its previous value.
            if (_project.Lab != null && _project.Lab.Id.HasValue)
            {
                var lab = _labItemManager.GetLabById(_project.Lab.Id.Value);
                Lab.Value = lab.Address;
            }

            // Each list is cleared before it is refilled, so calling this again after an edit does
            // not duplicate entries.
            SendResultsTo.Clear();
            SendResultsTo.AddRange(_project.NotificationResults);

            SendInvoicesTo.Clear();
            SendInvoicesTo.AddRange(_project.NotificationInvoices);

            AssignedSamplers.Clear();
            AssignedSamplers.AddRange(_project.Samplers);
            // Maps RequiresApproval onto the display text "Yes" or "No".
            ReviewCocRequired.Value = _project.RequiresApproval.Value ? "Yes" : "No";

            // Reads the quote from the local quote manager by the project's QuoteId and caches it
            // for ViewQuote.
            _quote = _quoteItemManager.GetQuoteById(_project.QuoteId.Value);
            QuoteIdentifier.Value = _quote.QuoteIdentifier;
            QuoteName.Value = _quote.Name;
        }

        void ViewQuote()
        {
            // Opens the PDF screen for the quote that ReloadData loaded last.
            _navigationService.Navigate<QuotePDFViewModel, Quote>(_quote);
        }
    }
}
