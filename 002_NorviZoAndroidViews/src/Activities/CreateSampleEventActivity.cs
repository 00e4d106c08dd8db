/*
 * Hosts the new-COC form in a RecyclerView through CreateSampleEventAdapter. The Cancel button and
 * the back key both call ViewModel.Cancel. A file picker's result arrives in OnActivityResult, and
 * only a successful result with FileSelectCode and a document Uri reaches the adapter's
 * HandleDocumentUri. OnDestroy detaches the click handler and calls the adapter's Cleanup before
 * the base teardown.
 */
using System;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using NorviZo.Android.Views.Adapters;
using NorviZo.Android.Views.Extensions;
using NorviZo.BusinessLogicLayer.ViewModels;

namespace NorviZo.Android.Views.Activities
{
    /// <summary>
    /// Form for a new COC. The CSV file picked for an import comes back here and is handed to the
    /// adapter.
    /// </summary>
    [Activity(Label = "CreateSampleEventActivity")]
    public class CreateSampleEventActivity : BaseActivity<CreateSampleEventViewModel>
    {
        Button cancel;
        RecyclerView recyclerView;
        CreateSampleEventAdapter _adapter;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.activity_sample_event_create);

            cancel = FindViewById<Button>(Resource.Id.cancel);
            recyclerView = FindViewById<RecyclerView>(Resource.Id.recyclerView);
            recyclerView.SetLayoutManager(new LinearLayoutManager(this));
            _adapter = new CreateSampleEventAdapter(recyclerView, ViewModel);
            recyclerView.SetAdapter(_adapter);

            cancel.Click += CancelClicked;
        }

        protected override void OnDestroy()
        {
            cancel.Click -= CancelClicked;
            // Cleanup runs before base.OnDestroy, while the adapter and the view model are still
            // in place.
            _adapter.Cleanup();
            base.OnDestroy();
        }

        public override void OnBackPressed()
        {
            ViewModel.Cancel();
        }

        protected override void OnActivityResult(int requestCode, Result resultCode, Intent data)
        {
            // The base call comes first, so the base class handles any result before this check.
            base.OnActivityResult(requestCode, resultCode, data);

            // A cancelled picker leaves the form as it was.
            if (requestCode == ActivityResultCode.FileSelectCode && resultCode == Result.Ok && data?.Data != null)
            {
                // data.Data is the Uri of the chosen document, passed as is; the adapter reads the
                // file from it.
                _adapter.HandleDocumentUri(data.Data);
            }
        }

        void CancelClicked(object sender, EventArgs args)
        {
            // Same path as the back key, so both exits from the form go through the view model.
            ViewModel.Cancel();
        }
    }
}
