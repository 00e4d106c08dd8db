/*
 * Hosts the new-project form in a RecyclerView through CreateProjectAdapter, which works from the
 * view model. The Cancel button and the back key both call ViewModel.Cancel. OnDestroy detaches
 * the click handler and calls the adapter's CleanUp before the base teardown.
 */
using System;
using Android.App;
using Android.OS;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using NorviZo.Android.Views.Adapters;
using NorviZo.BusinessLogicLayer.ViewModels;

namespace NorviZo.Android.Views.Activities
{
    /// <summary>
    /// Form for a new project on the chosen quote; the form's own button creates it.
    /// </summary>
    [Activity(Label = "CreateProjectActivity")]
    public class CreateProjectActivity : BaseActivity<CreateProjectViewModel>
    {
        Button cancel;
        RecyclerView dataView;
        CreateProjectAdapter _adapter;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.activity_project_create);

            cancel = FindViewById<Button>(Resource.Id.cancel);
            dataView = FindViewById<RecyclerView>(Resource.Id.dataView);
            dataView.SetLayoutManager(new LinearLayoutManager(this));
            _adapter = new CreateProjectAdapter(dataView, ViewModel);
            dataView.SetAdapter(_adapter);

            cancel.Click += CancelClicked;
        }

        protected override void OnDestroy()
        {
            cancel.Click -= CancelClicked;
            // CleanUp runs before base.OnDestroy, while the adapter and the view model are still
            // in place.
            _adapter.CleanUp();
            base.OnDestroy();
        }

        public override void OnBackPressed()
        {
            // The base back handling is skipped, so leaving the form always goes through the view
            // model's Cancel.
            ViewModel.Cancel();
        }

        void CancelClicked(object sender, EventArgs args)
        {
            ViewModel.Cancel();
        }
    }
}
