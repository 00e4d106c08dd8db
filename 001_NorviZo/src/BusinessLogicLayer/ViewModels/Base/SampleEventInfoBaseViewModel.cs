/*
 * Base view model for sample event information screens. It receives a SampleEvent in Prepare, and
 * Initialize then looks up the event's quote and fills the bindable summary properties, including
 * the collection counts from the event's report. Prepare must run before Initialize, which
 * dereferences the stored event. Subclasses supply the form layout through Sections, GetItemsCount
 * and FormItemTypeAt. They can call ReloadSampleEventProperties after edits, SaveSampleEvent to
 * persist and SyncIfRequired to run a blocking sync. A sync completion handler is attached in the
 * constructor and detached in ViewDestroy.
 */
using System.Linq;
using System.Threading.Tasks;
using NorviZo.Business_Logic_Layer.Utilities;
using MvvmCross;
using MvvmCross.Navigation;
using MvvmCross.ViewModels;
using NorviZo.BusinessLogicLayer.DTO;
using NorviZo.BusinessLogicLayer.DTO.Form;
using NorviZo.BusinessLogicLayer.Models;
using NorviZo.BusinessLogicLayer.Utilities;
using NorviZo.BusinessLogicLayer.ViewModelItemWrappers;
using NorviZo.DataAccessLayer.Interfaces;
using NorviZo.Extensions;
using NorviZo.Interfaces;
using NorviZo.ServiceAccessLayer;

