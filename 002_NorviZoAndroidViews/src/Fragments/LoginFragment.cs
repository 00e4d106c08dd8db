/*
 * Login screen bound to LoginViewModel, with user name, password, region, a stay-logged-in
 * checkbox and a forgot-password button. Each of the three validated fields has a PropertyChanged
 * handler that shows its first error and recomputes whether login is enabled. These handlers are
 * attached in OnCreateView and detached in OnDestroyView. Tapping the region row runs the view
 * model's change-region command, and the view model's ErrorMessage is bound to
 * BaseFragment.ErrorMessage so that each change reaches ShowErrorMessage.
 */
using MvvmCross.Binding.BindingContext;
using System;
using System.ComponentModel;
using System.Linq;
using Android.OS;
using Android.Views;
using Android.Widget;
using Google.Android.Material.TextField;
using NorviZo.Android.ValueConverters;
using NorviZo.BusinessLogicLayer.ViewModels;
using MvvmCross.Platforms.Android.Binding.BindingContext;

namespace NorviZo.Android.Views.Fragments
{

    public class LoginFragment : BaseFragment
    {
       
        Button loginBtn;
        ProgressBar progress;
        CheckBox stayLoggedIn;
        View regionContainer;
        TextInputEditText username;
        TextInputEditText password;
        TextView regionValueTextView;
        TextInputLayout usernameError, passwordError;
        TextView regionError;
        Button forgotPassword;


        #region View Models

        LoginViewModel _loginViewModel;

        #endregion

        #region Android Overriden Methods
        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

           
            
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);

            var view = this.BindingInflate(Resource.Layout.fragment_login, null);

            // Must be a LoginViewModel, because the three subscriptions below rely on the cast
            // succeeding.
            _loginViewModel = ViewModel as LoginViewModel;

           _loginViewModel.Region.PropertyChanged += RegionChanged;
            _loginViewModel.UserName.PropertyChanged += UserNameChanged;
            _loginViewModel.Password.PropertyChanged += PasswordChanged;

            // ConfigureControls runs before ConfigureBindings because the binding set targets the
            // controls it finds.
            ConfigureControls(view);
            ConfigureBindings();

