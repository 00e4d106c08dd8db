/*
 * Shows the project list in a swipe-to-refresh RecyclerView, switching between list, progress and
 * empty states driven by observable values on ProjectsViewModel. OnCreateView inflates the bound
 * layout and subscribes to IsEmpty, IsBusy, HasActiveConnection and ProjectItemWrappers changes.
 * ConfigureControls then finds the views, builds the adapter and sets the first visibility state.
 * OnDestroyView removes the same four handlers. The change handlers go through RunOnUiThread
 * before touching views. A swipe refresh, or regaining a connection, calls Reload. Search text
 * from the host reaches the view model's SearchText through ISearchListener.
 */
using System;
using System.Collections.Specialized;
using Android.Content;
using Android.Content.Res;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using NorviZo.Android.Application;
using NorviZo.Android.Views.Adapters;
using NorviZo.Android.Views.Activities;
using NorviZo.Android.Views.Contracts;
using NorviZo.BusinessLogicLayer.ViewModelItemWrappers;
using NorviZo.BusinessLogicLayer.ViewModels;
using NorviZo.PresentationAttributes;
using MvvmCross.Platforms.Android.Binding.BindingContext;
namespace NorviZo.Android.Views.Fragments
{
    [DashboardPresentation(DashboardHintType.ResetRoot, false, true)]
    public class ProjectsFragment : BaseFragment<ProjectsViewModel>, ISearchListener, AndroidX.SwipeRefreshLayout.Widget.SwipeRefreshLayout.IOnRefreshListener
    {
        RecyclerView ProjectList;
        global::Android.Views.View emptyView;
        ProgressBar progress;
        ImageView addBtn;
        AndroidX.SwipeRefreshLayout.Widget.SwipeRefreshLayout swipeRefreshLayout;
        ProjectListAdapter _projectAdapter;

        /// <summary>
        /// Typed view of the base ViewModel. It is null if the bound view model is not a
        /// ProjectsViewModel, and every handler below dereferences it.
        /// </summary>
        ProjectsViewModel _projectsViewModel => ViewModel as ProjectsViewModel;

        public override void OnCreate(global::Android.OS.Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
        }

        public override global::Android.Views.View OnCreateView(global::Android.Views.LayoutInflater inflater, ViewGroup container, global::Android.OS.Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);

            // BindingInflate resolves the layout's MvvmCross bindings against this fragment's view
            // model. The null root means no layout params from the container are applied.
            var view = this.BindingInflate(Resource.Layout.view_project_list, null);

            // Each subscription here is mirrored in OnDestroyView. Adding one means removing it
            // there too, otherwise the view model keeps calling handlers that use views from a
            // destroyed layout.
            _projectsViewModel.IsEmpty.PropertyChanged += IsEmptyChanged;
            _projectsViewModel.IsBusy.PropertyChanged += IsBusyChanged;

            _projectsViewModel.ProjectItemWrappers.CollectionChanged += ProjectItemWrappersChanged;
            _projectsViewModel.HasActiveConnection.PropertyChanged += HasActiveConnection_PropertyChanged;

            // Assigns the view fields that every handler and UpdateVisibility read. It ends with
            // an initial UpdateVisibility, so the first frame reflects the current busy and empty
            // values.
            ConfigureControls(view);

            return view;
        }

        public override void OnDestroyView()
        {
            _projectsViewModel.IsEmpty.PropertyChanged -= IsEmptyChanged;
            _projectsViewModel.IsBusy.PropertyChanged -= IsBusyChanged;
            _projectsViewModel.ProjectItemWrappers.CollectionChanged -= ProjectItemWrappersChanged;
            _projectsViewModel.HasActiveConnection.PropertyChanged -= HasActiveConnection_PropertyChanged;
            base.OnDestroyView();
        }

