using Android.App;
using NorviZo.Android.Presenters.Attributes;
using NorviZo.BusinessLogicLayer.ViewModels;

namespace NorviZo.Android.Views.Activities
{
    /// <summary>
    /// The analysis groups of a COC, on and off. Layout and behaviour come from
    /// ActiveListBaseActivity, as for ActiveAnalysesActivity.
    /// </summary>
    [Activity(Label = "ActiveAnalysisGroupsActivity")]
    [ModalPresentation(Resource.Animation.slide_in_left)]
    public class ActiveAnalysisGroupsActivity : ActiveListBaseActivity<ActiveAnalysisGroupsViewModel>
    {
    }
}
