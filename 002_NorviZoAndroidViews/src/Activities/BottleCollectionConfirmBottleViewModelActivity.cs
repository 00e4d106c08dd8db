/*
 * Shows a modal sheet listing bottles to confirm in a vertical list.
 * BottleCollectionConfirmBottleAdapter renders the rows from the view model, while the activity
 * only wires the toolbar and a cancel button. OnCreate builds and connects the views, and
 * OnDestroy undoes that wiring before the base teardown.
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
    [Activity(Label = "BottleCollectionConfirmBottleViewModelActivity")]
    [ModalPresentation(Resource.Style.ModalSheetPresentationTheme)]
    public class BottleCollectionConfirmBottleViewModelActivity : BaseActivity<BottleCollectionConfirmBottleViewModel>
    {


        Toolbar toolbar;
        RecyclerView recyclerView;
        Button cancelBtn;
        BottleCollectionConfirmBottleAdapter _adapter;
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.activity_bottle_collection_bottles);
            toolbar = FindViewById<Toolbar>(Resource.Id.toolbar);
            SetSupportActionBar(toolbar);
            SupportActionBar.SetDisplayShowTitleEnabled(true);
            recyclerView = FindViewById<RecyclerView>(Resource.Id.dataCollection);
            recyclerView.SetLayoutManager(new LinearLayoutManager(this));
            // The adapter receives both the RecyclerView and the view model, so row content
            // reaches the list through the adapter rather than through this activity.
            _adapter = new BottleCollectionConfirmBottleAdapter(recyclerView, ViewModel);
            recyclerView.SetAdapter(_adapter);
            cancelBtn = FindViewById<Button>(Resource.Id.cancelBtn);
            cancelBtn.Click += CancelClicked;
        }
        protected override void OnDestroy()
        {
            // Cleanup is called on the adapter before base.OnDestroy, while the adapter and its
            // view model are still in place.
            _adapter.Cleanup();
            cancelBtn.Click -= CancelClicked;
            base.OnDestroy();
        }

        private void CancelClicked(object sender, EventArgs args)
        {
            // Cancel is forwarded to the view model's command with a null parameter. This activity
            // never calls Finish itself.
            ViewModel.DoCancelCommand.Execute(null);
        }
    }
}
