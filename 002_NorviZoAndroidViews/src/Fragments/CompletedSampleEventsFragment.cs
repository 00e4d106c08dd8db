/*
 * Shows the completed sample events in a RecyclerView and switches between an empty message, a
 * progress spinner and the list from the view model's IsBusy and IsEmpty flags. OnCreateView binds
 * the layout, subscribes to the view model's property and collection events, builds the controls
 * and then the optional two-segment header. OnDestroyView removes the same handlers and clears the
 * segment holders. When review is allowed, tapping a segment writes SelectedPageIndex, and the
 * resulting property change recolours the segments and rebinds the list. Regaining the connection
 * reloads the data before the empty message is rewritten.
 */
using MvvmCross.Platforms.Android.Binding.BindingContext;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Collections.Specialized;
using System.Threading.Tasks;
using Android.App;
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using NorviZo.Android.Views.Adapters;
using NorviZo.Android.Views.Adapters.ViewHolders;
using NorviZo.BusinessLogicLayer.ViewModels;
using NorviZo.BusinessLogicLayer.ViewModelItemWrappers;
using MvvmCross.Binding.BindingContext;
using AndroidX.Core.Content;

namespace NorviZo.Android.Views.Fragments
{
	public class CompletedSampleEventsFragment : BaseFragment<CompletedSampleEventsViewModel>
	{
		LinearLayout segmentParent;
		View segmentHeader;
		/// <summary>
		/// One holder per header segment, kept in tab order so a list index equals the page index
		/// stored in that segment's Tag.
		/// </summary>
		readonly List<SegmentViewHolder> _segments = new List<SegmentViewHolder>();

		private CompletedSampleEventsViewModel _viewModel;
		private CompletedSampleEventsAdapter _adapter;
		private RecyclerView dataList;
		private ProgressBar progress;
		private View emptyView;

		public override void OnCreate(Bundle savedInstanceState)
		{
			base.OnCreate(savedInstanceState);
		}

		public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
		{
			base.OnCreateView(inflater, container, savedInstanceState);

			var view = this.BindingInflate(Resource.Layout.fragment_completed_sample_events, null);

			// The cast result is used right away without a check, so ViewModel must already be a
			// CompletedSampleEventsViewModel here.
			_viewModel = ViewModel as CompletedSampleEventsViewModel;
			_viewModel.PropertyChanged += ViewModelPropertyChanged;
			_viewModel.IsEmpty.PropertyChanged += IsEmptyChanged;
			_viewModel.IsBusy.PropertyChanged += IsBusyChanged;
			_viewModel.SampleEvents.CollectionChanged += SampleEvents_CollectionChanged;
			_viewModel.HasActiveConnection.PropertyChanged += HasActiveConnection_PropertyChanged;

			// ConfigureControls must run before LoadSegments, which reads segmentHeader and ends
			// in UpdateSegmentView, where the adapter created in ConfigureControls is refreshed.
			ConfigureControls(view);
			LoadSegments();
			return view;
		}

		public override void OnDestroyView()
		{
			_viewModel.PropertyChanged -= ViewModelPropertyChanged;
			_viewModel.IsBusy.PropertyChanged -= IsBusyChanged;
			_viewModel.IsEmpty.PropertyChanged -= IsEmptyChanged;
			_viewModel.SampleEvents.CollectionChanged -= SampleEvents_CollectionChanged;
			_viewModel.HasActiveConnection.PropertyChanged -= HasActiveConnection_PropertyChanged;
			// The holders point at views being torn down. Clearing them keeps a rebuilt view's
			// LoadSegments from appending a second pair, which would break the index-to-page
			// mapping.
			_segments.Clear();
			base.OnDestroyView();
		}

		void ConfigureControls(View parent)
		{
			emptyView = parent.FindViewById(Resource.Id.base_empty_layout);
			progress = parent.FindViewById<ProgressBar>(Resource.Id.base_progress);
			segmentParent = parent.FindViewById<LinearLayout>(Resource.Id.request_segmentparent);
			segmentHeader = parent.FindViewById(Resource.Id.request_segmentheader);

			dataList = parent.FindViewById<RecyclerView>(Resource.Id.base_datalist);
			// The hasTwoPane resource picks a three-column grid; otherwise the list is a single
			// column.
			if (Resources.GetBoolean(Resource.Boolean.hasTwoPane))
				dataList.SetLayoutManager(new GridLayoutManager(Activity, 3));
			else
				dataList.SetLayoutManager(new LinearLayoutManager(Activity));
			_adapter = new CompletedSampleEventsAdapter(dataList, _viewModel);
			dataList.SetAdapter(_adapter);

			// Sets the initial visibility, because the handlers only react to later changes.
			UpdateVisibility();
		}

