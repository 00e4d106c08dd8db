/*
 * Confirms a new COC. When the view model's CanSaveAsTemplate allows it, the screen also shows a
 * button that runs its save-as-template command. OK and back run its OK command.
 */
using System;
using Android.App;
using Android.OS;
using Android.Views;
using Android.Widget;
using NorviZo.BusinessLogicLayer.ViewModels;

namespace NorviZo.Android.Views.Activities
{
    /// <summary>
    /// Tells that the COC was created and offers to save it as a template, when the caller passed
    /// the COC.
    /// </summary>
    [Activity(Label = "SampleEventCreatedActivity", Theme = "@style/AppThemeTransparent")]
    public class SampleEventCreatedActivity : PopupBaseActivity<SampleEventCreatedViewModel>
    {
        Button saveAsTemplate;

        /// <summary>
        /// The base class looks up message and ok in this layout, so it must keep both ids as well
        /// as saveAsTemplate.
        /// </summary>
        protected override int LayoutId => Resource.Layout.popup_sample_event_created;

        protected override string Message => "Your COC has been created.";

        protected override void OkClicked() => ViewModel.DoOkCommand.Execute(null);

        protected override void OnCreate(Bundle savedInstanceState)
        {
            // The base sets the layout, so the button can only be found after this call.
            base.OnCreate(savedInstanceState);

            saveAsTemplate = FindViewById<Button>(Resource.Id.saveAsTemplate);
            // Decided once when the screen is made and not rechecked later.
            saveAsTemplate.Visibility = ViewModel.CanSaveAsTemplate() ? ViewStates.Visible : ViewStates.Gone;
            saveAsTemplate.Click += SaveAsTemplateClicked;
        }

        protected override void OnDestroy()
        {
            saveAsTemplate.Click -= SaveAsTemplateClicked;
            base.OnDestroy();
        }

        void SaveAsTemplateClicked(object sender, EventArgs args)
        {
            ViewModel.DoSaveAsTemplateCommand.Execute(null);
        }
    }
}
