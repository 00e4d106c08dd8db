/*
 * Drives the screen that lists one sample event's sample points and starts every action on that
 * event. Prepare stores the incoming SampleEvent, and Initialize wraps each of its points in a
 * SamplePointItemWrapper for the bound collection. Most commands open another view model and, when
 * it returns a change, call SampleEventUpdated, which reloads the event from the local entity
 * manager and rebuilds the list. Three fields carry state between calls: _sampleEvent,
 * _returnNavigationStatus (sent back to the caller by Close), and _samplePointItemWrapperToSelect
 * (a deferred selection applied in ViewAppeared). Completed syncs and SamplePointUpdatedMessage
 * broadcasts also refresh the list while the view is alive.
 */
using NorviZo.Extensions;
using NorviZo.Business_Logic_Layer.Utilities;
using NorviZo.BusinessLogicLayer.DTO;
using NorviZo.BusinessLogicLayer.Models;
using NorviZo.BusinessLogicLayer.Utilities;
using NorviZo.BusinessLogicLayer.ViewModelItemWrappers;
using NorviZo.BusinessLogicLayer.ViewModels.Base;
using NorviZo.DataAccessLayer.Interfaces;
using NorviZo.Interfaces;
using NorviZo.Messengers;
using NorviZo.ServiceAccessLayer;
using NorviZo.ServiceAccessLayer.User;
using MvvmCross;
using MvvmCross.Commands;
using MvvmCross.Navigation;
using MvvmCross.Plugin.Messenger;
using MvvmCross.ViewModels;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using System.Windows.Input;

namespace NorviZo.BusinessLogicLayer.ViewModels
{
    /// <summary>
    /// Receives a SampleEvent as its navigation parameter and closes with a NavigationResponse
    /// whose status tells the caller what changed: Update, Add or Delete.
    /// </summary>
    public class SamplePointsViewModel : ViewModelBase<SampleEvent, NavigationResponse<SampleEvent>>
    {

        /// <summary>
        /// Starts at the enum's default value. The point-update subscription and SampleEventUpdated
        /// set it to Update, and DoSplitSamples sets it to Add. Close reports whatever value it
        /// holds last.
        /// </summary>
        private NavigationStatus _returnNavigationStatus;
        private readonly ProjectEntityManager _projectItemManager;
        private ProjectService _projectService;
        private readonly SampleEventService _sampleEventService;
        private readonly AnalysisGroupEntityManager _analysisGroupItemManager;
        private readonly SampleEventEntityManager _sampleEventItemManager;
        private readonly SamplePointService _samplePointService;
        private readonly SampleEventSyncHelper _sampleEventSyncHelper;
        private readonly SamplePointSyncHelper _samplePointSyncHelper;
        /// <summary>
        /// Set in Prepare and read by nearly every member, so Prepare must run before anything else
        /// touches it. SampleEventUpdated passes it by ref to Reload, so the field can be
        /// reassigned there.
        /// </summary>
        private SampleEvent _sampleEvent;
        /// <summary>
        /// Pending selection, set after a refresh or after identifying a container. ViewAppeared
        /// consumes it once and then clears it.
        /// </summary>
        private SamplePointItemWrapper _samplePointItemWrapperToSelect;
        private readonly IAsyncCacheUpdate _syncService;
        private readonly IMvxNavigationService _navigationService;
        private IMvxMessenger _messenger;
        /// <summary>
        /// MvvmCross ties the subscription's lifetime to this token, so it is kept in a field for
        /// as long as the view model lives.
        /// </summary>
        private readonly MvxSubscriptionToken _token;

        /// <summary>
        /// When true, a point is kept selected: the first point is picked on appearing, after a
        /// create, after a delete and after a refresh. When false, SelectSamplePoint clears the
        /// selection again once the details navigation completes.
        /// </summary>
        public bool CanAutoSelectSamplePoints { get; set; }

        /// <summary>
        /// Returns -1 when nothing is selected or the list is empty. IndexOf also returns -1 when
        /// the selected wrapper is no longer in SamplePoints.
        /// </summary>
        public int SelectedSamplePointIndex
        {
            get
            {
                var samplePoint = SelectedSamplePoint.Value;
                if (samplePoint != null && SamplePoints.Count > 0)
                {
                    return SamplePoints.IndexOf(samplePoint);
                }
                return -1;
            }
        }

        public bool IsCocActive => _sampleEvent.Status == SampleEventStatus.Active;
        public bool IsTemplate => _sampleEvent.IsTemplate.GetValueOrDefault();

