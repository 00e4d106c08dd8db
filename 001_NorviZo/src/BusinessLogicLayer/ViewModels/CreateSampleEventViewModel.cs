/*
 * Runs the form that creates a new sampling event, called a COC in the form text, for one project,
 * in one of three modes: blank, from a template, or from a previous event. The constructor builds
 * the first section list. Prepare stores the project. Initialize loads samplers, templates,
 * previous events, the user's account matrices and the quote's analysis groups, and then adds
 * validation rules. Handlers on the segment index properties rebuild the sections or reset
 * dependent fields. The helper methods at the end tell the view how many rows each section has and
 * which item type each row shows. Creating an event syncs it first, then its sample points, saves
 * the result locally and closes the view with the saved event as its result.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Windows.Input;
using NorviZo.Business_Logic_Layer.Utilities;
using NorviZo.BusinessLogicLayer.DTO;
using NorviZo.BusinessLogicLayer.DTO.Form;
using NorviZo.BusinessLogicLayer.Models;
using NorviZo.BusinessLogicLayer.Utilities;
using NorviZo.BusinessLogicLayer.ViewModelItemWrappers;
using NorviZo.BusinessLogicLayer.ViewModels.Base;
using NorviZo.DataAccessLayer.Interfaces;
using NorviZo.Extensions;
using NorviZo.ServiceAccessLayer.User;
using NorviZo.Validations;
using MvvmCross;
using MvvmCross.Commands;
using MvvmCross.Navigation;
using MvvmCross.ViewModels;

namespace NorviZo.BusinessLogicLayer.ViewModels
{
    /// <summary>
    /// Create sample event view model.
    /// </summary>
    public class CreateSampleEventViewModel : ViewModelBase<Project, SampleEvent>
    {

        //DataAccessLayer
        QuoteEntityManager _quoteItemManager;
        private AnalysisGroupEntityManager _analysisGroupItemManager;
        SampleEventEntityManager _sampleEventsItemManager;

        //BusinessLogicLayer
        readonly SampleEventSyncHelper _sampleEventSyncHelper;
        readonly SamplePointSyncHelper _samplePointSyncHelper;

        private UserEntityManager _userEntityManager;
        private AccountEntityManager _accountItemManager;
        /// <summary>
        /// Set from outside this class when a CSV file is picked. It is read only in the Import
        /// branch of CreateSampleEventFromBlank, and it is closed and cleared in ViewDestroy.
        /// SampleDetailsFormItemTypeAt checks it together with CSVFileName to choose between the
        /// selected-file row and the browse row.
        /// </summary>
        public StreamReader CSVStreamReader;

        /// <summary>
        /// Set in Prepare and dereferenced in Initialize, IsDesignatedProjectManager and the blank
        /// creation path, so Prepare has to run before any of them.
        /// </summary>
        private Project _project;

        /// <summary>
        /// Rebuilt in full by UpdateSectionsFor whenever the create mode changes. The view reads it
        /// by position through GetSectionItem and NumberOfSections, so the order in which sections
        /// are added is the order the rows appear.
        /// </summary>
        public MvxObservableCollection<FormSection<CreateSampleEventFormSectionType>> Sections { get; private set; } = new MvxObservableCollection<FormSection<CreateSampleEventFormSectionType>>();

        public ValidatingProperty<string> SampleEventName => _sampleEventName;
        private ValidatingProperty<string> _sampleEventName = new ValidatingProperty<string>();

        public MvxObservableCollection<User> PrimarySampler = new MvxObservableCollection<User>();
        /// <summary>
        /// Initialize defaults this to the current user. AddValidations then gives it an
        /// IsSelectedRule, which ValidateProperties checks before a blank event is built.
        /// </summary>
        public ValidatingProperty<User> SelectedPrimarySampler = new ValidatingProperty<User>();
        public MvxObservableCollection<User> SecondarySampler = new MvxObservableCollection<User>();
        public ValidatingProperty<User> SelectedSecondarySampler = new ValidatingProperty<User>();

        /// <summary>
        /// Can the designated sampler remove the sampler at sampleRole
        /// </summary>
        /// <returns><c>true</c>, if remove sampler is valid, <c>false</c> otherwise.</returns>
        /// <param name="sampler">Sampler.</param>
        public bool CanRemoveSampler(User sampler, SamplerRole sampleRole)
        {
            // The sampler argument is not consulted; the answer depends only on the current user
            // and the role. For example, if the current user is the selected primary sampler but
            // not the project manager, the result is true for SecondarySampler and false for
            // PrimarySampler. The email comparison lowercases both sides.
            var user = CurrentUser;
            // PM can remove all
            if (IsDesignatedProjectManager)
            {
                return true;
            }

            // Designated primary sampler can remove secondary
            if (user.Email.ToLower() == SelectedPrimarySampler.Value.Email.ToLower()
            && sampleRole == SamplerRole.SecondarySampler)
            {
                return true;
            }

            return false;

        }

        /// <summary>
        /// Holds one wrapper per toggled matrix, in tap order. The first wrapper supplies the
        /// matrix and sub-matrix for manually generated sample points, and every wrapper
        /// contributes a matrix id and a default-matrix entry to the new event.
        /// </summary>
        public MvxObservableCollection<SelectedMatriceItemWrapper> SelectedSampleTypes { get; private set; } = new MvxObservableCollection<SelectedMatriceItemWrapper>();
        /// <summary>
        /// Cast to DefaultSampleTypeSegmentType. Switching it to None clears every chosen
        /// sub-matrix, and the Select value adds one row per selected type to the Default Matrix
        /// section.
        /// </summary>
        public ObservableProperty<int> DefaultSampleTypeSegmentIndex { get; private set; } = new ObservableProperty<int>(0);
        /// <summary>
        /// Mirrors SelectedSampleTypes.Count; AssignSampleTypeTapped writes it after each toggle.
        /// Its change handler forces the Manual sample-details mode when more than one type is
        /// selected.
        /// </summary>
        public ValidatingProperty<int?> AssignedSampleTypesCount = new ValidatingProperty<int?>();

        /// <summary>
        /// Cast to CreateNewSegmentType and starts at Blank. Its change handler resets the selected
        /// event index and rebuilds Sections.
        /// </summary>
        public ObservableProperty<int> CreateNewSegmentIndex { get; private set; } = new ObservableProperty<int>((int)CreateNewSegmentType.Blank);
        /// <summary>
        /// Cast to SampleDetailSegmentType. In Auto mode no sample-point list is built, so null is
        /// passed to the point sync.
        /// </summary>
        public ObservableProperty<int> SampleDetailsSegmentIndex { get; private set; } = new ObservableProperty<int>((int)SampleDetailSegmentType.Auto);
        public ObservableProperty<bool> ManuallyAddSamplePointsDisabled { get; private set; } = new ObservableProperty<bool>(false);
        public ValidatingProperty<string> NumberOfSamplePoints { get; private set; } = new ValidatingProperty<string>();
        public ValidatingProperty<string> SamplePointPrefix { get; private set; } = new ValidatingProperty<string>();

        /// <summary>
        /// Kept as a string so it can bind to free text. Initialize sets it to "5", and creation
        /// falls back to "5" when the text is empty or does not parse as an integer.
        /// </summary>
        public ValidatingProperty<string> TurnAroundTimeInDays = new ValidatingProperty<string>();

        public ObservableProperty<bool> BiosecurityRisk { get; private set; } = new ObservableProperty<bool>(false);
        public ValidatingProperty<string> TypeOfRisk { get; private set; } = new ValidatingProperty<string>();
        /// <summary>
        /// Each entry carries the id and name of an analysis group plus an observable IsSelected
        /// flag. Only the selected entries are counted for validation and sent with a new event.
        /// The list is replaced wholesale when the analysis-group screen returns a result.
        /// </summary>
        public List<ActiveListItem> AssignedAnalysisGroups { get; private set; } = new List<ActiveListItem>();
        public ObservableProperty<string> AssignedAnalysisGroupStatus = new ObservableProperty<string>();
        /// <summary>
        /// The full set of groups for the project's quote. Its Count is the denominator in the
        /// status text built by UpdateAssignedAnalysisGroupStatus.
        /// </summary>
        public MvxObservableCollection<AnalysisGroup> AnalysisGroups { get; internal set; } = new MvxObservableCollection<AnalysisGroup>();
        public MvxObservableCollection<User> AssignedSamplers { get; internal set; } = new MvxObservableCollection<User>();
        public ObservableProperty<string> CSVFileName { get; private set; } = new ObservableProperty<string>();
        private List<Matrice> _sampleEventTypes = new List<Matrice>();
        public List<SampleEvent> SampleEventTemplates { get; private set; } = new List<SampleEvent>();
        public List<SampleEvent> PreviousSampleEvents { get; private set; } = new List<SampleEvent>();
        /// <summary>
        /// Holds an index into SampleEventTemplates or PreviousSampleEvents, depending on the
        /// create mode. It is reset to null on every mode change because an index into one list
        /// means nothing in the other.
        /// </summary>
        public int? SelectedSampleEventIndex;

        /// <summary>
        /// Each read of a command property builds a new command object around the same handler
        /// method.
        /// </summary>
        public ICommand DoPrimarySamplerSelectedCommand => new MvxCommand<User>(PrimarySamplerSelected);
        public ICommand DoSecondarySamplerSelectedCommand => new MvxCommand<User>(SecondarySamplerSelected);

        /// <summary>
        /// Assigns the sample type tapped command.
        /// </summary>
        /// <value>The assign sample type tapped command.</value>
        public ICommand DoAssignSampleTypeTappedCommand => new MvxCommand<int>(AssignSampleTypeTapped);

        /// <summary>
        /// The handler is async void, so the command returns as soon as navigation starts, and the
        /// selection is applied later when the result comes back.
        /// </summary>
        public ICommand DoAssignAnalysisGroupTappedCommand => new MvxCommand(ViewActiveAnalysisGroupsAsync);
        /// <summary>
        /// Gets the create sample event command.
        /// </summary>
        /// <value>The create sample event command.</value>
        public ICommand DoCreateSampleEventCommand => new MvxAsyncCommand(CreateSampleEventFrom);

        public IUser SampleEventUser => CurrentUser;

        public List<Matrice> SampleEventTypes => _sampleEventTypes;

        /// <summary>
        /// The index is a row in the Sample Type section. That row count is SampleEventTypes.Count,
        /// so indices line up with the account's matrices.
        /// </summary>
        public Matrix SampleEventTypeAt(int index) => SampleEventTypes[index].Matrix;
        public string SampleEventTypeDescriptionAt(int index) => SampleEventTypes[index].Matrix.Description;

        public IMvxNavigationService _navigationService { get; }

        private bool HasSampleEventTemplates => SampleEventTemplates.Count > 0;
        private bool HasPreviousSampleEvents => PreviousSampleEvents.Count > 0;

        /// <summary>
        /// Counts only entries whose IsSelected value is true and gives 0 for a null list. Both
        /// ValidateProperties and the status text use it.
        /// </summary>
        private int AnalysisGroupsSelectedCount => AssignedAnalysisGroups == null ? 0 : AssignedAnalysisGroups.FindAll(obj => obj.IsSelected.Value).Count;
        private int AssignedSampleTypeCount => SelectedSampleTypes == null ? 0 : SelectedSampleTypes.Count;

        /// <summary>
        /// Gets a value indicating whether this instance is designated project manager.
        /// </summary>
        /// <value><c>true</c> if this instance is designated project manager; otherwise, <c>false</c>.</value>
        bool IsDesignatedProjectManager
        {
            get
            {
                // Compares the current user's email with the project manager's using an ordinal,
                // case-insensitive comparison. For example, differently cased forms of the same
                // address count as a match.
                var currentUserEmail = CurrentUser.Email;
                var projectManagerEmail = _project.ProjectManager.Email;
                return currentUserEmail.Equals(projectManagerEmail, StringComparison.OrdinalIgnoreCase);

            }
        }

        /// <summary>
        /// Can the designated sampler add the sampler at sampleRole
        /// </summary>
        /// <returns><c>true</c>, if add sampler is valid, <c>false</c> otherwise.</returns>
        /// <param name="sampler">Sampler.</param>
        public bool CanAddSampler(User sampler, SamplerRole sampleRole)
        {
            // Applies the same rule as CanRemoveSampler. The project manager may set either role,
            // and the selected primary sampler may set only the secondary role. The sampler
            // argument itself is not checked.
            var user = CurrentUser;
            // PM can add all
            if (IsDesignatedProjectManager)
            {
                return true;
            }

            // Designated primary sampler can add secondary
            if (user.Email.ToLower() == SelectedPrimarySampler.Value.Email.ToLower()
            && sampleRole == SamplerRole.SecondarySampler)
            {
                return true;
            }

            return false;

        }

        /// <summary>
        /// The index of samplers
        /// </summary>
        public enum SamplerRole
        {
            PrimarySampler,
            SecondarySampler,
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="NorviZo.BusinessLogicLayer.ViewModels.CreateSampleEventViewModel"/> class.
        /// </summary>
        /// <param name="navigationService">Navigation service.</param>
        /// <param name="logger">Logger.</param>
        public CreateSampleEventViewModel(IMvxNavigationService navigationService, ILogger logger) : base(logger)
        {
            // Every entity manager is resolved through the IoC-registered factory. Only the sync
            // helpers are created directly here.
            _navigationService = navigationService;

            _quoteItemManager = Mvx.IoCProvider.Resolve<IEntityManagerFactory>().Get().GetEntityManager<QuoteEntityManager>();
            _userEntityManager = Mvx.IoCProvider.Resolve<IEntityManagerFactory>().Get().GetEntityManager<UserEntityManager>();
            _sampleEventsItemManager = Mvx.IoCProvider.Resolve<IEntityManagerFactory>().Get().GetEntityManager<SampleEventEntityManager>();
            _sampleEventSyncHelper = new SampleEventSyncHelper();
            _samplePointSyncHelper = new SamplePointSyncHelper();
            _accountItemManager = Mvx.IoCProvider.Resolve<IEntityManagerFactory>().Get().GetEntityManager<AccountEntityManager>();
            _analysisGroupItemManager = Mvx.IoCProvider.Resolve<IEntityManagerFactory>().Get().GetEntityManager<AnalysisGroupEntityManager>();

            // These subscriptions are undone in ViewDestroy. Each handler updates dependent state
            // as soon as the view writes a new value.
            CreateNewSegmentIndex.PropertyChanged += CreateNewSegmentIndex_PropertyChanged;
            DefaultSampleTypeSegmentIndex.PropertyChanged += DefaultSampleTypeSegmentIndex_PropertyChanged;
            AssignedSampleTypesCount.PropertyChanged += AssignedSampleTypesCount_PropertyChanged;

            // Builds the Blank-mode sections right away, so Sections is filled before the view
            // first asks for row counts.
            UpdateSectionsFor((CreateNewSegmentType)CreateNewSegmentIndex.Value);
        }

        public override void Prepare(Project parameter)
        {
            _project = parameter;
        }

        public override System.Threading.Tasks.Task Initialize()
        {
            //Set up Defaults
            AssignedSamplers.Clear();
            // Sets the same default of 5 days that creation uses as its fallback.
            TurnAroundTimeInDays.Value = "5";

            // Add the project samplers.
            if (_project.Samplers != null)
            {
                AssignedSamplers.AddRange(_project.Samplers);

            }

            // Add the sample event templates
            List<SampleEvent> templates = _sampleEventsItemManager.SampleEventTemplatesOrderedForProject(_project.Id);
            // Templates and previous events are appended in the order the entity manager returns
            // them. Row positions in the select sections map straight onto these list indices.
            SampleEventTemplates.AddRange(templates);

            // Add the previous sample events
            List<SampleEvent> sampleEvents = _sampleEventsItemManager.ActiveSampleEventsOrderedForProject(_project.Id);
            PreviousSampleEvents.AddRange(sampleEvents);

            // The primary sampler defaults to the signed-in user, looked up again as a full User
            // record by email.
            User _user = _userEntityManager.GetUserByEmail(SampleEventUser.Email);
            SelectedPrimarySampler.Value = _user;

            Account account = _accountItemManager.GetAccountByUser(SampleEventUser.Email);
            // The account's matrices become the Sample Type rows and the source of every index
            // passed to AssignSampleTypeTapped.
            _sampleEventTypes = account.Matrices;

            // Analysis Groups
            List<AnalysisGroup> groups = _analysisGroupItemManager.GetAnalysisGroupsByQuote(_project.QuoteId.Value);
            // Each group of the project's quote becomes a list item keyed by the group's id and
            // name. These items are what the analysis-group screen edits and what creation filters
            // by IsSelected.
            AssignedAnalysisGroups.Clear();
            if (groups != null)
            {
                foreach (var group in groups)
                {
                    AssignedAnalysisGroups.Add(new ActiveListItem(group.Id, group.Name, null, true, null));
                }
            }

            AnalysisGroups.Clear();
            AnalysisGroups.AddRange(groups);

            // Computed after both group lists are filled, because the status compares the selected
            // count with AnalysisGroups.Count.
            UpdateAssignedAnalysisGroupStatus();

            // Rules are added to each property's validation list here, in Initialize, and not in
            // the constructor.
            AddValidations();
            return base.Initialize();
        }

        public override void ViewDestroy(bool viewFinishing = true)
        {
            // Detaches the three handlers subscribed in the constructor and closes any open CSV
            // reader, so the reader is not left open after the view is gone.
            base.ViewDestroy(viewFinishing);
            CreateNewSegmentIndex.PropertyChanged -= CreateNewSegmentIndex_PropertyChanged;
            DefaultSampleTypeSegmentIndex.PropertyChanged -= DefaultSampleTypeSegmentIndex_PropertyChanged;
            AssignedSampleTypesCount.PropertyChanged -= AssignedSampleTypesCount_PropertyChanged;

            if (CSVStreamReader != null)
            {
                CSVStreamReader.Close();
                CSVStreamReader = null;
            }
        }

        void CreateNewSegmentIndex_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Clears the selection first, then rebuilds. In Blank mode the rebuilt list has nine
            // sections; in either select mode it has three: header, mode toggle and the list to
            // pick from.
            SelectedSampleEventIndex = null;
            UpdateSectionsFor((CreateNewSegmentType)CreateNewSegmentIndex.Value);
        }

        void DefaultSampleTypeSegmentIndex_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Choosing "None" clears each type's chosen sub-matrix, so no per-type default is
            // sent with the new event.
            if (DefaultSampleTypeSegmentIndex.Value == (int)DefaultSampleTypeSegmentType.None)
            {
                foreach (var type in SelectedSampleTypes)
                {
                    type.SelectedSubMatrix.Value = null;
                }
            }
        }

        void AssignedSampleTypesCount_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // With two or more sample types, this forces Manual mode, sets the disabled flag and
            // clears the point count and prefix. A null count compares as false, so it takes the
            // else branch, and the flag is turned off again.
            if (AssignedSampleTypesCount.Value > 1)
            {
                SampleDetailsSegmentIndex.Value = (int)SampleDetailSegmentType.Manual;
                ManuallyAddSamplePointsDisabled.Value = true;
                NumberOfSamplePoints.Value = null;
                SamplePointPrefix.Value = null;
            }
            else
            {
                ManuallyAddSamplePointsDisabled.Value = false;
            }
        }

        void UpdateSectionsFor(CreateNewSegmentType type)
        {
            // Header and the mode toggle are always the first two sections; the rest depend on the
            // mode. The title strings are upper-cased here rather than in the view.
            Sections.Clear();
            Sections.Add(new FormSection<CreateSampleEventFormSectionType>(CreateSampleEventFormSectionType.Header, "Please fill in the Sample Event Information for your new COC"));
            Sections.Add(new FormSection<CreateSampleEventFormSectionType>(CreateSampleEventFormSectionType.CreateNew, "Create New COC".ToUpper()));

            switch (type)
            {
                case CreateNewSegmentType.Blank:
                    Sections.Add(new FormSection<CreateSampleEventFormSectionType>(CreateSampleEventFormSectionType.Site, "Site / Monitoring Zone Name".ToUpper()));
                    Sections.Add(new FormSection<CreateSampleEventFormSectionType>(CreateSampleEventFormSectionType.SampleTypes, "Sample Type".ToUpper()));
                    Sections.Add(new FormSection<CreateSampleEventFormSectionType>(CreateSampleEventFormSectionType.DefaultSampleTypes, "Default Matrix".ToUpper()));
                    Sections.Add(new FormSection<CreateSampleEventFormSectionType>(CreateSampleEventFormSectionType.SampleDetails, "Sample Details".ToUpper()));
                    Sections.Add(new FormSection<CreateSampleEventFormSectionType>(CreateSampleEventFormSectionType.Biosecurity, "Biosecurity".ToUpper()));
                    Sections.Add(new FormSection<CreateSampleEventFormSectionType>(CreateSampleEventFormSectionType.AnalysisGroups, "Analysis Groups".ToUpper()));
                    Sections.Add(new FormSection<CreateSampleEventFormSectionType>(CreateSampleEventFormSectionType.OtherInformation, "Other Information".ToUpper()));
                    break;
                case CreateNewSegmentType.SampleEventTemplate:
                    Sections.Add(new FormSection<CreateSampleEventFormSectionType>(CreateSampleEventFormSectionType.SelectTemplate, "Select COC Template".ToUpper()));
                    break;
                case CreateNewSegmentType.PreviousSampleEvent:
                    Sections.Add(new FormSection<CreateSampleEventFormSectionType>(CreateSampleEventFormSectionType.SelectPrevious, "Select Previous COC".ToUpper()));
                    break;
            }
        }

        void UpdateAssignedAnalysisGroupStatus()
        {
            var groupsCount = AnalysisGroups.Count;
            var groupsSelectedCount = AnalysisGroupsSelectedCount;

            // For example, 2 of 4 groups selected gives "2 Selected (4 groups)", and 4 of 4 gives
            // "All Selected (4 groups)". With no groups at all, 0 equals 0, so the text reads "All
            // Selected (0 groups)".
            var description = groupsSelectedCount == groupsCount ? "All" : groupsSelectedCount.ToString();

            AssignedAnalysisGroupStatus.Value = $"{description} Selected ({groupsCount} groups)";
        }

        private void PrimarySamplerSelected(User user)
        {
            // Passing PrimarySampler as the role means that only the project manager can change
            // the primary sampler.
            if (CanAddSampler(user, SamplerRole.PrimarySampler))
            {
                this.SelectedPrimarySampler.Value = user;
            }
        }

        private void SecondarySamplerSelected(User user)
        {
            if (CanAddSampler(user, SamplerRole.SecondarySampler))
            {
                this.SelectedSecondarySampler.Value = user;
            }
        }

        private void RemovePrimarySampler(User user)
        {
            // On success this clears the selection to null. The next ValidateProperties call then
            // reports that a primary sampler must be selected.
            if (CanRemoveSampler(user, SamplerRole.PrimarySampler))
            {
                this.SelectedPrimarySampler.Value = null;
            }
        }

        private void RemoveSecondarySampler(User user)
        {
            if (CanRemoveSampler(user, SamplerRole.SecondarySampler))
            {
                this.SelectedSecondarySampler.Value = null;
            }
        }

        /// <summary>
        /// Determines whether any sample type is assigned to sampler
        /// </summary>
        /// <returns><c>true</c> if this instance is sample type assigned the specified index; otherwise, <c>false</c>.</returns>
        /// <param name="index">Index.</param>
        public bool IsSampleTypeAssignedAt(int index)
        {
            var styp = SampleEventTypes[index];
            // Matches by Matrix equality with the matrix at that account row, so a type counts as
            // assigned when any wrapper holds that matrix.
            return SelectedSampleTypes.Any(w => w.Matrix == styp.Matrix);
        }

        private void AssignSampleTypeTapped(int index)
        {
            var styp = SampleEventTypes[index];
            // Tapping a row toggles it. If a wrapper for that matrix exists, the wrapper is
            // removed; otherwise a new one is added with no sub-matrix chosen.
            var toggledItem = SelectedSampleTypes.Where(sst => sst.Matrix == styp.Matrix).FirstOrDefault();
            if (toggledItem != null)
            {
                SelectedSampleTypes.Remove(toggledItem);
            }
            else
            {
                SelectedSampleTypes.Add(new SelectedMatriceItemWrapper(styp, null));
            }

            // Writing the count raises AssignedSampleTypesCount_PropertyChanged, which may switch
            // the sample-details mode to Manual.
            AssignedSampleTypesCount.Value = SelectedSampleTypes.Count;
        }

        private async void ViewActiveAnalysisGroupsAsync()
        {
            // Passes the current item list to the analysis-group screen and awaits the list it
            // returns. A null result leaves both the selection and the status text unchanged.
            var selectedGroups = await _navigationService.Navigate<ActiveAnalysisGroupsViewModel, List<ActiveListItem>, List<ActiveListItem>>(AssignedAnalysisGroups);
            if (selectedGroups != null)
            {
                AssignedAnalysisGroups.Clear();
                AssignedAnalysisGroups.AddRange(selectedGroups);
                UpdateAssignedAnalysisGroupStatus();
            }

        }

        private void AddValidations()
        {
            // The rule sits on SampleEventName's backing field. Its message refers to a site name
            // because the Site section shows this value as the site name.
            _sampleEventName.Validations.Add(new IsNotNullOrEmptyRule<string> { ValidationMessage = "A site name is required."});
            SelectedPrimarySampler.Validations.Add(new IsSelectedRule<User> { ValidationMessage = "Primary Sampler must be selected." });
            // This rule is registered, but ValidateProperties checks the selected sample-type
            // count directly rather than calling Validate on this property.
            AssignedSampleTypesCount.Validations.Add(new IsValidCount<int?> { ValidationMessage = "Sample type is required." });
            TurnAroundTimeInDays.Validations.Add(new IsNotNullOrEmptyRule<string> { ValidationMessage = "Turn around time is required." });
            TurnAroundTimeInDays.Validations.Add(new IsIntegerRule { ValidationMessage = "Turn around time must be a number"});
            // Three rules on the turnaround text: it must not be empty, must be an integer and
            // must be at least 1. ValidateProperties reports only the first error they produce.
            TurnAroundTimeInDays.Validations.Add(new IsGreaterThanOrEqualToRule { MinValue = 1, ValidationMessage = "Turn around time must 1 or greater" });
        }

        public void RemoveSelectedCSVFile()
        {
            // Clears the file name and drops the reader reference. With either one null, the
            // Import row goes back to showing the browse item.
            CSVFileName.Value = null;
            CSVStreamReader = null;
        }

        public bool ValidateProperties()
        {
            // Runs every check and collects all their messages rather than stopping at the first
            // failure, so the user sees every problem at once.
            var errorMessages = new List<string>();
            if (!SampleEventName.Validate())
            {
                errorMessages.AddRange(SampleEventName.Errors);
            }

            if (!SelectedPrimarySampler.Validate())
            {
                errorMessages.AddRange(SelectedPrimarySampler.Errors);
            }

            if (AssignedSampleTypeCount <= 0)
            {
                errorMessages.Add("At least 1 sample type must be selected.");
            }

            if (AnalysisGroupsSelectedCount <= 0)
            {
                errorMessages.Add("At least 1 analysis group must be enabled.");
            }

            if (!TurnAroundTimeInDays.Validate())
            {
                // Only the first turnaround error is added. An empty value could otherwise fail
                // the integer and minimum rules too and repeat the same problem.
                errorMessages.Add(TurnAroundTimeInDays.Errors.First());
            }

            // Type of risk is required only while the biosecurity switch is on; with the switch
            // off, any text in it is ignored here.
            if (BiosecurityRisk.Value && string.IsNullOrEmpty(TypeOfRisk.Value))
            {
                errorMessages.Add("Type of risk must be included if the site is a biosecurity risk.");
            }

            // For example, an empty name plus no sample types gives "• A site name is required.\n•
            // At least 1 sample type must be selected.". When every check passes, ErrorMessage
            // becomes the empty string and the method returns true.
            var messages = errorMessages.Select(e => $"• {e.Trim()}");
            ErrorMessage.Value = string.Join("\n", messages);
            return errorMessages.Count <= 0;
        }

        async System.Threading.Tasks.Task CreateSampleEventFrom()
        {
            // Dispatches on the current mode. Only the blank path runs ValidateProperties; the
            // other two paths only check that an event has been picked.
            switch ((CreateNewSegmentType)CreateNewSegmentIndex.Value)
            {
                case CreateNewSegmentType.Blank:
                    await CreateSampleEventFromBlank();
                    break;
                case CreateNewSegmentType.SampleEventTemplate:
                    await CreateSampleEventFromTemplate();
                    break;
                case CreateNewSegmentType.PreviousSampleEvent:
                    await CreateSampleEventFromPrevious();
                    break;
            }
        }

        async System.Threading.Tasks.Task CreateSampleEventFromBlank()
        {
            //Validate
            if (!ValidateProperties())
            {
                return;
            }

            // Details
            var turnAroundTime = string.IsNullOrWhiteSpace(TurnAroundTimeInDays.Value) || !int.TryParse(TurnAroundTimeInDays.Value, out int _) ? "5" : TurnAroundTimeInDays.Value;

            // Biosecurity
            var biohazard = new SampleEventBiohazard(BiosecurityRisk.Value, TypeOfRisk.Value);

            // Analysis Groups
            var displayGroups = new List<DisplayAnalysisGroup>();
            // Only groups still marked selected are sent, each reduced to its id.
            var selectedGroups = AssignedAnalysisGroups.FindAll(obj => obj.IsSelected.Value);
            displayGroups.AddRange(selectedGroups.Select(arg => new DisplayAnalysisGroup(arg.Id)).ToList());

            //User
            User primarySampler = SelectedPrimarySampler.Value;
            User secondarySampler = SelectedSecondarySampler.Value;

            //Quote
            var projectTurnAroundTime = string.IsNullOrWhiteSpace(turnAroundTime) || !int.TryParse(turnAroundTime, out int _) ? "5" : turnAroundTime;
            var projectId = _project.Id;

            // The project's quote supplies the sample-point metadata that is copied onto the new
            // event.
            var _quote = _quoteItemManager.GetQuoteById(_project.QuoteId.Value);
            var samplePointMeta = _quote.SamplePointMeta;

            // The first sequence gives the selected matrix ids. The second pairs each matrix id
            // with its chosen sub-matrix id, or null when none is chosen. The primary email is
            // read directly because validation has already required a primary sampler. The
            // secondary sampler is optional, so its email may be null.
            var newSampleEvent = new EditableSampleEvent(
                SampleEventStatus.Active,
                SampleEventName.Value,
                SelectedSampleTypes.Select(sst => sst.Matrix.Id.Value),
                SelectedSampleTypes.Select(t => new DefaultMatrixInfo(t.Matrix.Id.Value, t.SelectedSubMatrix.Value?.Id)),
                primarySampler.Email,
                secondarySampler?.Email,
                int.Parse(projectTurnAroundTime),
                biohazard,
                displayGroups,
                samplePointMeta,
                false,
                null,
                default(DateTime));

            // Sample Detail Options
            List<CreateSamplePointDto> createSamplePoints = null;
            // Auto mode matches no case in this switch, so createSamplePoints stays null when it
            // is passed to the point sync.
            SampleDetailSegmentType sampleDetailSegmentType = (SampleDetailSegmentType)SampleDetailsSegmentIndex.Value;
            switch (sampleDetailSegmentType)
            {
                // Manual
                case SampleDetailSegmentType.Manual:
                    // A missing point count is treated as zero. Non-numeric text shows a message
                    // and stops before anything is synced.
                    var numberOfSamples = NumberOfSamplePoints.Value ?? "0";
                    if (!Int32.TryParse(numberOfSamples, out int sampleCount))
                    {
                        ErrorMessage.Value = "Number of sample points must be a number";
                        return;
                    }
                    // Validation has already required at least one sample type, so First has an
                    // element. Manual generation uses only the first selected type's matrix and
                    // sub-matrix.
                    var wrapper = SelectedSampleTypes.First();
                    var matrix = wrapper.Matrix;
                    var submatrix = wrapper.SelectedSubMatrix.Value;
                    // The prefix, the parsed count, the matrix and the sub-matrix all go to the
                    // helper. A missing count arrives as 0 because of the fallback above.
                    createSamplePoints = SamplePointHelper.GetSamplePointNamesFromPrefix(SamplePointPrefix.Value, sampleCount, matrix, submatrix);
                    break;

                // Import
                case SampleDetailSegmentType.Import:
                    // Import mode with no reader set leaves createSamplePoints null rather than
                    // raising an error.
                    if (CSVStreamReader != null)
                    {
                        try
                        {
                            // Any exception from reading or parsing the CSV is shown as the error
                            // message, and the method returns before anything is synced.
                            createSamplePoints = SamplePointHelper.GetSamplePointNamesFromCSVFile(CSVStreamReader, SelectedSampleTypes, Logger);
                        }
                        catch (Exception e)
                        {
                            ErrorMessage.Value = e.Message;
                            return;
                        }
                    }
                    break;
            }

            try
            {
                // The busy flag goes up before the first network call, and the finally block
                // clears it on success or failure.
                IsBusy.Value = true;
                // The event is synced first because the point sync takes the synced event as its
                // input. The project's quote id and project id tie the event to the project.
                var sampleEvent = await _sampleEventSyncHelper.SyncNewSampleEvent(newSampleEvent, _project.QuoteId.Value, projectId);
                var samplePoints = await _samplePointSyncHelper.SyncNewSamplePoints(sampleEvent, createSamplePoints);
                sampleEvent.SamplePoints = samplePoints;

                // Saved locally only after the synced points are attached. Close then hands the
                // saved event back to the screen that opened this one.
                _sampleEventsItemManager.Save(sampleEvent);
                await _navigationService.Close(this, sampleEvent);
            }
            catch (Exception e)
            {
                Logger.Error("Error creating sample event", e);
                ErrorMessage.Value = e.Message;
            }
            finally
            {
                IsBusy.Value = false;
            }
        }

        async System.Threading.Tasks.Task CreateSampleEventFromTemplate()
        {
            //Validate
            if (!SelectedSampleEventIndex.HasValue)
            {
                // Template mode requires a picked row. No field validation runs, because every
                // value comes from the template.
                ErrorMessage.Value = "A COC template must be selected.";
                return;
            }

            // The index comes from a row in the Select COC Template section, and those rows map
            // one-to-one onto this list.
            var selectedTemplate = SampleEventTemplates[SelectedSampleEventIndex.Value];

            var newSampleEvent = selectedTemplate.ToEditableSampleEvent();
            // The copy is reset into a live event: status set to Active, template flag and name
            // cleared, and the modified time stamped with the current UTC time.
            newSampleEvent.Status = SampleEventStatus.Active;
            newSampleEvent.IsTemplate = false;
            newSampleEvent.TemplateName = null;
            newSampleEvent.LastModifiedDateTime = DateTime.UtcNow;

            // Every sample point of the template is converted into a create request, so the new
            // event starts with the same points.
            List<CreateSamplePointDto> createSamplePoints = new List<CreateSamplePointDto>(selectedTemplate.SamplePoints.Select(sp => sp.ToCreatableSamplePointFromPrevious()));

            try
            {
                IsBusy.Value = true;
                // The quote and project ids are taken from the template itself, not from the
                // project passed to Prepare.
                var sampleEvent = await _sampleEventSyncHelper.SyncNewSampleEvent(newSampleEvent, (int)selectedTemplate.QuoteId, selectedTemplate.ProjectId);
                var samplePoints = await _samplePointSyncHelper.SyncNewSamplePoints(sampleEvent, createSamplePoints);
                sampleEvent.SamplePoints = samplePoints;

                _sampleEventsItemManager.Save(sampleEvent);
                await _navigationService.Close(this, sampleEvent);
            }
            catch (Exception e)
            {
                ErrorMessage.Value = e.Message;
            }
            finally
            {
                IsBusy.Value = false;
            }
        }

        async System.Threading.Tasks.Task CreateSampleEventFromPrevious()
        {
            //Validate
            if (!SelectedSampleEventIndex.HasValue)
            {
                // Same flow as the template path, but the source is an active event from this
                // project.
                ErrorMessage.Value = "A previous COC must be selected.";
                return;
            }

            var selectedTemplate = PreviousSampleEvents[SelectedSampleEventIndex.Value];

            var newSampleEvent = selectedTemplate.ToEditableSampleEvent();
            newSampleEvent.Status = SampleEventStatus.Active;
            newSampleEvent.IsTemplate = false;
            newSampleEvent.TemplateName = null;
            newSampleEvent.LastModifiedDateTime = DateTime.UtcNow;

            // The previous event's sample points are converted into create requests for the new
            // event.
            List<CreateSamplePointDto> createSamplePoints = new List<CreateSamplePointDto>(selectedTemplate.SamplePoints.Select(sp => sp.ToCreatableSamplePointFromPrevious()));

            try
            {
                IsBusy.Value = true;
                // The quote id and project id come from the previous event.
                var sampleEvent = await _sampleEventSyncHelper.SyncNewSampleEvent(newSampleEvent, (int)selectedTemplate.QuoteId, selectedTemplate.ProjectId);
                var samplePoints = await _samplePointSyncHelper.SyncNewSamplePoints(sampleEvent, createSamplePoints);
                sampleEvent.SamplePoints = samplePoints;

                _sampleEventsItemManager.Save(sampleEvent);
                await _navigationService.Close(this, sampleEvent);
            }
            catch (Exception e)
            {
                ErrorMessage.Value = e.Message;
            }
            finally
            {
                IsBusy.Value = false;
            }
        }

        public void Cancel()
        {
            // Closes the view without a result, so the caller receives no new event.
            _navigationService.Close(this);
        }

        #region Form Section Item Helpers

        public FormSection<CreateSampleEventFormSectionType> GetSectionItem(int section)
        {
            return Sections[section];
        }

        public int NumberOfSections()
        {
            return Sections.Count;
        }

        public int GetItemsCount(int section)
        {
            // The row counts here must match the row types chosen in FormItemTypeAt. For example,
            // with 3 templates the Select Template section has 4 rows: three templates and Submit.
            // With none, it has 1 row, which shows the empty message.
            switch (GetSectionItem(section).Type)
            {
                case CreateSampleEventFormSectionType.Header:
                    return 0;
                case CreateSampleEventFormSectionType.CreateNew:
                    return 1;
                case CreateSampleEventFormSectionType.SelectTemplate:
                    return HasSampleEventTemplates ? SampleEventTemplates.Count + 1 : 1;
                case CreateSampleEventFormSectionType.SelectPrevious:
                    return HasPreviousSampleEvents ? PreviousSampleEvents.Count + 1 : 1;
                case CreateSampleEventFormSectionType.Site:
                    return 3;
                case CreateSampleEventFormSectionType.SampleTypes:
                    return SampleEventTypes.Count;
                case CreateSampleEventFormSectionType.DefaultSampleTypes:
                    return DefaultSampleTypeSectionItemCount();
                case CreateSampleEventFormSectionType.SampleDetails:
                    return SampleDetailsSectionItemCount();
                case CreateSampleEventFormSectionType.Biosecurity:
                    // The type-of-risk row appears only while the biosecurity switch is on.
                    return (BiosecurityRisk.Value == true) ? 2 : 1;
                case CreateSampleEventFormSectionType.AnalysisGroups:
                    return 1;
                case CreateSampleEventFormSectionType.OtherInformation:
                    return 2;
                default:
                    return 0;
            }
        }

        /// <summary>
        /// Only the two select modes have a list to index. Blank mode throws.
        /// </summary>
        public SampleEvent GetSampleEventAt(int index)
        {
            switch ((CreateNewSegmentType)CreateNewSegmentIndex.Value)
            {
                case CreateNewSegmentType.SampleEventTemplate:
                    return SampleEventTemplates[index];
                case CreateNewSegmentType.PreviousSampleEvent:
                    return PreviousSampleEvents[index];
                default:
                    throw new Exception("Create from Previous or Template is supported.");
            }
        }

        public string GetEmptySampleEventMessage()
        {
            switch ((CreateNewSegmentType)CreateNewSegmentIndex.Value)
            {
                case CreateNewSegmentType.SampleEventTemplate:
                    return "There are no COC templates available";
                case CreateNewSegmentType.PreviousSampleEvent:
                    return "There are no previous COC available";
                default:
                    return "";
            }
        }

        int DefaultSampleTypeSectionItemCount()
        {
            // In Select mode there is a toggle row plus one row per selected sample type. For
            // example, 2 selected types give 3 rows, and row 0 is the toggle in
            // DefaultSampleTypesFormItemTypeAt.
            switch ((DefaultSampleTypeSegmentType)DefaultSampleTypeSegmentIndex.Value)
            {
                case DefaultSampleTypeSegmentType.None:
                    return 1;
                case DefaultSampleTypeSegmentType.Select:
                    return SelectedSampleTypes.Count + 1;
            }

            return 1;
        }

        int SampleDetailsSectionItemCount()
        {
            // Manual shows the toggle, the count and the prefix rows. Import shows the toggle and
            // one file row. Auto shows only the toggle.
            switch ((SampleDetailSegmentType)SampleDetailsSegmentIndex.Value)
            {
                case SampleDetailSegmentType.Auto:
                    return 1;
                case SampleDetailSegmentType.Manual:
                    return 3;
                case SampleDetailSegmentType.Import:
                    return 2;
                default:
                    return 1;
            }
        }

        private CreateSampleEventFormItemType? DefaultSampleTypesFormItemTypeAt(int item)
        {
            // Row 0 is always the mode toggle; every later row is a per-type default-matrix
            // picker.
            if (item == 0)
            {
                return CreateSampleEventFormItemType.DefaultSampleTypeToggle;
            }
            else
            {
                return CreateSampleEventFormItemType.DefaultSampleType;
            }
        }

        private CreateSampleEventFormItemType? SampleDetailsFormItemTypeAt(int item)
        {
            // Row 0 is the mode toggle in every mode. Later rows depend on the mode, and any row
            // with no match returns null.
            if (item == 0)
            {
                return CreateSampleEventFormItemType.CreateSamplePointToggle;
            }

            switch ((SampleDetailSegmentType)SampleDetailsSegmentIndex.Value)
            {
                case SampleDetailSegmentType.Manual:
                    if (item == 1)
                    {
                        return CreateSampleEventFormItemType.NumSamplePoints;
                    }
                    else if (item == 2)
                    {
                        return CreateSampleEventFormItemType.SamplePointPrefix;
                    }
                    break;
                case SampleDetailSegmentType.Import:
                    {
                        // Shows the selected-file row only when both a reader and a file name are
                        // present; otherwise it shows the browse row.
                        if (CSVStreamReader != null && CSVFileName.Value != null)
                        {
                            return CreateSampleEventFormItemType.FileSelected;
                        }
                        else
                        {
                            return CreateSampleEventFormItemType.FileBrowse;
                        }
                    }
            }

            return null;
        }

        /// <summary>
        /// Gets the form item type for the item at position in section
        /// </summary>
        /// <returns>The item type at.</returns>
        /// <param name="section">Section.</param>
        /// <param name="item">Item.</param>
        public CreateSampleEventFormItemType? FormItemTypeAt(int section, int item)
        {
            // Returns null for the header section and for row numbers outside a section's range.
            // For example, row 3 of the Site section returns null.
            switch (GetSectionItem(section).Type)
            {
                case CreateSampleEventFormSectionType.Header:
                    return null;
                case CreateSampleEventFormSectionType.CreateNew:
                    return CreateSampleEventFormItemType.CreateToggle;
                case CreateSampleEventFormSectionType.SelectTemplate:
                    if (HasSampleEventTemplates)
                    {
                        // Rows before the last map to list entries, and the last row, whose index
                        // equals the count, is Submit.
                        if (item < SampleEventTemplates.Count)
                        {
                            return CreateSampleEventFormItemType.SampleEventTemplate;
                        }
                        else
                        {
                            return CreateSampleEventFormItemType.Submit;
                        }
                    }
                    else
                    {
                        return CreateSampleEventFormItemType.SampleEventsEmpty;
                    }
                case CreateSampleEventFormSectionType.SelectPrevious:
                    if (HasPreviousSampleEvents)
                    {
                        if (item < PreviousSampleEvents.Count)
                        {
                            return CreateSampleEventFormItemType.PreviousSampleEvent;
                        }
                        else
                        {
                            return CreateSampleEventFormItemType.Submit;
                        }
                    }
                    else
                    {
                        return CreateSampleEventFormItemType.SampleEventsEmpty;
                    }
                case CreateSampleEventFormSectionType.Site:
                    if (item == 0)
                    {
                        return CreateSampleEventFormItemType.SiteName;
                    }
                    else if (item == 1)
                    {
                        return CreateSampleEventFormItemType.PrimarySampler;
                    }
                    else if (item == 2)
                    {
                        return CreateSampleEventFormItemType.SecondarySampler;
                    }
                    break;
                case CreateSampleEventFormSectionType.SampleTypes:
                    return CreateSampleEventFormItemType.SampleType;
                case CreateSampleEventFormSectionType.DefaultSampleTypes:
                    return DefaultSampleTypesFormItemTypeAt(item);
                case CreateSampleEventFormSectionType.SampleDetails:
                    return SampleDetailsFormItemTypeAt(item);
                case CreateSampleEventFormSectionType.Biosecurity:
                    if (item == 0)
                    {
                        return CreateSampleEventFormItemType.IsBiosecurityRisk;
                    }
                    else if (item == 1)
                    {
                        return CreateSampleEventFormItemType.TypeOfRisk;
                    }
                    break;
                case CreateSampleEventFormSectionType.AnalysisGroups:
                    return CreateSampleEventFormItemType.ActiveAnalysisGroups;
                case CreateSampleEventFormSectionType.OtherInformation:
                    if (item == 0)
                    {
                        return CreateSampleEventFormItemType.TurnaroundTime;
                    }
                    else if (item == 1)
                    {
                        return CreateSampleEventFormItemType.Submit;
                    }
                    break;
            }

            return null;
        }

        #endregion
    }
}
