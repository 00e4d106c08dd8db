/*
 * Shows a sample event's sample points as grid rows against analysis-group columns, and edits
 * which groups each point selects. Prepare stores the event and Initialize builds the grid from
 * it, so Prepare must run first. Initialize loads the quote's groups, keeps the event's display
 * groups that are among them as columns, and builds one row of cell wrappers per point. Cell
 * selection, removal and customisation edit each point's SelectedAnalysis list and mark the point
 * changed through SamplePointUpdated. EditGroups rebuilds the columns and syncs the event, and
 * Done uploads the changed points, caches the event and closes with it.
 */
using NorviZo.BusinessLogicLayer.Models;
using static NorviZo.BusinessLogicLayer.Models.BusinessEntity;
using NorviZo.BusinessLogicLayer.Utilities;
using NorviZo.BusinessLogicLayer.ViewModelItemWrappers;
using NorviZo.BusinessLogicLayer.ViewModels.Base;
using NorviZo.DataAccessLayer.Interfaces;
using NorviZo.Extensions;
using NorviZo.ServiceAccessLayer;
using MvvmCross;
using MvvmCross.Navigation;
using MvvmCross.ViewModels;
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Threading.Tasks;
using NorviZo.Business_Logic_Layer.Utilities;
using NorviZo.ServiceAccessLayer.User;

namespace NorviZo.BusinessLogicLayer.ViewModels
{
	[SuppressMessage("ReSharper", "AssignNullToNotNullAttribute")]
	public class SamplePointsGridViewModel : ViewModelBase<SampleEvent, SampleEvent>
    {
		private IMvxNavigationService _navigationService;

        private SampleEventEntityManager _sampleEventsItemManager;
		private AnalysisGroupEntityManager _analysisGroupItemManager;
		private AccountEntityManager _accountItemManager;

        private SampleEvent _sampleEvent;
        private SampleEventService _sampleEventService;
        private SamplePointService _samplePointService;

        private readonly SampleEventSyncHelper _sampleEventSyncHelper;
        private readonly IMergeConflictChecker _mergeConflictChecker;
        private readonly SamplePointSyncHelper _samplePointSyncHelper;

        /// <summary>
        /// All analysis groups of the event's quote, loaded in Initialize. It stays null until
        /// Initialize runs, which DoEditGroupsAction checks for.
        /// </summary>
        private List<AnalysisGroup> QuoteAnalysisGroups;
		/// <summary>
		/// Cell matrix indexed [point][column]. Rows follow SamplePoints order and columns follow
		/// DisplayAnalysisGroups order, and both lists are rebuilt together by
		/// UpdateActiveAnalysisGroupSelectedAnalysisItems.
		/// </summary>
		private List<List<ActiveAnalysisGroupSelectedAnalysesItemWrapper>> SamplePointsSelectedActiveAnaysisGroups;

		public IUser SamplePointUser => CurrentUser;

		public ObservableProperty<String> SampleEventName { get; private set; } = new ObservableProperty<String>();
		public MvxObservableCollection<SamplePoint> SamplePoints { get; internal set; } = new MvxObservableCollection<SamplePoint>();
		public MvxObservableCollection<AnalysisGroup> DisplayAnalysisGroups { get; internal set; } = new MvxObservableCollection<AnalysisGroup>();

		public SamplePointsGridViewModel(
            IMvxNavigationService navigationService, 
            ILogger logger, 
            IMergeConflictChecker mergeConflictChecker) : base(logger)
		{
			_navigationService = navigationService;
            _mergeConflictChecker = mergeConflictChecker;

			// Each entity manager comes from its own call to the factory's Get.
			var entityManagerFactory = Mvx.IoCProvider.Resolve<IEntityManagerFactory>();
			_analysisGroupItemManager = entityManagerFactory.Get().GetEntityManager<AnalysisGroupEntityManager>();
			_accountItemManager = entityManagerFactory.Get().GetEntityManager<AccountEntityManager>();
            _sampleEventsItemManager = entityManagerFactory.Get().GetEntityManager<SampleEventEntityManager>();
            _sampleEventService = new SampleEventService();
            _samplePointService = new SamplePointService(Logger);
            _sampleEventSyncHelper = new SampleEventSyncHelper();
            _samplePointSyncHelper = new SamplePointSyncHelper();
            SamplePointsSelectedActiveAnaysisGroups = new List<List<ActiveAnalysisGroupSelectedAnalysesItemWrapper>>();
		}

