/*
 * Shows a sample event's grid with a frozen header row on top and a frozen header column on the
 * left, built from three RecyclerViews plus a horizontal wrapper around the data grid. The wrapper
 * and the top header scroll sideways together, and the data grid and side header scroll vertically
 * together, through paired touch and scroll listeners that copy each scroll step to the partner.
 * When the view model's DisplayAnalysisGroups changes, every adapter is refreshed and the grid's
 * column count is reset. The toolbar buttons forward to the view model, and the question icon
 * opens a GridPopup whose icon flips while it is shown.
 */
using System;
using System.Collections.Specialized;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.AppCompat.Widget;
using AndroidX.RecyclerView.Widget;
using NorviZo.Android.Presenters.Attributes;
using NorviZo.Android.Views.Adapters;
using NorviZo.Android.Views.Popup;
using NorviZo.BusinessLogicLayer.ViewModels;
using AndroidX.Core.Content;
using Android.App;
using AndroidX.AppCompat.App;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using NorviZo.Android.Presentation;
using NorviZo.BusinessLogicLayer.Models;
using Android.Graphics;
using Xamarin.Essentials;
using MvvmCross.ViewModels;
using Toolbar = AndroidX.AppCompat.Widget.Toolbar;

namespace NorviZo.Android.Views.Activities
{
    [Activity(Label = "SamplePointsGridActivity")]
    [ModalPresentation(Resource.Animation.slide_in_left)]
    public class SamplePointsGridActivity: BaseActivity<SamplePointsGridViewModel>
    {
        Toolbar toolbar;
        Button editGroups;
        Button done;
        GridHeaderAdapter headerAdapter;
        GridSideHeaderAdapter sideHeaderAdapter;
        SampleGridAdapter dataAdapter;
        public View CurrentView;
        ImageView questionIcon;
        /// <summary>
        /// topStickyHeader scrolls horizontally and sideStickyView vertically. dataList holds the
        /// cells, and dataParent is a one-item horizontal list that wraps dataList.
        /// </summary>
        RecyclerView topStickyHeader, sideStickyView, dataList, dataParent;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.SamplePointsGridActivity);
            ///Declaring
            toolbar = FindViewById<Toolbar>(Resource.Id.toolbar);

            ///Overide
            SetSupportActionBar(toolbar);
            SupportActionBar.SetDisplayShowTitleEnabled(true);

            ///Set Value
            FindViewById<TextView>(Resource.Id.toolbarTitle).Text = ViewModel.SampleEventName.Value;

            editGroups = FindViewById<Button>(Resource.Id.editGroups);
            done = FindViewById<Button>(Resource.Id.done);
            questionIcon = FindViewById<ImageView>(Resource.Id.question_icon);

            editGroups.Click += EditGroupsClicked;
            done.Click += DoneClicked;
            questionIcon.Click += QuestionIconClicked;
            // A change to the groups changes the number of grid columns, so the handler below
            // rebuilds the layout as well as the data.
            ViewModel.DisplayAnalysisGroups.CollectionChanged += DisplayAnalysisGroupsCollectionChanged;

            var stickyHeaderView = FindViewById<FrameLayout>(Resource.Id.flTopHeader);
            // The header lists are created in code and added into placeholder frames from the
            // layout.
            topStickyHeader = new RecyclerView(this);
            topStickyHeader.SetLayoutManager(new LinearLayoutManager(this, LinearLayoutManager.Horizontal, false));
            topStickyHeader.LayoutParameters = new FrameLayout.LayoutParams(FrameLayout.LayoutParams.MatchParent, FrameLayout.LayoutParams.MatchParent);
            stickyHeaderView.AddView(topStickyHeader);
            headerAdapter = new GridHeaderAdapter(SupportFragmentManager, topStickyHeader, ViewModel);
            topStickyHeader.SetAdapter(headerAdapter);

            var sideStickyViewParent = FindViewById<FrameLayout>(Resource.Id.flSideStickyView);
            sideStickyView = new RecyclerView(this);
            sideStickyView.SetLayoutManager(new LinearLayoutManager(this));
            sideStickyView.LayoutParameters = new FrameLayout.LayoutParams(FrameLayout.LayoutParams.MatchParent, FrameLayout.LayoutParams.MatchParent);
            sideHeaderAdapter = new GridSideHeaderAdapter(ViewModel);
            sideStickyView.SetAdapter(sideHeaderAdapter);
            sideStickyViewParent.AddView(sideStickyView);

