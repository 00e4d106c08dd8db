/*
 * Single-button screen that inflates the reset-success layout, finds the okBtnAlert button and
 * binds its click to ResetPasswordSuccessfulViewModel's CloseCommand.
 */
using MvvmCross.Binding.BindingContext;
using Android.OS;
using Android.Views;
using Android.Widget;
using NorviZo.Android.ValueConverters;
using NorviZo.BusinessLogicLayer.ViewModels;
using MvvmCross.Platforms.Android.Binding.BindingContext;

namespace NorviZo.Android.Views.Fragments
{
    public class ResetPasswordSuccessfulFragment : BaseFragment
    {
       
        Button backButton;

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);

            var view = this.BindingInflate(Resource.Layout.fragment_reset_password_success, null);

            ConfigureViews(view);
            // The views must be found before binding, because the binding set targets backButton.
            ConfigureBindings();

            return view;

        }

        private void ConfigureViews(View parent)
        {
            backButton = parent.FindViewById<Button>(Resource.Id.okBtnAlert);
        }

        private void ConfigureBindings()
        {
            var set = this.CreateBindingSet<ResetPasswordSuccessfulFragment, ResetPasswordSuccessfulViewModel>();

            // Binding a Button with no For target uses its click, so each tap executes
            // CloseCommand.
            set.Bind(backButton).To(vm => vm.CloseCommand);
           
            
            set.Apply();
        }
    }

 
}
