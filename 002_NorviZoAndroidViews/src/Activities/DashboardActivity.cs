using System;
using System.Collections.Generic;
using Android.App;
using Android.OS;
using Android.Views;
using Android.Widget;
using MvvmCross;
using MvvmCross.Navigation;
using MvvmCross.Platforms.Android.Presenters;
using MvvmCross.Platforms.Android.Views.Fragments;
using MvvmCross.ViewModels;
using NorviZo.Android.Presentation;
using NorviZo.Android.Views.Contracts;
using NorviZo.Android.Views.Fragments;
using NorviZo.BusinessLogicLayer.ViewModels;
using NorviZo.BusinessLogicLayer.ViewModels.Base;

namespace NorviZo.Android.Views.Activities
{
    /// <summary>
    /// The dashboard: a drawer with the side menu, the panel it selects (Projects, Quotes,
    /// Completed COCs, Manage Team, Pocket Guide, My Account), the toolbar search handed to a panel
    /// that is an ISearchListener and the action button of a panel that is an IActionHandler.
    /// </summary>
    [Activity(Label = "Dashboard")]
    public class DashboardActivity : BaseActivity<DashboardViewModel>, IFragmentViewHost
    {
        const string PanelTag = "Panel";
        const string NotificationChannelId = "NorviZoNotifications";

        View _drawer;
        ImageButton _menuButton;
        EditText _searchText;
        Button _actionButton;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            SetContentView(Resource.Layout.activity_dashboard);
            CreateNotificationChannel(NotificationChannelId);
            _drawer = FindViewById(Resource.Id.sideMenuContainer);
            _menuButton = FindViewById<ImageButton>(Resource.Id.menuButton);
            _searchText = FindViewById<EditText>(Resource.Id.searchText);
            _actionButton = FindViewById<Button>(Resource.Id.actionButton);
            _menuButton.Click += MenuButtonClick;
            _searchText.AfterTextChanged += SearchTextChanged;
            _actionButton.Click += ActionButtonClick;

            // Registered once the containers exist: panels waiting for the dashboard come now.
            RegisterHost();

            // The side menu comes through the presenter with its view model.
            var bundle = new MvxBundle(new Dictionary<string, string> { { ViewModelBase.ViewHost, ViewModel.ContainerId } });
            Mvx.IoCProvider.Resolve<IMvxNavigationService>().Navigate<SideMenuViewModel>(bundle);
        }

        protected override void OnResume()
        {
            base.OnResume();

            // Back on top, the dashboard is the host of the panels the side menu opens.
            RegisterHost();
        }

        protected override void OnDestroy()
        {
            _menuButton.Click -= MenuButtonClick;
            _searchText.AfterTextChanged -= SearchTextChanged;
            _actionButton.Click -= ActionButtonClick;

            base.OnDestroy();
        }

        void RegisterHost()
        {
            var presenter = Mvx.IoCProvider.Resolve<IMvxAndroidViewPresenter>() as AndroidPresenter;
            presenter.RegisterFragmentHost(ViewModel.ContainerId, this);
        }

        void SetDrawerOpen(bool open)
        {
            _drawer.Visibility = open ? ViewStates.Visible : ViewStates.Gone;
        }

        void MenuButtonClick(object sender, EventArgs e)
        {
            SetDrawerOpen(_drawer.Visibility != ViewStates.Visible);
        }

        void SideMenuTouch(object sender, EventArgs e)
        {
            SetDrawerOpen(false);
        }

        void SearchTextChanged(object sender, global::Android.Text.AfterTextChangedEventArgs e)
        {
            (SupportFragmentManager.FindFragmentByTag(PanelTag) as ISearchListener)?.SearchChanged(_searchText.Text);
        }

        void ActionButtonClick(object sender, EventArgs e)
        {
            (SupportFragmentManager.FindFragmentByTag(PanelTag) as IActionHandler)?.HandleAction(null);
        }

        #region IFragmentViewHost implementation

        public void AddFragment(MvxFragment fragment)
        {
            if (fragment is SideMenuFragment sideMenuFragment)
            {
                sideMenuFragment.MenuTouch += SideMenuTouch;
                SupportFragmentManager.BeginTransaction()
                                      .Replace(Resource.Id.sideMenuContainer, sideMenuFragment, "SideMenu")
                                      .Commit();
                return;
            }

            // A new panel starts with an empty search, and shows the search and the action
            // button only when it takes them.
            _searchText.Text = string.Empty;
            _searchText.Visibility = fragment is ISearchListener ? ViewStates.Visible : ViewStates.Gone;
            _actionButton.Visibility = fragment is IActionHandler ? ViewStates.Visible : ViewStates.Gone;
            SetDrawerOpen(false);
            SupportFragmentManager.BeginTransaction()
                                  .Replace(Resource.Id.panelContainer, fragment, PanelTag)
                                  .Commit();
        }

        public void ShowDialogFragment(MvxDialogFragment fragment)
        {
            fragment.Show(SupportFragmentManager, fragment.GetType().Name);
        }

        public void RemoveFragment(IMvxViewModel viewModel)
        {
            var panel = SupportFragmentManager.FindFragmentByTag(PanelTag) as MvxFragment;
            if (panel != null && panel.ViewModel == viewModel)
            {
                SupportFragmentManager.BeginTransaction().Remove(panel).Commit();
            }
        }

        public bool CreateFragment(Type fragment)
        {
            return true;
        }

        public void ShowFragment(Type fragment)
        {
        }

        #endregion
    }
}
