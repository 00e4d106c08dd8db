/*
 * Reconciles a locally cached sample event and its sample points with a fresh server copy, then
 * lets the user choose a version for each point that changed on both sides. Prepare stores the ids
 * and message from the navigation parameter, and Initialize then runs FetchServerVersion, which
 * merges server data into the cache and saves it. If no conflicts remain, the view closes with
 * true; otherwise each conflict becomes a ConflictResult whose commands set SelectedVersion.
 * HandleConflictResolution requires every conflict to be resolved, syncs the chosen points, caches
 * the result and closes the view.
 */
using System;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using System.Windows.Input;
using NorviZo.Business_Logic_Layer.Utilities;
using NorviZo.BusinessLogicLayer.Models;
using NorviZo.BusinessLogicLayer.Utilities;
using NorviZo.BusinessLogicLayer.ViewModels.Base;
using NorviZo.DataAccessLayer.Interfaces;
using NorviZo.ServiceAccessLayer;
using MvvmCross;
using MvvmCross.Commands;
using MvvmCross.Navigation;
using MvvmCross.ViewModels;

namespace NorviZo.BusinessLogicLayer.ViewModels
{
    /// <summary>
    /// The bool result is false only when the server copy could not be fetched; every other path
    /// that closes the view passes true.
    /// </summary>
    public class ConflictsViewModel : ViewModelBase<ConflictsViewModel.Command, bool>
    {
        /// <summary>
        /// Navigation parameter, copied field by field in Prepare.
        /// </summary>
        public class Command
        {
            public string ProjectId;

            public long SampleEventId;

            public string ErrorMessage;
        }

        public ObservableProperty<string> Message { get; private set; } = new ObservableProperty<string>();

        /// <summary>
        /// Filled only by FetchServerVersion, with one entry per point that is newer on the server
        /// while the cached copy is unsynced.
        /// </summary>
        public MvxObservableCollection<ConflictResult<SamplePoint>> ConflictedSamplePoints { get; internal set; } = new MvxObservableCollection<ConflictResult<SamplePoint>>();

        private readonly IMvxNavigationService _navigationService;

        private readonly SampleEventEntityManager _sampleEventsItemManager;
        private readonly SampleEventService _sampleEventService;
        private readonly SamplePointService _samplePointService;
        private readonly SampleEventSyncHelper _sampleEventSyncHelper;
        private readonly SamplePointSyncHelper _samplePointSyncHelper;

        /// <summary>
        /// Set in Prepare and used later to reload the cached event, so Prepare has to run before
        /// Initialize and before HandleConflictResolution.
        /// </summary>
        private string _projectId;
        private long _sampleEventId;

        public ConflictsViewModel(IMvxNavigationService navigationService, ILogger logger) : base(logger)
        {
            _navigationService = navigationService;

            // The entity manager comes from the MvvmCross IoC container, while the services and
            // helpers are created directly.
            var entityManagerFactory = Mvx.IoCProvider.Resolve<IEntityManagerFactory>();
            _sampleEventsItemManager = entityManagerFactory.Get().GetEntityManager<SampleEventEntityManager>();
            _sampleEventService = new SampleEventService();
            _samplePointService = new SamplePointService(Logger);
            _sampleEventSyncHelper = new SampleEventSyncHelper();
            _samplePointSyncHelper = new SamplePointSyncHelper();
        }

        /// <summary>
        /// MvvmCross calls Prepare before Initialize, so the ids are in place when
        /// FetchServerVersion runs.
        /// </summary>
        public override void Prepare(Command parameter)
        {
            _projectId = parameter.ProjectId;
            _sampleEventId = parameter.SampleEventId;
            Message.Value = parameter.ErrorMessage;
        }

        public async override Task Initialize()
        {
            await base.Initialize();

            await FetchServerVersion();
        }

