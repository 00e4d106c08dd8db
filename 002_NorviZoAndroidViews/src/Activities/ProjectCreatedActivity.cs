/*
 * Confirms that a project was created with a fixed message; OK and the back key both call Dismiss
 * on the view model.
 */
using Android.App;
using NorviZo.BusinessLogicLayer.ViewModels;

namespace NorviZo.Android.Views.Activities
{
    /// <summary>
    /// Tells that the new project was created.
    /// </summary>
    [Activity(Label = "ProjectCreatedActivity", Theme = "@style/AppThemeTransparent")]
    public class ProjectCreatedActivity : PopupBaseActivity<ProjectCreatedViewModel>
    {
        protected override string Message => "Your project has been created.";

        protected override void OkClicked() => ViewModel.Dismiss();
    }
}
