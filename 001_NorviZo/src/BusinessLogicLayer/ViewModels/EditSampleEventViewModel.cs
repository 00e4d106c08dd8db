/*
 * Drives a form for editing an existing sample event or sample event template, which is handed in
 * through Prepare and returned on close once it has been saved. Initialize lays out the form
 * sections and loads several things through entity managers: the quote, the project and its
 * samplers, the current account's matrices and the quote's analysis groups. It copies the event's
 * values into observable and validating properties that the view binds to. The view builds its
 * rows from NumberOfSections, GetItemsCount and FormItemTypeAt, and edits arrive through the
 * commands. Saving validates every field, builds an EditableSampleEvent, and sends it to the
 * service or, for an event without an Id, rebuilds it locally. It then stores the result and
 * closes.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using MvvmCross.Commands;
using MvvmCross.Navigation;
using MvvmCross.ViewModels;
using NorviZo.BusinessLogicLayer.Models;
using NorviZo.BusinessLogicLayer.Utilities;
using NorviZo.Business_Logic_Layer.Utilities;
using NorviZo.BusinessLogicLayer.DTO;
using NorviZo.BusinessLogicLayer.DTO.Form;
using NorviZo.BusinessLogicLayer.ViewModelItemWrappers;
using NorviZo.BusinessLogicLayer.ViewModels.Base;
using NorviZo.DataAccessLayer.Interfaces;
using NorviZo.ServiceAccessLayer;
using NorviZo.Validations;
using NorviZo.Extensions;
using System.Windows.Input;

namespace NorviZo.BusinessLogicLayer.ViewModels
{
    /// <summary>
    /// The first type argument is the SampleEvent received in Prepare, and the second is the
    /// SampleEvent passed back when SaveSampleEvent closes the view.
    /// </summary>
    public class EditSampleEventViewModel : 
        ViewModelBase<SampleEvent, SampleEvent>
    {
		/// <summary>
		/// Filled once in Initialize. Section indexes shift by one for templates because the
		/// Template section comes first, so row logic switches on each section's Type rather than
		/// on its index.
		/// </summary>
		public MvxObservableCollection<FormSection<EditSampleEventFormSectionType>> Sections { get; private set; } = new MvxObservableCollection<FormSection<EditSampleEventFormSectionType>>();
        public ObservableProperty<string> QuoteName { get; private set; } = new ObservableProperty<string>();
        public ObservableProperty<string> QuoteIdentifier { get; private set; } = new ObservableProperty<string>();
        public ValidatingProperty<string> SampleEventName { get; private set; } = new ValidatingProperty<string>();
        public ValidatingProperty<string> SampleEventTemplateName { get; private set; } = new ValidatingProperty<string>();

        public MvxObservableCollection<User> PrimarySampler = new MvxObservableCollection<User>();
        public ValidatingProperty<User> SelectedPrimarySampler = new ValidatingProperty<User>();
        /// <summary>
        /// CanEditPrimarySampler serves as the command's can-execute check, and
        /// PrimarySamplerSelected checks it again before assigning the user.
        /// </summary>
        public ICommand DoPrimarySamplerSelectedCommand => new MvxCommand<User>(user =>
        {
            PrimarySamplerSelected(user);
        },
        CanEditPrimarySampler);

        public MvxObservableCollection<User> SecondarySampler = new MvxObservableCollection<User>();
        public ValidatingProperty<User> SelectedSecondarySampler = new ValidatingProperty<User>();
        public ICommand DoSecondarySamplerSelectedCommand => new MvxCommand<User>(user =>
        {
            SecondarySamplerSelected(user);
        },
        CanEditSecondarySampler);

        public MvxObservableCollection<SelectedMatriceItemWrapper> SelectedSampleTypes { get; private set; } = new MvxObservableCollection<SelectedMatriceItemWrapper>();
        /// <summary>
        /// The current account's matrices, loaded in Initialize. Their order is the row order of
        /// the SampleTypes section, so every method taking an index reads from this list.
        /// </summary>
        private List<Matrice> _sampleEventTypes = new List<Matrice>();

        /// <summary>
        /// Holds an int cast of DefaultSampleTypeSegmentType. Setting it to None clears every
        /// selected sub-matrix through DefaultSampleTypeSegmentIndex_PropertyChanged.
        /// </summary>
        public ObservableProperty<int> DefaultSampleTypeSegmentIndex { get; private set; } = new ObservableProperty<int>(Convert.ToInt32(DefaultSampleTypeSegmentType.None));

        public enum DefaultSampleTypeSegmentType
        {
            None,
            Select
        }

        public ObservableProperty<bool> IsBiosecurityRisk { get; private set; } = new ObservableProperty<bool>(false);

        public ValidatingProperty<string> TypeOfRisk { get; private set; } = new ValidatingProperty<string>();
        public ValidatingProperty<string> TurnAroundTimeInDays = new ValidatingProperty<string>();
        /// <summary>
        /// One entry per analysis group of the project's quote, each with an IsSelected flag. The
        /// selected entries are the groups that are saved.
        /// </summary>
        public List<ActiveListItem> AssignedAnalysisGroups { get; private set; } = new List<ActiveListItem>();
        /// <summary>
        /// Summary text built by UpdateAssignedAnalysisGroupStatus, for example "2 Selected (5
        /// groups)".
        /// </summary>
        public ObservableProperty<string> AssignedAnalysisGroupStatus = new ObservableProperty<string>();
        /// <summary>
        /// The int is a row index into _sampleEventTypes, which toggles that matrix in
        /// SelectedSampleTypes.
        /// </summary>
        public ICommand DoAssignSampleTypeTappedCommand => new MvxCommand<int>((int index) =>
        {
            AssignSampleTypeTapped(index);
        });
        public ICommand DoAssignAnalysisGroupTappedCommand => new MvxCommand(ViewActiveAnalysisGroupsAsync);

        public MvxObservableCollection<AnalysisGroup> AnalysisGroups { get; internal set; } = new MvxObservableCollection<AnalysisGroup>();

        public ICommand DoSaveSampleEventCommand => new MvxCommand(SaveSampleEvent);

        public MvxObservableCollection<User> AssignedSamplers { get; internal set; } = new MvxObservableCollection<User>();


        /// <summary>
        /// A null IsTemplate on the event counts as false. This requires Prepare to have run first,
        /// since it reads _sampleEvent.
        /// </summary>
        public bool IsTemplate
        {
            get
            {
                return _sampleEvent.IsTemplate.GetValueOrDefault();
            }
        }

        private IMvxNavigationService _navigationService { get; }
        private SampleEvent _sampleEvent;
        private Project _project;

        private SampleEventEntityManager _sampleEventItemManager;
        private QuoteEntityManager _quoteItemManager;
        private ProjectEntityManager _projectItemManager;
        private AccountEntityManager _accountItemManager;
        private AnalysisGroupEntityManager _analysisGroupItemManager;

        private SampleEventService _sampleEventService;

        public EditSampleEventViewModel(IMvxNavigationService navigationService, ILogger logger) : base(logger)
        {
            _navigationService = navigationService;

            // Each manager is obtained through the factory resolved from the MvvmCross IoC
            // container.
            IEntityManagerFactory entityManagerFactory =
                MvvmCross.Mvx.IoCProvider.Resolve<IEntityManagerFactory>();
            _quoteItemManager = entityManagerFactory.Get().GetEntityManager<QuoteEntityManager>();
            _projectItemManager = entityManagerFactory.Get().GetEntityManager<ProjectEntityManager>();
            _accountItemManager = entityManagerFactory.Get().GetEntityManager<AccountEntityManager>();
            _analysisGroupItemManager = entityManagerFactory.Get().GetEntityManager<AnalysisGroupEntityManager>();
            _sampleEventItemManager = entityManagerFactory.Get().GetEntityManager<SampleEventEntityManager>();

            _sampleEventService = new SampleEventService();

			// Subscribed for the lifetime of the view model and removed again in ViewDestroy.
			DefaultSampleTypeSegmentIndex.PropertyChanged += DefaultSampleTypeSegmentIndex_PropertyChanged;
        }

        /// <summary>
        /// Only stores the event. Initialize, IsTemplate and all later reads depend on this having
        /// run first.
        /// </summary>
        public override void Prepare(SampleEvent parameter)
        {
            _sampleEvent = parameter;
        }

        public override Task Initialize()
        {
			// The Template section is added only for templates, so a template's form has one more
			// section than a plain event's form.
			if (IsTemplate)
			{
				Sections.Add(new FormSection<EditSampleEventFormSectionType>(EditSampleEventFormSectionType.Template, "Template Name".ToUpper()));
			}

			Sections.Add(new FormSection<EditSampleEventFormSectionType>(EditSampleEventFormSectionType.Site, "Site / Monitoring Zone Name".ToUpper()));
			Sections.Add(new FormSection<EditSampleEventFormSectionType>(EditSampleEventFormSectionType.SampleTypes, "Sample Type".ToUpper()));
			Sections.Add(new FormSection<EditSampleEventFormSectionType>(EditSampleEventFormSectionType.DefaultSampleTypes, "Default Matrix".ToUpper()));
			Sections.Add(new FormSection<EditSampleEventFormSectionType>(EditSampleEventFormSectionType.Biosecurity, "Biosecurity".ToUpper()));
			Sections.Add(new FormSection<EditSampleEventFormSectionType>(EditSampleEventFormSectionType.AnalysisGroups, "Analysis Groups".ToUpper()));
			Sections.Add(new FormSection<EditSampleEventFormSectionType>(EditSampleEventFormSectionType.OtherInformation, "Other Information".ToUpper()));

			// The quote supplies only display values, and a missing quote shows as empty strings.
			var quote = _quoteItemManager.GetQuoteById(_sampleEvent.QuoteId.Value);
            var quoteIdentifier = quote == null ? string.Empty : quote.QuoteIdentifier;
            QuoteIdentifier.Value = quoteIdentifier;
            QuoteName.Value = quote == null ? string.Empty : quote.Name;
            _project = _projectItemManager.GetProjectById(_sampleEvent.ProjectId);

            AssignedSamplers.Clear();
            if (_project.Samplers != null)
            {
                AssignedSamplers.AddRange(_project.Samplers);
            }

            // The matrices of the signed-in account define which sample types can be chosen on
            // this form.
            var user = _accountItemManager.GetAccountByUser(CurrentUser.Email);
            _sampleEventTypes.AddRange(user.Matrices);

            SampleEventName.Value = _sampleEvent.Name;
            SampleEventTemplateName.Value = _sampleEvent.TemplateName;
            SelectedPrimarySampler.Value = _sampleEvent.PrimarySampler;
            SelectedSecondarySampler.Value = _sampleEvent.SecondarySampler;

            // The event's matrix ids are matched against the account's matrices, and ids the
            // account lacks are dropped from the selection. Each kept matrix takes its
            // pre-selected sub-matrix from DefaultMatrixInfoList, or null when no entry matches.
            if (_sampleEvent.MatrixIds != null)
            {
                foreach (var matrixId in _sampleEvent.MatrixIds)
                {
                    var sampleEventType = _sampleEventTypes.FirstOrDefault(m => m.Matrix.Id == matrixId);
                    if (sampleEventType != null)
                    {
                        var defaultMatrixInfo = _sampleEvent.DefaultMatrixInfoList.FirstOrDefault(dmi => dmi.MatrixId == matrixId);
                        SelectedSampleTypes.Add(new SelectedMatriceItemWrapper(sampleEventType, defaultMatrixInfo?.SubMatrixId));
                    }
                }
            }
            // The segment starts on Select when at least one selected type already has a
            // sub-matrix. The change handler only acts on None, so this assignment never clears
            // the sub-matrices just loaded.
            DefaultSampleTypeSegmentIndex.Value = SelectedSampleTypes.Any(sst => sst.SelectedSubMatrix.Value != null) ? Convert.ToInt32(DefaultSampleTypeSegmentType.Select) : Convert.ToInt32(DefaultSampleTypeSegmentType.None);

            if (_sampleEvent.Biohazard != null)
            {
                IsBiosecurityRisk.Value = _sampleEvent.Biohazard.IsRisk.Value;
                TypeOfRisk.Value = _sampleEvent.Biohazard.RiskDescription;
            }

            // A missing turnaround value leaves the field null, which the validation added below
            // then rejects.
            TurnAroundTimeInDays.Value = _sampleEvent.TurnAroundDays.HasValue ? _sampleEvent.TurnAroundDays.Value.ToString() : null;

            // Groups come from the project's quote. A group is marked selected when the event's
            // DisplayAnalysisGroups contains its id.
            var analysisGroups = _analysisGroupItemManager.GetAnalysisGroupsByQuote(_project.QuoteId.Value);
            AssignedAnalysisGroups.Clear();
            if (analysisGroups != null)
            {
                foreach (var analysisGroup in analysisGroups)
                {
                    var isAssigned = _sampleEvent.DisplayAnalysisGroups.Find(obj => obj.AnalysisGroupId == analysisGroup.Id) != null;
                    AssignedAnalysisGroups.Add(new ActiveListItem(analysisGroup.Id, analysisGroup.Name, null, isAssigned, null));
                }
            }
            AnalysisGroups.Clear();
            AnalysisGroups.AddRange(analysisGroups);
            // Needs both AnalysisGroups and AssignedAnalysisGroups filled, so it runs after both
            // are loaded.
            UpdateAssignedAnalysisGroupStatus();

            // Rules are attached after the values are set. ValidateProperties relies on these
            // rules, and on IsTemplate deciding whether the template name gets one.
            AddValidations();

            return base.Initialize();
        }

        public override void ViewDestroy(bool viewFinishing = true)
        {
            base.ViewDestroy(viewFinishing);

			// Balances the subscription made in the constructor.
			DefaultSampleTypeSegmentIndex.PropertyChanged -= DefaultSampleTypeSegmentIndex_PropertyChanged;
        }

        public void Cancel()
        {
            _navigationService.Close(this);
        }

        private void PrimarySamplerSelected(User user)
        {
            if (CanEditPrimarySampler(user))
            {
                SelectedPrimarySampler.Value = user;
            }
        }

        private void SecondarySamplerSelected(User user)
        {
            if (CanEditSecondarySampler(user))
            {
                SelectedSecondarySampler.Value = user;
            }
        }

        /// <summary>
        /// Counts the entries flagged IsSelected, and treats a null list as zero.
        /// </summary>
        private int AnalysisGroupsSelectedCount
        {
            get
            {
                if (AssignedAnalysisGroups == null)
                {
                    return 0;
                }
                return AssignedAnalysisGroups.FindAll(obj => obj.IsSelected.Value).Count;
            }
        }

        private int AssignedSampleTypeCount
        {
            get
            {
                if (SelectedSampleTypes == null)
                {
                    return 0;
                }
                return SelectedSampleTypes.Count;
            }
        }

        /// <summary>
        /// Toggles one sample type. The matrix at this row is removed if a wrapper with the same
        /// Matrix (compared with ==) is already selected. Otherwise it is added with no sub-matrix.
        /// </summary>
        private void AssignSampleTypeTapped(int index)
        {
            var matrixType = _sampleEventTypes[index];
            var assignedSampleEventType = SelectedSampleTypes.Where(sst => sst.Matrix == matrixType.Matrix).FirstOrDefault();
            if (assignedSampleEventType != null)
            {
                SelectedSampleTypes.Remove(assignedSampleEventType);
            }
            else
            {
				SelectedSampleTypes.Add(new SelectedMatriceItemWrapper(matrixType, null));
            }
        }

        /// <summary>
        /// Passes the current list to ActiveAnalysisGroupsViewModel. Only a non-null result
        /// replaces the entries and refreshes the status text, so a null result leaves the
        /// selection as it was.
        /// </summary>
        private async void ViewActiveAnalysisGroupsAsync()
        {
            var returningAssignedAnalysisGroups = await _navigationService.Navigate<ActiveAnalysisGroupsViewModel, List<ActiveListItem>, List<ActiveListItem>>(AssignedAnalysisGroups);
            if (returningAssignedAnalysisGroups != null)
            {
                AssignedAnalysisGroups.Clear();
                AssignedAnalysisGroups.AddRange(returningAssignedAnalysisGroups);
                UpdateAssignedAnalysisGroupStatus();
            }
        }

        /// <summary>
        /// async void, so any failure past the awaits is handled inside UpdateSampleEvent rather
        /// than by the command's caller.
        /// </summary>
        private async void SaveSampleEvent()
        {
            if (ValidateProperties())
            {
                // An event with any unsynced sample point is refused with an error message, before
                // any request is made.
                if (_sampleEvent.SamplePoints.Any(sp => !sp.IsSynced))
                {
                    ErrorMessage.Value = "Unsynced sample points found on sample event. Can't save sample event";
                    return;
                }

                var isBioHazardRisk = IsBiosecurityRisk.Value;
                // The risk description is dropped when the site is not a biosecurity risk, even if
                // TypeOfRisk still holds text.
                var biohazardRisk = isBioHazardRisk ? TypeOfRisk.Value : null;
                var biohazard = new SampleEventBiohazard(isBioHazardRisk, biohazardRisk);

                List<DisplayAnalysisGroup> analysisGroups = new List<DisplayAnalysisGroup>();
                var assignedAnalysisGroup = AssignedAnalysisGroups.FindAll(obj => obj.IsSelected.Value);
                analysisGroups.AddRange(assignedAnalysisGroup.Select(arg => new DisplayAnalysisGroup(arg.Id)));
                
                // Matrix ids and default matrix info are both projected from SelectedSampleTypes,
                // so they stay in the same order. The primary sampler is dereferenced directly
                // because validation requires one, while the secondary sampler may be null.
                // int.Parse runs only after ValidateProperties has passed, including the
                // turnaround rules.
                var editableSampleEvent = new EditableSampleEvent(
                    _sampleEvent.Status,
                    SampleEventName.Value,
                    SelectedSampleTypes.Select(sst => sst.Matrix.Id.Value),
                    SelectedSampleTypes.Select(t => new DefaultMatrixInfo(t.Matrix.Id.Value, t.SelectedSubMatrix.Value?.Id)),
                    SelectedPrimarySampler.Value.Email,
                    SelectedSecondarySampler.Value?.Email,
                    int.Parse(TurnAroundTimeInDays.Value),
                    biohazard,
                    analysisGroups,
                    _sampleEvent.SamplePointMeta,
                    _sampleEvent.IsTemplate,
                    SampleEventTemplateName.Value,
                    DateTime.UtcNow
                    );

                var updatedSampleEvent = await UpdateSampleEvent(editableSampleEvent);
                // A null result means the update failed and ErrorMessage was set or the error was
                // logged, so the view stays open. On success the event is stored locally and then
                // returned to the caller on close.
                if (updatedSampleEvent != null)
                {
                    _sampleEventItemManager.Save(updatedSampleEvent);
                    await _navigationService.Close(this, updatedSampleEvent);
                }
            }
        }

        /// <summary>
        /// Without an Id the event is rebuilt locally and no request is made. Otherwise it is sent
        /// to the service with the project id and the event id. API and offline errors are logged
        /// and shown in ErrorMessage, while any other exception is only logged, and in all three
        /// cases null is returned. IsBusy is reset in finally whatever the outcome.
        /// </summary>
        private async Task<SampleEvent> UpdateSampleEvent(EditableSampleEvent editableSampleEvent)
        {
            SampleEvent updatedSampleEvent = null;

            if (_sampleEvent.Id == null || !_sampleEvent.Id.HasValue)
            {
                return UpdateSampleEventFromEditableSampleEvent(editableSampleEvent);
            }

            try
            {
                IsBusy.Value = true;
                updatedSampleEvent = await _sampleEventService.UpdateSampleEvent(editableSampleEvent, _project.Id, _sampleEvent.Id.Value);
            }
            catch (APIException e)
            {
                Logger.Error("Error updating sample event", e);
                ErrorMessage.Value = e.Message;
            }
            catch (OfflineException e)
            {
                Logger.Error("saving sample event offline", e);
                ErrorMessage.Value = e.Message;
            }
            catch (Exception ex)
            {
                Logger.Error("Unknown exception: {0}", ex);
            }
            finally
            {
                IsBusy.Value = false;
            }
            return updatedSampleEvent;
        }

        /// <summary>
        /// ToSampleEvent builds a new event from the form data. The values the form does not carry
        /// are copied from the original: Id, _guId, sample points, COC number and creation time.
        /// Modified is stamped with the current UTC time.
        /// </summary>
        private SampleEvent UpdateSampleEventFromEditableSampleEvent(EditableSampleEvent editableSampleEvent)
        {
            var updatedSampleEvent = editableSampleEvent.ToSampleEvent(_sampleEvent.QuoteId, _sampleEvent.ProjectId, SelectedPrimarySampler.Value, SelectedSecondarySampler.Value);
            updatedSampleEvent.Id = _sampleEvent.Id;
            updatedSampleEvent._guId = _sampleEvent._guId;
            updatedSampleEvent.SamplePoints = _sampleEvent.SamplePoints;
            updatedSampleEvent.CocNumber = _sampleEvent.CocNumber;
            updatedSampleEvent.Created = _sampleEvent.Created;
            updatedSampleEvent.Modified = DateTime.UtcNow;
            return updatedSampleEvent;
        }

        /// <summary>
        /// Compares the selected count against the total from AnalysisGroups. For example, 5 groups
        /// with 2 selected gives "2 Selected (5 groups)", and 5 of 5 gives "All Selected (5
        /// groups)". With 0 groups, 0 selected also equals the total, giving "All Selected (0
        /// groups)".
        /// </summary>
        private void UpdateAssignedAnalysisGroupStatus()
        {
            int totalGroups = AnalysisGroups.Count;
            int selectedGroups = AnalysisGroupsSelectedCount;
            var selectedAnalysisGroupsCountString = (selectedGroups == totalGroups) ? "All" : selectedGroups.ToString();
            AssignedAnalysisGroupStatus.Value = string.Format("{0} Selected ({1} groups)", selectedAnalysisGroupsCountString, totalGroups);
        }

        private bool CanEditSecondarySampler(User sampler)
        {
            return CanEditSampler(sampler, CreateSampleEventViewModel.SamplerRole.SecondarySampler);
        }

        private bool CanEditPrimarySampler(User sampler)
        {
            return CanEditSampler(sampler, CreateSampleEventViewModel.SamplerRole.PrimarySampler);
        }

        /// <summary>
        /// The email comparison ignores case.
        /// </summary>
        private bool IsDesignatedProjectManager
        {
            get
            {
                string currentEmail = CurrentUser.Email;
                string projectManagerEmail = _project.ProjectManager.Email;
                return currentEmail.Equals(projectManagerEmail, StringComparison.OrdinalIgnoreCase) ? true : false;
            }
        }

        /// <summary>
        /// The designated project manager may change either sampler. The current user who is the
        /// selected primary sampler may change only the secondary sampler, with emails compared
        /// after ToLower. Everyone else gets false.
        /// </summary>
        public bool CanEditSampler(User sampler, CreateSampleEventViewModel.SamplerRole sampleRole)
        {
            var user = this.CurrentUser;

            if (this.IsDesignatedProjectManager)
            {
                return true;
            }

            if (user.Email.ToLower() == SelectedPrimarySampler.Value.Email.ToLower() && sampleRole == CreateSampleEventViewModel.SamplerRole.SecondarySampler)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Uses the same Matrix equality test as AssignSampleTypeTapped, so a row's selected state
        /// matches what a tap would toggle.
        /// </summary>
        public bool IsSampleTypeAssignedAt(int index)
        {
            Matrice sampleEventType = _sampleEventTypes[index];
            return SelectedSampleTypes.Any(w => w.Matrix == sampleEventType.Matrix);
        }

        private void AddValidations()
        {
            if (this.IsTemplate)
            {
                // Only templates get this rule, so ValidateProperties can call Validate on the
                // template name for any event.
                SampleEventTemplateName.Validations.Add(new IsNotNullOrEmptyRule<string> { ValidationMessage = "A template name is required." });
            }

            this.SampleEventName.Validations.Add(new IsNotNullOrEmptyRule<string> { ValidationMessage = "A site name is required." });
            this.SelectedPrimarySampler.Validations.Add(new IsSelectedRule<User> { ValidationMessage = "Primary Sampler must be selected." });
            this.TurnAroundTimeInDays.Validations.Add(new IsNotNullOrEmptyRule<string> { ValidationMessage = "Turn around time is required." });
            // The three turnaround rules are added in order: a value is required, it must be an
            // integer, and it must be at least 1.
            this.TurnAroundTimeInDays.Validations.Add(new IsIntegerRule { ValidationMessage = "Turn around time must be a number" });
            this.TurnAroundTimeInDays.Validations.Add(new IsGreaterThanOrEqualToRule { MinValue = 1, ValidationMessage = "Turn around time must 1 or greater" });
        }


        /// <summary>
        /// Collects every failing check instead of stopping at the first, then writes them to
        /// ErrorMessage as bullet lines joined by newlines, so a valid form clears the message to
        /// an empty string. For example, a blank site name with no sample types gives "• A site
        /// name is required.\n• At least 1 sample type must be selected.".
        /// </summary>
        public bool ValidateProperties()
        {
            var errors = new List<string>();

            if (!this.SampleEventTemplateName.Validate())
            {
                errors.AddRange(this.SampleEventTemplateName.Errors);
            }

			if (!this.SampleEventName.Validate())
			{
				errors.AddRange(this.SampleEventName.Errors);
			}

            if (!this.SelectedPrimarySampler.Validate())
            {
                errors.AddRange(this.SelectedPrimarySampler.Errors);
            }

            if (this.AssignedSampleTypeCount <= 0)
            {
                errors.Add("At least 1 sample type must be selected.");
            }

            if (AnalysisGroupsSelectedCount <= 0)
            {
                errors.Add("At least 1 analysis group must be enabled.");
            }

            if (!this.TurnAroundTimeInDays.Validate())
            {
                // Only the first turnaround error is reported, so one bad value does not produce
                // several bullets.
                errors.Add(this.TurnAroundTimeInDays.Errors.First());
            }

            if (this.IsBiosecurityRisk.Value && string.IsNullOrEmpty(this.TypeOfRisk.Value))
            {
                errors.Add("Type of risk must be included if the site is a biosecurity risk.");
            }

            var errorMessages = errors.Select(e => string.Format("• {0}", e.Trim()));
            ErrorMessage.Value = string.Join("\n", errorMessages);
            return errors.Count <= 0;
        }

        /// <summary>
        /// Switching to None wipes the sub-matrix chosen on every selected type, so no default
        /// matrix is saved. Switching to Select changes nothing here.
        /// </summary>
        void DefaultSampleTypeSegmentIndex_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (DefaultSampleTypeSegmentIndex.Value == Convert.ToInt32(DefaultSampleTypeSegmentType.None))
            {
                foreach (var st in SelectedSampleTypes)
                {
                    st.SelectedSubMatrix.Value = null;
                }
            }
        }

        /// <summary>
        /// The index is a SampleTypes row and is read from _sampleEventTypes.
        /// </summary>
        public Matrix SampleEventTypeAt(int index)
        {
            return _sampleEventTypes[index].Matrix;
        }

        public string SampleEventTypeDescriptionAt(int index)
        {
            return _sampleEventTypes[index].Matrix.Description;
        }

        public FormSection<EditSampleEventFormSectionType> GetSectionItem(int section)
        {
            return Sections[section];
        }

        public int NumberOfSections()
        {
            return this.Sections.Count;
        }

		/// <summary>
		/// Counts rows per section type. Site has three rows (name, primary and secondary sampler),
		/// and Biosecurity shows the TypeOfRisk row only when the risk flag is set.
		/// OtherInformation has the turnaround row plus the save row, and unknown types get zero
		/// rows.
		/// </summary>
		public int GetItemsCount(int section)
		{
			var sectionType = this.GetSectionItem(section).Type;
			switch (sectionType)
			{
				case EditSampleEventFormSectionType.Template:
					return 1;
				case EditSampleEventFormSectionType.Site:
					return 3;
				case EditSampleEventFormSectionType.SampleTypes:
					return _sampleEventTypes.Count;
				case EditSampleEventFormSectionType.DefaultSampleTypes:
					return this.DefaultSampleTypeSectionItemCount();
				case EditSampleEventFormSectionType.Biosecurity:
					return IsBiosecurityRisk.Value ? 2 : 1;
				case EditSampleEventFormSectionType.AnalysisGroups:
					return 1;
				case EditSampleEventFormSectionType.OtherInformation:
					return 2;
				default:
					return 0;
			}
		}

	    /// <summary>
	    /// Maps a row to its item type by section type, with row positions matching the counts in
	    /// GetItemsCount. A row outside a section's known positions gives null.
	    /// </summary>
	    public EditSampleEventFormItemType? FormItemTypeAt(int section, int item)
	    {
		    var sectionType = this.GetSectionItem(section).Type;
		    switch (sectionType)
		    {
			    case EditSampleEventFormSectionType.Template:
				    return item == 0 ? EditSampleEventFormItemType.TemplateName : (EditSampleEventFormItemType?) null;
			    case EditSampleEventFormSectionType.Site:
				    if (item == 0)
				    {
					    return EditSampleEventFormItemType.SiteName;
				    }

				    if (item == 1)
				    {
					    return EditSampleEventFormItemType.PrimarySampler;
				    }

				    if (item == 2)
				    {
					    return EditSampleEventFormItemType.SecondarySampler;
				    }

				    return null;
			    case EditSampleEventFormSectionType.SampleTypes:
				    return EditSampleEventFormItemType.SampleType;
			    case EditSampleEventFormSectionType.DefaultSampleTypes:
				    return this.DefaultSampleTypesFormItemTypeAt(item);
			    case EditSampleEventFormSectionType.Biosecurity:
				    if (item == 0)
				    {
					    return EditSampleEventFormItemType.IsBiosecurityRisk;
				    }

				    if (item == 1)
				    {
					    return EditSampleEventFormItemType.TypeOfRisk;
				    }

				    return null;
			    case EditSampleEventFormSectionType.AnalysisGroups:
				    return EditSampleEventFormItemType.ActiveAnalysisGroups;
			    case EditSampleEventFormSectionType.OtherInformation:
				    if (item == 0)
				    {
					    return EditSampleEventFormItemType.TurnaroundTime;
				    }

				    if (item == 1)
				    {
					    return EditSampleEventFormItemType.Save;
				    }

				    return null;
			    default:
				    return null;
		    }
	    }

		
		/// <summary>
		/// With Select there is one toggle row plus one row per selected type. For example, 3
		/// selected types give 4 rows. With None only the toggle row is shown.
		/// </summary>
		private int DefaultSampleTypeSectionItemCount()
		{
			var defaultSampleTypeSegment = (DefaultSampleTypeSegmentType)this.DefaultSampleTypeSegmentIndex.Value;
			switch (defaultSampleTypeSegment)
			{
				case DefaultSampleTypeSegmentType.Select:
					return this.SelectedSampleTypes.Count + 1;
				default:
					return 1;
			}
		}

		/// <summary>
		/// Row 0 is always the segment toggle, and every later row is a default sample type row in
		/// SelectedSampleTypes order, starting from row 1.
		/// </summary>
		private EditSampleEventFormItemType? DefaultSampleTypesFormItemTypeAt(int item) => item == 0 ? EditSampleEventFormItemType.DefaultSampleTypeToggle : EditSampleEventFormItemType.DefaultSampleType;
	}
}
