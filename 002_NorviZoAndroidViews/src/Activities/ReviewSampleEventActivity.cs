/*
 * Shows a modal sheet for reviewing a sample event. It has a two-column grid rendered by
 * ReviewSampleEventAdapter, a header with the quote name and identifier, a Cancel button and an
 * overflow control. OnCreate reads the tablet flag before building the span lookup that depends on
 * it, then connects the grid, hooks the clicks and fills the header once. The overflow control
 * builds a menu with Request COC, View COC and Cancel entries, where each COC entry is bound to
 * its own view-model command. It then hands the menu to SampleOptionsHelper, anchored to that
 * control.
 */
using System;
using Android.App;
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.AppCompat.Widget;
using AndroidX.RecyclerView.Widget;
using NorviZo.Android.Presenters.Attributes;
using NorviZo.Android.Views.Adapters;
using NorviZo.Android.Views.Helpers;
using NorviZo.Android.Views.Layouts;
using NorviZo.BusinessLogicLayer.ViewModels;
using Toolbar = AndroidX.AppCompat.Widget.Toolbar;

namespace NorviZo.Android.Views.Activities
{
    [Activity(Label = "ReviewSampleEventActivity")]
    [ModalPresentation(Resource.Style.ModalSheetPresentationTheme)]
    public class ReviewSampleEventActivity : BaseActivity<ReviewSampleEventViewModel>
    {
        Toolbar toolbar;
        Button cancel;
        RecyclerView _dataList;
        ReviewSampleEventAdapter _adapter;
        TextView heading, quoteName, quoteId;
        View popupMenu;
        bool _isTablet;
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.activity_review_sample_event);
            toolbar = FindViewById<Toolbar>(Resource.Id.toolbar);
            SetSupportActionBar(toolbar);
            SupportActionBar.SetDisplayShowTitleEnabled(true);

            heading = FindViewById<TextView>(Resource.Id.heading);
            quoteName = FindViewById<TextView>(Resource.Id.quote_name);
            quoteId = FindViewById<TextView>(Resource.Id.quote_id);
            // The flag comes from resources, which lets the span lookup size items differently on
            // tablets.
            _isTablet = Resources.GetBoolean(Resource.Boolean.IsTablet);
            _dataList = FindViewById<RecyclerView>(Resource.Id.dataList);
            _adapter = new ReviewSampleEventAdapter(_dataList, ViewModel);
            var layoutManager = new GridLayoutManager(this, 2);
            // With two spans, an item for which the lookup returns 2 takes a full row, and items
            // returning 1 share a row.
            layoutManager.SetSpanSizeLookup(new SampleEventInfoSpanSizeLookup(_adapter, _isTablet));
            _dataList.SetLayoutManager(layoutManager);
            _dataList.SetAdapter(_adapter);
            cancel = FindViewById<Button>(Resource.Id.cancelBtn);
            cancel.Click += CancelClicked;
            popupMenu = FindViewById(Resource.Id.popup);
            popupMenu.Click += PopupMenuClicked;
            quoteName.Text = ViewModel.QuoteName.Value;
            // The header is written once, so an identifier of 42 shows as "Quote ID #42" until the
            // activity is recreated.
            quoteId.Text = "Quote ID #" + ViewModel.QuoteIdentifier.Value;
        }

        protected override void OnDestroy()
        {
            popupMenu.Click -= PopupMenuClicked;
            cancel.Click -= CancelClicked;
            base.OnDestroy();
        }

        private void PopupMenuClicked(object sender, EventArgs args)
        {
            // Actions are created fresh on every click and added in display order: Request COC,
            // then View COC, then Cancel. The Cancel entry has no icon (0) and no command.
            var requestCOC = new SampleEventOptionAction(Resource.Drawable.ic_open_in_new_24, "Request COC", SampleEventOptionActionStyle.Default, ViewModel.DoRequestSampleEventReportCommand);
            var viewCOC = new SampleEventOptionAction(Resource.Drawable.ic_eye_24, "View COC", SampleEventOptionActionStyle.Default, ViewModel.DoViewSampleEventCommand);
            var cancel = new SampleEventOptionAction(0, "Cancel", SampleEventOptionActionStyle.Cancel, null);
            var customSampleEventOptionsAdapter = new SampleEventOptionsAdapter(this, null);
            customSampleEventOptionsAdapter.AddAction(requestCOC);
            customSampleEventOptionsAdapter.AddAction(viewCOC);
            customSampleEventOptionsAdapter.AddAction(cancel);
            var tag = nameof(ReviewSampleEventAdapter);
            // popupMenu is passed as the anchor, and the tag is the string
            // "ReviewSampleEventAdapter".
            SampleOptionsHelper.ShowSampleOptions(this, tag, customSampleEventOptionsAdapter, popupMenu);

        }
        private void CancelClicked(object sender, EventArgs args)
        {
            // Goes to the view model's Cancel method directly, not through a command.
            ViewModel.Cancel();
        }
    }
}