            var dataListParent = FindViewById<FrameLayout>(Resource.Id.flGridRootList);
            dataParent = new RecyclerView(this);
            dataList = new RecyclerView(this);
            // One column per display analysis group plus one more: three groups give a span count
            // of 4.
            dataList.SetLayoutManager(new GridLayoutManager(this, ViewModel.DisplayAnalysisGroups.Count+1));
            dataAdapter = new SampleGridAdapter(dataList, ViewModel);
            dataList.SetAdapter(dataAdapter);
            // WrapContent width lets the grid grow wider than the screen; dataParent then scrolls
            // it sideways.
            dataList.LayoutParameters = new FrameLayout.LayoutParams(FrameLayout.LayoutParams.WrapContent, FrameLayout.LayoutParams.MatchParent);
            dataParent.SetLayoutManager(new LinearLayoutManager(this, LinearLayoutManager.Horizontal, false));
            // The wrapper adapter returns dataList itself as its single item. Horizontal scrolling
            // of dataParent therefore moves the whole grid, while dataList handles vertical
            // scrolling.
            var dataAdapter2 = new DataParentAdapter();
            dataAdapter2.ChildView = dataList;
            dataParent.SetAdapter(dataAdapter2);
            dataParent.LayoutParameters = new FrameLayout.LayoutParams(FrameLayout.LayoutParams.MatchParent, FrameLayout.LayoutParams.MatchParent);
            dataListParent.AddView(dataParent);

