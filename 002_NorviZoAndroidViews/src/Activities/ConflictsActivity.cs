using System;
using System.Collections.Specialized;
using Android.App;
using Android.OS;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using NorviZo.Android.Views.Adapters;
using NorviZo.BusinessLogicLayer.ViewModels;

namespace NorviZo.Android.Views.Activities
{
    /// <summary>
    /// Sample points changed both here and on the server: for each, the user keeps the local or
    /// the server version, then Done syncs the choices.
    /// </summary>
    [Activity(Label = "ConflictsActivity")]
    public class ConflictsActivity : BaseActivity<ConflictsViewModel>
    {
        TextView message;
        Button done;
        RecyclerView recyclerView;
        ConflictsAdapter _adapter;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.activity_conflicts);

            message = FindViewById<TextView>(Resource.Id.message);
            message.Text = ViewModel.Message.Value;
            done = FindViewById<Button>(Resource.Id.done);
            recyclerView = FindViewById<RecyclerView>(Resource.Id.recyclerView);
            recyclerView.SetLayoutManager(new LinearLayoutManager(this));
            _adapter = new ConflictsAdapter(recyclerView, ViewModel);
            recyclerView.SetAdapter(_adapter);

            done.Click += DoneClicked;
            // The conflicts arrive after the server version is fetched, once the screen is up.
            ViewModel.ConflictedSamplePoints.CollectionChanged += ConflictsChanged;
        }

        protected override void OnDestroy()
        {
            done.Click -= DoneClicked;
            ViewModel.ConflictedSamplePoints.CollectionChanged -= ConflictsChanged;
            base.OnDestroy();
        }

        void ConflictsChanged(object sender, NotifyCollectionChangedEventArgs args)
        {
            RunOnUiThread(_adapter.NotifyDataSetChanged);
        }

        void DoneClicked(object sender, EventArgs args)
        {
            _ = ViewModel.HandleConflictResolution();
        }
    }
}
