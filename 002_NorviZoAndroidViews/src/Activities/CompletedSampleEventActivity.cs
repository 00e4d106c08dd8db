/*
 * Sets the quote name and quote ID headers once from the view model, lays the COC details out in a
 * two-column grid, and wires the Cancel, report and e-mail buttons. The report button runs the
 * view model's command directly. The e-mail button opens RequestCOCEmailFragment instead, and
 * hands it the view model method to call. The headers are not bound, so they do not update if the
 * values change later.
 */
using System;
using Android.App;
using Android.OS;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using NorviZo.Android.Views.Adapters;
using NorviZo.Android.Views.Alerts;
using NorviZo.Android.Views.Layouts;
using NorviZo.BusinessLogicLayer.ViewModels;

namespace NorviZo.Android.Views.Activities
{
    /// <summary>
    /// Summary of a completed COC, from which its report can be opened or its data e-mailed.
    /// </summary>
    [Activity(Label = "CompletedSampleEventActivity")]
    public class CompletedSampleEventActivity : BaseActivity<CompletedSampleEventViewModel>
    {
        Button cancel, requestCoc, emailCoc;
        RecyclerView dataList;
        CompletedSampleEventAdapter _adapter;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.activity_completed_sample_event);

            FindViewById<TextView>(Resource.Id.quote_name).Text = ViewModel.QuoteName.Value;
            // A QuoteIdentifier of "123" shows as "Quote ID #123".
            FindViewById<TextView>(Resource.Id.quote_id).Text = "Quote ID #" + ViewModel.QuoteIdentifier.Value;

            dataList = FindViewById<RecyclerView>(Resource.Id.dataList);
            _adapter = new CompletedSampleEventAdapter(dataList, ViewModel);
            // Two columns, as on the review screen, with the span of each row from the lookup.
            var layoutManager = new GridLayoutManager(this, 2);
            // The lookup is given the adapter and the IsTablet resource flag, so each row's span
            // can depend on both the row and the device class.
            layoutManager.SetSpanSizeLookup(new SampleEventInfoSpanSizeLookup(_adapter, Resources.GetBoolean(Resource.Boolean.IsTablet)));
            dataList.SetLayoutManager(layoutManager);
            // The layout manager is set before the adapter, so the grid and its span lookup are in
            // place when the rows are first bound.
            dataList.SetAdapter(_adapter);

            cancel = FindViewById<Button>(Resource.Id.cancelBtn);
            requestCoc = FindViewById<Button>(Resource.Id.requestCoc);
            emailCoc = FindViewById<Button>(Resource.Id.emailCoc);
            cancel.Click += CancelClicked;
            requestCoc.Click += RequestCocClicked;
            emailCoc.Click += EmailCocClicked;
        }

        protected override void OnDestroy()
        {
            cancel.Click -= CancelClicked;
            requestCoc.Click -= RequestCocClicked;
            emailCoc.Click -= EmailCocClicked;
            base.OnDestroy();
        }

        public override void OnBackPressed()
        {
            // Back goes to Cancel instead of the base handling, as the Cancel button does.
            ViewModel.Cancel();
        }

        void CancelClicked(object sender, EventArgs args)
        {
            ViewModel.Cancel();
        }

        void RequestCocClicked(object sender, EventArgs args)
        {
            // The command takes no parameter, so null is passed.
            ViewModel.DoRequestSampleEventReportCommand.Execute(null);
        }

        /// <summary>
        /// Asks first; only Request sends the e-mail request.
        /// </summary>
        void EmailCocClicked(object sender, EventArgs args)
        {
            var popup = RequestCOCEmailFragment.NewInstance();
            // The method is assigned, not called here; the request runs only when the fragment
            // invokes RequestAction.
            popup.RequestAction = ViewModel.RequestEmailOfSampleEvent;
            // The tag names this fragment within SupportFragmentManager.
            popup.Show(SupportFragmentManager, "RequestCOCEmail");
        }
    }
}