		public override void Prepare(SampleEvent parameter)
		{
			_sampleEvent = parameter;
		}

        public override Task Initialize()
        {
            SampleEventName.Value = _sampleEvent.Name;

			// QuoteId.Value throws if the event has no quote id, so the grid needs an event with a
			// quote.
			QuoteAnalysisGroups = _analysisGroupItemManager.GetAnalysisGroupsByQuote(_sampleEvent.QuoteId.Value);

			// Display group ids are kept in the event's order, and ids not found among the quote's
			// groups are dropped. For example, ids [5, 9] with quote groups {5, 7} give a single
			// column for group 5.
			var displayGroupIds = new List<int>(_sampleEvent.DisplayAnalysisGroups.Select(arg => arg.AnalysisGroupId.Value));
			var displayAnalysisGroups = new List<AnalysisGroup>();

			foreach (var displayGroupId in displayGroupIds)
			{
				var analysisGroup = QuoteAnalysisGroups.Find(obj => obj.Id == displayGroupId);
				if (analysisGroup != null)
				{
					displayAnalysisGroups.Add(analysisGroup);
				}
			}

            var samplePoints = _sampleEvent.SamplePoints;
            // Clearing first keeps a repeated Initialize from duplicating rows.
            SamplePoints.Clear();
			SamplePoints.AddRange(samplePoints);

			// This must come after SamplePoints is filled, because the rows are built from it.
			UpdateActiveAnalysisGroupSelectedAnalysisItems(displayAnalysisGroups);

			return base.Initialize();
        }

		private void UpdateActiveAnalysisGroupSelectedAnalysisItems(List<AnalysisGroup> displayAnalysisGroups)
		{
			SamplePointsSelectedActiveAnaysisGroups.Clear();

			foreach (var samplePoint in SamplePoints)
			{
				var samplePointSelectedAnalysisGroups = samplePoint.SelectedAnalysis;

				var activeAnalysisGroupSelectedAnalysisItems = new List<ActiveAnalysisGroupSelectedAnalysesItemWrapper>();

				foreach (var analysisGroup in displayAnalysisGroups)
				{
					// Find gives null when the point has not selected this group, and the wrapper
					// then receives null for that cell.
					var selectedSamplePointAnalysisGroup = samplePointSelectedAnalysisGroups.Find(obj => obj.AnalysisGroupid == analysisGroup.Id);
					activeAnalysisGroupSelectedAnalysisItems.Add(new ActiveAnalysisGroupSelectedAnalysesItemWrapper(analysisGroup, selectedSamplePointAnalysisGroup, null));
				}

				SamplePointsSelectedActiveAnaysisGroups.Add(activeAnalysisGroupSelectedAnalysisItems);
			}

			// The columns are replaced after the matrix so that column indexes in GetItemAt match
			// DisplayAnalysisGroups.
			DisplayAnalysisGroups.Clear();
			DisplayAnalysisGroups.AddRange(displayAnalysisGroups);
		}

		/// <summary>
		/// An index outside the matrix throws ArgumentOutOfRangeException from the list indexer.
		/// </summary>
		public ActiveAnalysisGroupSelectedAnalysesItemWrapper GetItemAt(int samplePointIndex, int analysisGroupIndex)
		{
			return SamplePointsSelectedActiveAnaysisGroups[samplePointIndex][analysisGroupIndex];
		}

		public SamplePointCollectedState GetSamplePointCollectedStateAt(int index)
		{
			// The point computes its own collected state and uses the group manager to look up its
			// groups.
			return SamplePoints[index].GetCollectedState(_analysisGroupItemManager);
		}

        public string GetSamplePointSoilDepthAt(int index)
        {
            return SamplePoints[index].GetSoilDepthDisplayString();
        }

		/// <summary>
		/// SetOnHold flags the point and marks it changed, so Done will upload it if it was synced.
		/// </summary>
		public void SetOnHold(SamplePoint samplePoint, bool isOnHold)
		{
			samplePoint.Onhold = isOnHold;
			SamplePointUpdated(samplePoint);
		}

