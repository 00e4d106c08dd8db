namespace App.Controls.SwipemenuListview
{
    /// <summary>
    /// The menu of one swiped row, handed to ISwipeMenuCreator.Create to fill and to
    /// IOnMenuItemClickListener on a tap.
    /// </summary>
    public class SwipeMenu
    {
    }

    public interface IOnMenuItemClickListener
    {
        bool OnMenuItemClick(int position, SwipeMenu menu, int index);
    }

    public interface IOnMenuStateChangeListener
    {
        void OnMenuOpen(int position);
        void OnMenuClose(int position);
    }

    public interface IOnSwipeListener
    {
        void OnSwipeStart(int position);
        void OnSwipeEnd(int position);
    }

    public interface ISwipeMenuCreator
    {
        void Create(SwipeMenu menu);
    }

    /// <summary>
    /// Right is -1 and Left is 1, so the value carries the sign of the swipe.
    /// </summary>
    public enum SwipeDirection
    {
        Right = -1, Left = 1
    }

    public enum SwipeMenuLayoutState
    {
        /// <summary>
        /// Close is 0 and Open is 1.
        /// </summary>
        Close = 0, Open = 1
    }
    public enum TouchState
    {
        None = 0, X = 1, Y = 2
    }
}
