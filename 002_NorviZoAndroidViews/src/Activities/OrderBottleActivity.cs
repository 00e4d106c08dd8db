/*
 * Shows the order-bottle screen: a vertical list driven by OrderBottleAdapter, a header with the
 * quote name and identifier, and a back button. OnCreate wires the toolbar, the list and the back
 * button, then fills the header once through UpdateControls. Back calls the view model's Cancel
 * method rather than finishing the activity directly.
 */
using Android.App;
using Android.OS;
using AndroidX.RecyclerView.Widget;
using NorviZo.Android.Views.Adapters;
using NorviZo.BusinessLogicLayer.ViewModels;
using System;
using AndroidX.AppCompat.Widget;
using Android.Widget;
using Toolbar = AndroidX.AppCompat.Widget.Toolbar;
namespace NorviZo.Android.Views.Activities
{
    [Activity(Label = "OrderBottleActivity")]
    public class OrderBottleActivity : BaseActivity<OrderBottleViewModel>
    {

        Toolbar toolbar;
        ImageView back;
        RecyclerView dataView;
        TextView heading, quoteName, quoteId;
        OrderBottleAdapter _adapter;
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.activity_order_bottle);
            toolbar = FindViewById<Toolbar>(Resource.Id.toolbar);
            SetSupportActionBar(toolbar);
            SupportActionBar.SetDisplayShowTitleEnabled(true);

            dataView = FindViewById<RecyclerView>(Resource.Id.dataList);
            dataView.SetLayoutManager(new LinearLayoutManager(this));
            back = FindViewById<ImageView>(Resource.Id.backBtn);
            heading = FindViewById<TextView>(Resource.Id.heading);
            quoteName = FindViewById<TextView>(Resource.Id.quote_name);
            quoteId = FindViewById<TextView>(Resource.Id.quote_id);
            dataView = FindViewById<RecyclerView>(Resource.Id.dataList);
            dataView.SetLayoutManager(new LinearLayoutManager(this));
            // The adapter gets the RecyclerView and the view model, so rows come from the view
            // model through the adapter.
            _adapter = new OrderBottleAdapter(dataView, ViewModel);
            dataView.SetAdapter(_adapter);
            back.Click += BackClicked;
            UpdateControls();

        }
        protected override void OnDestroy()
        {
            // The handler is removed so the image view no longer refers to this activity after
            // destruction.
            back.Click -= BackClicked;
            base.OnDestroy();
        }

        /// <summary>
        /// Reads the header values once. For an identifier of 7 the label reads "Quote ID #7".
        /// Nothing here calls this again when the view model changes.
        /// </summary>
        private void UpdateControls()
        {
            quoteName.Text = ViewModel.QuoteName.Value;
            quoteId.Text = "Quote ID #" + ViewModel.QuoteIdentifier.Value;
        }
        private void BackClicked(object sender, EventArgs args)
        {
            ViewModel.Cancel();
        }
    }
}