            return view;
        }


        public override void OnDestroyView()
        {
            _loginViewModel.Region.PropertyChanged -= RegionChanged;
            _loginViewModel.UserName.PropertyChanged -= UserNameChanged;
            _loginViewModel.Password.PropertyChanged -= PasswordChanged;
                       
           
            // Detached here because ConfigureControls attached it to this view's region row.
            regionContainer.Click -= RegionContainer_Click;
            

            base.OnDestroyView();

        }
        #endregion

        #region Private Methods
        private void ConfigureControls(View parent)
        {
            loginBtn = parent.FindViewById<Button>(Resource.Id.LoginButton);
            progress = parent.FindViewById<ProgressBar>(Resource.Id.progress);
            stayLoggedIn = parent.FindViewById<CheckBox>(Resource.Id.stayLoggedInCheckBox);

            regionContainer = parent.FindViewById<View>(Resource.Id.RegionContainer);
            regionContainer.Click += RegionContainer_Click;

            // These are looked up inside regionContainer, so their ids only need to be found
            // within that row.
            regionValueTextView = regionContainer.FindViewById<TextView>(Resource.Id.RegionValueTextView);
            regionError = regionContainer.FindViewById<TextView>(Resource.Id.errorTextView);
            username = parent.FindViewById<TextInputEditText>(Resource.Id.username);
            password = parent.FindViewById<TextInputEditText>(Resource.Id.password);

            usernameError = parent.FindViewById<TextInputLayout>(Resource.Id.txtInputLayoutEmail);
            passwordError = parent.FindViewById<TextInputLayout>(Resource.Id.txtInputLayoutPassword);
            forgotPassword = parent.FindViewById<Button>(Resource.Id.forgotPassword);

            // Sets the initial enabled state before any field has raised PropertyChanged.
            UpdateLoginState();


        }

        private void ConfigureBindings()
        {
            var set = this.CreateBindingSet<LoginFragment, LoginViewModel>();

            set.Bind(loginBtn).For(c => c.Visibility).To(vm => vm.IsBusy.Value).WithConversion<BoolToVisibilityInverseConverter>();
            set.Bind(loginBtn).To(vm => vm.DoLoginCommand);
            set.Bind(stayLoggedIn).For(c => c.Checked).To(vm => vm.IsSingleSignIn);
            set.Bind(forgotPassword).To(vm => vm.DoForgotPasswordCommand);
            set.Bind(progress).For(c => c.Visibility).To(vm => vm.IsBusy.Value).WithConversion<BoolToVisibilityConverter>();

            // When the path cannot be resolved, for example while Region.Value is null, the row
            // shows Not Set.
            set.Bind(regionValueTextView).For(c => c.Text).To(vm=> vm.Region.Value.Name).WithFallback("Not Set");
            set.Bind(username).For(c => c.Text).To(vm => vm.UserName.Value);
            set.Bind(password).For(c => c.Text).To(vm => vm.Password.Value);
            // InverseBoolConverter turns IsValid false into ErrorEnabled true for both input
            // layouts.
            set.Bind(usernameError).For(c => c.ErrorEnabled).To(vm => vm.UserName.IsValid).WithConversion<NorviZo.ValueConverters.InverseBoolConverter>();
            set.Bind(passwordError).For(c => c.ErrorEnabled).To(vm => vm.Password.IsValid).WithConversion<NorviZo.ValueConverters.InverseBoolConverter>();
              
            // Feeds the view model's message into ErrorMessage, whose setter calls
            // ShowErrorMessage on each update.
            set.Bind(this).For(a => a.ErrorMessage).To(vm => vm.ErrorMessage.Value);

            set.Apply();
        }

        private void RegionContainer_Click(object sender, EventArgs e)
        {
            // Any change this makes to Region reaches RegionChanged through the PropertyChanged
            // subscription made in OnCreateView.
            _loginViewModel.DoChangeRegionCommand.Execute(null);
        }

        private void RegionChanged(object sender, PropertyChangedEventArgs args)
        {
            // Region errors go to a plain TextView, so they are cleared with an empty string
            // rather than by toggling ErrorEnabled.
            if(!_loginViewModel.Region.IsValid)
            {
                regionError.Text = _loginViewModel.Region.Errors != null && _loginViewModel.Region.Errors.Count() > 0 ? _loginViewModel.Region.Errors[0] : string.Empty;
            }    
            else
            {
                regionError.Text = string.Empty;
            }
                

            UpdateLoginState();
        }
        private void UserNameChanged(object sender, PropertyChangedEventArgs args)
        {
            if(!_loginViewModel.UserName.IsValid)
            {
                // While the field is invalid, shows the first entry of Errors, or an empty message
                // when the list is null or empty.
                usernameError.ErrorEnabled = true;
                usernameError.Error = _loginViewModel.UserName.Errors != null && _loginViewModel.UserName.Errors.Count() > 0 ? _loginViewModel.UserName.Errors[0] : string.Empty;
            }
            else
            {
                usernameError.ErrorEnabled = false;
            }
                

            UpdateLoginState();
        }

        private void PasswordChanged(object sender, PropertyChangedEventArgs args)
        {
            if(!_loginViewModel.Password.IsValid)
            {
                passwordError.ErrorEnabled = true;
                passwordError.Error = _loginViewModel.Password.Errors != null && _loginViewModel.Password.Errors.Count > 0 ? _loginViewModel.Password.Errors[0] : string.Empty;
            }
            else
            {
                passwordError.ErrorEnabled = false;
            }
            
            UpdateLoginState();
        }

        private void UpdateLoginState()
        {
            // Recomputed after every field change; for example, a valid user name and password
            // with an invalid region still leave the button disabled.
            loginBtn.Enabled = FieldsValid;
           
        }

        #endregion

        bool FieldsValid
        {
            get
            {
                // All three fields must be valid; the stay-logged-in checkbox has no effect on
                // this.
                return _loginViewModel.UserName.IsValid && _loginViewModel.Password.IsValid && _loginViewModel.Region.IsValid;
            }
        }
    }

   
}
