/*
 * Lets a RecyclerView row be swiped sideways to reveal buttons instead of being removed. While a
 * swipe is drawn, SwipeListener keeps installing a fresh touch listener that holds the latest
 * offset. On release, that listener sets SwipeBack, and ConvertToAbsoluteDirection then reports no
 * direction, so ItemTouchHelper does not complete the swipe. If the row was pulled past
 * ButtonWidth, the RecyclerView's touch listener moves through a chain: down, up, then empty. The
 * next full tap closes the row and re-enables item clicks. The stages share their state through
 * the parent's SwipeBack, SetListener, SwipeWithButton and ButtonState.
 */
using Android.Graphics;
using Android.Views;
using AndroidX.RecyclerView.Widget;
using System;

namespace NorviZo.Android.Views.Gesture
{
    public class SwipeListener : ItemTouchHelper.Callback
    {
        public bool SwipeBack { get; set; }
        public bool SwipeWithButton { get; set; }
        public bool SetListener { get; set; }

        /// <summary>
        /// Set to RIGHT_VISIBLE when a release follows a leftward drag, and to GONE when the open
        /// row is closed by a tap.
        /// </summary>
        public ButtonsState ButtonState;
        /// <summary>
        /// Pixel distance, 300 by default, that a leftward drag must exceed before the row stays
        /// open and the chain moves to its next stage.
        /// </summary>
        public int ButtonWidth { get; set; }
        public ItemTouchHelper.Callback Super { get; private set; }

        // This will be used to bind the swipe action and the recycler view
        private RecyclerViewOnTouchListener _recyclerViewOnTouchListener;
        private RecyclerView _recyclerView;

        private bool listenerSet;

        public SwipeListener(RecyclerView recyclerView)
        {
            SwipeBack = false;
            ButtonWidth = 300;
            SetListener = true;
            Super = this;

            _recyclerView = recyclerView;
            _recyclerViewOnTouchListener = new RecyclerViewOnTouchListener(this);
            // Installs the first-stage listener so that a release before any drawn frame is still
            // seen.
            _recyclerView.SetOnTouchListener(_recyclerViewOnTouchListener);

        }

        /// <summary>
        /// Allows left and right swipes and no drag.
        /// </summary>
        public override int GetMovementFlags(RecyclerView recyclerView, RecyclerView.ViewHolder viewHolder) => MakeMovementFlags(0, ItemTouchHelper.Left | ItemTouchHelper.Right);

        /// <summary>
        /// Rows are never reordered.
        /// </summary>
        public override bool OnMove(RecyclerView recyclerView, RecyclerView.ViewHolder viewHolder, RecyclerView.ViewHolder target) => false;

        public override void OnSwiped(RecyclerView.ViewHolder viewHolder, int direction)
        {
        }

        public override void OnChildDraw(Canvas c, RecyclerView recyclerView, RecyclerView.ViewHolder viewHolder, float dX, float dY, int actionState, bool isCurrentlyActive)
        {
            if(actionState == ItemTouchHelper.ActionStateSwipe)
            {
                // Only swipe frames update the touch listener; the base call below still draws
                // every action state.
                SetTouchListener(c, recyclerView, viewHolder, dX, dY, actionState, isCurrentlyActive);
            }

            base.OnChildDraw(c, recyclerView, viewHolder, dX, dY, actionState, isCurrentlyActive);
        }

        public override int ConvertToAbsoluteDirection(int flags, int layoutDirection)
        {
            if(SwipeBack)
            {
                //the swipe has been responded to so it has to be set back to false
                SwipeBack = false;
                //set it back to true since the swipe is complete so that the buttons remain visible
                SwipeWithButton = true;
                return 0;
            }
            return base.ConvertToAbsoluteDirection(flags, layoutDirection);
        }

        /// <summary>
        /// Acts on the stored _recyclerView, not on the argument. Only children attached at the
        /// time of the call change.
        /// </summary>
        public void SetItemClickable(RecyclerView recyclerView, bool isClickable)
        {
            for(int i = 0; i < _recyclerView.ChildCount; i++)
            {
                _recyclerView.GetChildAt(i).Clickable = isClickable;
            }
        }

        /// <summary>
        /// Each swipe frame replaces the listener with one holding that frame's canvas, holder and
        /// dX, so on release the listener knows the last offset. This stops once SetListener is
        /// false, so the later stages are not overwritten.
        /// </summary>
        private void SetTouchListener(Canvas c, RecyclerView recyclerView, RecyclerView.ViewHolder viewHolder, float dX, float dY, int actionState, bool isCurrentlyActive)
        {
            if(SetListener)
            {
                RecyclerViewOnTouchListener recyclerViewOnTouchListener = new RecyclerViewOnTouchListener(this);
                recyclerViewOnTouchListener.SetTouchParameters(c, recyclerView, viewHolder, dX, dY, actionState, isCurrentlyActive);
                recyclerView.SetOnTouchListener(recyclerViewOnTouchListener);
            }
        }
    }

    /// <summary>
    /// First stage: watches for the finger leaving the screen during a swipe.
    /// </summary>
    class RecyclerViewOnTouchListener : Java.Lang.Object, View.IOnTouchListener
    {
        public SwipeListener Parent { get; private set; }

        private Canvas _c;
        private RecyclerView _recyclerView;
        private RecyclerView.ViewHolder _viewHolder;
        private float _dx;
        private float _dy;
        private int _actionState;
        private bool _isCurrentlyActive;
        public int ActionState { get; set; }

        private TouchState State { get; set; }

        private enum TouchState
        {
            Touch,
            Down,
            Up,
            Empty
        }

        public RecyclerViewOnTouchListener(SwipeListener parent)
        {
            this.Parent = parent;
            this.State = TouchState.Touch;
        }

