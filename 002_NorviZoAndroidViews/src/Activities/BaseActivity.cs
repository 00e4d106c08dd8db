/*
 * Generic base for activities whose view model derives from ViewModelBase. Once the view model is
 * set, it binds the view model's ErrorMessage, SuccessMessage and BusyState values to activity
 * properties. Their setters react by showing a top-anchored snackbar or by showing or hiding a
 * loader. OnCreate locks screen orientation from a boolean resource. Permission results are routed
 * either to the location helper or to the permissions plugin. Protected helpers check Google Play
 * Services and create notification channels.
 */
using System;

using Android.App;
using Android.Content.PM;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Android.Util;

using AndroidX.AppCompat.App;
using AndroidX.DrawerLayout.Widget;

using Xamarin.Essentials;

using MvvmCross.Binding.BindingContext;
using MvvmCross.Platforms.Android.Views;

using NorviZo.BusinessLogicLayer.ViewModels.Base;
using NorviZo.BusinessLogicLayer.Models;
using NorviZo.BusinessLogicLayer.Utilities;
using MvvmCross.Base;
using NorviZo.Android.ApplicationServices;
using Google.Android.Material.Snackbar;
using Google.Android.Material.FloatingActionButton;
using NorviZo.Interfaces;
using MvvmCross;
using MvvmCross.Platforms.Android.Presenters;

namespace NorviZo.Android.Views.Activities
{
    public partial class BaseActivity<TViewModel> : MvxActivity<TViewModel>
        where TViewModel : ViewModelBase
    {
        //
        // Public Variables
        //

        public string ErrorMessage
        {
            get => _errorMessage;
            set
            {
                // Every assignment shows the message again, even when the value has not changed.
                // Null or empty values are dropped later in ShowPopupMessage.
                _errorMessage = value;
                ShowErrorMessage(_errorMessage);
            }
        }

        public string SuccessMessage
        {
            get => _successMessage;
            set
            {
                _successMessage = value;
                ShowSuccessMessage(_successMessage);
            }
        }

        public BusyState BusyState
        {
            get => _busyState;
            set
            {
                // Only a change of state does anything. Idle hides the loader, and every other
                // listed state passes its verb label to ShowLoader.
                if(_busyState != value)
                {
                    _busyState = value;

                    // Perform busy loader display change

                    switch (_busyState)
                    {
                        case BusyState.Idle:
                            // Hide busy thing!
                            HideLoader();
                            break;
                        case BusyState.Create:
                            ShowLoader("Creating");
                            break;
                        case BusyState.Delete:
                            ShowLoader("Deleting");
                            break;
                        case BusyState.Load:
                            ShowLoader("Loading");
                            break;
                        case BusyState.Update:
                            ShowLoader("Updating");
                            break;
                        case BusyState.Upload:
                            ShowLoader("Uploading");
                            break;
                        case BusyState.Request:
                            ShowLoader("Requesting");
                            break;
                    }
                }
            }
        }

        //
        // Protected Variables
        //
        protected TViewModel DataViewModel;

        //
        // Private Variables
        //

        private TextView errorView;
        private View _view;
        private string _errorMessage;
        private string _successMessage;

        private Dialog loaderDialog;

        private BusyState _busyState;

        //
        // Events
        //

        //
        // Constructors
        //

        //
        // Public Methods
        //
        public virtual void ConfigureBindings()
        {
            // The binding set is typed to BaseActivity, so every subclass gets these three
            // bindings against the view model's wrapped Value properties.
            var bindingSet = this.CreateBindingSet<BaseActivity<TViewModel>, TViewModel>();

            bindingSet.Bind(this).For(a => a.ErrorMessage).To(vm => vm.ErrorMessage.Value);
            bindingSet.Bind(this).For(a => a.SuccessMessage).To(vm => vm.SuccessMessage.Value);
            bindingSet.Bind(this).For(a => a.BusyState).To(vm => vm.BusyState.Value);

            // Nothing updates until Apply is called.
            bindingSet.Apply();
        }

        //
        // Overrides
        //

        protected override void OnViewModelSet()
        {
            base.OnViewModelSet();

            // Runs whenever the view model is assigned. An override of ConfigureBindings that does
            // not call base leaves these three properties unbound.
            ConfigureBindings();
        }

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            UpdateRequestedOrientation();
        }

        protected virtual void UpdateRequestedOrientation()
        {
            // A true resource value gives portrait; false gives sensor landscape.
            RequestedOrientation = Resources.GetBoolean(Resource.Boolean.portrait_only) ? ScreenOrientation.Portrait : ScreenOrientation.SensorLandscape;
        }

        public override void SetContentView(View view)
        {
            // Captures the view model and the root view. _view is the snackbar anchor, and popups
            // are skipped while it is null.
            DataViewModel = ViewModel;
            _view = view;

            base.SetContentView(_view);
        }

