/*
 * Shows a modal sheet of the view model's SuggestedBottles, or an empty-state placeholder when
 * that collection has no items. OnCreate wires the toolbar, the list with SuggestedBottlesAdapter
 * and a Done button. OnStart then decides whether the list or the placeholder is visible. Done
 * hands control to the view model's close command.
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
using NorviZo.BusinessLogicLayer.ViewModels;
using Toolbar = AndroidX.AppCompat.Widget.Toolbar;

namespace NorviZo.Android.Views.Activities
{
    [Activity(Label = "BottleCollectionSuggestedBottlesActivity")]
    [ModalPresentation(Resource.Style.ModalSheetPresentationTheme)]
    public class BottleCollectionSuggestedBottlesActivity : BaseActivity<BottleCollectionSuggestedBottlesViewModel>
    {
        Toolbar toolbar;
        RecyclerView recyclerView;
        View emptyView;
        SuggestedBottlesAdapter _adapter;
        Button doneBtn;
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.activity_bottle_collection_suggested_bottles);
            toolbar = FindViewById<Toolbar>(Resource.Id.toolbar);
            SetSupportActionBar(toolbar);
            SupportActionBar.SetDisplayShowTitleEnabled(true);
            emptyView = FindViewById(Resource.Id.emptyView);
            recyclerView = FindViewById<RecyclerView>(Resource.Id.dataCollection);
            recyclerView.SetLayoutManager(new LinearLayoutManager(this));
            _adapter = new SuggestedBottlesAdapter(ViewModel, recyclerView);
            recyclerView.SetAdapter(_adapter);
            doneBtn = FindViewById<Button>(Resource.Id.done);
            doneBtn.Click += DoneClicked;
        }

        /// <summary>
        /// Visibility is checked again on every start, not only on creation, so coming back to this
        /// screen reflects the current count.
        /// </summary>
        protected override void OnStart()
        {
            base.OnStart();
            UpdateVisibility();
        }

        protected override void OnDestroy()
        {
            doneBtn.Click -= DoneClicked;
            base.OnDestroy();
        }
        private void DoneClicked(object sender, EventArgs args)
        {
            ViewModel.DoCloseCommand.Execute(null);
        }
        private void UpdateVisibility()
        {
            // The shared empty-view layout is filled with this screen's image and message each
            // time, before visibility is chosen.
            emptyView.FindViewById<ImageView>(Resource.Id.noDataImage).SetImageResource(Resource.Drawable.empty_suggested_bottles);
            emptyView.FindViewById<TextView>(Resource.Id.noDataText).Text = "There are no suggested bottles.";
            // With a count of 0 the placeholder shows and the list is hidden. With 3 items the
            // list shows and the placeholder is gone, so exactly one of the two is visible.
            var isEmpty = ViewModel.SuggestedBottles.Count <= 0;
            emptyView.Visibility = isEmpty ? ViewStates.Visible : ViewStates.Gone;
            recyclerView.Visibility = isEmpty ? ViewStates.Gone : ViewStates.Visible;
        }
    }
}