        /// <summary>
        /// Snapshot of the last OnChildDraw arguments, passed on to the next stage.
        /// </summary>
        public void SetTouchParameters(
             Canvas c, RecyclerView recyclerView, RecyclerView.ViewHolder viewHolder, float dX, float dY, int actionState, bool isCurrentlyActive)
        {
            this._c = c;
            this._recyclerView = recyclerView;
            this._viewHolder = viewHolder;
            this._dx = dX;
            this._dy = dY;
            this._actionState = actionState;
            this._isCurrentlyActive = isCurrentlyActive;
        }

        public bool OnTouch(View v, MotionEvent e)
        {
            // Set on Up or Cancel, and cleared again on any other action.
            Parent.SwipeBack = e.Action == MotionEventActions.Cancel || e.Action == MotionEventActions.Up;
            if(Parent.SwipeBack)
            {
                if(_dx < 0)
                {
                    Parent.ButtonState = ButtonsState.RIGHT_VISIBLE;
                }

                // Example with ButtonWidth 300: a release at dX -200 only sets RIGHT_VISIBLE, and
                // this listener stays until the next frame replaces it. A release at -350 freezes
                // replacement, installs the down stage and disables item clicks.
                if(_dx < -Parent.ButtonWidth)
                {
                    Parent.SetListener = false;
                    RecyclerViewTouchDownListener recyclerViewTouchDownListener = new RecyclerViewTouchDownListener(Parent);
                    recyclerViewTouchDownListener.SetTouchParameters(_c, _recyclerView, _viewHolder, _dx, _dy, _actionState, _isCurrentlyActive);
                    _recyclerView.SetOnTouchListener(recyclerViewTouchDownListener);
                    Parent.SetItemClickable(_recyclerView, false);
                    State = TouchState.Down;
                }
            }
            // Returns false, so the event is not consumed and the RecyclerView still handles it.
            return false;
        }
    }

    /// <summary>
    /// Second stage: waits for the next finger-down and then hands the saved snapshot to the up
    /// stage.
    /// </summary>
    class RecyclerViewTouchDownListener : Java.Lang.Object, View.IOnTouchListener
    {
        public SwipeListener Parent { get; private set; }

        private Canvas _c;
        private RecyclerView _recyclerView;
        private RecyclerView.ViewHolder _viewHolder;
        private float _dx;
        private float _dy;
        private int _actionState;
        private bool _isCurrentlyActive;

        public RecyclerViewTouchDownListener(SwipeListener parent)
        {
            this.Parent = parent;
        }

        public void SetTouchParameters(
            Canvas c, RecyclerView recyclerView, RecyclerView.ViewHolder viewHolder, float dX, float dY, int actionState, bool isCurrentlyActive)
        {
            this._c = c;
            this._recyclerView = recyclerView;
            this._viewHolder = viewHolder;
            this._dx = dX;
            this._dy = dY;
            this._actionState = actionState;
            this._isCurrentlyActive = isCurrentlyActive;
        }

        public bool OnTouch(View v, MotionEvent e)
        {
            if(e.Action == MotionEventActions.Down)
            {
                RecyclerViewTouchUpListener recyclerViewTouchUpListener = new RecyclerViewTouchUpListener(Parent);
                recyclerViewTouchUpListener.SetTouchParameters(_c, _recyclerView, _viewHolder, _dx, _dy, _actionState, _isCurrentlyActive);
                _recyclerView.SetOnTouchListener(recyclerViewTouchUpListener);
            }

            return false;
        }
    }

    /// <summary>
    /// Third stage: when the finger lifts, closes the open row and resets the shared state.
    /// </summary>
    class RecyclerViewTouchUpListener : Java.Lang.Object, View.IOnTouchListener
    {
        public SwipeListener Parent { get; private set; }

        private Canvas _c;
        private RecyclerView _recyclerView;
        private RecyclerView.ViewHolder _viewHolder;
        private float _dx;
        private float _dy;
        private int _actionState;
        private bool _isCurrentlyActive;

        public RecyclerViewTouchUpListener(SwipeListener parent)
        {
            this.Parent = parent;
        }

        public void SetTouchParameters(
            Canvas c, RecyclerView recyclerView, RecyclerView.ViewHolder viewHolder, float dX, float dY, int actionState, bool isCurrentlyActive)
        {
            this._c = c;
            this._recyclerView = recyclerView;
            this._viewHolder = viewHolder;
            this._dx = dX;
            this._dy = dY;
            this._actionState = actionState;
            this._isCurrentlyActive = isCurrentlyActive;
        }

        public bool OnTouch(View v, MotionEvent e)
        {
            if(e.Action == MotionEventActions.Up)
            {
                // Calls OnChildDraw again with dX 0, so the base implementation moves the row
                // back. SetListener is still false, so no first-stage listener is installed by
                // this call.
                Parent.OnChildDraw(_c, _recyclerView, _viewHolder, 0F, _dy, _actionState, _isCurrentlyActive);
                _recyclerView.SetOnTouchListener(new RecyclerViewEmptyTouchListener(Parent));
                Parent.SetItemClickable(_recyclerView, true);
                Parent.SwipeBack = false;
                Parent.ButtonState = ButtonsState.GONE;
            }

            return false;
        }
    }

    /// <summary>
    /// Final stage: the next touch of any kind lets the following swipe's frames install a
    /// first-stage listener again.
    /// </summary>
    class RecyclerViewEmptyTouchListener : Java.Lang.Object, View.IOnTouchListener
    {
        public SwipeListener Parent { get; private set; }

        public RecyclerViewEmptyTouchListener(SwipeListener parent)
        {
            this.Parent = parent;
        }

        public bool OnTouch(View v, MotionEvent e)
        {
            Parent.SetListener = true;
            return false;
        }
    }

}