        /// <summary>
        /// Fetch a fresh copy of the server version of SampleEvent and SamplePoints
        /// Compare each SamplePoint against the cache.
        /// If the server version is not older and the cached version is synced, the cache is updated.
        /// If the server version is not older but the cached version has unsynced changes
        /// a conflict is encountered, present to the user to choose which version to keep.
        /// </summary>
        private async Task FetchServerVersion()
        {
            BusyState.Value = Models.BusyState.Load;
            // The cached copy is read before the server call, and its Modified value is the
            // baseline for the event comparison.
            var cachedSampleEvent = _sampleEventsItemManager.GetSampleEventById(_sampleEventId, _projectId);

            var serverSampleEvent = await _sampleEventService.GetSampleEventDetails(_sampleEventId);
            // With no server copy the view closes with false, and nothing has been written to the
            // cache yet.
            if (serverSampleEvent == null)
            {
                BusyState.Value = Models.BusyState.Idle;
                await _navigationService.Close(this, false);
                return;
            }

            // The comparison is strict, so equal Modified values keep the cached event's own
            // fields.
            var isServerSampleEventNewer = serverSampleEvent.Modified > cachedSampleEvent.Modified;
            if (isServerSampleEventNewer)
            {
                if (cachedSampleEvent.IsSynced)
                {
                    Logger.Debug($"Sample Event is newer on the server. Server: {serverSampleEvent} \nLocal: {_sampleEventId}");
                }
                else
                {
                    Logger.Warning($"Sample Event is newer on the server but the local version has unsynced changes. Server: {serverSampleEvent} \nLocal: {_sampleEventId}");
                }
                // The server event is saved here first; a second save below stores it again with
                // the merged point list.
                _sampleEventsItemManager.Save(serverSampleEvent);
            }

            for (int i = 0; i < serverSampleEvent.SamplePoints.Count; ++i)
            {
                var serverSamplePoint = serverSampleEvent.SamplePoints[i];
                // IndexOf matches with the list's equality check, so whatever Equals a SamplePoint
                // defines decides which cached point pairs with a server point.
                int index = cachedSampleEvent.SamplePoints.IndexOf(serverSamplePoint);
                if (index < 0)
                {
                    // A missing point is inserted at the server's position. For example, server
                    // [A,B,C] and cache [A,C] give [A,B,C] after B goes in at index 1. Points that
                    // exist only in the cache are kept.
                    cachedSampleEvent.SamplePoints.Insert(i, serverSamplePoint);
                    continue;
                }

                var cachedSamplePoint = cachedSampleEvent.SamplePoints[index];

                // Use the new Last Modified to check for newer version
                bool isServerVersionNewer =
                    (serverSamplePoint.LastModifiedDateTime != null && cachedSamplePoint.LastModifiedDateTime != null
                        && serverSamplePoint.LastModifiedDateTime.Value >= cachedSamplePoint.LastModifiedDateTime)
                    || serverSamplePoint.Modified >= cachedSamplePoint.Modified;
                // Both tests use >=, so equal timestamps count as newer, and either test is
                // enough. If the server LastModifiedDateTime is earlier but Modified is equal, the
                // point still counts as newer through the second test.
                if (!isServerVersionNewer)
                {
                    continue;
                }

                // If the cached sample point isn't synced already then
                // replacing it will cause errors later
                if (cachedSamplePoint.IsSynced)
                {
                    // Replacing in place keeps the point at its position in the list.
                    cachedSampleEvent.SamplePoints[index] = serverSamplePoint;
                    Logger.Debug($"Sample Point is newer on the server. Local version has no changes. Server: {serverSamplePoint} \nLocal: {cachedSamplePoint}");
                }
                else
                {
                    Logger.Warning($"Sample Point is newer on the server but the local version has unsynced changes. Server: {serverSamplePoint} \nLocal: {cachedSamplePoint}");
                    // The unsynced cached point stays in the list until the user picks a version.
                    ConflictedSamplePoints.Add(new ConflictResult<SamplePoint>(serverSamplePoint, cachedSamplePoint));
                }
            }

            // When the event itself is newer, the server event takes the merged point list, so
            // both its event-level fields and the merged points are saved.
            if (isServerSampleEventNewer)
            {
                serverSampleEvent.SamplePoints = cachedSampleEvent.SamplePoints;
                cachedSampleEvent = serverSampleEvent;
            }
            // The save runs even when the event is not newer, so inserted and replaced points are
            // still stored.
            _sampleEventsItemManager.Save(cachedSampleEvent);

            BusyState.Value = Models.BusyState.Idle;
            // With nothing left to resolve, the view closes at once and the user never sees the
            // conflict list.
            if (ConflictedSamplePoints.Count <= 0)
            {
                await _navigationService.Close(this, true);
            }
        }

