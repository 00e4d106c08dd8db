/*
 * Backs a form for creating a project from a quote. Prepare stores the quote id, Initialize
 * reloads that quote for the header, and the constructor fills the lab, sampler and
 * project-manager lists from the current user's account, attaches validation rules and builds the
 * form sections. The form data source methods turn a section and row index into a row count or
 * cell kind, using the email lists and the samplers collection as the view changes them.
 * CreateProject validates the form, builds an EditableProject, sends it through ProjectService,
 * saves the returned project locally and closes the view with it as the result.
 */
using NorviZo.Business_Logic_Layer.Utilities;
using NorviZo.BusinessLogicLayer.DTO;
using NorviZo.BusinessLogicLayer.DTO.Form;
using NorviZo.BusinessLogicLayer.Models;
using NorviZo.BusinessLogicLayer.Utilities;
using NorviZo.BusinessLogicLayer.ViewModels.Base;
using NorviZo.DataAccessLayer.Interfaces;
using NorviZo.ServiceAccessLayer;
using NorviZo.ServiceAccessLayer.User;
using NorviZo.Validations;
using MvvmCross;
using MvvmCross.Commands;
using MvvmCross.Navigation;
using MvvmCross.ViewModels;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;

namespace NorviZo.BusinessLogicLayer.ViewModels
{
    /// <summary>
    /// Takes a Quote as its navigation parameter and returns the created Models.Project, or null on
    /// cancel, as its navigation result.
    /// </summary>
    public class CreateProjectViewModel : ViewModelBase<Quote, Models.Project>
    {
        /// <summary>
        /// The entity managers are set only by the public constructor; the protected one leaves
        /// them all null.
        /// </summary>
        private IMvxNavigationService _navigationService;
        private AccountEntityManager _accountItemManager;
        private UserEntityManager _userItemManager;
        private QuoteEntityManager _quoteItemManager;
        private LabEntityManager _labItemManager;
        private ProjectEntityManager _projectItemManager;
        private SampleEventEntityManager _samplerItemManager;

        /// <summary>
        /// The order of entries is the section index used by GetSectionItem, GetItemsCount and
        /// FormItemTypeAt.
        /// </summary>
        public List<FormSection<CreateProjectFormSectionType>> Sections { get; private set; } = new List<FormSection<CreateProjectFormSectionType>>();

        //Please fill in the Project information which will be used for all Sample Events for this project
        #region Header
        public ObservableProperty<string> QuoteIdentifier = new ObservableProperty<string>();
        public ObservableProperty<string> QuoteName { get; private set; } = new ObservableProperty<string>();
        #endregion

        //PROJECT INFORMATION
        #region Project Info

        private int _quoteId;

        /// <summary>
        /// Must be non-empty and at most 255 characters, checked by ValidateProperties.
        /// </summary>
        private ValidatingProperty<string> _projectName = new ValidatingProperty<string>();
        public ValidatingProperty<string> ProjectName => _projectName;

        /// <summary>
        /// Filled from the current user's account in the constructor and never changed afterwards.
        /// </summary>
        public MvxObservableCollection<User> ProjectManagers = new MvxObservableCollection<User>();
        /// <summary>
        /// Set to the current user in the constructor when that user is found, so it can pass
        /// validation without a tap.
        /// </summary>
        public ValidatingProperty<User> SelectedProjectManager = new ValidatingProperty<User>();
        /// <summary>
        /// The getter builds a new command on each read, so each binding gets its own instance.
        /// </summary>
        public ICommand DoProjectManagerSelectedCommand
            => new MvxCommand<User>(user => ProjectManagerSelected(user));


        /// <summary>
        /// Has no validation rules and is passed to the project as is, which may be null.
        /// </summary>
        private ValidatingProperty<string> _office = new ValidatingProperty<string>();
        public ValidatingProperty<string> Office => _office;


        public MvxObservableCollection<Laboratory> Laboratories = new MvxObservableCollection<Laboratory>();
        public ValidatingProperty<Laboratory> SelectedLaboratory { get; private set; } = new ValidatingProperty<Laboratory>();
        public ICommand DoLaboratorySelectedCommand
             => new MvxCommand<Laboratory>(lab => LaboratorySelected(lab));


        /// <summary>
        /// Has no validation rules and is passed to the project unchanged.
        /// </summary>
        private ValidatingProperty<string> _purchaseOrder = new ValidatingProperty<string>();
        public ValidatingProperty<string> PurchaseOrder => _purchaseOrder;


