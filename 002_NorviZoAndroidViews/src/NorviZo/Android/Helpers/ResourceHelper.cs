using Android.Content;
using Android.Util;

namespace NorviZo.Android.Helpers
{
    public static class ResourceHelper
    {
        /// <summary>
        /// Density-independent pixels to whole pixels, rounded to the nearest.
        /// </summary>
        public static int GetPixelsFromDp(int dp, Context context)
        {
            return (int)(TypedValue.ApplyDimension(ComplexUnitType.Dip, dp, context.Resources.DisplayMetrics) + 0.5f);
        }
    }
}
