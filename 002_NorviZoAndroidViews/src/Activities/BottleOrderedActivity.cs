/*
 * Popup on a transparent theme; the Message and OkClicked overrides supply PopupBaseActivity's
 * text and its OK action, which dismisses through the view model.
 */
using Android.App;
using NorviZo.BusinessLogicLayer.ViewModels;

namespace NorviZo.Android.Views.Activities
{
    /// <summary>
    /// Tells that the bottle order was sent.
    /// </summary>
    [Activity(Label = "BottleOrderedActivity", Theme = "@style/AppThemeTransparent")]
    public class BottleOrderedActivity : PopupBaseActivity<BottleOrderedViewModel>
    {
        protected override string Message => "Your bottle order has been sent.";

        protected override void OkClicked() => ViewModel.Dismiss();
    }
}
