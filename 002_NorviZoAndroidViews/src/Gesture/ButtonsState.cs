/*
 * Tells which side's buttons of a swiped row are visible, if any.
 */
namespace NorviZo.Android.Views.Gesture
{
    public enum ButtonsState
    {
        GONE, LEFT_VISIBLE, RIGHT_VISIBLE
    }
}