        #endregion
        //SEND RESULTS TO EMAILS
        #region Send Results

        public ValidatingProperty<string> NotificationResultsEmail = new ValidatingProperty<string>();
        /// <summary>
        /// Emails that have passed the email rule, in the order they were added.
        /// </summary>
        public MvxObservableCollection<string> NotificationResults = new MvxObservableCollection<string>();
        /// <summary>
        /// Copy of NotificationResults.Count, refreshed after each add or remove so a view can bind
        /// to it.
        /// </summary>
        public ValidatingProperty<int?> NotificationResultsCount = new ValidatingProperty<int?>();
        public ICommand DoAddEmailToNotificationResultsCommand
                => new MvxCommand(() => AddEmailToNotificationResults());
        public ICommand DoRemoveEmailFromNotificationResultsCommand
                => new MvxCommand<int>(index => RemoveEmailFromNotificationResults(index));

        #endregion

        /// <summary>
        /// Entry field for the next invoice email; only AddEmailToNotificationInvoices checks it.
        /// </summary>
        public ValidatingProperty<string> NotificationInvoicesEmail = new ValidatingProperty<string>();
        public MvxObservableCollection<string> NotificationInvoices = new MvxObservableCollection<string>();
        public ValidatingProperty<int?> NotificationInvoicesCount = new ValidatingProperty<int?>();
        public ICommand DoAddEmailToNotificationInvoicesCommand
              => new MvxCommand(() => AddEmailToNotificationInvoices());
        public ICommand DoRemoveEmailFromNotificationInvoicesCommand 
            => new MvxCommand<int>(index => RemoveEmailFromNotificationInvoices(index));

        //ASSIGN SAMPLERS
        public MvxObservableCollection<User> AssignedSamplers { get; private set; } = new MvxObservableCollection<User>();
        public MvxObservableCollection<User> Samplers = new MvxObservableCollection<User>();
        public ICommand DoAssignSamplerTappedCommand
                => new MvxCommand<int>(index => AssignSamplerTapped(index));

        //OTHER INFORMATION
        public ObservableProperty<bool> IsReviewRequired = new ObservableProperty<bool>(false);

        /// <summary>
        /// Runs validation, submission and navigation as one awaited task.
        /// </summary>
        public ICommand DoCreateProjectCommand
                => new MvxAsyncCommand(CreateProject);

        #region Overridden Methods
        //Set class field based on passed parameters prior to the default Initialize() being called
        public override void Prepare(Quote parameter)
        {
            // Only the id is kept; Initialize fetches the quote again by this id.
            _quoteId = parameter.Id.Value;
        }

        public override Task Initialize()
        {
            // A missing quote gives blank header values rather than an error.
            var quote = _quoteItemManager.GetQuoteById(_quoteId);
            var identifier = quote == null ? string.Empty : quote.QuoteIdentifier;
            QuoteIdentifier.Value = identifier;
            QuoteName.Value = quote == null ? string.Empty : quote.Name;
            return base.Initialize();
        }
        #endregion

        #region Patterned Lifecycles
        /// <summary>
        /// Adds no behaviour of its own; it only calls the base.
        /// </summary>
        public override void Start()
        {
            base.Start();
        }

        public override void ViewAppeared()
        {
            base.ViewAppeared();
        }

        public override void ViewCreated()
        {
            base.ViewCreated();
        }
        #endregion

        #region Validation
        /// <summary>
        /// Runs once from the public constructor, so each rule is attached a single time.
        /// </summary>
        private void AddValidations()
        {
            _projectName.Validations.Add(new IsNotNullOrEmptyRule<string> { ValidationMessage = "A project name is required." });
            _projectName.Validations.Add(new MaxLengthRule<string> { MaxLength = 255, ValidationMessage = "Project name must be 255 characters or less." });
            SelectedProjectManager.Validations.Add(new IsSelectedRule<User> { ValidationMessage = "Project Manager must be selected." });
            SelectedLaboratory.Validations.Add(new IsSelectedRule<Laboratory> { ValidationMessage = "A lab must be selected." });
            // The two email rules are checked only when an address is added to a list, never by
            // ValidateProperties.
            NotificationResultsEmail.Validations.Add(new IsValidEmailRule<string> { ValidationMessage = "Not a valid email address." });
            NotificationInvoicesEmail.Validations.Add(new IsValidEmailRule<string> { ValidationMessage = "Not a valid email address." });
        }

