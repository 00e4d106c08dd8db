/*
 * Lists a project's sample events on two tabs, active events and templates, loaded from the local
 * entity manager. It launches the project-info, create and sample-points screens. Whenever one of
 * them reports a change, it records `Update` in `_returnNavigationStatus`, which `Close` hands
 * back to its own caller. `Prepare` must run before `Initialize`, because `Initialize` and every
 * reload read `_project`. Creating an event chains three screens: create, the created
 * confirmation, and optionally template creation.
 */
using System.Collections.Generic;
using MvvmCross.ViewModels;
using System.Threading.Tasks;
using System.Windows.Input;
using MvvmCross;
using MvvmCross.Commands;
using MvvmCross.Navigation;
using NorviZo.ServiceAccessLayer;
using NorviZo.BusinessLogicLayer.Utilities;
using NorviZo.BusinessLogicLayer.Models;
using NorviZo.ServiceAccessLayer.User;
using NorviZo.BusinessLogicLayer.ViewModels.Base;
using NorviZo.DataAccessLayer.Interfaces;
using System.Linq;
using NorviZo.Business_Logic_Layer.Utilities;
using NorviZo.Extensions;

namespace NorviZo.BusinessLogicLayer.ViewModels
{
    public class SampleEventsViewModel : ViewModelBase<Project, NavigationStatus>
    {
        /// <summary>
        /// Values 0 and 1 correspond to `SelectedListTypeIndex`, which is cast directly to this
        /// enum.
        /// </summary>
        public enum ListType
        {
            Active,
            Template
        }

        private int _selectedListTypeIndex;
        public ListType SelectedListType { get; private set; }
        public int SelectedListTypeIndex
        {
            get => _selectedListTypeIndex;
            // Setting the index reloads immediately; for example, 1 selects `Template` and loads
            // templates. An index outside 0–1 casts to an undefined value, and
            // `ReloadSampleEvents` then yields an empty list.
            set
            {
                _selectedListTypeIndex = value;
                SelectedListType = (ListType)value;
                ReloadSampleEvents();
                RaisePropertyChanged(() => SelectedListTypeIndex);
            }
        }

        private Project _project;

        /// <summary>
        /// Stays `None` unless a child screen reports a change.
        /// </summary>
        NavigationStatus _returnNavigationStatus;

        IMvxNavigationService _navigationService;
        ProjectService _projectService;
        SampleEventService _sampleEventsService;

        ProjectEntityManager _projectItemManager;
        SampleEventEntityManager _sampleEventsItemManager;

        public ICommand DoViewSampleEventCommand => new MvxCommand<SampleEvent>(ViewSampleEvent);
        public bool CanCreateSampleEvents => true;
        public IUser SampleEventUser => CurrentUser;

        public SampleEventsViewModel(IMvxNavigationService navigationService, ILogger logger)
            : base(logger)
        {
            ContainerId = "SampleEventsView";

            _navigationService = navigationService;

            // Entity managers come from the IoC-resolved factory, while the services are
            // constructed directly.
            var entityManagerFactory = Mvx.IoCProvider.Resolve<IEntityManagerFactory>();

            _projectItemManager = entityManagerFactory.Get().GetEntityManager<ProjectEntityManager>();
            _projectService = new ProjectService();

            _sampleEventsItemManager = entityManagerFactory.Get().GetEntityManager<SampleEventEntityManager>();
            _sampleEventsService = new SampleEventService();
        }

        public override void Prepare(Project parameter)
        {
            _project = parameter;
        }

        public override Task Initialize()
        {
            ProjectName.Value = _project.Name;
            ReloadSampleEvents();

            return base.Initialize();
        }

        public MvxObservableCollection<SampleEvent> SampleEvents { get; internal set; } = new MvxObservableCollection<SampleEvent>();
        public ObservableProperty<string> ProjectName { get; internal set; } = new ObservableProperty<string>();

        public void Close()
        {
            _navigationService.Close(this, _returnNavigationStatus);
        }

        public async void ViewProjectInfo()
        {
            // A non-null result means the project came back edited: the name is refreshed and the
            // list screen reports `Update`.
            var project = await _navigationService.Navigate<ProjectInfoViewModel, Project, Project>(_project);

            if (project != null)
            {
                _project = project;
                ProjectName.Value = _project.Name;

                _returnNavigationStatus = NavigationStatus.Update;
            }
        }

        public async Task CreateSampleEvent()
        {
            var createdSampleEvent = await _navigationService.Navigate<CreateSampleEventViewModel, Project, SampleEvent>(_project);

            if (createdSampleEvent != null)
            {
                _returnNavigationStatus = NavigationStatus.Update;

                // A true response comes from the save-as-template action in
                // `SampleEventCreatedViewModel`.
                var response = await _navigationService.Navigate<SampleEventCreatedViewModel, SampleEvent, bool>(createdSampleEvent);

                if (response)
                    await _navigationService.Navigate<CreateSampleEventTemplateViewModel, SampleEvent, SampleEvent>(createdSampleEvent);

                // Reloads after the whole chain finishes, whether or not a template was made.
                ReloadSampleEvents();
            }
        }

        /// <summary>
        /// Reloads the current tab on any change. If the event was deleted or added, or is
        /// finished, it then switches to the tab the event belongs to, which reloads again through
        /// the setter.
        /// </summary>
        async void ViewSampleEvent(SampleEvent sampleEvent)
        {
            var navigationResponse = await _navigationService.Navigate<SamplePointsViewModel, SampleEvent, NavigationResponse<SampleEvent>>(sampleEvent);

            if (navigationResponse == null)
                return;

            if (navigationResponse.Status != NavigationStatus.None)
                ReloadSampleEvents();

            var ns = navigationResponse.Value;

            if (navigationResponse.Status == NavigationStatus.Delete
                || navigationResponse.Status == NavigationStatus.Add
                || ns.IsFinished())
            {
                // `IsTemplate` is a nullable bool; both null and false select the Active tab
                // (index 0).
                SelectedListTypeIndex = ns.IsTemplate == true ? 1 : 0;
                _returnNavigationStatus = NavigationStatus.Update;
            }
        }

        /// <summary>
        /// Replaces the items in the existing `SampleEvents` collection, so bindings keep the same
        /// instance, and sets `IsEmpty` to true when the list has no items.
        /// </summary>
        private void ReloadSampleEvents()
        {
            List<SampleEvent> sampleEvents;

            switch (SelectedListType)
            {
                case ListType.Active:
                    sampleEvents = _sampleEventsItemManager.ActiveSampleEventsOrderedForProject(_project.Id);
                    break;
                case ListType.Template:
                    sampleEvents = _sampleEventsItemManager.SampleEventTemplatesOrderedForProject(_project.Id);
                    break;
                default:
                    sampleEvents = new List<SampleEvent>();
                    break;
            }

            SampleEvents.ReplaceWith(sampleEvents);
            IsEmpty.Value = sampleEvents.Count() <= 0;
        }
    }
}
