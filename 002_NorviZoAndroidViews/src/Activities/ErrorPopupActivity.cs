using Android.App;
using NorviZo.BusinessLogicLayer.ViewModels;

namespace NorviZo.Android.Views.Activities
{
    /// <summary>
    /// Shows an error its caller passed; the caller waits for OK.
    /// </summary>
    [Activity(Label = "ErrorPopupActivity", Theme = "@style/AppThemeTransparent")]
    public class ErrorPopupActivity : PopupBaseActivity<ErrorPopupViewModel>
    {
        protected override string Message => ViewModel.Message.Value;

        protected override void OkClicked() => ViewModel.DoCloseCommand.Execute(null);
    }
}