        /// <summary>
        /// Checks every rule and does not stop at the first failure; Office, PurchaseOrder and the
        /// email entry fields are not checked here.
        /// </summary>
        public bool ValidateProperties()
        {
            var errors = new List<string>();
            if (!_projectName.Validate())
            {
                errors.AddRange(_projectName.Errors);
            }
            if (!SelectedProjectManager.Validate())
            {
                errors.AddRange(SelectedProjectManager.Errors);
            }
            if (!SelectedLaboratory.Validate())
            {
                errors.AddRange(SelectedLaboratory.Errors);
            }
            // Sampler assignment has no ValidatingProperty, so this check is done by hand.
            if (AssignedSamplers.Count <= 0)
            {
                errors.Add("Must assign samplers to the project.");
            }
            // With no lab and no samplers the message becomes "• A lab must be selected.\n• Must
            // assign samplers to the project.".
            var messages = errors.Select(e => string.Format("• {0}", e.Trim()));
            ErrorMessage.Value = string.Join("\n", messages);
            // On success ErrorMessage is set to an empty string, which clears earlier messages.
            return errors.Count <= 0;
        }
        #endregion

        public CreateProjectViewModel(IMvxNavigationService navigationService, ILogger logger) : base(logger)
        {
            _navigationService = navigationService;

            // The factory is resolved from the MvvmCross IoC container, and Get() is called once
            // for each manager.
            var entityFactory = Mvx.IoCProvider.Resolve<IEntityManagerFactory>();
            _accountItemManager = entityFactory.Get().GetEntityManager<AccountEntityManager>();
            _userItemManager = entityFactory.Get().GetEntityManager<UserEntityManager>();
            _quoteItemManager = entityFactory.Get().GetEntityManager<QuoteEntityManager>();
            _labItemManager = entityFactory.Get().GetEntityManager<LabEntityManager>();
            _projectItemManager = entityFactory.Get().GetEntityManager<ProjectEntityManager>();
            _samplerItemManager = entityFactory.Get().GetEntityManager<SampleEventEntityManager>();

            IUser user = CurrentUser;
            //Set Project Manager info
            if (user != null)
            {
                // The local user record is found by email; if there is no signed-in user or no
                // match, the lists stay empty and no manager is preset.
                var currentUser = _userItemManager.GetUserByEmail(user.Email);
                if (currentUser != null)
                {
                    SelectedProjectManager.Value = currentUser;

                    // Labs, samplers and project managers all come from the account linked to the
                    // current user's email.
                    var account = _accountItemManager.GetAccountByUser(currentUser.Email);
                    // Each list is cleared before it is filled.
                    Laboratories.Clear();
                    Laboratories.AddRange(account.Labs);
                    Samplers.Clear();
                    Samplers.AddRange(account.GetActiveUsers());
                    ProjectManagers.Clear();
                    ProjectManagers.AddRange(account.GetActiveProjectManagers());
                }
            }

            // Rules are added after the manager preset, so setting that value here does not run a
            // rule.
            AddValidations();

            // Added in display order: Header is section 0, ProjectInfo 1, SendResultsTo 2,
            // SendInvoicesTo 3, AssignSamplers 4 and OtherInformation 5.
            Sections.Add(new FormSection<CreateProjectFormSectionType>(CreateProjectFormSectionType.Header,
                "Please fill in the Project information which will be used for all Sample Events for this project"));
            Sections.Add(new FormSection<CreateProjectFormSectionType>(CreateProjectFormSectionType.ProjectInfo,
                "Project Information".ToUpper()));
            Sections.Add(new FormSection<CreateProjectFormSectionType>(CreateProjectFormSectionType.SendResultsTo,
               "Send Results To".ToUpper()));
            Sections.Add(new FormSection<CreateProjectFormSectionType>(CreateProjectFormSectionType.SendInvoicesTo,
               "Send Invoices To".ToUpper()));
            Sections.Add(new FormSection<CreateProjectFormSectionType>(CreateProjectFormSectionType.AssignSamplers,
               "Assign Samplers".ToUpper()));
            Sections.Add(new FormSection<CreateProjectFormSectionType>(CreateProjectFormSectionType.OtherInformation,
               "Other Information".ToUpper()));
        }

