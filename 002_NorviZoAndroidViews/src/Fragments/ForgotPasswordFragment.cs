/*
 * Forgot-password screen that binds an email field and a send button to ForgotPasswordViewModel.
 * Bindings hide the button and show a progress bar while the view model is busy, and the email's
 * validity drives the input layout's error state. A PropertyChanged handler on the email field is
 * attached in OnCreateView and removed in OnDestroyView. It also copies the first validation error
 * into the layout and enables the send button only when the email is valid.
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
    public class ForgotPasswordFragment : BaseFragment
    {
       
        Button sendBtn;
        ProgressBar progress;
        TextInputEditText email;
      
        TextInputLayout emailError;

        ForgotPasswordViewModel _forgotPasswordViewModel;
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);

            var view = this.BindingInflate(Resource.Layout.fragment_forgot_password, null);
            
            // The view model must be a ForgotPasswordViewModel; for any other type the as-cast
            // gives null.
            _forgotPasswordViewModel = ViewModel as ForgotPasswordViewModel;

            _forgotPasswordViewModel.Email.PropertyChanged += EmailPropertyChanged;
            

            // The controls must be found before the binding set refers to them.
            ConfigureControls(view);
            ConfigureBindings();

            return view;
        }

        public override void OnDestroyView()
        {
            _forgotPasswordViewModel.Email.PropertyChanged -= EmailPropertyChanged;
            

            base.OnDestroyView();

        }

        private void ConfigureControls(View parent)
        {
            sendBtn = parent.FindViewById<Button>(Resource.Id.SendResetLinkButton);
            progress = parent.FindViewById<ProgressBar>(Resource.Id.progress);
           
            email = parent.FindViewById<TextInputEditText>(Resource.Id.Email);

            emailError = parent.FindViewById<TextInputLayout>(Resource.Id.txtInputLayoutEmail);

            // Sets the initial enabled state, since the email has not raised PropertyChanged yet.
            UpdateButtonState();


        }

        private void ConfigureBindings()
        {
            var set = this.CreateBindingSet<ForgotPasswordFragment, ForgotPasswordViewModel>();

            set.Bind(sendBtn).For(c => c.Visibility).To(vm => vm.IsBusy.Value).WithConversion<BoolToVisibilityInverseConverter>();
            set.Bind(sendBtn).To(vm => vm.DoSendCommand);
            set.Bind(progress).For(c => c.Visibility).To(vm => vm.IsBusy.Value).WithConversion<BoolToVisibilityConverter>();
           
            set.Bind(email).For(c => c.Text).To(vm => vm.Email.Value);
            
            // InverseBoolConverter maps IsValid false to ErrorEnabled true.
            set.Bind(emailError).For(c => c.ErrorEnabled).To(vm => vm.Email.IsValid).WithConversion<NorviZo.ValueConverters.InverseBoolConverter>();


            set.Apply();
        }

        private void EmailPropertyChanged(object sender, PropertyChangedEventArgs args)
        {
            if(!_forgotPasswordViewModel.Email.IsValid)
            {
                emailError.ErrorEnabled = true;
                // Shows the first message when Errors has entries, and an empty string when it is
                // null or empty.
                emailError.Error = _forgotPasswordViewModel.Email.Errors != null && _forgotPasswordViewModel.Email.Errors.Count() > 0 ? _forgotPasswordViewModel.Email.Errors[0] : string.Empty;
            }
            else
            {
                emailError.ErrorEnabled = false;
            }

            UpdateButtonState();
        }

        private void UpdateButtonState()
        {
            // Disabled whenever the email is invalid; while busy, the visibility binding hides the
            // button instead.
            sendBtn.Enabled = _forgotPasswordViewModel.Email.IsValid;
        }
    }

 
}