        /// <summary>
        /// Each command getter builds a new command instance every time it is read.
        /// </summary>
        public ICommand DoViewSamplePointGridCommand => new MvxCommand(ViewSamplePointGrid);

        public ICommand DoCreateSamplePointCommand => new MvxAsyncCommand(CreateSamplePoint);

        public ICommand DoSelectSamplePointCommand => new MvxCommand<SamplePointItemWrapper>(SelectSamplePoint);

        public ICommand DoDeleteSamplePointCommand => new MvxCommand<SamplePointItemWrapper>(DeleteSamplePoint);

        public ICommand DoFinishSampleEventCommand => new MvxAsyncCommand(DoFinishSampleEvent);

        public ICommand DoRequestSampleEventReportCommand => new MvxAsyncCommand(DoRequestSampleEventReport);

        public ICommand DoEditSampleEventCommand => new MvxAsyncCommand(DoEditSampleEvent);

        public ICommand DoBottleChecklistCommand => new MvxCommand(DoBottleChecklist);

        public ICommand DoSplitSamplesCommand => new MvxAsyncCommand(DoSplitSamples);

        public ICommand DoApplySampleTypesCommand => new MvxAsyncCommand(DoApplySampleTypes);

        public ICommand DoIdentifyContainerCommand => new MvxAsyncCommand(DoIdentifyContainer);

        public ICommand DoRemoveSampleEventCommand => new MvxAsyncCommand(DoDeleteSampleEvent);

        public ICommand DoCreateSampleEventFromTemplateCommand => new MvxAsyncCommand(DoCreateSampleEventFromTemplate);

        public ICommand DoDuplicateSampleEventTemplateCommand => new MvxAsyncCommand(DoDuplicateSampleEventTemplate);

        public ICommand DoCreateTemplateFromSampleEventComand => new MvxAsyncCommand(DoCreateTemplateFromSampleEvent);

        /// <summary>
        /// Exposes the base class's CurrentUser under a name the view can bind to.
        /// </summary>
        public IUser SamplePointUser => CurrentUser;

        public ObservableProperty<string> ProjectName { get; private set; } = new ObservableProperty<string>();

        public ObservableProperty<string> SampleEventName { get; private set; } = new ObservableProperty<string>();

        public MvxObservableCollection<SamplePointItemWrapper> SamplePoints { get; internal set; } = new MvxObservableCollection<SamplePointItemWrapper>();

        public ObservableProperty<SamplePointItemWrapper> SelectedSamplePoint { get; private set; } = new ObservableProperty<SamplePointItemWrapper>();

        /// <summary>
        /// Resolves the entity managers through the IoC factory and creates the service and sync
        /// helper instances directly. Only the navigation, messenger, logger and sync dependencies
        /// are injected.
        /// </summary>
        public SamplePointsViewModel(
            IMvxNavigationService navigationService,
            IMvxMessenger messenger,
            ILogger logger,
            IAsyncCacheUpdate syncService) : base(logger)
        {
            ContainerId = "SamplePointsView";
            _navigationService = navigationService;
            _messenger = messenger;
            _syncService = syncService;
            // This handler is detached in ViewDestroy. Until then, every completed sync reloads
            // this screen's event.
            _syncService.SyncOperationCompleted += OnSyncCompleted;

            var entityManagerFactory = Mvx.IoCProvider.Resolve<IEntityManagerFactory>();
            _projectItemManager = entityManagerFactory.Get().GetEntityManager<ProjectEntityManager>();
            _projectService = new ProjectService();

            _sampleEventItemManager = entityManagerFactory.Get().GetEntityManager<SampleEventEntityManager>();
            _analysisGroupItemManager = entityManagerFactory.Get().GetEntityManager<AnalysisGroupEntityManager>();
            _sampleEventService = new SampleEventService();
            _samplePointService = new SamplePointService(Logger);
            _sampleEventSyncHelper = new SampleEventSyncHelper();
            _samplePointSyncHelper = new SamplePointSyncHelper();

            // Handled on the main thread, so the bound collection is changed on the UI thread.
            _token = messenger.SubscribeOnMainThread<SamplePointUpdatedMessage>(msg =>
            {
                var updatedSamplePoint = msg.SamplePoint;
                // A match on either key is enough. A point that is not yet synced has a null Id,
                // so it can still be found by _guId; a synced point with Id 42 matches any wrapper
                // whose point has Id 42.
                var samplePointWrapper = SamplePoints.FirstOrDefault(sp =>
                  (updatedSamplePoint.Id != null && sp.SamplePoint.Id == updatedSamplePoint.Id) ||
                  (updatedSamplePoint._guId != null && sp.SamplePoint._guId == updatedSamplePoint._guId));

                if (samplePointWrapper != null)
                {
                    // Marks the result as Update so that Close tells the caller the event changed,
                    // even though only one wrapper is refreshed here.
                    _returnNavigationStatus = NavigationStatus.Update;
                    samplePointWrapper.UpdateWithSamplePoint(updatedSamplePoint);
                }
            });
        }