        /// <summary>
        /// Sets up only the logger: no navigation service, entity managers, validation rules or
        /// sections.
        /// </summary>
        protected CreateProjectViewModel(ILogger logger) : base(logger)
        {

        }

        #region Email

        /// <summary>
        /// An invalid address is not added and stays in the entry field for editing; the count is
        /// refreshed either way.
        /// </summary>
        private void AddEmailToNotificationResults()
        {
            if (NotificationResultsEmail.Validate())
            {
                NotificationResults.Add(NotificationResultsEmail.Value);
                // Clearing the field after a successful add readies it for the next address.
                NotificationResultsEmail.Value = null;
            }
            NotificationResultsCount.Value = NotificationResults.Count;
        }

        /// <summary>
        /// The index is a position in NotificationResults, not a row number, because row 0 of the
        /// section is the add cell; the second listed email is row 2 but index 1.
        /// </summary>
        private void RemoveEmailFromNotificationResults(int index)
        {
            NotificationResults.RemoveAt(index);
            NotificationResultsCount.Value = NotificationResults.Count;
        }

        /// <summary>
        /// Behaves the same as the results version, using the invoice field, list and count.
        /// </summary>
        private void AddEmailToNotificationInvoices()
        {
            if (NotificationInvoicesEmail.Validate())
            {
                NotificationInvoices.Add(NotificationInvoicesEmail.Value);
                NotificationInvoicesEmail.Value = null;
            }
            NotificationInvoicesCount.Value = NotificationInvoices.Count;
        }

        /// <summary>
        /// Like the results version, the index counts from the first email, not from the add row.
        /// </summary>
        private void RemoveEmailFromNotificationInvoices(int index)
        {
            NotificationInvoices.RemoveAt(index);
            NotificationInvoicesCount.Value = NotificationInvoices.Count;
        }
        #endregion

        /// <summary>
        /// Uses the collection's Contains, so the match follows User's equality.
        /// </summary>
        public bool IsSamplerAssigned(User sampler)
        {
            return AssignedSamplers.Contains(sampler);
        }

        /// <summary>
        /// The index is both a row in the AssignSamplers section and a position in Samplers,
        /// because that section's row count is Samplers.Count.
        /// </summary>
        private void AssignSamplerTapped(int index)
        {
            //User selected a cell to assign to this event, toggle the assigned state
            var sampler = Samplers[index];
            if (IsSamplerAssigned(sampler))
            {
                AssignedSamplers.Remove(sampler);
            }
            else
            {
                AssignedSamplers.Add(sampler);
            }
        }

        private void ProjectManagerSelected(User user)
        {
            SelectedProjectManager.Value = user;
        }

        private void LaboratorySelected(Laboratory lab)
        {
            SelectedLaboratory.Value = lab;
        }

        /// <summary>
        /// Returns null on any exception after putting a message in ErrorMessage; the caller treats
        /// null as failure.
        /// </summary>
        private async Task<Models.Project> SubmitProject(EditableProject edprj)
        {
            var projectService = new ProjectService();
            Models.Project projectSucceeded = null;
            try
            {
                // IsBusy stays true only while the call is in flight, and the finally block resets
                // it on both success and failure.
                IsBusy.Value = true;
                projectSucceeded = await projectService.CreateNewProject(edprj);
            }
            catch (OfflineException)
            {
                // OfflineException is caught before the general handler, which C# requires for the
                // more specific type.
                ErrorMessage.Value = "Cannot create a project when you are offline.";
            }
            catch (Exception e)  //Exception handler
            {
                ErrorMessage.Value = e.Message;
            }
            finally
            {
                IsBusy.Value = false;
            }
            return projectSucceeded;
        }

