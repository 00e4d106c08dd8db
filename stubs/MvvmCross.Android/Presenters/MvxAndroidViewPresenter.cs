// Stands in for MvvmCross 7.1's Android platform: the view presenter (finds a view model's view,
// starts activities through intents carrying the request, closes them) and its attributes.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.OS;
using AndroidX.Fragment.App;
using MvvmCross.Platforms.Android.Views;
using MvvmCross.Presenters;
using MvvmCross.Presenters.Attributes;
using MvvmCross.ViewModels;

namespace MvvmCross.Platforms.Android.Presenters.Attributes
{
    /// <summary>
    /// Base of the attributes that tell how an activity is shown.
    /// </summary>
    public class MvxActivityPresentationAttribute : MvxBasePresentationAttribute
    {
    }
}

namespace MvvmCross.Platforms.Android.Presenters
{
    public interface IMvxAndroidViewPresenter : IMvxViewPresenter
    {
    }

    /// <summary>
    /// Shows activities by intent; fragments are left to a subclass (ShowFragment/CloseFragment),
    /// which can use CreateFragment to get one holding its view model.
    /// </summary>
    public class MvxAndroidViewPresenter : IMvxAndroidViewPresenter
    {
        private const string RequestExtra = "MvxLaunchData";
        private static readonly Dictionary<string, MvxViewModelRequest> PendingRequests = new Dictionary<string, MvxViewModelRequest>();
        private Dictionary<Type, Type> _activities;
        private Dictionary<string, Type> _fragmentsByViewModelName;

        public MvxAndroidViewPresenter(IEnumerable<Assembly> androidViewAssemblies)
        {
            AndroidViewAssemblies = androidViewAssemblies.ToList();
        }

        protected IReadOnlyList<Assembly> AndroidViewAssemblies { get; }

        /// <summary>
        /// The top Mvx activity; null before the first one is created.
        /// </summary>
        protected Activity CurrentActivity => Mvx.IoCProvider.Resolve<IMvxAndroidCurrentTopActivity>().Activity;

        public virtual Task<bool> Show(MvxViewModelRequest request)
        {
            var viewType = GetViewType(request.ViewModelType);
            var attribute = GetPresentationAttribute(viewType);
            return typeof(Activity).IsAssignableFrom(viewType)
                ? ShowActivity(viewType, attribute, request)
                : ShowFragment(viewType, attribute, request);
        }

        public virtual Task<bool> ChangePresentation(MvxPresentationHint hint) => Task.FromResult(false);

        public virtual Task<bool> Close(IMvxViewModel viewModel)
        {
            var viewType = GetViewType(viewModel.GetType());
            return typeof(Activity).IsAssignableFrom(viewType)
                ? CloseActivity(viewModel)
                : CloseFragment(viewType, viewModel);
        }

        /// <summary>
        /// The activity whose MvxActivity generic argument is the view model type, else the fragment
        /// named after it (XFragment for XViewModel).
        /// </summary>
        public virtual Type GetViewType(Type viewModelType)
        {
            if (_activities == null)
            {
                FindViews();
            }
            if (_activities.TryGetValue(viewModelType, out var activity))
            {
                return activity;
            }
            if (_fragmentsByViewModelName.TryGetValue(viewModelType.Name, out var fragment))
            {
                return fragment;
            }
            throw new KeyNotFoundException($"Could not find view for {viewModelType.FullName}");
        }

        /// <summary>
        /// The view's presentation attribute, or null when it has none.
        /// </summary>
        protected virtual MvxBasePresentationAttribute GetPresentationAttribute(Type viewType) =>
            viewType.GetCustomAttributes<MvxBasePresentationAttribute>(true).FirstOrDefault();

        protected virtual Task<bool> ShowActivity(Type viewType, MvxBasePresentationAttribute attribute, MvxViewModelRequest request)
        {
            var intent = CreateIntentForRequest(viewType, request);
            var context = (Context)CurrentActivity;
            if (context == null)
            {
                intent.AddFlags(ActivityFlags.NewTask);
                context = Application.Context;
            }
            context.StartActivity(intent);
            return Task.FromResult(true);
        }