        /// <summary>
        /// Called once the user has chosen a version for each conflict, and finishes by closing the
        /// view with true.
        /// </summary>
        public async Task HandleConflictResolution()
        {
            // Returns before any busy-state change, so the user can finish choosing and try again.
            if (ConflictedSamplePoints.Any(csp => csp.SelectedVersion.Value == null))
            {
                ErrorMessage.Value = "Each conflicted sample point needs to be addressed. Select either the local or servers version.";
                return;
            }

            // The chosen points are the same instances held by the conflict entries, and they keep
            // the order of ConflictedSamplePoints.
            var samplePoints = ConflictedSamplePoints.Select(csp => csp.SelectedVersion.Value).ToList();

            try
            {
                BusyState.Value = Models.BusyState.Update;

                // Reloaded from the cache, so it reflects the merge saved by FetchServerVersion.
                var cachedSampleEvent = _sampleEventsItemManager.GetSampleEventById(_sampleEventId, _projectId);

                // Every chosen point is stamped with the current UTC time before syncing, which
                // changes the objects the conflict entries also hold.
                samplePoints.ForEach(sp => sp.LastModifiedDateTime = DateTime.UtcNow);

                // Only the points that synced successfully are passed on to caching.
                var successfullySyncedSamplePoints = await _samplePointSyncHelper.SyncSamplePointsForSampleEvent(samplePoints, cachedSampleEvent);
                
                SampleEventHelper.CacheSampleEventAndSamplePoints(cachedSampleEvent, successfullySyncedSamplePoints, _sampleEventsItemManager, Logger);
            }
            catch (Exception exception)
            {
                // The exception message is shown through ErrorMessage, and the failed ids are
                // logged.
                ErrorMessage.Value = exception.Message;
                Logger.Error($"Failed to sync conflicted sample points {string.Join(", ", samplePoints.Select(sp => sp.Id))}", exception);
            }
            finally
            {
                BusyState.Value = Models.BusyState.Idle;
            }

            // This runs after the finally block, so the view closes with true even when the sync
            // threw.
            await _navigationService.Close(this, true);
        }

