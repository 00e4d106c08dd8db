/*
 * Shows a quote's project information read-only in a RecyclerView list with dividers, plus Edit
 * and Done buttons. Edit is offered only when the view model allows editing and then calls the
 * view model's EditInfo; Done closes through the view model's Cancel. Button handlers are attached
 * in OnCreate and detached in OnDestroy.
 */
using Android.App;
using Android.OS;
using AndroidX.AppCompat.Widget;
using Toolbar = AndroidX.AppCompat.Widget.Toolbar;
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using Android.Content;
using NorviZo.Android.Views.Adapters;
using NorviZo.BusinessLogicLayer.ViewModels;

namespace NorviZo.Android.Views.Activities
{
    [Activity(Label = "ProjectInfoActivity")]
    [Presenters.Attributes.ModalPresentation(Resource.Animation.slide_in_up)]
    public class ProjectInfoActivity : BaseActivity<ProjectInfoViewModel>
    {

        private Toolbar toolbar;
        private Button editInfo;
        private Button done;
        private RecyclerView dataView;
        private ProjectInfoAdapter projectInfoAdapter;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.activity_project_info);

            toolbar = FindViewById<Toolbar>(Resource.Id.toolbar);
            SetSupportActionBar(toolbar);
            SupportActionBar.SetDisplayShowTitleEnabled(true);

            dataView = FindViewById<RecyclerView>(Resource.Id.dataView);
            dataView.SetLayoutManager(new LinearLayoutManager(this));
            projectInfoAdapter = new ProjectInfoAdapter(ViewModel, dataView);
            dataView.SetAdapter(projectInfoAdapter);

            DividerItemDecoration dividerItemDecoration = new DividerItemDecoration(this, DividerItemDecoration.Vertical);
            dataView.AddItemDecoration(dividerItemDecoration);

            editInfo = FindViewById<Button>(Resource.Id.editInfo);
            done = FindViewById<Button>(Resource.Id.done);

            // CanEdit is read once at creation, so a later change does not update the button;
            // Gone, unlike Invisible, also frees the button's space in the layout.
            editInfo.Visibility = ViewModel.CanEdit ? ViewStates.Visible : ViewStates.Gone;

            editInfo.Click += EditInfoClicked;
            done.Click += DoneClicked;

        }

        protected override void OnDestroy()
        {
            editInfo.Click -= EditInfoClicked;
            done.Click -= DoneClicked;

            base.OnDestroy();
        }

        void EditInfoClicked(object sender, System.EventArgs args)
        {
            // Any navigation to an editing screen is left to the view model.
            ViewModel.EditInfo();
        }

        void DoneClicked(object sender, System.EventArgs args)
        {
            ViewModel.Cancel();
        }

    }
}