        protected virtual Task<bool> ShowFragment(Type viewType, MvxBasePresentationAttribute attribute, MvxViewModelRequest request) =>
            throw new NotSupportedException($"MvxAndroidViewPresenter: {viewType.Name} is a fragment; the app's presenter places fragments");

        /// <summary>
        /// Finishes the activity showing the view model.
        /// </summary>
        protected virtual Task<bool> CloseActivity(IMvxViewModel viewModel)
        {
            var activity = MvxAndroidCurrentTopActivity.Activities.LastOrDefault(a => (a as IMvxAndroidView)?.ViewModel == viewModel);
            activity?.Finish();
            return Task.FromResult(activity != null);
        }

        protected virtual Task<bool> CloseFragment(Type viewType, IMvxViewModel viewModel) => Task.FromResult(false);

        /// <summary>
        /// An intent for the activity; the request goes with it so the activity takes the view model
        /// navigation has built.
        /// </summary>
        protected virtual Intent CreateIntentForRequest(Type viewType, MvxViewModelRequest request)
        {
            var key = Guid.NewGuid().ToString();
            lock (PendingRequests)
            {
                PendingRequests[key] = request;
            }
            var extras = new Bundle();
            extras.PutString(RequestExtra, key);
            return new Intent(CurrentActivity ?? Application.Context, viewType).PutExtra(RequestExtra, extras);
        }

        /// <summary>
        /// A new fragment of the view type holding the request's view model.
        /// </summary>
        protected virtual Fragment CreateFragment(Type viewType, MvxViewModelRequest request)
        {
            var fragment = (Fragment)Activator.CreateInstance(viewType);
            var viewModel = LoadViewModel(request);
            switch (fragment)
            {
                case Views.Fragments.MvxFragment mvxFragment:
                    mvxFragment.ViewModel = viewModel;
                    break;
                case Views.Fragments.MvxDialogFragment mvxDialogFragment:
                    mvxDialogFragment.ViewModel = viewModel;
                    break;
            }
            return fragment;
        }

        /// <summary>
        /// The view model of the request an activity was started with; without one (an activity
        /// started directly) a new view model of the type.
        /// </summary>
        internal static IMvxViewModel LoadViewModel(Intent intent, Type viewModelType)
        {
            var key = intent?.GetBundleExtra(RequestExtra)?.GetString(RequestExtra);
            MvxViewModelRequest request = null;
            if (key != null)
            {
                lock (PendingRequests)
                {
                    PendingRequests.Remove(key, out request);
                }
            }
            return LoadViewModel(request ?? new MvxViewModelRequest(viewModelType));
        }

        private static IMvxViewModel LoadViewModel(MvxViewModelRequest request)
        {
            if (request is MvxViewModelInstanceRequest instanceRequest)
            {
                return instanceRequest.ViewModelInstance;
            }
            var viewModel = (IMvxViewModel)Mvx.IoCProvider.IoCConstruct(request.ViewModelType);
            viewModel.Init(new MvxBundle(request.PresentationValues));
            viewModel.Start();
            viewModel.Prepare();
            _ = viewModel.Initialize();
            return viewModel;
        }

        private void FindViews()
        {
            var types = AndroidViewAssemblies.SelectMany(a => a.GetTypes())
                .Where(t => !t.IsAbstract && !t.ContainsGenericParameters)
                .ToList();
            _activities = new Dictionary<Type, Type>();
            foreach (var type in types.Where(t => typeof(Activity).IsAssignableFrom(t)))
            {
                for (var b = type.BaseType; b != null; b = b.BaseType)
                {
                    if (b.IsGenericType && b.GetGenericTypeDefinition() == typeof(MvxActivity<>))
                    {
                        _activities.TryAdd(b.GetGenericArguments()[0], type);
                        break;
                    }
                }
            }
            _fragmentsByViewModelName = types
                .Where(t => typeof(IMvxAndroidView).IsAssignableFrom(t) && typeof(Fragment).IsAssignableFrom(t) && t.Name.EndsWith("Fragment"))
                .GroupBy(t => t.Name.Substring(0, t.Name.Length - "Fragment".Length) + "ViewModel")
                .ToDictionary(g => g.Key, g => g.First());
        }
    }
}