        /// <summary>
        /// Pairs the server and cached copies of one conflicted point and records which of them the
        /// user selected.
        /// </summary>
        public class ConflictResult<T>
            where T : SamplePoint
        {
            /// <summary>
            /// Null until one of the two commands runs, and HandleConflictResolution refuses to
            /// proceed while any entry is still null.
            /// </summary>
            public readonly ObservableProperty<T> SelectedVersion;

            public T ServerVersion { get; private set; }

            public string ServerVersionDiff { get; private set; }

            public T LocalVersion { get; private set; }

            public string LocalVersionDiff { get; private set; }

            /// <summary>
            /// Each read of the getter builds a new command, and running it sets SelectedVersion to
            /// the cached copy.
            /// </summary>
            public ICommand DoUseLocalVersionCommand
            {
                get
                {
                    return new MvxCommand(() =>
                    {
                        SelectedVersion.Value = LocalVersion;
                    });
                }
            }

            public ICommand DoUseServerVersionCommand
            {
                get
                {
                    return new MvxCommand(() =>
                    {
                        SelectedVersion.Value = ServerVersion;
                    });
                }
            }

            public ConflictResult(T serverVersion, T localVersion)
            {
                ServerVersion = serverVersion;
                LocalVersion = localVersion;
                SelectedVersion = new ObservableProperty<T>();

                // Both diff strings are built once in the constructor, and each lists only its own
                // side's values for fields that differ from the other side.
                ServerVersionDiff = Compare(ServerVersion, LocalVersion);
                LocalVersionDiff = Compare(LocalVersion, ServerVersion);
            }

            /// <summary>
            /// Compare 2 SamplePoints and return a string that represents the difference in each property 
            /// of version1 against version2's.
            /// </summary>
            private string Compare(T version1, T version2)
            {
                // Each differing field adds a "Label: value" line and then a blank line. For
                // example, if only Name and Onhold differ, the server diff holds the server's Name
                // and On hold values.
                var diff = new StringBuilder();
                if (version1.Name != version2.Name)
                {
                    diff.AppendLine($"Name: {version1.Name}").AppendLine();
                }
                if (version1.Description != version2.Description)
                {
                    diff.AppendLine($"Description: {version1.Description}").AppendLine();
                }
                if (version1.Onhold != version2.Onhold)
                {
                    diff.AppendLine($"On hold: {version1.Onhold}").AppendLine();
                }
                // Only the list counts are compared, so two lists with the same count but
                // different contents add no line.
                if (version1.SelectedAnalysis.Count != version2.SelectedAnalysis.Count)
                {
                    diff.AppendLine($"Selected Analysis: {version1.SelectedAnalysis.Count}").AppendLine();
                }
                if (version1.AlternativeAnalysis != version2.AlternativeAnalysis)
                {
                    diff.AppendLine($"Alternative Analysis: {version1.AlternativeAnalysis}").AppendLine();
                }
                if (version1.BottleCollections.Count != version2.BottleCollections.Count)
                {
                    diff.AppendLine($"Bottles Collected: {version1.BottleCollections.Count}").AppendLine();
                }
                if (version1.UnknownCollections != version2.UnknownCollections)
                {
                    diff.AppendLine($"Unknown Collections: {version1.UnknownCollections}").AppendLine();
                }
                if (version1.CollectionDate != version2.CollectionDate)
                {
                    diff.AppendLine($"Collection Date: {DateHelper.FormatDate(version1.CollectionDate)}").AppendLine();
                }
                // The null-conditional access makes a missing Contamination compare as null, so a
                // missing value on one side only still shows up as a difference.
                if (version1.Contamination?.IsHighlyContaminated != version2.Contamination?.IsHighlyContaminated)
                {
                    diff.AppendLine($"Is Highly Contaminated: {version1.Contamination?.IsHighlyContaminated}").AppendLine();
                }
                if (version1.Contamination?.Reason != version2.Contamination?.Reason)
                {
                    diff.AppendLine($"Contaminated Reason: {version1.Contamination?.Reason}").AppendLine();
                }
                if (version1.MinimumSoilDepth != version2.MinimumSoilDepth)
                {
                    diff.AppendLine($"Soil Depth Min: {version1.MinimumSoilDepth}").AppendLine();
                }
                if (version1.MaximumSoilDepth != version2.MaximumSoilDepth)
                {
                    diff.AppendLine($"Soil Depth Max: {version1.MaximumSoilDepth}").AppendLine();
                }
                if (version1.SamplingStartDate != version2.SamplingStartDate)
                {
                    diff.AppendLine($"Sampling Start Date: {DateHelper.FormatDate(version1.SamplingStartDate)}").AppendLine();
                }
                // Trim drops the final blank line, and the result is an empty string when no
                // compared field differs.
                return diff.ToString().Trim();
            }
        }
    }
}
