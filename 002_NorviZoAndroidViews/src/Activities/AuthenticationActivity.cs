/*
 * Hosts the authentication screen and serves as the fragment host that the custom presenter sends
 * authentication fragments to. OnCreate registers the activity with the presenter under the view
 * model's ContainerId, inflates the layout and wires the register button to the view model's
 * command. AddFragment switches login, forgot-password and reset-success fragments inside a single
 * frame layout. It tags each fragment so later calls can find it. Only the forgot-password
 * fragment goes on the back stack, which is what lets RemoveFragment pop back to login.
 */
using Android.App;

using Android.Widget;
using Android.Views;

using MvvmCross;
using MvvmCross.Platforms.Android.Presenters;
using MvvmCross.Platforms.Android.Views.Fragments;

using NorviZo.BusinessLogicLayer.ViewModels;
using NorviZo.BusinessLogicLayer.ViewModels.Base;
using NorviZo.Android.Presentation;
using NorviZo.Android.Views.Fragments;
using MvvmCross.ViewModels;

using AndroidX.Fragment.App;

using AndroidFragment = AndroidX.Fragment.App.Fragment;
using System;
using Android.OS;

namespace NorviZo.Android.Views.Activities
{
    [Activity(Label = "Authentication", NoHistory = false)]
    public class AuthenticationActivity
        : BaseActivity<AuthenticateViewModel>
            , IFragmentViewHost
    {
        //
        // Public Variable
        //

        //
        // Private Variable
        //

        private Button _registerButton;

        //
        // Events
        //

        //
        // Constructors
        //

        //
        // Public Methods
        //

        //
        // Overrides
        //
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            // The resolved presenter is cast with as, and registration relies on it being an
            // AndroidPresenter. The host is keyed by ViewModel.ContainerId, so this runs after
            // base.OnCreate.
            var vmHost = Mvx.IoCProvider.Resolve<IMvxAndroidViewPresenter>() as AndroidPresenter;
            vmHost.RegisterFragmentHost(ViewModel.ContainerId, this);

            SetContentView(Resource.Layout.Authentication);

            // Runs after SetContentView because FindViewById only finds views in the inflated
            // layout.
            ConfigureControls();
        }

        protected override void OnDestroy()
        {
            // Detaching the handler stops the button from keeping a reference to this activity
            // after it is destroyed.
            _registerButton.Click -= _registerButton_Click;

            base.OnDestroy();
        }

        //
        // Private Methods
        //
        private void ConfigureControls()
        {
            _registerButton = FindViewById<Button>(Resource.Id.btnRegister);
            _registerButton.Click += _registerButton_Click;
        }

        private void _registerButton_Click(object sender, EventArgs e)
        {
            this.ViewModel.DoRegisterCommand.Execute(null);
        }

        //
        // Interface Methods
        //
        #region IFragmentViewHost implementation

        public void AddFragment(MvxFragment fragment)
        {
            // All three fragment types share body_frame_layout. The tags "Login", "Forgotten" and
            // "ResetSuccessful" are what FindFragmentByTag looks up later.
            if (fragment is LoginFragment)
            {
				var loginFragment = fragment as LoginFragment;

                // If the forgot-password fragment is showing, login replaces it so only one
                // fragment is visible. Otherwise this is the first login and it is simply added.
                var forgottenFragment = SupportFragmentManager.FindFragmentByTag("Forgotten");
                if(forgottenFragment != null)
                {
                    SupportFragmentManager.BeginTransaction()
						                  .Replace(Resource.Id.body_frame_layout, loginFragment, "Login")
                                          .Commit();
                }
                else
                {
                    SupportFragmentManager.BeginTransaction()
						                  .Add(Resource.Id.body_frame_layout, loginFragment, "Login")
                                          .Commit();
				}

            }
            else if (fragment is ForgotPasswordFragment)
            {
                var forgotPasswordFragment = fragment as ForgotPasswordFragment;

                // Adding to the back stack lets PopBackStack in RemoveFragment undo this replace,
                // which brings the login fragment back.
                var result = SupportFragmentManager.BeginTransaction()
                          .Replace(Resource.Id.body_frame_layout, forgotPasswordFragment, "Forgotten")
                                                     .AddToBackStack("ForgottenAdded")
                          .Commit();
            }
            else if (fragment is ResetPasswordSuccessfulFragment)
            {
                var resetSuccessFragment = fragment as ResetPasswordSuccessfulFragment;

                // This replace is not added to the back stack, so RemoveFragment has to remove the
                // fragment by its tag.
                var result = SupportFragmentManager.BeginTransaction()
                          .Replace(Resource.Id.body_frame_layout, resetSuccessFragment, "ResetSuccessful")
                          .Commit();
            }
        }

        public void ShowDialogFragment(MvxDialogFragment fragment)
        {
        }

        public void RemoveFragment(IMvxViewModel viewModel)
        {
            // The types are compared exactly, so a subclass of these view models matches neither
            // branch and nothing is removed.
            if(typeof(ForgotPasswordViewModel) == viewModel.GetType())
            {
                SupportFragmentManager.PopBackStack();
            }
            else if(
                typeof(ResetPasswordSuccessfulViewModel) == viewModel.GetType()
            ){
                // It is not on the back stack, so it is removed before the pop brings the login back.
                SupportFragmentManager.BeginTransaction().Remove(SupportFragmentManager.FindFragmentByTag("ResetSuccessful")).Commit();
                SupportFragmentManager.PopBackStack();
            }
        }

        public bool CreateFragment(Type fragment)
        {
            // Returns true for every type.
            return true;
        }

        public void ShowFragment(Type fragment)
        {}

        #endregion
    }
}
