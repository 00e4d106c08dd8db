/*
 * Shows the view model's matrices in a RecyclerView through ApplySampleTypesAdapter, which also
 * receives this activity's support fragment manager. The Cancel button and the back key both lead
 * to DoCancel. OnDestroy detaches the click handler and calls the adapter's CleanUp before the
 * base teardown.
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
    /// Picks a sub-matrix for each matrix of the COC and applies them to its sample points after a
    /// confirmation.
    /// </summary>
    [Activity(Label = "ApplySampleTypesActivity")]
    public class ApplySampleTypesActivity : BaseActivity<ApplySampleTypesViewModel>
    {
        Button cancel;
        RecyclerView recyclerView;
        ApplySampleTypesAdapter _adapter;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.activity_apply_sample_types);

            cancel = FindViewById<Button>(Resource.Id.cancel);
            recyclerView = FindViewById<RecyclerView>(Resource.Id.recyclerView);
            recyclerView.SetLayoutManager(new LinearLayoutManager(this));
            // The fragment manager passed here belongs to this activity, so anything the adapter
            // shows through it follows this activity's lifecycle.
            _adapter = new ApplySampleTypesAdapter(recyclerView, ViewModel, SupportFragmentManager);
            recyclerView.SetAdapter(_adapter);

            cancel.Click += CancelClicked;
        }

        protected override void OnDestroy()
        {
            cancel.Click -= CancelClicked;
            // The adapter is cleaned up before base.OnDestroy, while the view model is still
            // reachable.
            _adapter.CleanUp();
            base.OnDestroy();
        }

        public override void OnBackPressed()
        {
            // The base back handling is skipped, so the view model decides how the screen closes.
            ViewModel.DoCancel();
        }

        void CancelClicked(object sender, EventArgs args)
        {
            ViewModel.DoCancel();
        }
    }
}
