using Android.App;
using NorviZo.BusinessLogicLayer.ViewModels;

namespace NorviZo.Android.Views.Activities
{
    /// <summary>
    /// Shows the message its caller passed when a COC template was made.
    /// </summary>
    [Activity(Label = "SampleEventTemplateCreatedActivity", Theme = "@style/AppThemeTransparent")]
    public class SampleEventTemplateCreatedActivity : PopupBaseActivity<SampleEventTemplateCreatedViewModel>
    {
        protected override string Message => ViewModel.Message;

        protected override void OkClicked() => ViewModel.Dismiss();
    }
}
