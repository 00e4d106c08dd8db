/*
 * Shows an editable sample event as a RecyclerView list under a heading with the quote name. The
 * heading and the error and success messages are wired through an MvvmCross binding set applied
 * after the adapter is created; the error message is also observed through a PropertyChanged
 * handler that shows it. Cancel is forwarded to the view model. OnDestroy removes the click and
 * error subscriptions and asks the adapter to clean up.
 */
using Android.App;
using Android.OS;
using AndroidX.AppCompat.Widget;
using Toolbar = AndroidX.AppCompat.Widget.Toolbar;
using Android.Views;
using Android.Widget;
using Android.Content;
using NorviZo.Android.Views.Adapters;
using NorviZo.BusinessLogicLayer.ViewModels;
using System.ComponentModel;
using NorviZo.BusinessLogicLayer.ViewModels.Base;
using MvvmCross;
using MvvmCross.ViewModels;
using MvvmCross.WeakSubscription;
using MvvmCross.Plugin.Visibility;
using MvvmCross.Binding.BindingContext;
using AndroidX.RecyclerView.Widget;

namespace NorviZo.Android.Views.Activities
{
    [Activity(Label = "EditSampleEventActivity")]
    public class EditSampleEventActivity : BaseActivity<EditSampleEventViewModel>
    {
        private Toolbar toolbar;
        private RecyclerView recyclerView;
        private TextView header;
        private Button cancelBtn;
        private EditSampleEventAdapter _adapter;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.activity_sample_event_edit);
            toolbar = FindViewById<Toolbar>(Resource.Id.toolbar);
            SetSupportActionBar(toolbar);
            header = FindViewById<TextView>(Resource.Id.heading);
            cancelBtn = FindViewById<Button>(Resource.Id.cancel);

            recyclerView = FindViewById<RecyclerView>(Resource.Id.recyclerView);
            recyclerView.SetLayoutManager(new LinearLayoutManager(this));
            _adapter = new EditSampleEventAdapter(recyclerView, ViewModel);
            recyclerView.SetAdapter(_adapter);
            cancelBtn.Click += CancelClicked;
            ViewModel.ErrorMessage.PropertyChanged += ErrorMessageChanged;
            // Sets the heading directly before the binding set is applied, so it has text before
            // any binding runs.
            UpdateTitle();

            ConfigureViews();
        }

        protected override void OnDestroy()
        {
            cancelBtn.Click -= CancelClicked;
            ViewModel.ErrorMessage.PropertyChanged -= ErrorMessageChanged;
            _adapter.CleanUp();
            base.OnDestroy();

        }

        void ConfigureViews()
        {
            // A typed binding set: source expressions are checked against EditSampleEventViewModel
            // and targets against this activity, and nothing takes effect until Apply.
            var set = this.CreateBindingSet<EditSampleEventActivity, EditSampleEventViewModel>();
            // Binds the header TextView's Text to the quote name.
            set.Bind(header).For(v => v.Text).To(vm => vm.QuoteName.Value);
            // Targets the activity's own ErrorMessage and SuccessMessage properties, so each new
            // view model value is passed to those setters.
            set.Bind(this).For(v => v.ErrorMessage).To(vm => vm.ErrorMessage.Value);
            set.Bind(this).For(v => v.SuccessMessage).To(vm => vm.SuccessMessage.Value);
            set.Apply();
        }

        void ViewModelPropertyChanged(object sender, PropertyChangedEventArgs args)
        {
            // Matches the name of the QuoteName property itself, not the name of its Value.
            if (nameof(ViewModel.QuoteName) == args.PropertyName)
            {
                UpdateTitle();
            }
        }

        void CancelClicked(object sender, System.EventArgs args)
        {
            ViewModel.Cancel();
        }

        void UpdateTitle()
        {
            header.Text = ViewModel.QuoteName.Value;
        }

        /// <summary>
        /// Reads the current value from the view model rather than from the event arguments.
        /// </summary>
        void ErrorMessageChanged(object sender, System.EventArgs args)
        {
            ShowErrorMessage(ViewModel.ErrorMessage.Value);
        }
    }
}