        /// <summary>
        /// Runs before Initialize, and the parameter must be non-null because the members below
        /// dereference _sampleEvent without checks.
        /// </summary>
        public override void Prepare(SampleEvent parameter)
        {
            _sampleEvent = parameter;
        }

        public override void Start()
        {
            base.Start();
        }

        public override void ViewAppearing()
        {
            base.ViewAppearing();
            // Auto-selects the first point only when nothing is selected yet. With an empty list,
            // FirstOrDefault gives null and SelectSamplePoint just clears the selection.
            if (CanAutoSelectSamplePoints)
            {
                if (SelectedSamplePoint.Value == null)
                {
                    SelectSamplePoint(SamplePoints.FirstOrDefault());
                }
            }
        }

        public override void ViewAppeared()
        {
            base.ViewAppeared();
            // Applies the selection that SampleEventUpdated or DoIdentifyContainer deferred, then
            // clears it so it happens only once.
            if (_samplePointItemWrapperToSelect != null)
            {
                SelectSamplePoint(_samplePointItemWrapperToSelect);
                _samplePointItemWrapperToSelect = null;
            }
        }

        public override void ViewCreated()
        {
            base.ViewCreated();
        }

        /// <summary>
        /// Builds the list from the event passed to Prepare, without reloading it from the store.
        /// ProjectName stays null when no local project matches the event's ProjectId.
        /// </summary>
        public override Task Initialize()
        {
            SampleEventName.Value = _sampleEvent.Name;
            var project = _projectItemManager.GetProjectById(_sampleEvent.ProjectId);
            ProjectName.Value = project?.Name;
            var samplePointsListItems = _sampleEvent.SamplePoints.Select(samplePoint =>
            {
                return new SamplePointItemWrapper(samplePoint, _analysisGroupItemManager);
            }).ToList();
            SamplePoints.ReplaceWith(samplePointsListItems);
            IsEmpty.Value = SamplePoints.Count <= 0;
            return base.Initialize();
        }

        /// <summary>
        /// Opens the conflicts screen with the event's project id, event id and error message, and
        /// waits 300 ms after that screen returns.
        /// </summary>
        private async Task HandleConflictEvent(ConflictEventArgs e)
        {
            var samplePointConflictsViewModel = new ConflictsViewModel.Command
            {
                ProjectId = e.ProjectId,
                SampleEventId = e.SampleEventId,
                ErrorMessage = e.ErrorMessage
            };
            await _navigationService.Navigate<ConflictsViewModel, ConflictsViewModel.Command, bool>(samplePointConflictsViewModel);
            await Task.Delay(300);
        }

        /// <summary>
        /// Any completed sync reloads the event and rebuilds the list, whichever event was synced.
        /// </summary>
        private void OnSyncCompleted(object sender, EventArgs e)
        {
            SampleEventUpdated();
        }