		public void ItemSelectedAt(int samplePointIndex, int analysisGroupIndex)
		{
			// The cell is marked first. A group entry is added only when the point lacks one, so
			// selecting a cell again neither duplicates the entry nor marks the point changed.
			SamplePointsSelectedActiveAnaysisGroups[samplePointIndex][analysisGroupIndex].IsSelected = true;
			var samplePoint = SamplePoints[samplePointIndex];
			var analysisGroup = DisplayAnalysisGroups[analysisGroupIndex];
			var selectedSamplePointAnalysisGroup = samplePoint.SelectedAnalysis.Find(obj => obj.AnalysisGroupid == analysisGroup.Id);

			if (selectedSamplePointAnalysisGroup == null)
			{
				selectedSamplePointAnalysisGroup = new SelectedSamplePointAnalysisGroup(analysisGroup.Id, new List<SelectedSamplePointAnalysis>());
				samplePoint.SelectedAnalysis.Add(selectedSamplePointAnalysisGroup);
				SamplePointUpdated(samplePoint);
			}
		}

		/// <summary>
		/// This mirrors ItemSelectedAt: the point is marked changed only when an entry was actually
		/// removed.
		/// </summary>
		public void ItemRemovedAt(int samplePointIndex, int analysisGroupIndex)
		{
			SamplePointsSelectedActiveAnaysisGroups[samplePointIndex][analysisGroupIndex].IsSelected = false;
			var samplePoint = SamplePoints[samplePointIndex];
			var analysisGroup = DisplayAnalysisGroups[analysisGroupIndex];
			var selectedSamplePointAnalysisGroup = samplePoint.SelectedAnalysis.Find(obj => obj.AnalysisGroupid == analysisGroup.Id);

			if (selectedSamplePointAnalysisGroup != null)
			{
				samplePoint.SelectedAnalysis.Remove(selectedSamplePointAnalysisGroup);
				SamplePointUpdated(samplePoint);
			}
		}

		/// <summary>
		/// Lets the user pick the cell's analyses; the pick becomes the point's subset of the group.
		/// An empty pick leaves the wrapper unselected, for the caller to remove the cell.
		/// </summary>
		public async Task<ActiveAnalysisGroupSelectedAnalysesItemWrapper> CustomiseItemAt(int samplePointIndex, int analysisGroupIndex)
		{
			var wrapper = GetItemAt(samplePointIndex, analysisGroupIndex);
			// When the pick is declined, the wrapper comes back unchanged and the point is not
			// touched.
			if (!await wrapper.PickAnalyses(_navigationService))
			{
				return wrapper;
			}

			var samplePoint = SamplePoints[samplePointIndex];
			var selectedSamplePointAnalysisGroup = samplePoint.SelectedAnalysis.Find(obj => obj.AnalysisGroupid == wrapper.GroupId);
			// If the point has no entry for this group, the pick stays only in the wrapper and is
			// not stored on the point.
			if (selectedSamplePointAnalysisGroup != null)
			{
				// The picked ids replace the whole subset rather than adding to it.
				selectedSamplePointAnalysisGroup.AnalysisSubsets = wrapper.GetSelectedAnalysisIds()
					.Select(id => new SelectedSamplePointAnalysis { AnalysisId = id }).ToList();
				SamplePointUpdated(samplePoint);
			}
			return wrapper;
		}

		/// <summary>
		/// Uploads the points changed in the grid, stores them with the sample event and closes with
		/// it. Offline or on failure they stay marked for the next sync; a conflict with the server
		/// copy opens the conflicts screen.
		/// </summary>
		public async void Done()
		{
			// Only points in Update status are uploaded. SamplePointUpdated sets that status only
			// on points that were already synced.
			var changedSamplePoints = SamplePoints.Where(obj => obj.CommitStatus == CommitStatusEnum.Update).ToList();
			List<SamplePoint> syncedSamplePoints = null;
			try
			{
				BusyState.Value = Models.BusyState.Update;
				// The sync is skipped for an event with no id or when nothing has changed, and
				// syncedSamplePoints then stays null.
				if (_sampleEvent.Id.HasValue && changedSamplePoints.Count > 0)
				{
					syncedSamplePoints = await _samplePointSyncHelper.SyncSamplePointsForSampleEvent(changedSamplePoints, _sampleEvent);
				}
			}
			catch (Exception exception)
			{
				Logger.Error("Failed to save the grid's sample points", exception);
				// On failure the points keep their Update status, and the helper decides whether
				// to open the conflicts screen.
				await SampleEventHelper.ShowConflict(exception, _sampleEvent, _mergeConflictChecker, _navigationService);
			}
			finally
			{
				BusyState.Value = Models.BusyState.Idle;
			}

			// This runs after both success and failure, so the event is always cached and closed
			// with. After a failure the synced list passed in is null.
			_sampleEvent = SampleEventHelper.CacheSampleEventAndSamplePoints(_sampleEvent, syncedSamplePoints, _sampleEventsItemManager, Logger);
			// The closing result hands the cached event back to the screen that opened the grid.
			await _navigationService.Close(this, _sampleEvent);
		}