		void LoadSegments()
		{
			// Without review rights the header is hidden and no segments are built, so _segments
			// stays empty and UpdateSegmentView colours nothing.
			segmentHeader.Visibility = _viewModel.CanReview ? ViewStates.Visible : ViewStates.Gone;
			if (_viewModel.CanReview)
			{
				var pages = new[] { "Review Needed", "Completed" };
				for (var p = 0; p < pages.Length; p++)
				{
					var page = pages[p];
					var layout = LayoutInflater.Inflate(Resource.Layout.home_request_segment_header, segmentParent, false);
					// Width 0 with weight 1 splits the header evenly between the segments, and -1
					// is MATCH_PARENT height.
					layout.LayoutParameters = new LinearLayout.LayoutParams(0, -1, 1f);
					// The loop index becomes the tag, so tapping "Completed" later sets
					// SelectedPageIndex to 1.
					layout.Tag = p;
					var label = layout.FindViewById<TextView>(Resource.Id.segment_label);
					var bar = layout.FindViewById<View>(Resource.Id.segment_bar);
					label.Text = page;
					segmentParent.AddView(layout);
					layout.Click += SegmentSelected;

					_segments.Add(new SegmentViewHolder
					{
						label = label,
						bar = bar
					});
				}

				UpdateSegmentView(_viewModel.SelectedPageIndex);
			}
		}

		void UpdateVisibility()
		{
			// All view changes are posted to the UI thread, so this can be called from view-model
			// event handlers.
			Activity.RunOnUiThread(() =>
			{
				UpdateEmptyState();
				var empty = _viewModel.IsEmpty.Value;
				var busy = _viewModel.IsBusy.Value;

				// Traced states: idle and empty shows the message; busy and empty shows the
				// spinner; idle with items shows the list; busy with items leaves all three
				// hidden.
				emptyView.Visibility = !busy && empty ? ViewStates.Visible : ViewStates.Gone;
				progress.Visibility = busy && empty ? ViewStates.Visible : ViewStates.Gone;
				dataList.Visibility = !busy && !empty ? ViewStates.Visible : ViewStates.Gone;
			});
		}

		void UpdateEmptyState()
		{
			if (_viewModel.HasActiveConnection.Value)
			{
				// The review text appears only when review is enabled and page 0 is selected. Any
				// other page, or no review rights, gets the completed text.
				emptyView.FindViewById<TextView>(Resource.Id.base_emptytitle).Text = _viewModel.CanReview && _viewModel.SelectedPageIndex == 0 ? "There are no COCs to review." : "There are no completed COCs available.";
				emptyView.FindViewById<ImageView>(Resource.Id.base_emptyimage).SetImageResource(Resource.Drawable.icn_coccomplete);
			}
			else
			{
				emptyView.FindViewById<TextView>(Resource.Id.base_emptytitle).Text = "No Connection. Please check your internet and try again.";
				emptyView.FindViewById<ImageView>(Resource.Id.base_emptyimage).SetImageResource(Resource.Drawable.icn_noconnection);
			}
		}

		void SegmentSelected(object sender, EventArgs args)
		{
			var layout = (View)sender;
			// Unboxes the page index that LoadSegments stored in the tag.
			var index = (int)layout.Tag;
			// Only the index is written here. The recolouring happens in ViewModelPropertyChanged
			// when the view model reports the change.
			_viewModel.SelectedPageIndex = index;
		}

		void UpdateSegmentView(int index)
		{
			for (var i = 0; i < _segments.Count; i++)
			{
				var segment = _segments[i];
				if (index == i)
				{
					segment.label.SetTextColor(ContextCompat.GetColorStateList(Activity, Resource.Color.teal_500));
					segment.bar.SetBackgroundResource(Resource.Color.teal_500);
				}
				else
				{
					segment.label.SetTextColor(ContextCompat.GetColorStateList(Activity, Resource.Color.grey_700));
					segment.bar.SetBackgroundResource(Resource.Color.grey_300);
				}
			}
			// Rebinds every row, since the adapter reads from the same view model whose page just
			// changed.
			_adapter.NotifyDataSetChanged();
		}

		void IsBusyChanged(object sender, PropertyChangedEventArgs e)
		{
			UpdateVisibility();
		}

		void IsEmptyChanged(object sender, PropertyChangedEventArgs e)
		{
			UpdateVisibility();
		}

		void HasActiveConnection_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			// The async lambda is not awaited by the caller, so this handler returns before any
			// reload finishes.
			Activity.RunOnUiThread(async () =>
			{
				await OnConnectionChanged();
			});
		}

		async Task OnConnectionChanged()
		{
			if (_viewModel.HasActiveConnection.Value)//We have to re-render page
				await _viewModel.Reload();
			// Runs whether or not a reload happened, so losing the connection switches to the
			// no-connection text and image.
			UpdateEmptyState();
		}

		void SampleEvents_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
		{
			// Any add, remove or reset rebinds the whole list rather than only the changed rows.
			_adapter.NotifyDataSetChanged();
		}

		void ViewModelPropertyChanged(object sender, PropertyChangedEventArgs args)
		{
			// Only the page index is handled here. Busy, empty and connection changes arrive
			// through their own subscriptions.
			if ("SelectedPageIndex" == args.PropertyName)
				UpdateSegmentView(_viewModel.SelectedPageIndex);
		}
	}
}
