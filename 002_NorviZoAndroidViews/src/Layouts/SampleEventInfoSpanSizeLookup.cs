/*
 * Tells a grid how many spans each adapter row takes, so that on tablets some rows sit side by
 * side.
 */
using AndroidX.RecyclerView.Widget;
using NorviZo.Android.Views.Adapters;
namespace NorviZo.Android.Views.Layouts
{
    public class SampleEventInfoSpanSizeLookup : GridLayoutManager.SpanSizeLookup
    {
        private bool _isTablet;
        private SampleEventInfoAdapter _adapter;

        public SampleEventInfoSpanSizeLookup(SampleEventInfoAdapter adapter, bool isTablet)
        {
            _isTablet = isTablet;
            _adapter = adapter;
        }

        /// <summary>
        /// On phones every position takes 2 spans. On tablets, view types 3 and 4 take 1 span each,
        /// and all other types take 2.
        /// </summary>
        public override int GetSpanSize(int position)
        {
            if(!_isTablet)
            {
                return 2;
            }

            var viewType = _adapter.GetItemViewType(position);
            switch(viewType)
            {
                case 3:
                case 4:
                    return 1;

                default:
                    return 2;
            }
        }
    }

}