		public void EditGroups()
		{
			DoEditGroupsAction();
		}

		private async void DoEditGroupsAction()
		{
			var activeListItems = new List<ActiveListItem>();
			if (QuoteAnalysisGroups != null)
			{
				foreach (var analysisGroup in QuoteAnalysisGroups)
				{
					// A group is offered as active when it is currently a column.
					var isActive = DisplayAnalysisGroups.Contains(analysisGroup);
					activeListItems.Add(new ActiveListItem(analysisGroup.Id, analysisGroup.Name, null, isActive, null));
				}
			}

			// A null result means the picker closed without a choice, and nothing is changed.
			var selectedListItems = await _navigationService.Navigate<ActiveAnalysisGroupsViewModel, List<ActiveListItem>, List<ActiveListItem>>(activeListItems);
			if (selectedListItems != null)
			{
				var analysisGroups = new List<AnalysisGroup>();
				foreach (var item in selectedListItems)
				{
					// The selected groups become columns in the order the picker returns them, and
					// ids that are not in the quote are skipped.
					if (item.IsSelected.Value)
					{
						var analysisGroup = QuoteAnalysisGroups.Find(obj => obj.Id == item.Id);
						if (analysisGroup != null)
						{
							analysisGroups.Add(analysisGroup);
						}
					}
				}

				// This rebuilds the matrix, so cells for groups that remain pick up each point's
				// existing selections again.
				UpdateActiveAnalysisGroupSelectedAnalysisItems(analysisGroups);

				// The event's display groups are taken from the rebuilt columns, so they store the
				// same order.
				var displayAnalysisGroups = DisplayAnalysisGroups.Select(obj => new DisplayAnalysisGroup(obj.Id));

				_sampleEvent.DisplayAnalysisGroups.Clear();
				_sampleEvent.DisplayAnalysisGroups.AddRange(displayAnalysisGroups);

				// The modified time is stamped before the sync so that the uploaded copy carries
				// it.
				_sampleEvent.Modified = DateTime.UtcNow;
                
				try
				{
					// Update state.
					BusyState.Value = Models.BusyState.Update;

					// Sync sample event.
					var editableSampleEvent = _sampleEvent.ToEditableSampleEvent();
					// Id.Value throws for an event that has never been synced. The exception is
					// caught below and shown as the error message.
					var returnedSampleEvent = await _sampleEventSyncHelper.SyncSampleEvent(_sampleEvent.ProjectId,
						_sampleEvent.Id.Value, editableSampleEvent);
					
                    // The server's returned event is cached together with the grid's current
                    // points and replaces the held event.
                    _sampleEvent = SampleEventHelper.CacheSampleEventAndSamplePoints(returnedSampleEvent, _sampleEvent.SamplePoints,
                        _sampleEventsItemManager, Logger);
				}
				catch (Exception exception)
				{
					// On failure the columns keep the new layout, but the event copy here is not
					// refreshed from the server.
					this.ErrorMessage.Value = exception.Message;
				}
				finally
				{
					BusyState.Value = Models.BusyState.Idle;
				}
			}
		}

        private void SamplePointUpdated(SamplePoint samplePoint)
		{
			// Only synced records change status: the event becomes Revise and the point becomes
			// Update. Unsynced records keep their status so that they are still handled as new on
			// the next sync.
			if (_sampleEvent.IsSynced)
			{
				_sampleEvent.CommitStatus = CommitStatusEnum.Revise;
            }

            if (samplePoint.IsSynced) 
            {
                samplePoint.CommitStatus = CommitStatusEnum.Update;
            }

            // The timestamp is set for every change, whether or not the point was synced.
            samplePoint.LastModifiedDateTime = DateTime.UtcNow;
        }
	}
}
