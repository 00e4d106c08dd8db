// Stands in for MvvmCross 7.1 namespaces the code imports but takes nothing from (Plugin.Color,
// Plugin.Visibility, WeakSubscription, Logging): one placeholder each keeps the using valid.
namespace MvvmCross.Plugin.Color
{
    public static class MvxColorPluginNamespacePlaceholder
    {
    }
}

namespace MvvmCross.Plugin.Visibility
{
    public static class MvxVisibilityPluginNamespacePlaceholder
    {
    }
}

namespace MvvmCross.WeakSubscription
{
    public static class MvxWeakSubscriptionNamespacePlaceholder
    {
    }
}

namespace MvvmCross.Logging
{
    public static class MvxLoggingNamespacePlaceholder
    {
    }
}