namespace NorviZo.BusinessLogicLayer.ViewModels.Base
{
    public abstract class SampleEventInfoBaseViewModel :
            ViewModelBase<SampleEvent, NavigationResponse<SampleEvent>>,
            ISampleEventInfoViewModel
    {
        /// <summary>
        /// Observable Property that the UI reacts to
        /// </summary>
        public MvxObservableCollection<FormSection<SampleEventInfoFormSectionType>> Sections { get; private set; } =
                new MvxObservableCollection<FormSection<SampleEventInfoFormSectionType>>();

        /// <summary>
        /// Observable Property that the UI reacts to
        /// </summary>
        public ObservableProperty<User> PrimarySampler { get; private set; } = 
                new ObservableProperty<User>();
        
        /// <summary>
        /// Observable Property that the UI reacts to
        /// </summary>
        public ObservableProperty<string> QuoteName { get; private set; } = 
                new ObservableProperty<string>();
        
        /// <summary>
        /// Observable Property that the UI reacts to
        /// </summary>
        public ObservableProperty<string> QuoteIdentifier { get; private set; } = 
                new ObservableProperty<string>();
        
        /// <summary>
        /// Observable Property that the UI reacts to
        /// </summary>
        public ObservableProperty<SampleEventInfoItem> SampleEventInfo { get; private set; } = 
                new ObservableProperty<SampleEventInfoItem>(); 
        
        /// <summary>
        /// Observable Property that the UI reacts to
        /// </summary>
        public ObservableProperty<int> OnHoldCount { get; private set; } = 
                new ObservableProperty<int>(0);
        
        /// <summary>
        /// Observable Property that the UI reacts to
        /// </summary>
        public ObservableProperty<int> AnalysisSetCount { get; private set; } = 
                new ObservableProperty<int>(0);
        
        /// <summary>
        /// Observable Property that the UI reacts to
        /// </summary>
        public ObservableProperty<int> PartiallyCollectedCount { get; private set; } = 
                new ObservableProperty<int>(0);
        
        /// <summary>
        /// Observable Property that the UI reacts to
        /// </summary>
        public ObservableProperty<int> FullyCollectedCount { get; private set; } = 
                new ObservableProperty<int>(0);
        
        /// <summary>
        /// Observable Property that the UI reacts to
        /// </summary>
        public ObservableProperty<int> NotCollectedCount { get; private set; } = 
                new ObservableProperty<int>(0);
        
        protected NavigationStatus _returnNavigationStatus;

        protected IMvxNavigationService _navigationService;
        protected SampleEventService _sampleEventService;
        private AnalysisGroupEntityManager _analysisGroupItemManager;
        protected SampleEventEntityManager _sampleEventItemManager;
        private QuoteEntityManager _quoteItemManager;
        private readonly IAsyncCacheUpdate _syncService;
        
        protected SampleEvent _sampleEvent;

        /// <summary>
        /// Returns the row count for one form section; together with NumberOfSections and
        /// FormItemTypeAt, this lets a view build the form without knowing the subclass.
        /// </summary>
        public abstract int GetItemsCount(int section);
        /// <summary>
        /// The return type is nullable, so a subclass can report no item type for a position.
        /// </summary>
        public abstract SampleEventInfoFormItemType? FormItemTypeAt(int section, int item);

        public SampleEventInfoBaseViewModel(
                IMvxNavigationService navigationService, 
                ILogger logger, 
                IAsyncCacheUpdate syncService) : base(logger)
        {
            _navigationService = navigationService;
            
            // The factory comes from the MvvmCross IoC container, and each entity manager is
            // fetched through its own Get() call.
            var entityManagerFactory = Mvx.IoCProvider.Resolve<IEntityManagerFactory>();
            _quoteItemManager = entityManagerFactory.Get().GetEntityManager<QuoteEntityManager>();
            _sampleEventItemManager = entityManagerFactory.Get().GetEntityManager<SampleEventEntityManager>();
            _analysisGroupItemManager = entityManagerFactory.Get().GetEntityManager<AnalysisGroupEntityManager>();
            _sampleEventService = new SampleEventService();

            _syncService = syncService;
            // Detached again in ViewDestroy; without that, the sync service would keep this view
            // model reachable after its view is gone.
            _syncService.SyncOperationCompleted += OnSyncCompleted;
        }

        public override void Prepare(SampleEvent parameter)
        {
            _sampleEvent = parameter;
        }

        public override Task Initialize()
        {
            // QuoteId.Value throws if the event has no quote ID. A quote ID with no matching quote
            // gives an empty identifier and name instead.
            var quote = _quoteItemManager.GetQuoteById(_sampleEvent.QuoteId.Value);
            var quoteIdentifier = quote == null ? string.Empty : quote.QuoteIdentifier;
            QuoteIdentifier.Value = quoteIdentifier;
            QuoteName.Value = quote == null ? string.Empty : quote.Name;

            ReloadSampleEventProperties();

            return base.Initialize();
        }

        private async Task HandleConflictEvent(ConflictEventArgs e)
        {
            // Awaits the typed navigation to the conflicts screen and discards its bool result,
            // then pauses 300 ms before returning.
            await _navigationService
                .Navigate<ConflictsViewModel, ConflictsViewModel.Command, bool>(new ConflictsViewModel.Command()
                {
                    ProjectId = e.ProjectId,
                    SampleEventId = e.SampleEventId,
                    ErrorMessage = e.ErrorMessage
                });
            
            // A small delay so the previous page can fully animate out.
            await Task.Delay(300);
        }

        private void OnSyncCompleted(object sender, System.EventArgs e)
        {
        }

        protected void SaveSampleEvent(SampleEvent sampleEvent)
        {
            // A null event is ignored rather than passed to the entity manager.
            if (sampleEvent == null) return;
            _sampleEventItemManager.Save(sampleEvent);
        }

        /// <summary>
        /// Reload properties and counts, to be called when first loading the page, 
        ///  but also when code changes occour, etc. This is because on many pages, this
        /// data is shared between different pages.
        /// </summary>
        protected void ReloadSampleEventProperties()
        {
            // A new SampleEventInfoItem is assigned each time so the observable property sees a
            // changed value. SamplePoints must be non-null for the count.
            SampleEventInfo.Value = new SampleEventInfoItem(
                _sampleEvent.Name,
                _sampleEvent.CocNumber,
                _sampleEvent.Modified,
                _sampleEvent.Matrices,
                _sampleEvent.SamplePoints.Count);

            PrimarySampler.Value = _sampleEvent.PrimarySampler;

            // The report is computed with the analysis group manager, and its five counts are
            // copied into separate observable properties for binding.
            SampleEventReport report = _sampleEvent.GetReport(_analysisGroupItemManager);
            AnalysisSetCount.Value = report.AnalysisSetCount;
            OnHoldCount.Value = report.OnHoldCount;
            PartiallyCollectedCount.Value = report.PartiallyCollectedCount;
            FullyCollectedCount.Value = report.FullyCollectedCount;
            NotCollectedCount.Value = report.NotCollectedCount;
        }

        protected async Task SyncIfRequired()
        {
            try
            {
                // The busy flags are set before the sync is awaited and reset in finally, so an
                // exception from the sync still clears them while it propagates to the caller.
                IsBusy.Value = true;
                BusyState.Value = Models.BusyState.Request;
        
                await _syncService.ExecuteBlockingSyncTasks();
            }
            finally
            {
                IsBusy.Value = false;
                BusyState.Value = Models.BusyState.Idle;
            }
        }

        public FormSection<SampleEventInfoFormSectionType> GetSectionItem(int section)
        {
            // There is no range check: an index outside Sections throws
            // ArgumentOutOfRangeException from the collection.
            return Sections[section];
        }

        public int NumberOfSections()
        {
            return Sections.Count;
        }
        
        public override void ViewDestroy(bool viewFinishing = true)
        {
            // When the view is finishing, the base chain cancels a pending close result. It also
            // detaches the connectivity handler, and only then does this class detach its sync
            // handler.
            base.ViewDestroy(viewFinishing);
            
            _syncService.SyncOperationCompleted -= OnSyncCompleted;
        }
    }
}