        /// <summary>
        /// A failed validation returns early with ErrorMessage already set by ValidateProperties.
        /// </summary>
        private async Task CreateProject()
        {
            var isValid = this.ValidateProperties();

            if (!isValid)
            {
                return;
            }

            List<string> assignedSamplersEmail = new List<string>();
            List<string> resultsEmail = new List<string>();
            List<string> invoicesEmail = new List<string>();

            // The current time, rounded by DateHelper to a one-hour step, is passed as both of the
            // last two dates of the project.
            var newDate = DateHelper.Round(DateTime.Now, TimeSpan.FromHours(1.0f));
            //Assign Samplers
            foreach (var sampler in AssignedSamplers)
            {
                assignedSamplersEmail.Add(sampler.Email);
            }

            //Send Results To
            resultsEmail.AddRange(NotificationResults);

            //Send Invoices To
            invoicesEmail.AddRange(NotificationInvoices);

            //Populate the EditableProject Object
            EditableProject item = new EditableProject(
            _quoteId,
            ProjectName.Value,
            SelectedProjectManager.Value.Email,
            IsReviewRequired.Value,
            assignedSamplersEmail,
            SelectedLaboratory.Value?._LabRefId,
            Office.Value,
            PurchaseOrder.Value,
            resultsEmail,
            invoicesEmail,
            string.Empty,
            newDate,
            newDate);

            // The project is saved locally and the view closed only when the service returned a
            // project; on failure the form stays open with the error shown.
            var projectSucceeded = await SubmitProject(item);
            if (projectSucceeded != null)
            {
                _projectItemManager.Save(projectSucceeded);
                await _navigationService.Close(this, projectSucceeded);
            }
        }
        /// <summary>
        /// Closes the view with a null result, which the caller receives as the cancel result.
        /// </summary>
        public async void Cancel()
        {
            await _navigationService.Close(this, null);
        }
        #region Form data source
        /// <summary>
        /// The List indexer throws ArgumentOutOfRangeException for an index outside 0 to 5.
        /// </summary>
        public FormSection<CreateProjectFormSectionType> GetSectionItem(int section)
        {
            return Sections[section];
        }

        public int NumberOfSections()
        {
            return Sections.Count;
        }

        /// <summary>
        /// Row counts follow the current data: with two results emails the SendResultsTo section
        /// has 3 rows, the add cell plus one per email.
        /// </summary>
        public int GetItemsCount(int section)
        {
            var formSection = GetSectionItem(section);
            switch (formSection.Type)
            {
                case CreateProjectFormSectionType.Header:
                    return 0;
                case CreateProjectFormSectionType.ProjectInfo:
                    // Matches the six cases 0 to 5 in ProjectInfoFormTypeAt.
                    return 6;
                case CreateProjectFormSectionType.SendResultsTo:
                    return NotificationResults.Count + 1;
                case CreateProjectFormSectionType.SendInvoicesTo:
                    return NotificationInvoices.Count + 1;
                case CreateProjectFormSectionType.AssignSamplers:
                    // Counts every available sampler, not only assigned ones; each row toggles its
                    // own sampler.
                    return Samplers.Count;
                case CreateProjectFormSectionType.OtherInformation:
                    // Row 0 is the review toggle and row 1 the submit button, as in
                    // FormItemTypeAt.
                    return 2;
            }
            // Reached only for a section type not listed above.
            return 0;
        }

        /// <summary>
        /// Returns null for Header rows and for any row the section does not define.
        /// </summary>
        public CreateProjectFormItemType? FormItemTypeAt(int section, int item)
        {
            var formSection = Sections[section];
            switch (formSection.Type)
            {
                case CreateProjectFormSectionType.Header:
                    return null;
                case CreateProjectFormSectionType.ProjectInfo:
                    return ProjectInfoFormTypeAt(item);
                case CreateProjectFormSectionType.SendResultsTo:
                case CreateProjectFormSectionType.SendInvoicesTo:
                    // Both email sections share one layout: row 0 adds an email and every later
                    // row is a removable email.
                    return item == 0 ? CreateProjectFormItemType.AddEmail : CreateProjectFormItemType.RemovableEmail;
                case CreateProjectFormSectionType.AssignSamplers:
                    return CreateProjectFormItemType.SelectSampler;
                case CreateProjectFormSectionType.OtherInformation:
                    return item == 0 ? CreateProjectFormItemType.ReviewRequired : CreateProjectFormItemType.Submit;
            }
            return null;
        }

        /// <summary>
        /// Returns null for any row outside 0 to 5, which GetItemsCount never asks for.
        /// </summary>
        private CreateProjectFormItemType? ProjectInfoFormTypeAt(int item)
        {
            switch (item)
            {
                case 0:
                    return CreateProjectFormItemType.QuoteNumber;
                case 1:
                    return CreateProjectFormItemType.ProjectName;
                case 2:
                    return CreateProjectFormItemType.ProjectManager;
                case 3:
                    return CreateProjectFormItemType.Office;
                case 4:
                    return CreateProjectFormItemType.Lab;
                case 5:
                    return CreateProjectFormItemType.PurchaseOrder;
            }
            return null;
        }
        #endregion
    }
}
