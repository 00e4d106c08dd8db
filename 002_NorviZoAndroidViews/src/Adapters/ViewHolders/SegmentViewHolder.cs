/*
 * A plain container for a label view and a bar view, with no logic of its own.
 */
using Android.Views;
using Android.Widget;

namespace NorviZo.Android.Views.Adapters.ViewHolders
{

    public class SegmentViewHolder
    {
        public TextView label;
        public View bar;
    }
}
