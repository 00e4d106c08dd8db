/*
 * Lists a quote's bottles in a RecyclerView and shows the quote's name and identifier above it.
 * The adapter reads from the view model, and the activity listens to the view model's
 * CurrentDisplayBottles collection so that any change redraws the list. Done is forwarded to the
 * view model. The collection and click subscriptions made in OnCreate are removed in OnDestroy.
 */
using Android.App;
using Android.OS;
using AndroidX.AppCompat.Widget;
using Toolbar = AndroidX.AppCompat.Widget.Toolbar;
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using Android.Content;
using NorviZo.BusinessLogicLayer.ViewModels;
using System.Collections.Specialized;
using NorviZo.Android.Views.Adapters;

namespace NorviZo.Android.Views.Activities
{
    [Activity(Label = "BottleChecklistActivity")]
    [Presenters.Attributes.ModalPresentation(Resource.Animation.slide_in_up)]
    public class BottleChecklistActivity : BaseActivity<BottleChecklistViewModel>
    {
        private Toolbar toolbar;
        private Button done;
        private TextView heading;
        private TextView quoteName;
        private TextView quoteId;
        private RecyclerView dataView;
        private BottleChecklistAdapter _adapter;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.activity_bottle_checklist);

            toolbar = FindViewById<Toolbar>(Resource.Id.toolbar);
            SetSupportActionBar(toolbar);
            SupportActionBar.SetDisplayShowTitleEnabled(true);

            dataView = FindViewById<RecyclerView>(Resource.Id.dataView);
            dataView.SetLayoutManager(new LinearLayoutManager(this));

            done = FindViewById<Button>(Resource.Id.done);
            heading = FindViewById<TextView>(Resource.Id.heading);

            quoteName = FindViewById<TextView>(Resource.Id.quoteName);
            quoteId = FindViewById<TextView>(Resource.Id.quoteId);

            dataView = FindViewById<RecyclerView>(Resource.Id.dataView);
            dataView.SetLayoutManager(new LinearLayoutManager(this));
            _adapter = new BottleChecklistAdapter(dataView, ViewModel);
            dataView.SetAdapter(_adapter);

            done.Click += DoneClicked;

            // The header text is filled once here; later changes to the quote name or identifier
            // are not observed by this activity.
            UpdateControls();

            ViewModel.CurrentDisplayBottles.CollectionChanged += CurrentDisplayBottles_CollectionChanged;
        }

        protected override void OnDestroy()
        {
            // Unsubscribing before base.OnDestroy stops the view model's collection from calling
            // back into a destroyed activity.
            ViewModel.CurrentDisplayBottles.CollectionChanged -= CurrentDisplayBottles_CollectionChanged;
            done.Click -= DoneClicked;
            base.OnDestroy();
        }

        /// <summary>
        /// Every kind of change, whether add, remove, replace or reset, redraws the whole list
        /// rather than updating single rows.
        /// </summary>
        void CurrentDisplayBottles_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            _adapter.NotifyDataSetChanged();
        }

        void DoneClicked(object sender, System.EventArgs args)
        {
            ViewModel.Done();
        }

        /// <summary>
        /// Prefixes the identifier with a fixed label, so an identifier value of 1042 shows as
        /// "Quote ID #1042".
        /// </summary>
        void UpdateControls() {
            quoteName.Text = ViewModel.QuoteName.Value;
            quoteId.Text = "Quote ID #" + ViewModel.QuoteIdentifier.Value;
        }

    }
}