            // Horizontal sync pairs dataParent with topStickyHeader, and vertical sync pairs
            // dataList with sideStickyView. Each view gets a scroll listener that forwards its
            // movement and a touch listener that swallows touches while its partner is moving.
            dataParent.SetOnTouchListener(new DataParentTouchListener { TopHeader = topStickyHeader });
            dataParent.AddOnScrollListener(new DataParentScrollListener { TopHeader = topStickyHeader });
            topStickyHeader.SetOnTouchListener(new TopHeaderTouchListener { DataParent = dataParent });
            topStickyHeader.AddOnScrollListener(new TopHeaderScrollListener { DataParent = dataParent });
            dataList.SetOnTouchListener(new DataListTouchListener { LeftHeader = sideStickyView });
            dataList.AddOnScrollListener(new DataListScrollListener { LeftHeader = sideStickyView });
            sideStickyView.SetOnTouchListener(new LeftHeaderTouchListener { DataList = dataList });
            sideStickyView.AddOnScrollListener(new LeftHeaderScrollListener { DataList = dataList });
        }

        /// <summary>
        /// Notifies all four adapters and sets the span count to the new group count plus one. For
        /// example, going from four groups to three leaves 3 + 1 = 4 columns.
        /// </summary>
        private void DisplayAnalysisGroupsCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            topStickyHeader.GetAdapter().NotifyDataSetChanged();
            sideStickyView.GetAdapter().NotifyDataSetChanged();
            dataList.GetAdapter().NotifyDataSetChanged();
            (dataList.GetLayoutManager() as GridLayoutManager).SpanCount = ViewModel.DisplayAnalysisGroups.Count +1 ;
            dataParent.GetAdapter().NotifyDataSetChanged();
        }

        protected override void OnDestroy()
        {
            editGroups.Click -= EditGroupsClicked;
            done.Click -= DoneClicked;
            questionIcon.Click -= QuestionIconClicked;
            base.OnDestroy();
        }

        void EditGroupsClicked(object sender, EventArgs args)
        {
            ViewModel.EditGroups();
        }
        void DoneClicked(object sender, EventArgs args)
        {
            ViewModel.Done();
        }

        void QuestionIconClicked(object sender, EventArgs args)
        {
            // The icon switches to the open state while the popup is up, and PopupDismissedEvent
            // switches it back.
            var popup = new GridPopup(this, questionIcon);
            popup.Show();
            popup.DismissEvent += PopupDismissedEvent;
            questionIcon.SetImageDrawable(ContextCompat.GetDrawable(this, Resource.Drawable.open_popup_icon));
        }

        void PopupDismissedEvent(object sender, EventArgs args)
        {
            (sender as GridPopup).DismissEvent -= PopupDismissedEvent;
            questionIcon.SetImageDrawable(ContextCompat.GetDrawable(this, Resource.Drawable.question_mark_icon));
        }
    }

    /// <summary>
    /// Returns true, consuming the touch, while the top header's ScrollState is not 0 (idle). This
    /// keeps a drag from starting on the grid while the two are being synced.
    /// </summary>
    public class DataParentTouchListener : Java.Lang.Object, View.IOnTouchListener
    {
        public RecyclerView TopHeader { get; set; }
        public bool OnTouch(View v, MotionEvent e)
        {
            return TopHeader.ScrollState != 0;
        }
    }

    /// <summary>
    /// Mirror of DataParentTouchListener: blocks touches on the top header while dataParent is
    /// scrolling.
    /// </summary>
    public class TopHeaderTouchListener : Java.Lang.Object, View.IOnTouchListener
    {
        public RecyclerView DataParent { get; set; }
        public bool OnTouch(View v, MotionEvent e)
        {
            return DataParent.ScrollState != 0;
        }
    }

    /// <summary>
    /// Forwards movement to the top header only while this list is itself scrolling. Movement
    /// caused by the partner's ScrollBy arrives while this list is idle (state 0), so it is not
    /// sent back, which stops the two lists from echoing each other.
    /// </summary>
    public class DataParentScrollListener : RecyclerView.OnScrollListener
    {
        public RecyclerView TopHeader { get; set; }
        public override void OnScrolled(RecyclerView recyclerView, int dx, int dy)
        {
            base.OnScrolled(recyclerView, dx, dy);
            if (recyclerView.ScrollState != 0)
            {
                TopHeader.ScrollBy(dx, dy);
            }
        }
    }

    /// <summary>
    /// Copies top header movement to dataParent under the same idle check.
    /// </summary>
    public class TopHeaderScrollListener : RecyclerView.OnScrollListener
    {
        public RecyclerView DataParent { get; set; }
        public override void OnScrolled(RecyclerView recyclerView, int dx, int dy)
        {
            base.OnScrolled(recyclerView, dx, dy);
            if (recyclerView.ScrollState != 0)
            {
                DataParent.ScrollBy(dx, dy);
            }
        }
    }
    /// <summary>
    /// Blocks touches on the side header while the data grid is scrolling.
    /// </summary>
    public class LeftHeaderTouchListener : Java.Lang.Object, View.IOnTouchListener
    {
        public RecyclerView DataList { get; set; }
        public bool OnTouch(View v, MotionEvent e)
        {
            return DataList.ScrollState != 0;
        }
    }

    /// <summary>
    /// Blocks touches on the data grid while the side header is scrolling.
    /// </summary>
    public class DataListTouchListener : Java.Lang.Object, View.IOnTouchListener
    {
        public RecyclerView LeftHeader { get; set; }
        public bool OnTouch(View v, MotionEvent e)
        {
            return LeftHeader.ScrollState != 0;
        }
    }

    /// <summary>
    /// Copies side header movement to the data grid; the idle check stops it from being echoed
    /// back.
    /// </summary>
    public class LeftHeaderScrollListener : RecyclerView.OnScrollListener
    {
        public RecyclerView DataList { get; set; }
        public override void OnScrolled(RecyclerView recyclerView, int dx, int dy)
        {
            base.OnScrolled(recyclerView, dx, dy);
            if (recyclerView.ScrollState != 0)
            {
                DataList.ScrollBy(dx, dy);
            }
        }
    }

    /// <summary>
    /// Copies the data grid's movement to the side header under the same idle check.
    /// </summary>
    public class DataListScrollListener : RecyclerView.OnScrollListener
    {
        public RecyclerView LeftHeader { get; set; }
        public override void OnScrolled(RecyclerView recyclerView, int dx, int dy)
        {
            base.OnScrolled(recyclerView, dx, dy);
            if (recyclerView.ScrollState != 0)
            {
                LeftHeader.ScrollBy(dx, dy);
            }
        }
    }

    /// <summary>
    /// Reports a single item whose holder wraps the RecyclerView in ChildView. ChildView is
    /// assigned before the adapter is attached, because OnCreateViewHolder needs it.
    /// </summary>
    public class DataParentAdapter : RecyclerView.Adapter
    {
        public RecyclerView ChildView { get; set; }

        public DataParentAdapter()
        {

        }
        public override int ItemCount => 1;

        /// <summary>
        /// Nothing to bind: the single item is the already-populated dataList.
        /// </summary>
        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            
        }

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            // Returns the same ChildView instance every time. A view can have only one parent, so
            // this depends on ItemCount staying 1.
            return new DataParentViewHolder(ChildView);
        }
    }

    /// <summary>
    /// Plain holder around the wrapped view.
    /// </summary>
    public class DataParentViewHolder : RecyclerView.ViewHolder
    {
        View ParentView { get; set; }

        public DataParentViewHolder(View view) : base(view)
        {
            ParentView = view;
        }

    }
}
