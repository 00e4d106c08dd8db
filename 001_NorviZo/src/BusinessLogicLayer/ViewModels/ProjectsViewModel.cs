/*
 * Shows the user's active projects, filtered by search text, and keeps that list in step with
 * background sync. Loading starts a blocking sync and races it against a timeout. The sync
 * service's completion event then drains queued merge conflicts one screen at a time, rebuilds the
 * list and clears the busy flag. Each rebuild reads the project, quote and sample-event managers
 * and keeps only projects whose quote is usable or that still have active sample events. Commands
 * open quote selection, project info and sample events, and reload the list or a single row when
 * those screens return.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Threading.Tasks;
using System.Windows.Input;
using NorviZo.Business_Logic_Layer.Utilities;
using NorviZo.BusinessLogicLayer.Utilities;
using NorviZo.BusinessLogicLayer.ViewModelItemWrappers;
using NorviZo.BusinessLogicLayer.ViewModels.Base;
using NorviZo.BusinessLogicLayer.Models;
using NorviZo.DataAccessLayer.Interfaces;
using NorviZo.ServiceAccessLayer;
using MvvmCross;
using MvvmCross.Commands;
using MvvmCross.Navigation;
using MvvmCross.ViewModels;
using static NorviZo.BusinessLogicLayer.Models.Quote;

namespace NorviZo.BusinessLogicLayer.ViewModels
{
	public class ProjectsViewModel : BaseDrawerViewModel
	{
        public MvxObservableCollection<ProjectItemWrapper> ProjectItemWrappers { get; internal set; } = new MvxObservableCollection<ProjectItemWrapper>();

        public ObservableProperty<string> SearchText { get; private set; } = new ObservableProperty<string>();
        /// <summary>
        /// Each read of these command properties builds a new command object. CreateProject is
        /// awaited through MvxAsyncCommand, while the other two run async void handlers.
        /// </summary>
        public ICommand DoAddProjectCommand => new MvxAsyncCommand(CreateProject);
        public ICommand DoViewProjectInfoCommand => new MvxCommand<Project>(ViewProjectInfo);
        public ICommand DoViewProjectCommand => new MvxCommand<Project>(ViewProject);
        public bool IsSearching => !string.IsNullOrEmpty(SearchText.Value);
        public bool CanCreateProjects => CurrentUser.IsProjectManager;
        /// <summary>
        /// AddVisible is the exact complement, so an empty collection shows the add prompt instead
        /// of the list.
        /// </summary>
        public bool ListVisible => ProjectItemWrappers != null && ProjectItemWrappers.Count > 0;
        public bool AddVisible => !ListVisible;

        private readonly IMvxNavigationService _navigationService;
        private readonly ProjectEntityManager _projectItemManager;
        private readonly QuoteEntityManager _quoteItemManager;
        private readonly SampleEventEntityManager _sampleEventItemManager;
        private readonly IAsyncCacheUpdate _syncService;
        private readonly IMergeConflictChecker _mergeConflictChecker;
        

        public ProjectsViewModel(IMvxNavigationService navigationService, ILogger logger, IAsyncCacheUpdate syncService, IMergeConflictChecker mergeConflictChecker) : base(logger)
        {
            _navigationService = navigationService;
            _mergeConflictChecker = mergeConflictChecker;
            _syncService = syncService;
            // Subscribed here and removed in ViewDestroy; without the removal the sync service
            // would keep calling OnSyncCompleted on a destroyed view model.
            _syncService.SyncOperationCompleted += OnSyncCompleted;

            ContainerId = "ProjectView";

            // Busy is raised before any sync starts. It is cleared in OnSyncCompleted, on a
            // faulted sync in LoadData, or in ViewDestroy.
            IsBusy.Value = true;
            var entityManagerFactory = Mvx.IoCProvider.Resolve<IEntityManagerFactory>();

            _quoteItemManager = entityManagerFactory.Get().GetEntityManager<QuoteEntityManager>();
            _projectItemManager = entityManagerFactory.Get().GetEntityManager<ProjectEntityManager>();
            _sampleEventItemManager = entityManagerFactory.Get().GetEntityManager<SampleEventEntityManager>();

            SearchText.PropertyChanged += SearchTextDidChange;
        }

        private async Task HandleConflictEvent(ConflictEventArgs e)
        {
            // The checker decides whether this conflict needs the user; when it returns false the
            // event is dropped and no screen is shown.
            if (!(await _mergeConflictChecker.ShouldShowConflictForSampleEvent(e.SampleEventId, e.ProjectId)))
            {
                return;
            }
            // Waits until the conflicts screen closes; its bool result is not used here.
            await _navigationService.Navigate<ConflictsViewModel, ConflictsViewModel.Command, bool>(new ConflictsViewModel.Command()
            {
                ProjectId = e.ProjectId,
                SampleEventId = e.SampleEventId,
                ErrorMessage = e.ErrorMessage
            });
            // Adds a 300 ms pause after each conflict screen closes, before OnSyncCompleted
            // dequeues the next event.
            await Task.Delay(300);
        }

        private async void OnSyncCompleted(object sender, EventArgs e)
        {
            try
            {
                // Conflicts are handled one at a time: each is awaited before the next is
                // dequeued, so screens appear in queue order.
                while(_syncService.ConflictEvents.Count > 0) 
                {
                    var conflictEvent = _syncService.ConflictEvents.Dequeue();
                    await HandleConflictEvent(conflictEvent);
                }
                
                ReloadProjectsList(SearchText.Value);
                // Busy is cleared once the list is rebuilt and before ExecuteNonBlockingTasks
                // runs, so those tasks do not hold the busy state.
                IsBusy.Value = false;

                await _syncService.ExecuteNonBlockingTasks();

                Logger.Debug("Sync Completed");
            }
            finally
            {
                // Runs even if a conflict step or the reload throws, so the busy flag is cleared
                // on that path too.
                IsBusy.Value = false;
            }
        }

        public override Task Initialize()
        {
            return LoadData();
        }

        public override void ViewAppeared()
        {
            base.ViewAppeared();
            RefreshData();
        }

        async Task LoadData()
        {
            Logger.Debug("Starting to sync data with the server..");
            IsBusy.Value = true;
            IsEmpty.Value = ProjectItemWrappers.Count <= 0;

            // Races the blocking sync against SystemParameters.OperationTimeout, and whichever
            // task ends first picks the branch below. The sync task is not cancelled on timeout
            // and keeps running.
            Task timeoutTask = Task.Delay(SystemParameters.OperationTimeout);
            Task completedTask = _syncService.ExecuteBlockingSyncTasks();
            Task finishedTask = await Task.WhenAny(new[] { timeoutTask, completedTask });

            // On timeout, and on a successful sync, busy is left set here; OnSyncCompleted or
            // ViewDestroy clears it.
            if (finishedTask == timeoutTask)
            {
                const string errorMessage = "Sync operation timed out";
                Logger.Warning(errorMessage);
                ErrorMessage.Value = errorMessage;
            }
            else if (completedTask.IsFaulted)
            {
                // GetBaseException unwraps the AggregateException to its innermost cause. If no
                // exception is available, the generic message is shown.
                var exception = completedTask.Exception?.GetBaseException();
                Logger.Warning($"Sync operation failed: {exception}");
                ErrorMessage.Value = exception?.Message ?? "Sync operation failed";
                IsBusy.Value = false;
            }
        }

        public async Task Reload()
        {
	        // While any load is in progress, including the one flagged at construction, Reload
	        // does nothing.
	        if (IsBusy.Value)
	        {
		        return;
	        }

	        await LoadData();
	        RefreshData();
        }

        public void RefreshData()
        {
            ReloadProjectsList(SearchText.Value);
        }

        private void ReloadProjectItemsList(List<Project> projects)
        {
            // Quote cutoff taken from DateHelper.Ceiling of the current time with a one-day span.
            // A quote expiring before it counts as unusable.
            var after23Hours =
                DateHelper.Ceiling(DateTime.Now, TimeSpan.FromDays(1));

            var projectWrappers = new List<ProjectItemWrapper>();
            // All quotes are read once per rebuild and matched in memory, rather than one lookup
            // per project.
            var quotes = _quoteItemManager.GetAllQuotes();

            foreach (var project in projects)
            {
                var projectActiveSampleEventsCount =
	                _sampleEventItemManager.GetActiveSampleEventsCountForProject(project.Id);

                var quote = quotes.Find(obj => obj.Id == project.QuoteId);

                // A project whose quote is not found locally is skipped, even when it has active
                // sample events.
                if (quote is null)
                {
                    continue;
                }
                
                // Keeps a project when its quote is usable or it still has active sample events.
                // An expired quote with 2 active events is kept. An active quote expiring before
                // the cutoff with 0 events is skipped. An active quote expiring after the cutoff
                // with 0 events is kept.
                var projectHasNoQuote = quote.QuoteStatus != QuoteStatusEnum.Active ||
                                          quote.Expiration < after23Hours;

                if (projectHasNoQuote && projectActiveSampleEventsCount <= 0)
                {
                    continue;
                }

                string quoteId = quote.QuoteIdentifier;

                projectWrappers.Add(new ProjectItemWrapper(this, quoteId, project, projectActiveSampleEventsCount));
            }

            // Rows are built first and then swapped in with one Clear and one AddRange, and
            // IsEmpty follows the final count.
            ProjectItemWrappers.Clear();
            ProjectItemWrappers.AddRange(projectWrappers);
            IsEmpty.Value = ProjectItemWrappers.Count <= 0;
        }

        private void ReloadProject(Project project)
        {
            // Replaces only the Project on the matching row, keeping its quote id and event count.
            // A project not currently listed, for example one filtered out by search, is logged
            // and ignored.
            var indexToReload = GetIndexOfProject(project);
            if (indexToReload < 0)
            {
                Logger.Warning($"Reload Project failed to locate project: {project}");
                return;
            }

            ProjectItemWrappers[indexToReload].Project = project;
        }

        private void ReloadProjectsList(string searchText)
        {
            // Search text may be null or empty and is passed unchanged; ActiveProjectsOrdered
            // decides filtering and order.
            var projects = _projectItemManager.ActiveProjectsOrdered(searchText);
            ReloadProjectItemsList(projects);
        }

        async Task CreateProject()
        {
            // QuotesViewModel hands back a Project, or null when the user backs out; null skips
            // the confirmation screen and the reload.
            var quote = await _navigationService
                .Navigate<QuotesViewModel, Project>();

            if (quote != null)
            {
                    await _navigationService
                        .Navigate<ProjectCreatedViewModel, bool>();

                    ReloadProjectsList(SearchText.Value);

            }
        }

        private async void ViewProjectInfo(Project project)
        {
            var updatedProject = await _navigationService
                 .Navigate<ProjectInfoViewModel, Project, Project>(project);

            if (updatedProject != null)
            {
                ReloadProject(updatedProject);
            }
        }

        private async void ViewProject(Project project)
        {
            // Any status other than Failure rebuilds the whole list, because active sample event
            // counts decide which projects are shown.
            NavigationStatus navResult = await _navigationService
                .Navigate<SampleEventsViewModel, Project, NavigationStatus>(project);
            if (navResult != NavigationStatus.Failure)
            {
                ReloadProjectsList(SearchText.Value);
            }
        }

        private int GetIndexOfProject(Project project)
        {
            for (var i = 0; i < ProjectItemWrappers.Count; i++)
            {
                // Matches by Id, not by reference, so the updated Project instance returned by the
                // info screen still finds its row. Returns -1 when none matches.
                if (ProjectItemWrappers[i].Project.Id.Equals(project.Id))
                {
                    return i;
                }
            }

            return -1;
        }

        private void SearchTextDidChange(object sender, PropertyChangedEventArgs e)
        {
            // Every change of the search text rebuilds the list from the managers immediately.
            ReloadProjectsList(SearchText.Value);
        }

        public override void ViewDestroy(bool viewFinishing = true)
        {
            base.ViewDestroy(viewFinishing);
            // Clears busy and removes both subscriptions, so neither the sync service nor the
            // search property keeps calling into this instance.
            IsBusy.Value = false;
            _syncService.SyncOperationCompleted -= OnSyncCompleted;
            SearchText.PropertyChanged -= SearchTextDidChange;
        }
    }
}