        /// <summary>
        /// Re-reads the event from the local store by guid and project id instead of using
        /// _sampleEvent, checks edit permission, then creates and syncs one new point named
        /// "Untitled". Busy is cleared on every path: on the permission return, after the inner
        /// try, and in the outer catch.
        /// </summary>
        public async Task CreateSamplePoint()
        {
            try
            {
                IsBusy.Value = true;
                var localSampleEvent =
                    _sampleEventItemManager.GetSampleEventByGuid(_sampleEvent._guId, _sampleEvent.ProjectId);
                var hasSampleEventEditPermissions =
                    await SampleEventHelper.CheckHasSampleEventEditPermissions(localSampleEvent, enableFreeAgentCheck: true);
                if (!hasSampleEventEditPermissions)
                {
                    IsBusy.Value = false;
                    return;
                }

                // Matrix choice: if the event has default matrix info, its MatrixId and
                // SubMatrixId are used. Otherwise the first of MatrixIds is used with a null
                // sub-matrix. First throws when MatrixIds is empty, and the outer catch shows that
                // as the error message.
                var defaultMatrixInfo = localSampleEvent.DefaultMatrixInfoList.FirstOrDefault();
                var matrixId = defaultMatrixInfo?.MatrixId ?? localSampleEvent.MatrixIds.First();
                var subMatrixId = defaultMatrixInfo?.SubMatrixId;

                var pointsToAdd = new List<CreateSamplePointDto>
                    {
                        CreateSamplePointDto.FromName("Untitled", matrixId, subMatrixId)
                    };

                try
                {
                    // Sync failures land in the inner catch, which shows the message and leaves
                    // the list unchanged. A null or empty result also leaves the list unchanged.
                    var samplePoints = await _samplePointSyncHelper.SyncNewSamplePoints(localSampleEvent, pointsToAdd);
                    if (samplePoints != null && samplePoints.Count > 0)
                    {
                        var samplePointWrappers = samplePoints.Select(sp =>
                        {
                            return new SamplePointItemWrapper(sp, _analysisGroupItemManager);
                        });
                        SamplePoints.AddRange(samplePointWrappers);
                        // Rewrites the stored event's point list from the UI list, so stored order
                        // matches the displayed order with the new point last.
                        localSampleEvent.SamplePoints.Clear();
                        localSampleEvent.SamplePoints.AddRange(SamplePoints.Select(x => x.SamplePoint));
                        _sampleEventItemManager.Update(localSampleEvent);
                        // Reloads the event from the store and rebuilds every wrapper from it,
                        // replacing the ones just added.
                        SampleEventUpdated();
                        var createdSamplePointWrapper = samplePointWrappers.FirstOrDefault();
                        if (CanAutoSelectSamplePoints && createdSamplePointWrapper != null)
                        {
                            SelectSamplePoint(createdSamplePointWrapper);
                        }
                    }
                }
                catch (Exception e)
                {
                    ErrorMessage.Value = e.Message;
                }
                IsBusy.Value = false;
            }
            catch (Exception e)
            {
                ErrorMessage.Value = e.Message;
                IsBusy.Value = false;
                return;
            }
        }

        /// <summary>
        /// Sends a one-item batch removal and reports success only when the server returns at least
        /// one result and the first result has no errors. For example, a result list whose first
        /// item has Errors = null gives true, and an empty list gives false. Any exception is
        /// logged, shown in ErrorMessage and gives false. BusyState is always reset to Idle.
        /// </summary>
        private async Task<bool> DeletePoint(long samplePointId, long sampleEventId)
        {
            var membersToDelete = new List<SamplePointIdDto>();
            var resultFlag = false;
            membersToDelete.Add(new SamplePointIdDto(samplePointId));

            try
            {
                BusyState.Value = Models.BusyState.Delete;
                var result = await _samplePointService.BatchRemoveSamplePoints(
                    membersToDelete,
                    _sampleEvent.ProjectId,
                    sampleEventId);
                if (result != null && result.Count > 0)
                {
                    var samplePointResult = result.FirstOrDefault();
                    resultFlag = samplePointResult.Errors == null || !(samplePointResult.Errors.Count > 0);
                }
            }
            catch (Exception e)
            {
                Logger.Error("Failed to delete sample point", e);
                ErrorMessage.Value = e.Message;
            }
            finally
            {
                BusyState.Value = Models.BusyState.Idle;
            }
            return resultFlag;
        }

        /// <summary>
        /// Three cases. If both the event and the point have server ids, the point is deleted on
        /// the server. If the point has no server id, it exists only locally, so it is removed at
        /// once. If the point has an id but the event does not, success stays false and nothing is
        /// removed.
        /// </summary>
        private async void DeleteSamplePoint(SamplePointItemWrapper samplePointItem)
        {
            var hasSampleEditPermissions = await SampleEventHelper.CheckHasSampleEventEditPermissions(_sampleEvent, enableFreeAgentCheck: true);
            if (!hasSampleEditPermissions)
            {
                return;
            }
            var samplePoint = samplePointItem.SamplePoint;
            var success = false;
            if (_sampleEvent.Id != null && samplePoint.Id != null)
            {
                success = await DeletePoint(samplePointItem.SamplePoint.Id.Value, _sampleEvent.Id.Value);
            }
            else if (samplePoint.Id == null)
            {
                success = true;
            }
            if (success)
            {
                // Clears the selection before removing the wrapper, so a removed point does not
                // stay selected.
                if (SelectedSamplePoint.Value != null && samplePointItem.Equals(SelectedSamplePoint.Value))
                {
                    SelectedSamplePoint.Value = null;
                }
                SamplePoints.Remove(samplePointItem);

                // Persists the remaining points to the local store in the same order as the list.
                _sampleEvent.SamplePoints.Clear();
                var samplePoints = SamplePoints.Select(x => x.SamplePoint).ToList();
                _sampleEvent.SamplePoints.AddRange(samplePoints);
                _sampleEventItemManager.Update(_sampleEvent);

                SampleEventUpdated();
                // With auto-select on, the first remaining point becomes selected. If no points
                // are left, the selection stays cleared.
                if (CanAutoSelectSamplePoints)
                {
                    if (SelectedSamplePoint.Value == null)
                    {
                        SelectSamplePoint(SamplePoints.FirstOrDefault());
                    }
                }
            }
        }

