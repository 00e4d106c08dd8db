/*
 * Shows a project's sample events in one list whose rows come from the view model through
 * SampleEventsAdapter, with two tabs that pick which list the view model holds. UpdateControls
 * redraws the title, tab state, empty message and whole list. It runs on the UI thread whenever
 * SampleEvents changes or ProjectName reports a change. Back, the back key and the tabs only talk
 * to the view model; the screen redraws when the view model raises those events.
 */
using System;
using System.Collections.Specialized;
using System.ComponentModel;
using Android.App;
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using NorviZo.Android.Views.Adapters;
using NorviZo.BusinessLogicLayer.ViewModels;

namespace NorviZo.Android.Views.Activities
{
    /// <summary>
    /// A project's COCs, with tabs for the active ones and the templates. Rows open the COC; the
    /// first row creates one.
    /// </summary>
    [Activity(Label = "SampleEventsActivity")]
    public class SampleEventsActivity : BaseActivity<SampleEventsViewModel>
    {
        Button back, projectInfo, activeTab, templatesTab;
        TextView title, empty;
        RecyclerView recyclerView;
        SampleEventsAdapter _adapter;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.activity_sample_events);

            back = FindViewById<Button>(Resource.Id.back);
            title = FindViewById<TextView>(Resource.Id.toolbarTitle);
            projectInfo = FindViewById<Button>(Resource.Id.projectInfo);
            activeTab = FindViewById<Button>(Resource.Id.activeTab);
            templatesTab = FindViewById<Button>(Resource.Id.templatesTab);
            empty = FindViewById<TextView>(Resource.Id.tvEmpty);
            empty.Text = Strings.SampleEvent.EmptyMessageTemplates;

            recyclerView = FindViewById<RecyclerView>(Resource.Id.recyclerView);
            recyclerView.SetLayoutManager(new LinearLayoutManager(this));
            // The adapter reads SampleEvents and SelectedListType straight from the view model, so
            // the NotifyDataSetChanged in UpdateControls is how it learns of changes.
            _adapter = new SampleEventsAdapter(recyclerView, ViewModel);
            recyclerView.SetAdapter(_adapter);

            back.Click += BackClicked;
            projectInfo.Click += ProjectInfoClicked;
            activeTab.Click += ActiveTabClicked;
            templatesTab.Click += TemplatesTabClicked;
            ViewModel.SampleEvents.CollectionChanged += SampleEventsChanged;
            // Any property change on ProjectName triggers a full redraw, not only a change of its
            // Value.
            ViewModel.ProjectName.PropertyChanged += ProjectNameChanged;

            // Draws the first state before any event arrives.
            UpdateControls();
        }

        protected override void OnDestroy()
        {
            back.Click -= BackClicked;
            projectInfo.Click -= ProjectInfoClicked;
            activeTab.Click -= ActiveTabClicked;
            templatesTab.Click -= TemplatesTabClicked;
            ViewModel.SampleEvents.CollectionChanged -= SampleEventsChanged;
            ViewModel.ProjectName.PropertyChanged -= ProjectNameChanged;
            base.OnDestroy();
        }

        public override void OnBackPressed()
        {
            ViewModel.Close();
        }

        void UpdateControls()
        {
            title.Text = ViewModel.ProjectName.Value;
            var isTemplates = ViewModel.SelectedListType == SampleEventsViewModel.ListType.Template;
            // Exactly one tab is marked selected: templates when the list type is Template, active
            // otherwise.
            activeTab.Selected = !isTemplates;
            templatesTab.Selected = isTemplates;
            // Only the templates tab has an empty message; the active tab always shows the create
            // row.
            empty.Visibility = isTemplates && ViewModel.SampleEvents.Count == 0 ? ViewStates.Visible : ViewStates.Gone;
            _adapter.NotifyDataSetChanged();
        }

        /// <summary>
        /// The redraw is posted to the UI thread whichever thread raised the change.
        /// </summary>
        void SampleEventsChanged(object sender, NotifyCollectionChangedEventArgs args) => RunOnUiThread(UpdateControls);

        void ProjectNameChanged(object sender, PropertyChangedEventArgs args) => RunOnUiThread(UpdateControls);

        void BackClicked(object sender, EventArgs args) => ViewModel.Close();

        void ProjectInfoClicked(object sender, EventArgs args) => ViewModel.ViewProjectInfo();

        /// <summary>
        /// Index 0 is the active list and 1 the templates. The tab highlight and rows change only
        /// after the view model raises one of the events subscribed above.
        /// </summary>
        void ActiveTabClicked(object sender, EventArgs args) => ViewModel.SelectedListTypeIndex = 0;

        void TemplatesTabClicked(object sender, EventArgs args) => ViewModel.SelectedListTypeIndex = 1;
    }
}
