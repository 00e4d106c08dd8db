/*
 * Edits an existing project through a sectioned form. Prepare stores the project to edit, and
 * Initialize copies its fields into observable and validating properties. Initialize also fills
 * the lab, sampler and project manager choice lists from the current user's account, so Prepare
 * must run before Initialize. Commands change those properties, and SaveProject validates them,
 * copies them into an EditableProject DTO and sends it to ProjectService. On success it stores the
 * returned project locally and closes with it as the result. NumberOfSections, GetItemsCount,
 * GetSectionItem and FormItemTypeAt tell the view which cell belongs at each section and row.
 */
using NorviZo.Business_Logic_Layer.Utilities;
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
    /// Receives the project to edit as its navigation parameter and returns the project sent back
    /// by the service as its result, only after a successful save.
    /// </summary>
    public class EditProjectInfoViewModel :
        ViewModelBase<
            Models.Project,//prepare()
            Models.Project//return value
        >
    {
        /// <summary>
        /// Used to close this view model, without a result on Cancel and with the saved project on
        /// a successful save.
        /// </summary>
        IMvxNavigationService _navigationService;

        /// <summary>
        /// Set only by Prepare. Initialize reads its fields and SaveProject reads its QuoteId and
        /// Id, so both fail if Prepare has not run first.
        /// </summary>
        Models.Project _project;

        #region Entity managers

        /// <summary>
        /// Initialize looks up quotes and labs and reads the account's choice lists, and
        /// SaveProject stores the updated project through the project manager.
        /// </summary>
        AccountEntityManager _accountItemManager;
        QuoteEntityManager _quoteItemManager;
        LabEntityManager _labItemManager;
        ProjectEntityManager _projectItemManager;

        #endregion

        /// <summary>
        /// Five sections are added in the constructor, and their add order fixes the section
        /// indexes that GetItemsCount and FormItemTypeAt switch on.
        /// </summary>
        public List<FormSection<EditProjectInfoFormSectionType>> Sections { get; private set; } = new List<FormSection<EditProjectInfoFormSectionType>>();

        public ObservableProperty<string> QuoteName { get; private set; } = new ObservableProperty<string>();
        public ObservableProperty<string> QuoteIdentifier { get; private set; } = new ObservableProperty<string>();

        public ValidatingProperty<string> ProjectName { get; private set; } = new ValidatingProperty<string>();

        public MvxObservableCollection<User> ProjectManagers { get; private set; } = new MvxObservableCollection<User>();
        public ValidatingProperty<User> SelectedProjectManager { get; private set; } = new ValidatingProperty<User>();

        /// <summary>
        /// This command and the others below are expression-bodied, so each read of the property
        /// builds a new command instance.
        /// </summary>
        public ICommand DoProjectManagerSelectedCommand => new MvxCommand<User>((User user) =>
        {
            ProjectManagerSelected(user);
        });

        public ValidatingProperty<string> Office { get; private set; } = new ValidatingProperty<string>();

        public MvxObservableCollection<Laboratory> Laboratories { get; private set; } = new MvxObservableCollection<Laboratory>();
        public ValidatingProperty<Laboratory> SelectedLaboratory { get; private set; } = new ValidatingProperty<Laboratory>();
        public ICommand DoLaboratorySelectedCommand => new MvxCommand<Laboratory>((Laboratory lab) =>
        {
            LaboratorySelected(lab);
        });

        public ValidatingProperty<string> PurchaseOrder { get; private set; } = new ValidatingProperty<string>();

        /// <summary>
        /// Holds the address being typed. AddEmailToNotificationResults copies it into
        /// NotificationResults only once it passes validation.
        /// </summary>
        public ValidatingProperty<string> NotificationResultsEmail { get; private set; } = new ValidatingProperty<string>();
        public MvxObservableCollection<string> NotificationResults { get; private set; } = new MvxObservableCollection<string>();
        public ICommand DoAddEmailToNotificationResultsCommand => new MvxCommand(() =>
        {
            AddEmailToNotificationResults();
        });
        /// <summary>
        /// The int is a position in NotificationResults. RemoveAt throws
        /// ArgumentOutOfRangeException for a position outside the list.
        /// </summary>
        public ICommand DoRemoveEmailFromNotificationResultsCommand => new MvxCommand<int>((int index) =>
        {
            RemoveEmailFromNotificationResults(index);
        });

        public ValidatingProperty<string> NotificationInvoicesEmail { get; private set; } = new ValidatingProperty<string>();
        public MvxObservableCollection<string> NotificationInvoices { get; private set; } = new MvxObservableCollection<string>();
        public ICommand DoAddEmailToNotificationInvoicesCommand => new MvxCommand(() =>
        {
            AddEmailToNotificationInvoices();
        });
        public ICommand DoRemoveEmailFromNotificationInvoicesCommand => new MvxCommand<int>((int index) =>
        {
            RemoveEmailFromNotificationInvoices(index);
        });

        /// <summary>
        /// AssignedSamplers is the chosen subset of Samplers. Tapping a sampler toggles its
        /// membership, and saving requires at least one.
        /// </summary>
        public MvxObservableCollection<User> AssignedSamplers { get; private set; } = new MvxObservableCollection<User>();
        public MvxObservableCollection<User> Samplers { get; private set; } = new MvxObservableCollection<User>();

        /// <summary>
        /// Starts false, and Initialize overwrites it from the project's RequiresApproval.
        /// </summary>
        public ObservableProperty<bool> IsReviewRequired { get; private set; } = new ObservableProperty<bool>(false);

        /// <summary>
        /// The index points into Samplers, the full account list, not into AssignedSamplers.
        /// </summary>
        public ICommand DoAssignSamplerTappedCommand => new MvxCommand<int>((int index) =>
        {
            AssignSamplerTapped(index);
        });

        public ICommand DoSaveProjectCommand => new MvxAsyncCommand(() =>
        {
            return SaveProject();
        });

        public EditProjectInfoViewModel(IMvxNavigationService navigationService, ILogger logger) : base(logger)
        {
            _navigationService = navigationService;

            // The entity manager factory is resolved from the MvvmCross IoC container at
            // construction, so it must be registered before this view model is created.
            IEntityManagerFactory entityManagerFactory = Mvx.IoCProvider.Resolve<IEntityManagerFactory>();
            _accountItemManager = entityManagerFactory.Get().GetEntityManager<AccountEntityManager>();
            _quoteItemManager = entityManagerFactory.Get().GetEntityManager<QuoteEntityManager>();
            _labItemManager = entityManagerFactory.Get().GetEntityManager<LabEntityManager>();
            _projectItemManager = entityManagerFactory.Get().GetEntityManager<ProjectEntityManager>();

            // Titles are upper-cased here, and this add order makes ProjectInfo section 0 and
            // OtherInformation section 4.
            Sections.Add(new FormSection<EditProjectInfoFormSectionType>(EditProjectInfoFormSectionType.ProjectInfo, "Project Information".ToUpper()));
            Sections.Add(new FormSection<EditProjectInfoFormSectionType>(EditProjectInfoFormSectionType.SendResultsTo, "Send Results To".ToUpper()));
            Sections.Add(new FormSection<EditProjectInfoFormSectionType>(EditProjectInfoFormSectionType.SendInvoicesTo, "Send Invoices To".ToUpper()));
            Sections.Add(new FormSection<EditProjectInfoFormSectionType>(EditProjectInfoFormSectionType.AssignSamplers, "Assign Samplers".ToUpper()));
            Sections.Add(new FormSection<EditProjectInfoFormSectionType>(EditProjectInfoFormSectionType.OtherInformation, "Other Information".ToUpper()));

            // Rules are attached once, and every later Validate call on these properties applies
            // them.
            AddValidations();
        }

        public override void Prepare(Models.Project parameter)
        {
            // Stores only the reference. Nothing is loaded until Initialize.
            _project = parameter;
        }

        public override Task Initialize()
        {
            // QuoteId is read with Nullable.Value, which throws when it has no value. A quote that
            // is not found locally leaves both the identifier and the name empty.
            var quote = _quoteItemManager.GetQuoteById(_project.QuoteId.Value);
            var quoteIdentifier = quote == null ? String.Empty : quote.QuoteIdentifier;
            QuoteIdentifier.Value = quoteIdentifier;
            QuoteName.Value = quote == null ? String.Empty : quote.Name;

            SelectedProjectManager.Value = _project.ProjectManager;

            ProjectName.Value = _project.Name;

            // Appends without clearing first, unlike the account-derived lists further down.
            AssignedSamplers.AddRange(_project.Samplers);

            Office.Value = _project.Office;

            // The lab is looked up again by id through the lab manager. With no lab or no id,
            // SelectedLaboratory keeps its initial value and the lab rule will fail on save.
            if (_project.Lab != null)
            {
                if (_project.Lab.Id.HasValue)
                {
                    SelectedLaboratory.Value = _labItemManager.GetLabById(_project.Lab.Id.Value);
                }
            }

            PurchaseOrder.Value = _project.PurchaseOrderNumber;

            NotificationResults.AddRange(_project.NotificationResults);
            NotificationInvoices.AddRange(_project.NotificationInvoices);

            // RequiresApproval is read with .Value, so the project must carry a value for it.
            IsReviewRequired.Value = _project.RequiresApproval.Value;

            // Choice lists come from the account of the signed-in user's email. With no current
            // user they stay empty, so the samplers section has no rows.
            var currentUser = CurrentUser;
            if (currentUser != null)
            {
                var account = _accountItemManager.GetAccountByUser(currentUser.Email);
                Laboratories.Clear();
                Laboratories.AddRange(account.Labs);
                Samplers.Clear();
                Samplers.AddRange(account.GetActiveUsers());
                ProjectManagers.Clear();
                ProjectManagers.AddRange(account.GetActiveProjectManagers());
            }

            return base.Initialize();
        }

        void ProjectManagerSelected(User user)
        {
            SelectedProjectManager.Value = user;
        }

        void LaboratorySelected(Laboratory lab)
        {
            SelectedLaboratory.Value = lab;
        }

        /// <summary>
        /// An address that fails the email rule stays in the field and nothing is added. A valid
        /// one is appended and the field is reset to null. Duplicate addresses are not checked.
        /// </summary>
        void AddEmailToNotificationResults()
        {
            if (NotificationResultsEmail.Validate())
            {
                NotificationResults.Add(NotificationResultsEmail.Value);
                NotificationResultsEmail.Value = null;
            }
        }

        void RemoveEmailFromNotificationResults(int index)
        {
            NotificationResults.RemoveAt(index);
        }

        /// <summary>
        /// Mirrors AddEmailToNotificationResults for the invoice recipients.
        /// </summary>
        void AddEmailToNotificationInvoices()
        {
            if (NotificationInvoicesEmail.Validate())
            {
                NotificationInvoices.Add(NotificationInvoicesEmail.Value);
                NotificationInvoicesEmail.Value = null;
            }
        }

        void RemoveEmailFromNotificationInvoices(int index)
        {
            NotificationInvoices.RemoveAt(index);
        }

        /// <summary>
        /// Uses the collection's Contains, so whether a user counts as assigned follows User's
        /// equality.
        /// </summary>
        public bool IsSamplerAssigned(User sampler)
        {
            return AssignedSamplers.Contains(sampler);
        }

        /// <summary>
        /// Toggles membership. For example, tapping index 2 adds Samplers[2] when it is absent and
        /// removes it when it is present.
        /// </summary>
        void AssignSamplerTapped(int index)
        {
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

        /// <summary>
        /// Closes without a result, so the caller gets no project back.
        /// </summary>
        public void Cancel()
        {
            _navigationService.Close(this);
        }

        /// <summary>
        /// Office and PurchaseOrder get no rules, so they are never checked.
        /// </summary>
        void AddValidations()
        {
            // Project Name
            var projectNameIsNotNullOrEmpty = new IsNotNullOrEmptyRule<string>();
            projectNameIsNotNullOrEmpty.ValidationMessage = "A project name is required.";
            ProjectName.Validations.Add(projectNameIsNotNullOrEmpty);

            var projectNameMaxLength = new MaxLengthRule<string>();
            projectNameMaxLength.MaxLength = 255;
            projectNameMaxLength.ValidationMessage = "Project name must be 255 characters or less.";
            ProjectName.Validations.Add(projectNameMaxLength);

            //Project Manager
            var projectManagerIsSelectedRule = new IsSelectedRule<User>();
            projectManagerIsSelectedRule.ValidationMessage = "Project Manager must be selected.";
            SelectedProjectManager.Validations.Add(projectManagerIsSelectedRule);

            // Lab 
            var labIsSelectedRule = new IsSelectedRule<Laboratory>();
            labIsSelectedRule.ValidationMessage = "A lab must be selected.";
            SelectedLaboratory.Validations.Add(labIsSelectedRule);

            //Send Results To
            var notificationResultsEmailIsValidEmail = new IsValidEmailRule<string>();
            notificationResultsEmailIsValidEmail.ValidationMessage = "Not a valid email address.";
            NotificationResultsEmail.Validations.Add(notificationResultsEmailIsValidEmail);

            //Send Invoices To
            var notificationInvoicesEmailIsValidEmail = new IsValidEmailRule<string>();
            notificationInvoicesEmailIsValidEmail.ValidationMessage = "Not a valid email address.";
            NotificationInvoicesEmail.Validations.Add(notificationInvoicesEmailIsValidEmail);
        }

        /// <summary>
        /// Every check runs even after an earlier one fails, so all messages are collected. For
        /// example, an empty name and no samplers give "• A project name is required." and "• Must
        /// assign samplers to the project." joined by a newline. ErrorMessage is rewritten on each
        /// call and becomes an empty string when nothing fails.
        /// </summary>
        bool ValidateProperties()
        {
            var errors = new List<string>();

            if (!ProjectName.Validate())
            {
                errors.AddRange(ProjectName.Errors);
            }

            if (!SelectedProjectManager.Validate())
            {
                errors.AddRange(SelectedProjectManager.Errors);
            }

            if (!SelectedLaboratory.Validate())
            {
                errors.AddRange(SelectedLaboratory.Errors);
            }


            // Samplers are checked by count here instead of through a validation rule.
            if (AssignedSamplers.Count <= 0)
            {
                errors.Add("Must assign samplers to the project.");
            }

            var validations = errors.Select((e) =>
            {
                return String.Format("• {0}", e.Trim());
            });

            ErrorMessage.Value = String.Join("\n", validations);

            return errors.Count <= 0;
        }

        /// <summary>
        /// If validation fails, the method returns early and leaves the errors in ErrorMessage.
        /// Otherwise the values are copied into plain variables and new lists before the DTO is
        /// built.
        /// </summary>
        async Task SaveProject()
        {
            if (!ValidateProperties())
            {
                return;
            }

            int quoteId = _project.QuoteId.Value;
            string projectName = ProjectName.Value;
            // The project manager and lab are dereferenced here only after ValidateProperties has
            // required a selection for both.
            string projectManagerEmail = SelectedProjectManager.Value.Email;
            bool isReviewRequired = IsReviewRequired.Value;
            int? labRefId = SelectedLaboratory.Value._LabRefId;
            string office = Office.Value;
            string purchaseOrder = PurchaseOrder.Value;
            // Samplers are sent by email, not as user objects.
            List<string> assignedSamplers = new List<string>(AssignedSamplers.Select(obj => obj.Email));
            List<string> notificationResults = new List<string>(NotificationResults);
            List<string> notificationInvoices = new List<string>(NotificationInvoices);

            var editableProject = DTO.EditableProject.From(quoteId, projectName, projectManagerEmail, isReviewRequired, assignedSamplers, labRefId, office, purchaseOrder, notificationResults, notificationInvoices);
            // A null result means the service call failed, with its message already in
            // ErrorMessage, so the view stays open.
            Models.Project project = await SaveProject(editableProject);

            if (project != null)
            {
                // The project returned by the service is stored locally first and then handed back
                // as the navigation result.
                _projectItemManager.Save(project);
                await _navigationService.Close(this, project);
            }
        }

        /// <summary>
        /// Sets IsBusy around the service update and turns OfflineException into a fixed message.
        /// Any other exception's message goes into ErrorMessage. Returns null on any failure.
        /// </summary>
        async Task<Models.Project> SaveProject(DTO.EditableProject edprj)
        {
            // A new ProjectService is created for each save attempt.
            ProjectService projectService = new ProjectService();

            Models.Project projectSucceeded = null;

            try
            {
                IsBusy.Value = true;
                // Sends the DTO together with the Id of the project that was passed to Prepare.
                projectSucceeded = await projectService.UpdateProject(edprj, _project.Id);

            }
            catch (OfflineException)
            {
                ErrorMessage.Value = "Cannot edit a project when you are offline.";
            }
            catch (Exception e)
            {
                ErrorMessage.Value = e.Message;
            }
            finally
            {
                // Runs on success and on every caught failure, so the busy state is always
                // cleared.
                IsBusy.Value = false;
            }

            return projectSucceeded;
        }

        public int NumberOfSections()
        {
            return Sections.Count;
        }

        /// <summary>
        /// Six fixed ProjectInfo rows match cases 0 to 5 of ProjectInfoFormTypeAt. Each email
        /// section has an add row plus one row per address, so 3 addresses give 4 rows.
        /// AssignSamplers has one row per account sampler, and OtherInformation has the review
        /// toggle and Save.
        /// </summary>
        public int GetItemsCount(int section)
        {
            var sectionItem = GetSectionItem(section);
            var sectionType = sectionItem.Type;

            switch (sectionType)
            {
                case EditProjectInfoFormSectionType.ProjectInfo:
                    return 6;
                case EditProjectInfoFormSectionType.SendResultsTo:
                    return NotificationResults.Count + 1;
                case EditProjectInfoFormSectionType.SendInvoicesTo:
                    return NotificationInvoices.Count + 1;
                case EditProjectInfoFormSectionType.AssignSamplers:
                    return Samplers.Count;
                case EditProjectInfoFormSectionType.OtherInformation:
                    return 2;
                default:
                    return 0;
            }
        }

        /// <summary>
        /// Indexes Sections directly, so a section outside 0 to 4 throws.
        /// </summary>
        public FormSection<EditProjectInfoFormSectionType> GetSectionItem(int section)
        {
            return Sections[section];
        }

        /// <summary>
        /// In the email sections, row 0 is the add field and any later row is a removable address.
        /// In OtherInformation, row 0 is the review toggle and any other row is Save. Returns null
        /// only when the section type matches no case.
        /// </summary>
        public EditProjectInfoFormItemType? FormItemTypeAt(int section, int item)
        {
            var sectionType = Sections[section].Type;

            switch (sectionType)
            {
                case EditProjectInfoFormSectionType.ProjectInfo:
                    return ProjectInfoFormTypeAt(item);
                case EditProjectInfoFormSectionType.SendResultsTo:
                case EditProjectInfoFormSectionType.SendInvoicesTo:
                    if (item == 0)
                    {
                        return EditProjectInfoFormItemType.AddEmail;
                    }
                    else
                    {
                        return EditProjectInfoFormItemType.RemovableEmail;
                    }
                case EditProjectInfoFormSectionType.AssignSamplers:
                    return EditProjectInfoFormItemType.SelectSampler;
                case EditProjectInfoFormSectionType.OtherInformation:
                    {
                        if (item == 0)
                        {
                            return EditProjectInfoFormItemType.ReviewRequired;
                        }
                        else
                        {
                            return EditProjectInfoFormItemType.Save;
                        }
                    }
            }

            return null;
        }

        /// <summary>
        /// Row order follows the form's top-to-bottom field order, and any item outside 0 to 5
        /// gives null.
        /// </summary>
        EditProjectInfoFormItemType? ProjectInfoFormTypeAt(int item)
        {
            switch (item)
            {
                case 0:
                    return EditProjectInfoFormItemType.QuoteNumber;
                case 1:
                    return EditProjectInfoFormItemType.ProjectName;
                case 2:
                    return EditProjectInfoFormItemType.ProjectManager;
                case 3:
                    return EditProjectInfoFormItemType.Office;
                case 4:
                    return EditProjectInfoFormItemType.Lab;
                case 5:
                    return EditProjectInfoFormItemType.PurchaseOrder;
            }

            return null;
        }
    }
}