        /// <summary>
        /// Returns the current event together with the accumulated status. If nothing set the
        /// status, it is still the enum's default value.
        /// </summary>
        public void Close()
        {
            var navResponse = new NavigationResponse<SampleEvent>(_returnNavigationStatus, _sampleEvent);
            _navigationService.Close(this, navResponse);
        }

        public async void ViewSamplePointGrid()
        {
            // The grid screen returns the event when it has made changes. A null result means
            // there is nothing to reload.
            var updatedSampleEvent = await _navigationService.Navigate<SamplePointsGridViewModel, SampleEvent, SampleEvent>(_sampleEvent);
            if (updatedSampleEvent != null)
            {
                SampleEventUpdated();
            }
        }

        /// <summary>
        /// Sets the selection before navigating, so the list highlights the point while its details
        /// open. Passing null, or a wrapper without a point, only clears the selection.
        /// </summary>
        public async void SelectSamplePoint(SamplePointItemWrapper samplePointItem)
        {
            SelectedSamplePoint.Value = samplePointItem;
            if (samplePointItem != null && samplePointItem.SamplePoint != null)
            {
                // The bundle maps ViewHost to this view's ContainerId, so the details view is
                // hosted in this screen's container.
                var bundle = new MvxBundle(new Dictionary<string, string> { { ViewHost, ContainerId } });
                var parameter = Tuple.Create(_sampleEvent, samplePointItem.SamplePoint);
                await _navigationService.Navigate<SamplePointDetailsViewModel, Tuple<SampleEvent, SamplePoint>>(parameter, bundle);
                // This runs after the details navigation's task completes. Without auto-select,
                // the highlight is dropped so the same row can be tapped again.
                if (!CanAutoSelectSamplePoints)
                {
                    SelectedSamplePoint.Value = null;
                }
            }
        }

        /// <summary>
        /// Refreshes everything from the local store: it marks the result as Update, reloads
        /// _sampleEvent, and rebuilds every wrapper as a new instance. A NullReferenceException is
        /// taken to mean the event was deleted; it is logged as a warning and the list keeps its
        /// previous contents.
        /// </summary>
        private void SampleEventUpdated()
        {
            try
            {
                _returnNavigationStatus = NavigationStatus.Update;
                _sampleEventItemManager.Reload(ref _sampleEvent);
                SampleEventName.Value = _sampleEvent.Name;
                SamplePoints.ReplaceWith(_sampleEvent.SamplePoints.Select(samplePoint =>
                {
                    return new SamplePointItemWrapper(samplePoint, _analysisGroupItemManager);
                }));
                IsEmpty.Value = SamplePoints.Count <= 0;
                if (CanAutoSelectSamplePoints && SelectedSamplePoint.Value != null)
                {
                    // Re-select the previously selected sample point after updating
                    var samplePointIndex = SamplePoints.IndexOf(SelectedSamplePoint.Value);
                    if (samplePointIndex >= 0)
                    {
                        _samplePointItemWrapperToSelect = SamplePoints[samplePointIndex];
                    }
                    else
                    {
                        _samplePointItemWrapperToSelect = SamplePoints.FirstOrDefault();
                    }
                    // NOTE - the actual selection happens in ViewAppeared
                }
            }
            catch (NullReferenceException e)
            {
                Logger.Warning($"Sample event was deleted {e}");
                return;
            }
        }

