/*
 * Opens the active-analyses list screen. All of its behaviour comes from ActiveListBaseActivity
 * specialised to ActiveAnalysesViewModel, and the ModalPresentation attribute carries a slide-in
 * animation resource.
 */
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using AndroidX.DrawerLayout.Widget;
using NorviZo.Android.Presentation;
using NorviZo.Android.Presenters.Attributes;
using NorviZo.Android.Views.Adapters;
using NorviZo.BusinessLogicLayer.ViewModels;

namespace NorviZo.Android.Views.Activities
{
    [Activity(Label = "ActiveAnalysesActivity")]
    [ModalPresentation(Resource.Animation.slide_in_left)]
    public class ActiveAnalysesActivity : ActiveListBaseActivity<ActiveAnalysesViewModel>
    {
        /// <summary>
        /// Adds nothing to the base set-up.
        /// </summary>
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
        }
    }
}
