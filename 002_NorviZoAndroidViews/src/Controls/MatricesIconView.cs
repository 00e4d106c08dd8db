/*
 * Shows a horizontal row of icons, one for each matrix, fitting as many as the measured width
 * allows and ending with a "+N" chip for the ones that do not fit. The row is rebuilt from
 * OnMeasure, after the base measure has set MeasuredWidth. Assigning Matrices resets the stored
 * width and requests layout, so the next measure rebuilds even if the width is unchanged. Each
 * icon's drawable comes from MatrixToIconImageConverter.
 */
using Android.Content;
using Android.Graphics.Drawables;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using NorviZo.Android.ValueConverters;
using NorviZo.BusinessLogicLayer.Models;
using System;
using System.Collections.Generic;
using System.Linq;

namespace NorviZo.Android.Views.Controls
{
    public class MatricesIconView : LinearLayout
    {
        /// <summary>
        /// Width used for the last rebuild; 0 forces the next measure to rebuild, unless the
        /// measured width is also 0, in which case nothing is built.
        /// </summary>
        private int _previousWidth;
        private IEnumerable<Matrix> _matrices;
        public IEnumerable<Matrix> Matrices
        {
            get
            {
                return _matrices;
            }

            set
            {
                _matrices = value;
                _previousWidth = 0;
                RequestLayout();
            }
        }

        public MatricesIconView(Context context) : this(context, null)
        {
        }

        public MatricesIconView(Context context, IAttributeSet attrs) : this(context, attrs, 0)
        {
        }

        public MatricesIconView(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
        {
            Orientation = Orientation.Horizontal;
        }

        private void ConfigureIcons()
        {
            // Skips rebuilding when the width is unchanged and Matrices was not reassigned.
            // Matrices must be set before the first measure.
            if(_previousWidth == MeasuredWidth)
            {
                return;
            }

            _previousWidth = MeasuredWidth;
            RemoveAllViews();
            var scale = Resources.DisplayMetrics.Density;
            var itemMargin = (int)(6 * scale);
            var iconSize = (int)(26 * scale);

            // MeasuredWidth / (iconSize + itemMargin) is integer division, so Floor has nothing
            // left to round. Example at density 2: margin 12, icon 52, width 400 gives 400 / 64 =
            // 6 slots.
            var maxIcons = (int)Math.Floor((decimal)(MeasuredWidth / (iconSize + itemMargin)));
            // When not every matrix fits, one slot is given up for the chip. With 8 matrices and 6
            // slots, 5 icons are shown and moreCount is 3, giving "+3".
            if((_matrices).Count() > maxIcons)
            {
                maxIcons--;
            }

            var count = Math.Min(maxIcons, _matrices.Count());
            var moreCount = _matrices.Count() - count;

            var matrixResourceConverter = new MatrixToIconImageConverter();
            for(int i = 0; i < count; i++)
            {
                var matrix = _matrices.ElementAt(i);
                var iconView = new ImageView(Context);
                var viewLayoutParam = new LinearLayout.LayoutParams(iconSize, iconSize);
                // Entries that compare equal to the first one get no left margin, so the row
                // starts flush with the view's edge.
                if(matrix != _matrices.First())
                {
                    viewLayoutParam.SetMargins(itemMargin, 0, 0, 0);
                }
                AddView(iconView, viewLayoutParam);

                var resId = matrixResourceConverter.Convert(matrix);
                // A background is set only for a positive resource id.
                if(resId > 0)
                {
                    iconView.SetBackgroundResource(resId);
                }
            }

            if(moreCount > 0)
            {
                var moreTextView = new TextView(Context);
                moreTextView.SetBackgroundResource(Resource.Drawable.bg_gender_chip);
                moreTextView.Gravity = GravityFlags.Center;
                moreTextView.SetTextAppearance(Resource.Style.TextAppearance_Light_Caption2);
                moreTextView.Text = $"+{moreCount}";
                moreTextView.SetPadding(itemMargin, 0, itemMargin, 0);
                // The chip's width wraps its text, and its height matches the row.
                var viewLayoutParam = new LinearLayout.LayoutParams(ViewGroup.LayoutParams.WrapContent, ViewGroup.LayoutParams.MatchParent);
                viewLayoutParam.SetMargins(itemMargin, 0, 0, 0);
                AddView(moreTextView, viewLayoutParam);
            }
        }

        protected override void OnMeasure(int widthMeasureSpec, int heightMeasureSpec)
        {
            base.OnMeasure(widthMeasureSpec, heightMeasureSpec);
            // Views added here are not part of the measurement that base.OnMeasure has just made.
            ConfigureIcons();
        }
    }
}