        private async Task DoFinishSampleEvent()
        {
            // The finish screen's response decides what happens next. A null response, or any
            // status other than Update, leaves this screen as it is.
            var sampleEventResponse = await _navigationService.Navigate<FinishSampleEventViewModel, SampleEvent, NavigationResponse<SampleEvent>>(_sampleEvent);
            if (sampleEventResponse != null && sampleEventResponse.Status == NavigationStatus.Update)
            {
                var updatedSampleEvent = sampleEventResponse.Value;
                // A finished event shows the finished screen and then closes this one with Update.
                // An event that was updated but not finished is reloaded in place.
                if (updatedSampleEvent != null && updatedSampleEvent.IsFinished())
                {
                    var hasFinished = await _navigationService.Navigate<SampleEventFinishedViewModel, SampleEvent, bool>(updatedSampleEvent);
                    if (hasFinished)
                    {
                        await Task.Delay(300);
                        await _navigationService.Close(this, new NavigationResponse<SampleEvent>(NavigationStatus.Update, updatedSampleEvent));
                    }
                }
                else
                {
                    SampleEventUpdated();
                }
            }
        }

        private async Task DoRequestSampleEventReport()
        {
            // Syncs first, so an event created offline can get its server Id before the report is
            // requested. If Id is still null afterwards, an offline message is shown instead.
            await SyncIfRequired();
            if (_sampleEvent.Id != null)
            {
                await this.RequestSampleEventReport(_sampleEvent.ProjectId, _sampleEvent.Id.Value, _sampleEventService);
            }
            else
            {
                ErrorMessage.Value = "Cannot view COC report when you are offline.";
            }
        }