        public override void OnViewCreated(global::Android.Views.View view, Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);
        }

        public override void OnResume()
        {
            base.OnResume();

            // Rebinds every row on each resume, so items that changed while the fragment was
            // paused are redrawn.
            _projectAdapter.NotifyDataSetChanged();
        }

        public override void OnPause()
        {
            base.OnPause();
        }

        void ConfigureControls(global::Android.Views.View parent)
        {
            swipeRefreshLayout = parent.FindViewById<AndroidX.SwipeRefreshLayout.Widget.SwipeRefreshLayout>(Resource.Id.swiperefresh);
            swipeRefreshLayout.SetOnRefreshListener(this);

            ProjectList = parent.FindViewById<RecyclerView>(Resource.Id.recyclerView);
            emptyView = parent.FindViewById(Resource.Id.empty_view);
            progress = parent.FindViewById<ProgressBar>(Resource.Id.progressBarBusy);
            addBtn = parent.FindViewById<ImageView>(Resource.Id.addBtn);

            // The useTabletLayout resource bool chooses a three-column grid on tablets and a
            // single vertical list otherwise.
            if (Resources.GetBoolean(Resource.Boolean.useTabletLayout))
            {
                ProjectList.SetLayoutManager(new GridLayoutManager(Activity, 3));
            }
            else
            {
                ProjectList.SetLayoutManager(new LinearLayoutManager(Activity, LinearLayoutManager.Vertical, false));
            }

            var a = Activity.Application as FieldAndroidApplication;
            var fonts = a.AllFonts;
            // The adapter gets the view model's live ProjectItemWrappers collection and the
            // application-wide font set.
            _projectAdapter = new ProjectListAdapter(_projectsViewModel.ProjectItemWrappers, fonts);
            ProjectList.SetAdapter(_projectAdapter);

            // CanCreateProjects is read once here. A later change to it does not show or hide the
            // button.
            addBtn.Visibility = _projectsViewModel.CanCreateProjects ? ViewStates.Visible : ViewStates.Gone;
            addBtn.Click += (sender, e) => _projectsViewModel.DoAddProjectCommand.Execute(null);

            UpdateVisibility();
        }

        /// <summary>
        /// Declared async void because the listener interface returns void. The spinner is driven
        /// by IsBusyChanged, not by this await finishing.
        /// </summary>
        public async void OnRefresh()
        {
            await _projectsViewModel.Reload();
        }

        public void SearchChanged(string searchText)
        {
            _projectsViewModel.SearchText.Value = searchText;
        }

        /// <summary>
        /// Collection events may arrive off the UI thread, so Data is reassigned inside
        /// RunOnUiThread. The whole collection is handed over whichever items changed.
        /// </summary>
        void ProjectItemWrappersChanged(object sender, NotifyCollectionChangedEventArgs args)
        {
            Activity.RunOnUiThread(() => 
            {
                _projectAdapter.Data = _projectsViewModel.ProjectItemWrappers;
            });
        }

        /// <summary>
        /// Keeps the swipe spinner in step with IsBusy, so the spinner also shows for reloads not
        /// started by a swipe.
        /// </summary>
        void IsBusyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            UpdateVisibility();
            var isBusy = _projectsViewModel.IsBusy.Value;
            swipeRefreshLayout.Refreshing = isBusy;
        }

        void IsEmptyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            UpdateVisibility();
        }

        void HasActiveConnection_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // When connectivity returns, Reload is started without awaiting it. UpdateEmptyState
            // then runs at once to replace the no-connection message.
            if (_projectsViewModel.HasActiveConnection.Value)
            {
                //there is now network connection; reload data if necessary
                _projectsViewModel.Reload();
            }
            UpdateEmptyState();
        }

        /// <summary>
        /// With busy and empty both true, only the progress bar shows. With busy false and empty
        /// true, only the empty view shows. With empty false, the list shows and both other views
        /// hide, whatever the busy value.
        /// </summary>
        void UpdateVisibility()
        {
            Activity.RunOnUiThread(() => 
            {
                UpdateEmptyState();

                var _isEmpty = _projectsViewModel.IsEmpty.Value;
                var _isBusy = _projectsViewModel.IsBusy.Value;
                emptyView.Visibility = !_isBusy && _isEmpty ? ViewStates.Visible : ViewStates.Gone;
                progress.Visibility = _isBusy && _isEmpty ? ViewStates.Visible : ViewStates.Gone;
                ProjectList.Visibility = !_isEmpty ? ViewStates.Visible : ViewStates.Gone;
            });
        }

        void UpdateEmptyState()
        {
            // Checks run in priority order: search first, then connection. A search with no
            // results while offline therefore shows the search message, not the offline one.
            if (_projectsViewModel.IsSearching)
            {
                emptyView.FindViewById<TextView>(Resource.Id.tvEmpty).Text = "Project not found. Try searching for a different project.";
                emptyView.FindViewById<ImageView>(Resource.Id.ivEmpty).SetImageResource(Resource.Drawable.no_search);
            }
            else if (_projectsViewModel.HasActiveConnection.Value)
            {
                // An online user who can create projects is pointed to the add button. Otherwise a
                // plain no-projects message is shown.
                emptyView.FindViewById<TextView>(Resource.Id.tvEmpty).Text = _projectsViewModel.CanCreateProjects ? "To get started, simply create your first Job by tapping on the “+” button." : "There are no projects available.";
                emptyView.FindViewById<ImageView>(Resource.Id.ivEmpty).SetImageResource(Resource.Drawable.no_search);
            }
            else
            {
                emptyView.FindViewById<TextView>(Resource.Id.tvEmpty).Text = "No Connection. Please check your internet and try again.";
                emptyView.FindViewById<ImageView>(Resource.Id.ivEmpty).SetImageResource(Resource.Drawable.no_connection);
            }
        }
    }
}
