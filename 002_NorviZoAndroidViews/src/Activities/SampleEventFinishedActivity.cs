using Android.App;
using NorviZo.BusinessLogicLayer.ViewModels;

namespace NorviZo.Android.Views.Activities
{
    /// <summary>
    /// Tells that the COC was finished and whether it still needs approval.
    /// </summary>
    [Activity(Label = "SampleEventFinishedActivity", Theme = "@style/AppThemeTransparent")]
    public class SampleEventFinishedActivity : PopupBaseActivity<SampleEventFinishedViewModel>
    {
        protected override string Message => ViewModel.Message;

        protected override void OkClicked() => ViewModel.Dismiss();
    }
}
