using System;
using System.Collections.Generic;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;

using MvvmCross.Platforms.Android.Presenters;
using MvvmCross.Platforms.Android.Views.Fragments;
using MvvmCross.Presenters.Attributes;
using MvvmCross.ViewModels;

using NorviZo.Android.Presenters.Attributes;
using NorviZo.Android.Views.Fragments;
using NorviZo.BusinessLogicLayer.ViewModels;
using NorviZo.BusinessLogicLayer.ViewModels.Base;
using NorviZo.PresentationAttributes;

namespace NorviZo.Android.Presentation
{
    /// <summary>
    /// Starts activities (a [ModalPresentation] one with its enter animation or sheet theme) and
    /// hands fragment view models to the IFragmentViewHost registered under the request's
    /// "ViewHost" value, or to the host registered last when the request names none. A
    /// [DashboardPresentation] fragment goes to the dashboard, which is started when not up.
    /// </summary>
    public class AndroidPresenter : MvxAndroidViewPresenter
    {
        private const string DashboardHostId = "DashboardView";
        private readonly Dictionary<string, IFragmentViewHost> _hosts = new Dictionary<string, IFragmentViewHost>();
        private readonly Dictionary<IMvxViewModel, string> _fragmentHostIds = new Dictionary<IMvxViewModel, string>();
        private readonly List<MvxViewModelRequest> _waitingForDashboard = new List<MvxViewModelRequest>();
        private string _currentHostId;

        public AndroidPresenter(IEnumerable<Assembly> androidViewAssemblies) : base(androidViewAssemblies)
        {
        }

        /// <summary>
        /// A host registered again under the same id (a recreated activity) replaces the old one,
        /// and becomes the current host.
        /// </summary>
        public void RegisterFragmentHost(string containerId, IFragmentViewHost host)
        {
            _hosts[containerId] = host;
            _currentHostId = containerId;
            if (containerId == DashboardHostId)
            {
                var waiting = _waitingForDashboard.ToArray();
                _waitingForDashboard.Clear();
                Array.ForEach(waiting, request => Show(request));
            }
        }

        protected override Task<bool> ShowActivity(Type viewType, MvxBasePresentationAttribute attribute, MvxViewModelRequest request)
        {
            var launcher = CurrentActivity;
            var shown = base.ShowActivity(viewType, attribute, request);

            if (attribute is ModalPresentationAttribute modal && launcher != null)
            {
                if (IsAnimation(modal.ResourceId))
                {
                    launcher.OverridePendingTransition(modal.ResourceId, 0);
                }
                else
                {
                    // The new activity is created on the main loop after this call, so the
                    // sheet theme is applied by a message queued behind its creation.
                    SynchronizationContext.Current?.Post(_ =>
                    {
                        var activity = CurrentActivity;
                        if (activity != null && activity.GetType() == viewType)
                        {
                            activity.SetTheme(modal.ResourceId);
                        }
                    }, null);
                }
            }

            return shown;
        }

        /// <summary>
        /// The sign-in and the dashboard are roots: what led to them (sign-in and permissions, or the
        /// dashboard on logout) is left behind.
        /// </summary>
        protected override global::Android.Content.Intent CreateIntentForRequest(Type viewType, MvxViewModelRequest request)
        {
            var intent = base.CreateIntentForRequest(viewType, request);
            return request.ViewModelType == typeof(DashboardViewModel) || request.ViewModelType == typeof(AuthenticateViewModel) ? intent.AddFlags(global::Android.Content.ActivityFlags.NewTask | global::Android.Content.ActivityFlags.ClearTask) : intent;
        }

        protected override Task<bool> ShowFragment(Type viewType, MvxBasePresentationAttribute attribute, MvxViewModelRequest request)
        {
            var hostId = attribute is DashboardPresentationAttribute ? DashboardHostId
                : request.PresentationValues != null && request.PresentationValues.TryGetValue(ViewModelBase.ViewHost, out var id)
                ? id
                : _currentHostId;
            if (hostId == DashboardHostId && (!_hosts.TryGetValue(hostId, out var dashboard) || (dashboard as global::Android.App.Activity).IsFinishing))
            {
                _waitingForDashboard.Add(request);
                return _waitingForDashboard.Count == 1 ? Show(new MvxViewModelRequest(typeof(DashboardViewModel))) : Task.FromResult(true);
            }
            if (hostId == null || !_hosts.TryGetValue(hostId, out var host))
            {
                return Task.FromResult(false);
            }

            if (!host.CreateFragment(request.ViewModelType))
            {
                host.ShowFragment(request.ViewModelType);
                return Task.FromResult(true);
            }

            var fragment = CreateFragment(viewType, request);
            switch (fragment)
            {
                case BaseFragment baseFragment:
                    baseFragment.ParentId = hostId;
                    break;
                case BaseDialogFragment baseDialogFragment:
                    baseDialogFragment.ParentId = hostId;
                    break;
            }

            switch (fragment)
            {
                case MvxDialogFragment dialogFragment:
                    _fragmentHostIds[dialogFragment.ViewModel] = hostId;
                    host.ShowDialogFragment(dialogFragment);
                    break;
                case MvxFragment mvxFragment:
                    _fragmentHostIds[mvxFragment.ViewModel] = hostId;
                    host.AddFragment(mvxFragment);
                    break;
            }

            return Task.FromResult(true);
        }

        /// <summary>
        /// The fragment's own host removes it; one not shown through here goes to the current host.
        /// </summary>
        protected override Task<bool> CloseFragment(Type viewType, IMvxViewModel viewModel)
        {
            if (!_fragmentHostIds.Remove(viewModel, out var hostId))
            {
                hostId = _currentHostId;
            }
            if (hostId == null || !_hosts.TryGetValue(hostId, out var host))
            {
                return Task.FromResult(false);
            }

            host.RemoveFragment(viewModel);
            return Task.FromResult(true);
        }

        /// <summary>
        /// Resource ids carry their type in the second byte; anim ids share slide_in_up's.
        /// </summary>
        private static bool IsAnimation(int resourceId)
        {
            return (resourceId & 0x00ff0000) == (Resource.Animation.slide_in_up & 0x00ff0000);
        }
    }
}
