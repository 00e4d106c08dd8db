/*
 * An MvvmCross presentation attribute holding a dashboard hint type, whether to show a panel, and
 * whether to animate (true unless stated). All three are readonly and fixed at construction.
 */
namespace NorviZo.PresentationAttributes
{
    public class DashboardPresentationAttribute : MvvmCross.Presenters.Attributes.MvxBasePresentationAttribute
    {
        public readonly DashboardHintType HintType;
        public readonly bool ShowPanel;
        public readonly bool Animated;

        public DashboardPresentationAttribute(DashboardHintType hintType, bool showPanel, bool animated = true)
        {
            ShowPanel = showPanel;
            HintType = hintType;
            Animated = animated;
        }
    }
}
