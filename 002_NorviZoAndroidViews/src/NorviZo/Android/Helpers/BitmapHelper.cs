using Android.Graphics;

namespace NorviZo.Android.Helpers
{
    public static class BitmapHelper
    {
        /// <summary>
        /// The largest power of two that keeps both decoded sides at least the requested size.
        /// The options must hold the bounds of a first InJustDecodeBounds pass.
        /// </summary>
        public static int CalculateSampleSize(BitmapFactory.Options options, int reqWidth, int reqHeight)
        {
            var sampleSize = 1;
            while (options.OutWidth / (sampleSize * 2) >= reqWidth && options.OutHeight / (sampleSize * 2) >= reqHeight)
            {
                sampleSize *= 2;
            }
            return sampleSize;
        }
    }
}
