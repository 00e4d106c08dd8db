/*
 * Backs the sample point details form. Prepare takes the sample event and point, and Initialize
 * loads the account's sample types, the quote's analysis groups and the point's values into
 * bindable properties. The view reads its rows through NumberOfSections, GetItemsCount and
 * FormItemTypeAt. Picks and the sampling date call SaveChanges at once, while typed fields only
 * set _hasChanges and are saved from ViewDisappearing. SaveChanges copies the form back into the
 * point with ApplyChanges, syncs it or marks it for sync, caches the event and publishes the
 * point. Prepare must run before Initialize, as both read _sampleEvent and _samplePoint.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using MvvmCross;
using MvvmCross.Commands;
using MvvmCross.Navigation;
using MvvmCross.Plugin.Messenger;
using NorviZo.Business_Logic_Layer.Utilities;
using NorviZo.BusinessLogicLayer.DTO.Form;
using NorviZo.BusinessLogicLayer.Models;
using NorviZo.BusinessLogicLayer.Utilities;
using NorviZo.BusinessLogicLayer.ViewModelItemWrappers;
using NorviZo.BusinessLogicLayer.ViewModels.Base;
using NorviZo.DataAccessLayer.Interfaces;
using NorviZo.Extensions;
using NorviZo.Interfaces;
using NorviZo.Messengers;
using NorviZo.Validations;

namespace NorviZo.BusinessLogicLayer.ViewModels
{
    /// <summary>
    /// Edits one sample point of a sample event, shown beside the sample point list. Picks (sample
    /// type, sub-matrix, analysis groups) are saved at once; typed fields are saved when the view
    /// goes away. Every save is published as a SamplePointUpdatedMessage.
    /// </summary>
    public class SamplePointDetailsViewModel : ViewModelBase<Tuple<SampleEvent, SamplePoint>>, IUpdatable
    {
        private readonly IMvxNavigationService _navigationService;
        private readonly IMvxMessenger _messenger;
        private readonly SampleEventEntityManager _sampleEventItemManager;
        private readonly AnalysisGroupEntityManager _analysisGroupItemManager;
        private readonly AccountEntityManager _accountItemManager;
        private readonly SamplePointSyncHelper _samplePointSyncHelper;

        /// <summary>
        /// Set by Prepare. After each save, _samplePoint is swapped for the cached instance, and
        /// after bottle collection for the point it returns.
        /// </summary>
        private SampleEvent _sampleEvent;
        private SamplePoint _samplePoint;
        /// <summary>
        /// The account's sample types that the event allows, each with its sub-matrices. Matrices
        /// holds only their Matrix parts for the picker.
        /// </summary>
        private List<Matrice> _matrices = new List<Matrice>();
        /// <summary>
        /// Set by any typed-field change and cleared by SaveChanges once the name validates. An
        /// invalid name keeps it set, so the save is tried again when the view disappears.
        /// </summary>
        private bool _hasChanges;
        /// <summary>
        /// Kept in local time for display; ApplyChanges turns it back to UTC.
        /// </summary>
        private DateTime? _samplingStartDateTime;

        public List<FormSection<SamplePointDetailsFormSectionType>> Sections { get; private set; } = new List<FormSection<SamplePointDetailsFormSectionType>>();

        public ValidatingProperty<string> Name { get; private set; } = new ValidatingProperty<string>();
        public ValidatingProperty<string> Description { get; private set; } = new ValidatingProperty<string>();
        public ValidatingProperty<string> AlternativeAnalysis { get; private set; } = new ValidatingProperty<string>();
        public ObservableProperty<bool> OnHold { get; private set; } = new ObservableProperty<bool>(false);
        public ObservableProperty<Matrix> SelectedMatrix { get; private set; } = new ObservableProperty<Matrix>();
        public ObservableProperty<SubMatrixInfo> SelectedSubMatrix { get; private set; } = new ObservableProperty<SubMatrixInfo>();
        public ObservableProperty<string> MinimumSoilDepth { get; private set; } = new ObservableProperty<string>();
        public ObservableProperty<string> MaximumSoilDepth { get; private set; } = new ObservableProperty<string>();
        public ObservableProperty<string> SamplingStartDate { get; private set; } = new ObservableProperty<string>();

        public List<ActiveAnalysisGroupSelectedAnalysesItemWrapper> ActiveAnalysisGroups { get; private set; } = new List<ActiveAnalysisGroupSelectedAnalysesItemWrapper>();
        public List<Matrix> Matrices { get; private set; } = new List<Matrix>();
        public List<SubMatrixInfo> SubMatrices { get; private set; } = new List<SubMatrixInfo>();

        public ICommand DoAnalysisGroupSelectedCommand => new MvxCommand<ActiveAnalysisGroupSelectedAnalysesItemWrapper>(AnalysisGroupSelected);
        public ICommand DoSampleTypeSelectedCommand => new MvxCommand<Matrix>(SampleTypeSelected);
        public ICommand DoSubMatrixSelectedCommand => new MvxCommand<SubMatrixInfo>(SubMatrixSelected);
        public ICommand DoCollectBottlesCommand => new MvxAsyncCommand(CollectBottles);

        /// <summary>
        /// Setting it shows the formatted date and saves the point.
        /// </summary>
        public DateTime? SamplingStartDateTime
        {
            get { return _samplingStartDateTime; }
            set
            {
                _samplingStartDateTime = value?.ToLocalTime();
                SamplingStartDate.Value = _samplingStartDateTime.FormatDate();
                // Unlike the typed fields, a new date is stored at once instead of waiting for
                // ViewDisappearing.
                SaveChanges();
            }
        }

        public SamplePointDetailsViewModel(IMvxNavigationService navigationService, IMvxMessenger messenger, ILogger logger) : base(logger)
        {
            _navigationService = navigationService;
            _messenger = messenger;

            var entityManagerFactory = Mvx.IoCProvider.Resolve<IEntityManagerFactory>();
            _sampleEventItemManager = entityManagerFactory.Get().GetEntityManager<SampleEventEntityManager>();
            _analysisGroupItemManager = entityManagerFactory.Get().GetEntityManager<AnalysisGroupEntityManager>();
            _accountItemManager = entityManagerFactory.Get().GetEntityManager<AccountEntityManager>();
            _samplePointSyncHelper = new SamplePointSyncHelper();

            Sections.Add(new FormSection<SamplePointDetailsFormSectionType>(SamplePointDetailsFormSectionType.Details, "Sample Details".ToUpper()));
            Sections.Add(new FormSection<SamplePointDetailsFormSectionType>(SamplePointDetailsFormSectionType.AnalysisRequired, "Analysis Required".ToUpper()));
            // SaveChanges stores nothing while this rule fails.
            Name.Validations.Add(new IsNotNullOrEmptyRule<string> { ValidationMessage = "A sample name is required." });
        }

        public override void Prepare(Tuple<SampleEvent, SamplePoint> parameter)
        {
            _sampleEvent = parameter.Item1;
            _samplePoint = parameter.Item2;
        }

        /// <summary>
        /// Sample types are the account's matrices that the sample event uses; analysis groups are
        /// the quote's, each with this point's selection.
        /// </summary>
        public override Task Initialize()
        {
            var account = _accountItemManager.GetAccountByUser(CurrentUser.Email);
            // A null MatrixIds on the event allows every account matrix, and a missing account or
            // matrix list gives no sample types. Example: MatrixIds [2, 5] with account matrices
            // 1, 2 and 5 keeps 2 and 5.
            _matrices = account?.Matrices?.Where(m => _sampleEvent.MatrixIds == null || _sampleEvent.MatrixIds.Any(id => id == m.Matrix.Id)).ToList() ?? new List<Matrice>();
            Matrices.AddRange(_matrices.Select(m => m.Matrix));

            Name.Value = _samplePoint.Name;
            Description.Value = _samplePoint.Description;
            AlternativeAnalysis.Value = _samplePoint.AlternativeAnalysis;
            OnHold.Value = _samplePoint.Onhold ?? false;
            MinimumSoilDepth.Value = _samplePoint.MinimumSoilDepth?.ToString();
            MaximumSoilDepth.Value = _samplePoint.MaximumSoilDepth?.ToString();
            _samplingStartDateTime = _samplePoint.SamplingStartDate?.ToLocalTime();
            SamplingStartDate.Value = _samplingStartDateTime.FormatDate();

            // SetSampleType fills SubMatrices and clears the sub-matrix, so the stored sub-matrix
            // id can only be matched after it runs.
            var matrice = _matrices.FirstOrDefault(m => m.Matrix.Id == _samplePoint.Additional?.MatrixId);
            SetSampleType(matrice);
            SelectedSubMatrix.Value = SubMatrices.FirstOrDefault(sm => sm.Id == _samplePoint.Additional?.SubMatrixId);

            if (_sampleEvent.QuoteId.HasValue)
            {
                foreach (var analysisGroup in _analysisGroupItemManager.GetAnalysisGroupsByQuote(_sampleEvent.QuoteId.Value))
                {
                    // Find yields null when the point has no selection for this group.
                    var selected = _samplePoint.SelectedAnalysis.Find(obj => obj.AnalysisGroupid == analysisGroup.Id);
                    ActiveAnalysisGroups.Add(new ActiveAnalysisGroupSelectedAnalysesItemWrapper(analysisGroup, selected, this));
                }
            }

            // Typed fields are saved when the view goes away.
            Name.PropertyChanged += (sender, e) => _hasChanges = true;
            // Subscribing only after the values above are loaded keeps that loading from counting
            // as a change.
            Description.PropertyChanged += (sender, e) => _hasChanges = true;
            AlternativeAnalysis.PropertyChanged += (sender, e) => _hasChanges = true;
            OnHold.PropertyChanged += (sender, e) => _hasChanges = true;
            MinimumSoilDepth.PropertyChanged += (sender, e) => _hasChanges = true;
            MaximumSoilDepth.PropertyChanged += (sender, e) => _hasChanges = true;

            return base.Initialize();
        }

        public override void ViewDisappearing()
        {
            base.ViewDisappearing();
            // Picks were saved when they were made, so only typed-field edits need this save.
            if (_hasChanges)
            {
                SaveChanges();
            }
        }

        public void Close()
        {
            _navigationService.Close(this);
        }

        /// <summary>
        /// Opens bottle collection for the point; the point it saves replaces this one.
        /// </summary>
        private async Task CollectBottles()
        {
            // The result is null when bottle collection returns no point, and then the current
            // point is kept.
            var samplePoint = await _navigationService.Navigate<BottleCollectionViewModel, Tuple<SamplePoint, SampleEvent>, SamplePoint>(Tuple.Create(_samplePoint, _sampleEvent));
            if (samplePoint != null)
            {
                _samplePoint = samplePoint;
                _messenger.Publish(new SamplePointUpdatedMessage(this, _samplePoint));
            }
        }

        /// <summary>
        /// True when the point holds field data that a new sample type would remove.
        /// </summary>
        public bool ShouldAlertUser()
        {
            // SampleTypeSelected sets Meta, which holds these fields, to null.
            return _samplePoint.Additional?.Meta?.Fields != null && _samplePoint.Additional.Meta.Fields.Count > 0;
        }

        public int NumberOfSections()
        {
            return Sections.Count;
        }

        public int GetItemsCount(int section)
        {
            // The analysis section has one row per group plus one for the alternative analysis;
            // for example, 3 groups give 4 rows.
            return Sections[section].Type == SamplePointDetailsFormSectionType.Details
                ? DetailsItems().Count
                : ActiveAnalysisGroups.Count + 1;
        }

        /// <summary>
        /// The analysis section lists the groups first, in ActiveAnalysisGroups order, then the
        /// alternative analysis.
        /// </summary>
        public SamplePointDetailsFormItemType? FormItemTypeAt(int section, int item)
        {
            if (Sections[section].Type == SamplePointDetailsFormSectionType.Details)
            {
                var items = DetailsItems();
                // An index past the rows gives null, as it does in the analysis section.
                return item < items.Count ? items[item] : (SamplePointDetailsFormItemType?)null;
            }
            if (item < ActiveAnalysisGroups.Count)
            {
                return SamplePointDetailsFormItemType.AnalysisGroup;
            }
            // With 3 groups, items 0 to 2 are groups, item 3 is the alternative analysis and item
            // 4 or higher is null.
            return item == ActiveAnalysisGroups.Count ? SamplePointDetailsFormItemType.AlternativeAnalysis : (SamplePointDetailsFormItemType?)null;
        }

        /// <summary>
        /// The sub-type row shows only for a sample type with sub-matrices, the soil depth only
        /// for soil.
        /// </summary>
        private List<SamplePointDetailsFormItemType> DetailsItems()
        {
            // Rebuilt on each call, so the row count follows the current sample type: at least 5
            // rows, and 7 for soil with sub-matrices.
            var items = new List<SamplePointDetailsFormItemType>
            {
                SamplePointDetailsFormItemType.Name,
                SamplePointDetailsFormItemType.Description,
                SamplePointDetailsFormItemType.SampleType
            };
            if (SubMatrices.Count > 0)
            {
                items.Add(SamplePointDetailsFormItemType.SampleSubType);
            }
            if (SelectedMatrix.Value != null && SelectedMatrix.Value.GetMatrixType() == MatrixType.Soil)
            {
                items.Add(SamplePointDetailsFormItemType.SoilDepth);
            }
            items.Add(SamplePointDetailsFormItemType.SamplingStartDate);
            items.Add(SamplePointDetailsFormItemType.OnHold);
            return items;
        }

        private void SetSampleType(Matrice matrice)
        {
            SubMatrices.Clear();
            if (matrice?.Submatrices != null)
            {
                SubMatrices.AddRange(matrice.Submatrices);
            }
            // The previous sub-matrix belongs to the old sample type, so it is cleared before the
            // new matrix is set.
            SelectedSubMatrix.Value = null;
            SelectedMatrix.Value = matrice?.Matrix;
        }

        /// <summary>
        /// A new sample type drops the sub-matrix and the field data set.
        /// </summary>
        private void SampleTypeSelected(Matrix matrix)
        {
            // Reselecting the current type returns early, so its sub-matrix and field data are
            // kept.
            if (matrix == null || matrix == SelectedMatrix.Value)
            {
                return;
            }
            // Matched with == against the account's Matrix instances, the same ones that fill
            // Matrices.
            SetSampleType(_matrices.FirstOrDefault(m => m.Matrix == matrix));
            if (_samplePoint.Additional != null)
            {
                _samplePoint.Additional.Meta = null;
            }
            SaveChanges();
        }

        private void SubMatrixSelected(SubMatrixInfo subMatrix)
        {
            SelectedSubMatrix.Value = subMatrix;
            SaveChanges();
        }

        /// <summary>
        /// Lets the user pick the group's analyses; an empty pick deselects the group.
        /// </summary>
        private async void AnalysisGroupSelected(ActiveAnalysisGroupSelectedAnalysesItemWrapper wrapper)
        {
            // Saves only when PickAnalyses returns true.
            if (await wrapper.PickAnalyses(_navigationService))
            {
                SaveChanges();
            }
        }

        /// <summary>
        /// Copies the form into the point, stores it with the sample event through the sync
        /// helpers (offline it is marked for the next sync) and publishes the change.
        /// </summary>
        public async void SaveChanges()
        {
            // An invalid name shows its first error and leaves the point and _hasChanges
            // untouched.
            if (!Name.Validate())
            {
                ErrorMessage.Value = Name.Errors.First();
                return;
            }
            // Cleared before the await, so edits made while the sync runs set it again and are
            // saved later.
            _hasChanges = false;
            ApplyChanges();

            List<SamplePoint> syncedSamplePoints = null;
            try
            {
                // A point is synced now only when both it and its event have server ids; otherwise
                // it waits for the next sync.
                if (_sampleEvent.Id.HasValue && _samplePoint.Id.HasValue)
                {
                    syncedSamplePoints = await _samplePointSyncHelper.SyncSamplePointsForSampleEvent(new List<SamplePoint> { _samplePoint }, _sampleEvent);
                }
                else
                {
                    SampleEventHelper.MarkForSync(_sampleEvent, _samplePoint);
                }
            }
            catch (Exception e)
            {
                // A failed sync still leaves the point marked, shows the message, and the point is
                // cached below.
                SampleEventHelper.MarkForSync(_sampleEvent, _samplePoint);
                ErrorMessage.Value = e.Message;
            }

            // Runs on every path that passes validation; syncedSamplePoints is null unless the
            // sync returned.
            SampleEventHelper.CacheSampleEventAndSamplePoints(_sampleEvent, syncedSamplePoints, _sampleEventItemManager, Logger);
            // If the event's list holds this point, that entry becomes the current one, so later
            // saves edit the cached instance.
            var index = _sampleEvent.SamplePoints.IndexOf(_samplePoint);
            if (index >= 0)
            {
                _samplePoint = _sampleEvent.SamplePoints[index];
            }
            // Published after every save that passes the name check, whether synced or not.
            _messenger.Publish(new SamplePointUpdatedMessage(this, _samplePoint));
        }

        private void ApplyChanges()
        {
            _samplePoint.Name = Name.Value;
            _samplePoint.Description = Description.Value;
            _samplePoint.AlternativeAnalysis = AlternativeAnalysis.Value;
            // Written only on a real change, so a null Onhold stays null while the box shows
            // false. A null Onhold with the box on becomes true.
            if (OnHold.Value != (_samplePoint.Onhold ?? false))
            {
                _samplePoint.Onhold = OnHold.Value;
            }
            _samplePoint.MinimumSoilDepth = MinimumSoilDepth.Value.ToDouble();
            _samplePoint.MaximumSoilDepth = MaximumSoilDepth.Value.ToDouble();
            // Converted back to UTC for storage, the reverse of the conversion in Initialize.
            _samplePoint.SamplingStartDate = _samplingStartDateTime?.ToUniversalTime();
            _samplePoint.Additional ??= new SamplePointAdditionalInfo();
            _samplePoint.Additional.MatrixId = SelectedMatrix.Value?.Id;
            _samplePoint.Additional.SubMatrixId = SelectedSubMatrix.Value?.Id;

            // Rebuilt from the wrappers on each save, so deselected groups drop out.
            _samplePoint.SelectedAnalysis.Clear();
            // A whole group is stored with no subset.
            foreach (var wrapper in ActiveAnalysisGroups.Where(w => w.IsSelected))
            {
                // A partial group stores one entry per picked analysis id.
                var subsets = wrapper.IsPartial
                    ? wrapper.GetSelectedAnalysisIds().Select(id => new SelectedSamplePointAnalysis { AnalysisId = id }).ToList()
                    : new List<SelectedSamplePointAnalysis>();
                _samplePoint.SelectedAnalysis.Add(new SelectedSamplePointAnalysisGroup(wrapper.GroupId, subsets));
            }
            _samplePoint.Modified = DateTime.UtcNow;
            // Both timestamps get the same value.
            _samplePoint.LastModifiedDateTime = _samplePoint.Modified;
        }
    }
}
