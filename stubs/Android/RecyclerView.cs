// Stand-in for Android: AndroidX.RecyclerView.Widget. On each layout pass the RecyclerView asks its
// adapter for every item's view type, view holder (reused by type) and binding; the Notify* calls
// schedule that pass.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Graphics;
using Android.Runtime;
using Android.StandIn;
using Android.Util;
using Android.Views;

namespace AndroidX.RecyclerView.Widget
{
    public class RecyclerView : ViewGroup
    {
        private readonly List<ViewHolder> _holders = new List<ViewHolder>();
        private readonly List<ItemDecoration> _decorations = new List<ItemDecoration>();
        private readonly List<OnScrollListener> _scrollListeners = new List<OnScrollListener>();
        private readonly HashSet<int> _changed = new HashSet<int>();
        private Adapter _adapter;
        private LayoutManager _layout;
        private bool _pending;
        private bool _full;

        public RecyclerView(Context context) : base(context)
        {
        }

        public RecyclerView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public const int NoPosition = -1;

        /// <summary>
        /// Always 0 (idle) in this stub, while AndroidX reports the current state: idle, dragging
        /// or settling.
        /// </summary>
        public int ScrollState => 0;

        public void SetLayoutManager(LayoutManager layout)
        {
            _layout = layout;
            Schedule(-1);
        }

        public LayoutManager GetLayoutManager() => _layout;

        public void SetAdapter(Adapter adapter)
        {
            _adapter?.Views.Remove(this);
            _adapter = adapter;
            _adapter?.Views.Add(this);
            _holders.Clear();
            RemoveAllViews();
            Schedule(-1);
        }

        public Adapter GetAdapter() => _adapter;

        public void AddItemDecoration(ItemDecoration decor) => _decorations.Add(decor);

        public void AddOnScrollListener(OnScrollListener listener) => _scrollListeners.Add(listener);

        /// <summary>
        /// Only tells the listeners in this stub; nothing moves, while AndroidX scrolls the content
        /// and then reports the distance actually scrolled.
        /// </summary>
        public void ScrollBy(int x, int y) => _scrollListeners.ToList().ForEach(l => l.OnScrolled(this, x, y));

        public int GetChildAdapterPosition(View child) => _holders.FindIndex(h => h.ItemView == child);

        public int GetChildLayoutPosition(View child) => GetChildAdapterPosition(child);

        /// <summary>Position -1: everything changed.</summary>
        internal void Schedule(int position)
        {
            if (position < 0)
            {
                _full = true;
            }
            else
            {
                _changed.Add(position);
            }

            if (!_pending)
            {
                _pending = true;
                MainLoop.Post(LayoutItems);
            }
        }

        private void LayoutItems()
        {
            _pending = false;
            var changed = _changed.ToList();
            _changed.Clear();
            var full = _full;
            _full = false;
            if (_adapter == null || _layout == null)
            {
                return;
            }

            if (!full)
            {
                foreach (var position in changed.Where(p => p < _holders.Count))
                {
                    if (_adapter.GetItemViewType(position) != _holders[position].ItemViewType)
                    {
                        full = true;
                        break;
                    }

                    _adapter.OnBindViewHolder(_holders[position], position);
                }
            }

            if (full)
            {
                var pool = _holders.ToList();
                _holders.Clear();
                RemoveAllViews();
                var count = _adapter.ItemCount;
                for (var position = 0; position < count; position++)
                {
                    var type = _adapter.GetItemViewType(position);
                    var holder = pool.FirstOrDefault(h => h.ItemViewType == type);
                    if (holder != null)
                    {
                        pool.Remove(holder);
                    }
                    else
                    {
                        holder = _adapter.OnCreateViewHolder(this, type);
                        holder.ItemViewType = type;
                    }

                    holder.Owner = this;
                    _holders.Add(holder);
                    AddView(holder.ItemView, holder.ItemView.LayoutParameters ?? GenerateLayoutParams(LayoutParams.MatchParent, LayoutParams.WrapContent));
                    _adapter.OnBindViewHolder(holder, position);
                }

                foreach (var unused in pool)
                {
                    unused.Owner = null;
                }
            }

            _scrollListeners.ToList().ForEach(l => l.OnScrolled(this, 0, 0));
        }

        internal override LayoutParams GenerateLayoutParams(int width, int height) => new MarginLayoutParams(width, height);