        /// <summary>
        /// Runs the blocking sync tasks every time it is called. The busy flags are reset in
        /// finally even when the sync throws, and the exception is not caught here, so it reaches
        /// the caller.
        /// </summary>
        private async Task SyncIfRequired()
        {
            try
            {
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

        /// <summary>
        /// Returns true only with edit permission and with every point synced. Syncing is attempted
        /// when online, or when the event has no server Id even while offline. For example, offline
        /// with Id = 7 gives the offline error. Online with one unsynced point runs a sync; if that
        /// point is still unsynced afterwards, the "must be synced" error is shown.
        /// </summary>
        private async Task<bool> CanEditSampleEvent()
        {
            var hasSampleEditPermissions = await SampleEventHelper.CheckHasSampleEventEditPermissions(_sampleEvent, enableFreeAgentCheck: true);
            if (!hasSampleEditPermissions)
            {
                return false;
            }
            if (_syncService.IsConnectedToInternet() || !_sampleEvent.Id.HasValue)
            {
                var unsyncedPoints = _sampleEvent.SamplePoints.Any(x => !x.IsSynced);
                if (unsyncedPoints)
                {
                    await SyncIfRequired();
                }
                var stillUnsyncedPoints = _sampleEvent.SamplePoints.Any(x => !x.IsSynced);
                if (stillUnsyncedPoints)
                {
                    ErrorMessage.Value = "All sample points must be synced before editing COC";
                    return false;
                }
                return true;
            }
            else
            {
                ErrorMessage.Value = "Cannot edit a sample event when you are offline.";
                return false;
            }
        }

        private async Task DoEditSampleEvent()
        {
            var canEditSampleEvent = await CanEditSampleEvent();
            if (!canEditSampleEvent)
            {
                return;
            }
            // The edit screen returns the event only when it was changed. A null result means it
            // was cancelled and needs no reload.
            var updatedSampleEvent = await _navigationService.Navigate<EditSampleEventViewModel, SampleEvent, SampleEvent>(_sampleEvent);
            if (updatedSampleEvent != null)
            {
                SampleEventUpdated();
            }
        }

        private void DoBottleChecklist()
        {
            // Navigation is not awaited, and nothing is reloaded when the checklist closes.
            _navigationService.Navigate<BottleChecklistViewModel, SampleEvent>(_sampleEvent);
        }

        private async Task DoIdentifyContainer()
        {
            var editedSamplePoint = await _navigationService.Navigate<IdentifyContainerViewModel, SampleEvent, SamplePoint>(_sampleEvent);
            if (editedSamplePoint != null)
            {
                // Try to select the edited sample point
                var editedSamplePointIndex = _sampleEvent.SamplePoints.IndexOf(editedSamplePoint);
                if (editedSamplePointIndex != -1)
                {
                    _samplePointItemWrapperToSelect = SamplePoints[editedSamplePointIndex];
                }
                // NOTE - the actual selection happens in ViewAppeared
            }
        }

        private async Task DoSplitSamples()
        {
            var hasSampleEditPermissions = await SampleEventHelper.CheckHasSampleEventEditPermissions(_sampleEvent, enableFreeAgentCheck: true);
            if (!hasSampleEditPermissions)
            {
                return;
            }
            // Opens the split screen and checks its response. A null response or a non-Update
            // status changes nothing here.
            var splitSampleResponse = await _navigationService.Navigate<SplitSamplePointsViewModel, SampleEvent, NavigationResponse<SampleEvent>>(_sampleEvent);
            if (splitSampleResponse != null && splitSampleResponse.Status == NavigationStatus.Update)
            {
                var splitSampleRun = splitSampleResponse.Value;
                // Order matters: SampleEventUpdated sets the status to Update, and the following
                // line overrides it to Add. Swapping these two lines would report Update instead.
                SampleEventUpdated();
                _returnNavigationStatus = NavigationStatus.Add;
            }
        }

        private async Task DoApplySampleTypes()
        {
            var hasSampleEditPermissions = await SampleEventHelper.CheckHasSampleEventEditPermissions(_sampleEvent, enableFreeAgentCheck: true);
            if (!hasSampleEditPermissions)
            {
                return;
            }
            var updatedSampleEvent = await _navigationService.Navigate<ApplySampleTypesViewModel, SampleEvent, SampleEvent>(_sampleEvent);
            if (updatedSampleEvent != null)
            {
                SampleEventUpdated();
            }
        }

        /// <summary>
        /// Copies the template into a new active, non-template event with every point recreated
        /// from the template's points. After the confirmation screen returns, this screen closes
        /// with Add and the new event.
        /// </summary>
        private async Task DoCreateSampleEventFromTemplate()
        {
            var hasSampleEditPermissions = await SampleEventHelper.CheckHasSampleEventEditPermissions(_sampleEvent, enableFreeAgentCheck: true);
            if (!hasSampleEditPermissions)
            {
                return;
            }
            // The edited copy leaves _sampleEvent untouched. Only the status, the template flags
            // and the modified time are changed on the copy.
            var editableSampleEvent = _sampleEvent.ToEditableSampleEvent();
            editableSampleEvent.Status = SampleEventStatus.Active;
            editableSampleEvent.IsTemplate = false;
            editableSampleEvent.TemplateName = null;
            editableSampleEvent.LastModifiedDateTime = DateTime.UtcNow;
            var createSamplePoints = new List<CreateSamplePointDto>(_sampleEvent.SamplePoints.Select(sp => sp.ToCreatableSamplePointFromPrevious()));
            var syncedSampleEvent = await CreateSampleEventAndSamplePoints(editableSampleEvent, createSamplePoints);
            if (syncedSampleEvent != null)
            {
                await _navigationService.Navigate<SampleEventCreatedViewModel, SampleEvent, bool>(null);
                await Task.Delay(300);
                await _navigationService.Close(this, new NavigationResponse<SampleEvent>(NavigationStatus.Add, syncedSampleEvent));
            }
        }

        /// <summary>
        /// Like DoCreateSampleEventFromTemplate, except the copy stays a template and keeps the
        /// source's TemplateName.
        /// </summary>
        private async Task DoDuplicateSampleEventTemplate()
        {
            var hasSampleEditPermissions = await SampleEventHelper.CheckHasSampleEventEditPermissions(_sampleEvent, enableFreeAgentCheck: true);
            if (!hasSampleEditPermissions)
            {
                return;
            }
            var editableSampleEvent = _sampleEvent.ToEditableSampleEvent();
            editableSampleEvent.Status = SampleEventStatus.Active;
            editableSampleEvent.IsTemplate = true;
            editableSampleEvent.TemplateName = _sampleEvent.TemplateName;
            editableSampleEvent.LastModifiedDateTime = DateTime.UtcNow;

            var createSamplePoints = new List<CreateSamplePointDto>(_sampleEvent.SamplePoints.Select(sp => sp.ToCreatableSamplePointFromPrevious()));
            var syncedSampleEvent = await CreateSampleEventAndSamplePoints(editableSampleEvent, createSamplePoints);
            if (syncedSampleEvent != null)
            {
                await _navigationService.Navigate<SampleEventTemplateCreatedViewModel, string, bool>("You've duplicated the COC template!");
                await Task.Delay(300);
                await _navigationService.Close(this, new NavigationResponse<SampleEvent>(NavigationStatus.Add, syncedSampleEvent));
            }
        }

        private async Task DoCreateTemplateFromSampleEvent()
        {
            // The template screen creates the template itself and returns it. Null means no
            // template was created, so this screen stays open.
            var template = await _navigationService.Navigate<CreateSampleEventTemplateViewModel, SampleEvent, SampleEvent>(_sampleEvent);
            if (template == null)
            {
                return;
            }
            await _navigationService.Navigate<SampleEventTemplateCreatedViewModel, string, bool>("You've created a COC template!");
            await Task.Delay(300);
            await _navigationService.Close(this, new NavigationResponse<SampleEvent>(NavigationStatus.Add, template));
        }

        /// <summary>
        /// Creates the event on the server first, then syncs the points into that new event,
        /// attaches them and saves the result locally. Any failure is logged, shown in ErrorMessage
        /// and returns null; QuoteId.Value throws when QuoteId is null, which ends up here too. If
        /// the event sync succeeds but the point sync fails, the new event is not saved here.
        /// </summary>
        private async Task<SampleEvent> CreateSampleEventAndSamplePoints(
            EditableSampleEvent editableSampleEvent,
            List<CreateSamplePointDto> createSamplePoints)
        {
            try
            {
                BusyState.Value = Models.BusyState.Create;
                var newSampleEvent = await _sampleEventSyncHelper.SyncNewSampleEvent(editableSampleEvent, _sampleEvent.QuoteId.Value, _sampleEvent.ProjectId);
                var syncedPointsInNewSampleEvent = await _samplePointSyncHelper.SyncNewSamplePoints(newSampleEvent, createSamplePoints);
                newSampleEvent.SamplePoints = syncedPointsInNewSampleEvent;
                _sampleEventItemManager.Save(newSampleEvent);
                return newSampleEvent;
            }
            catch (Exception e)
            {
                Logger.Error("Error creating sample event", e);
                ErrorMessage.Value = e.Message;
            }
            finally
            {
                BusyState.Value = Models.BusyState.Idle;
            }
            return null;
        }

        private async Task DoDeleteSampleEvent()
        {
            var deleteSuccess = false;
            var hasSampleEditPermissions = await SampleEventHelper.CheckHasSampleEventEditPermissions(_sampleEvent, enableFreeAgentCheck: true);
            if (!hasSampleEditPermissions)
            {
                return;
            }
            // An event without a server Id exists only locally, so it is removed from the store
            // without any call to the service.
            if (_sampleEvent.Id == null)
            {
                _sampleEventItemManager.Delete(_sampleEvent);
                deleteSuccess = true;
            }
            else
            {
                try
                {
                    BusyState.Value = Models.BusyState.Delete;
                    deleteSuccess = await _sampleEventService.DeleteSampleEvent(
                        _sampleEvent.ProjectId,
                        _sampleEvent.Id.Value);
                }
                catch (APIException e)
                {
                    Logger.Error("Delete sample event offline", e);
                    // A 404 means the server no longer has the event, so it counts as deleted.
                    // Other API errors, offline errors and any remaining exceptions are shown in
                    // ErrorMessage and keep the screen open.
                    if (e.StatusCode == HttpStatusCode.NotFound)
                    {
                        deleteSuccess = true;
                    }
                    else
                    {
                        ErrorMessage.Value = e.Message;
                    }
                }
                catch (OfflineException e)
                {
                    Logger.Error("Delete sample event offline", e);
                    ErrorMessage.Value = e.Message;
                }
                catch (Exception e)
                {
                    Logger.Error("Failed to delete sample event", e);
                    ErrorMessage.Value = e.Message;
                }
                finally
                {
                    BusyState.Value = Models.BusyState.Idle;
                }
            }

            if (deleteSuccess)
            {
                // The name is built before the local delete, and the deleted event is returned
                // with the Delete status so the caller can drop it.
                var sampleEventName = $"{_sampleEvent.Id} - {_sampleEvent.Name}";
                _sampleEventItemManager.Delete(_sampleEvent);
                var navResponse = new NavigationResponse<SampleEvent>(NavigationStatus.Delete, _sampleEvent);
                Logger.Debug($"Sample event {sampleEventName} deleted");
                await _navigationService.Close(this, navResponse);
            }
        }

        public override void ViewDestroy(bool viewFinishing = true)
        {
            base.ViewDestroy(viewFinishing);
            // Detaching here stops sync completions from reloading a view model whose view is
            // gone.
            _syncService.SyncOperationCompleted -= OnSyncCompleted;
        }
    }
}