        public override void OnRequestPermissionsResult(int requestCode, string[] permissions, [GeneratedEnum] Permission[] grantResults)
        {
            switch (requestCode)
            {
                // Results for the location helper's request code go to it; any other code goes to
                // the permissions plugin, so its awaited requests can complete.
                case LocationServicesPermissionHelper.RequestLocationId:
                    // The result is handled only if the registered ILocationPermissionHelper is a
                    // LocationServicesPermissionHelper. Otherwise it is discarded.
                    if(MvvmCross.Mvx.IoCProvider.Resolve<ILocationPermissionHelper>() is LocationServicesPermissionHelper locationHelper)
                    {
                        locationHelper.HandlePermissionResult(permissions, grantResults);
                    }
                    break;
                default:
                    Plugin.Permissions.PermissionsImplementation.Current.OnRequestPermissionsResult(requestCode, permissions, grantResults);
                    break;
            }
        }

        public override void SetContentView(int layoutResId)
        {
            base.SetContentView(layoutResId);

            // The layout may lack tvErrorView. When it is present, it starts fully transparent.
            this.errorView = this.FindViewById<TextView>(Resource.Id.tvErrorView);
            if (errorView != null)
            {
                this.errorView.Alpha = 0;
            }
        }

        private void ShowPopupMessage(string message, bool isError)
        {
            if (string.IsNullOrEmpty(message) || _view == null)
            {
                return;
            }

            ShowSnakbar(_view, message, isError);
        }

        private void ShowSnakbar(View root, string message, bool isError)
        {
            // Duration is 50 ms per character, clamped to between 2000 and 7000 ms. For example,
            // 10 chars gives 500, which becomes 2000; 60 chars gives 3000; 200 chars gives 10000,
            // which becomes 7000.
            int snackbarDuration = Math.Min(Math.Max(message.Length * 50, 2000), 7000);
            var snackbar = Snackbar.Make(root, message, snackbarDuration);
            var view = snackbar.View;

            // customize appearance
            if (view.LayoutParameters is FrameLayout.LayoutParams layoutParams)
            {
                // Moves the snackbar from the bottom to the top, with a 120-pixel top margin.
                layoutParams.Gravity = GravityFlags.Top;
                layoutParams.SetMargins(0, 120, 0, 0);

                // if tablet, make it narrower
                if (Xamarin.Essentials.DeviceInfo.Idiom == DeviceIdiom.Tablet)
                {
                    Point size = new Point();
                    Display display = Window?.WindowManager?.DefaultDisplay;
                    if (display != null)
                    {
                        display.GetSize(size);
                        if (size.X > 0)
                        {
                            // On tablets the width is set to the display width in pixels. It is
                            // left unchanged if the size cannot be read.
                            layoutParams.Width = size.X;
                        }
                    }
                }

                // The modified parameters are assigned back so the new gravity, margins and width
                // take effect.
                view.LayoutParameters = layoutParams;
            }

            view.SetBackgroundColor(global::Android.Graphics.Color.White);
            var text = view.FindViewById(Resource.Id.snackbar_text);
            if (text is TextView textView)
            {
                textView.TextAlignment = TextAlignment.Center;
                textView.SetTextColor(isError ? global::Android.Graphics.Color.Red : global::Android.Graphics.Color.DarkGray);
                textView.SetMaxLines(5);
            }

            // Posting Show to the UI thread lets bound property setters call this from any thread.
            RunOnUiThread(snackbar.Show);
        }

        public void ShowErrorMessage(string errorMessage)
        {
            ShowPopupMessage(errorMessage, true);
        }

        public void ShowSuccessMessage(string successMessage)
        {
            ShowPopupMessage(successMessage, false);
        }

        private void HideLoader()
        {
            if (loaderDialog != null)
            {
                loaderDialog.Dismiss();
                loaderDialog = null;
            }
        }

        //
        // Protected Methods
        //

        protected bool IsPlayServicesAvailable()
        {
            var availability = global::Android.Gms.Common.GoogleApiAvailability.Instance;
            // Any result other than Success returns false. If the user cannot resolve the error,
            // the activity is also finished.
            int resultCode = availability.IsGooglePlayServicesAvailable(this);
            if (resultCode != global::Android.Gms.Common.ConnectionResult.Success)
            {
                if (!availability.IsUserResolvableError(resultCode))
                {
                    Finish();
                }
                return false;
            }
            return true;
        }

        protected void CreateNotificationChannel(string channelId)
        {
            // Notification channels exist only from API 26, so older versions return without doing
            // anything.
            if ((int)Build.VERSION.SdkInt < 26)
            {
                return;
            }

            var manager = (NotificationManager)GetSystemService(Context.NotificationService);
            // If a channel with this id already exists, it is left unchanged, so repeated calls do
            // nothing.
            if (manager.GetNotificationChannel(channelId) != null)
            {
                return;
            }

            var channel = new NotificationChannel(channelId, "VeldeLor Notifications", NotificationImportance.High)
            {
                Description = "Notifications from VeldeLor will appear on this channel."
            };
            manager.CreateNotificationChannel(channel);
        }
    }
}
