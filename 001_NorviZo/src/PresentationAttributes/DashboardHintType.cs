/*
 * Dashboard navigation hints: push a panel, reset the root, or pop to the root.
 */
namespace NorviZo.PresentationAttributes
{
    public enum DashboardHintType
    {
        PushPanel,

        ResetRoot,

        PopToRoot
    }
}