        internal int PositionOf(ViewHolder holder) => _holders.IndexOf(holder);

        public abstract class Adapter : Java.Lang.Object
        {
            internal readonly List<RecyclerView> Views = new List<RecyclerView>();

            protected Adapter()
            {
            }

            protected Adapter(IntPtr javaReference, JniHandleOwnership transfer)
            {
            }

            public abstract int ItemCount { get; }

            public abstract ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType);

            public abstract void OnBindViewHolder(ViewHolder holder, int position);

            public virtual int GetItemViewType(int position) => 0;

            public void NotifyDataSetChanged() => Views.ForEach(v => v.Schedule(-1));

            public void NotifyItemChanged(int position) => Views.ForEach(v => v.Schedule(position));
        }

        public abstract class ViewHolder : Java.Lang.Object
        {
            internal RecyclerView Owner;
            internal int ItemViewType;

            protected ViewHolder(View itemView)
            {
                ItemView = itemView ?? throw new ArgumentNullException(nameof(itemView), "itemView may not be null");
            }

            public View ItemView { get; }

            /// <summary>The item's position in the adapter; -1 when not shown.</summary>
            public int AbsoluteAdapterPosition => Owner?.PositionOf(this) ?? -1;
        }

        public abstract class LayoutManager : Java.Lang.Object
        {
        }

        public abstract class ItemDecoration : Java.Lang.Object
        {
        }

        public abstract class OnScrollListener : Java.Lang.Object
        {
            public virtual void OnScrolled(RecyclerView recyclerView, int dx, int dy)
            {
            }
        }
    }

    public class LinearLayoutManager : RecyclerView.LayoutManager
    {
        public const int Horizontal = 0;
        public const int Vertical = 1;

        public LinearLayoutManager(Context context) : this(context, Vertical, false)
        {
        }

        /// <summary>
        /// reverseLayout is ignored in this stub, while AndroidX lays items out from the end when
        /// it is true.
        /// </summary>
        public LinearLayoutManager(Context context, int orientation, bool reverseLayout)
        {
            Orientation = orientation;
        }

        public int Orientation { get; }
    }

    public class GridLayoutManager : LinearLayoutManager
    {
        private SpanSizeLookup _lookup;

        public GridLayoutManager(Context context, int spanCount) : base(context)
        {
            SpanCount = spanCount;
        }

        public int SpanCount { get; set; }

        public void SetSpanSizeLookup(SpanSizeLookup spanSizeLookup) => _lookup = spanSizeLookup;

        public abstract class SpanSizeLookup : Java.Lang.Object
        {
            public abstract int GetSpanSize(int position);
        }
    }

    public class DividerItemDecoration : RecyclerView.ItemDecoration
    {
        public const int Vertical = 1;

        /// <summary>
        /// Stores nothing and draws no divider in this stub, unlike AndroidX, which draws a line
        /// between items in the given orientation.
        /// </summary>
        public DividerItemDecoration(Context context, int orientation)
        {
        }
    }

    public class ItemTouchHelper : Java.Lang.Object
    {
        public const int Left = 4;
        public const int Right = 8;
        public const int ActionStateSwipe = 1;

        public abstract class Callback : Java.Lang.Object
        {
            public abstract int GetMovementFlags(RecyclerView recyclerView, RecyclerView.ViewHolder viewHolder);

            public abstract bool OnMove(RecyclerView recyclerView, RecyclerView.ViewHolder viewHolder, RecyclerView.ViewHolder target);

            public abstract void OnSwiped(RecyclerView.ViewHolder viewHolder, int direction);

            public virtual void OnChildDraw(Canvas c, RecyclerView recyclerView, RecyclerView.ViewHolder viewHolder, float dX, float dY, int actionState, bool isCurrentlyActive)
            {
            }

            /// <summary>
            /// Returns the flags unchanged in this stub, while AndroidX turns start and end
            /// directions into left or right according to the layout direction.
            /// </summary>
            public virtual int ConvertToAbsoluteDirection(int flags, int layoutDirection) => flags;

            /// <summary>Idle state takes both, swipe state the swipe flags, drag state the drag flags.</summary>
            public static int MakeMovementFlags(int dragFlags, int swipeFlags) =>
                (swipeFlags | dragFlags) | swipeFlags << 8 | dragFlags << 16;
        }
    }
}
