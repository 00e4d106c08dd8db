/*
 * Lets the user edit a quote's project information: a RecyclerView backed by an adapter over the
 * view model shows the editable rows, separated by dividers, and the heading shows the quote name.
 * The heading is set once at creation and then kept current by listening to the QuoteName property
 * object. Cancel is forwarded to the view model. The button and QuoteName subscriptions made in
 * OnCreate are removed in OnDestroy.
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
using NorviZo.BusinessLogicLayer.ViewModels.Base;
using System.ComponentModel;

namespace NorviZo.Android.Views.Activities
{
    [Activity(Label = "EditProjectInfoActivity")]
    [Presenters.Attributes.ModalPresentation(Resource.Animation.slide_in_up)]
    public class EditProjectInfoActivity : BaseActivity<EditProjectInfoViewModel>
    {

        private Toolbar toolbar;
        private Button cancel;
        private TextView heading;
        private RecyclerView dataView;
        private EditProjectInfoAdapter adapter;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.activity_project_info_edit);

            toolbar = FindViewById<Toolbar>(Resource.Id.toolbar);
            SetSupportActionBar(toolbar);
            SupportActionBar.SetDisplayShowTitleEnabled(true);

            dataView = FindViewById<RecyclerView>(Resource.Id.dataView);
            dataView.SetLayoutManager(new LinearLayoutManager(this));
            adapter = new EditProjectInfoAdapter(ViewModel, dataView);
            dataView.SetAdapter(adapter);

            // Draws a divider line between consecutive rows of the vertical list.
            DividerItemDecoration dividerItemDecoration = new DividerItemDecoration(this, DividerItemDecoration.Vertical);
            dataView.AddItemDecoration(dividerItemDecoration);

            cancel = FindViewById<Button>(Resource.Id.cancel);
            cancel.Click += CancelClicked;

            heading = FindViewById<TextView>(Resource.Id.heading);
            // The initial value is copied now because the listener attached next only reacts to
            // later changes.
            heading.Text = ViewModel.QuoteName.Value;
            ViewModel.QuoteName.PropertyChanged += ViewModelPropertyChanged;
        }

        protected override void OnDestroy()
        {
            cancel.Click -= CancelClicked;
            // Detached before base.OnDestroy so QuoteName stops calling back into this activity's
            // heading.
            ViewModel.QuoteName.PropertyChanged -= ViewModelPropertyChanged;

            base.OnDestroy();
        }


        void ViewModelPropertyChanged(object sender, PropertyChangedEventArgs args)
        {
            // Only a Value notification from QuoteName refreshes the heading; every other property
            // name is ignored.
            if (nameof(ViewModel.QuoteName.Value) == args.PropertyName)
            {
                heading.Text = ViewModel.QuoteName.Value;
            }
        }

        void CancelClicked(object sender, System.EventArgs args)
        {
            // Closing the screen is left to the view model's Cancel; this activity never calls
            // Finish itself.
            ViewModel.Cancel();
        }

    }
}
