/*
 * Lists the view model's quotes with a search field. Typing copies the text into SearchText, and
 * the list and empty message are redrawn only when the view model raises DataChanged. Cancel and
 * the back key both call Cancel on the view model. The subscriptions made in OnCreate are removed
 * in OnDestroy, so the view model no longer holds this activity.
 */
using System;
using Android.App;
using Android.OS;
using Android.Text;
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using NorviZo.Android.Application;
using NorviZo.Android.Views.Adapters;
using NorviZo.BusinessLogicLayer.ViewModels;

namespace NorviZo.Android.Views.Activities
{
    /// <summary>
    /// Quote picker for a new project: selecting a quote opens the project form, and the screen
    /// closes once a project has been created.
    /// </summary>
    [Activity(Label = "QuotesActivity")]
    public class QuotesActivity : BaseActivity<QuotesViewModel>
    {
        Button cancel;
        EditText search;
        TextView empty;
        RecyclerView quoteList;
        QuoteListAdapter _adapter;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.activity_quotes);

            cancel = FindViewById<Button>(Resource.Id.cancel);
            search = FindViewById<EditText>(Resource.Id.search);
            empty = FindViewById<TextView>(Resource.Id.tvEmpty);
            quoteList = FindViewById<RecyclerView>(Resource.Id.quotesRecyclerView);
            quoteList.SetLayoutManager(new LinearLayoutManager(this));
            // The fonts come from the app object, so Application must be a FieldAndroidApplication
            // here.
            _adapter = new QuoteListAdapter(ViewModel.QuoteItemWrappers, (Application as FieldAndroidApplication).AllFonts);
            quoteList.SetAdapter(_adapter);

            cancel.Click += CancelClicked;
            search.AfterTextChanged += SearchTextChanged;
            ViewModel.DataChanged += DataChanged;

            // Sets the first state without waiting for a DataChanged.
            UpdateVisibility();
        }

        protected override void OnDestroy()
        {
            cancel.Click -= CancelClicked;
            search.AfterTextChanged -= SearchTextChanged;
            ViewModel.DataChanged -= DataChanged;
            base.OnDestroy();
        }

        public override void OnBackPressed()
        {
            ViewModel.Cancel();
        }

        void UpdateVisibility()
        {
            // With no quotes the list is hidden and the empty message shown; with one or more, the
            // reverse.
            var isEmpty = ViewModel.QuoteItemWrappers.Count == 0;
            quoteList.Visibility = isEmpty ? ViewStates.Gone : ViewStates.Visible;
            empty.Visibility = isEmpty ? ViewStates.Visible : ViewStates.Gone;
        }

        void DataChanged(object sender, EventArgs args)
        {
            // Views are changed on the UI thread whichever thread raises DataChanged, and
            // assigning Data redraws the whole list.
            RunOnUiThread(() =>
            {
                _adapter.Data = ViewModel.QuoteItemWrappers;
                UpdateVisibility();
            });
        }

        void SearchTextChanged(object sender, AfterTextChangedEventArgs args)
        {
            ViewModel.SearchText.Value = search.Text;
        }

        void CancelClicked(object sender, EventArgs args)
        {
            ViewModel.Cancel();
        }
    }
}
