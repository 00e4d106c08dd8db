/*
 * Fills a sample point row from an item wrapper: a display number, the name, two status badges and
 * a tick whose selected state marks the row.
 */
using Android.Views;
using Android.Widget;
using NorviZo.Android.Views.Extensions;
using NorviZo.BusinessLogicLayer.ViewModelItemWrappers;

namespace NorviZo.Android.Views.Adapters.ViewHolders
{
    public class SplitSamplePointViewHolder : BaseViewHolder
    {
        public TextView SampleIndex { get; private set; }
        public TextView SampleName { get; private set; }
        public TextView CollectedState { get; private set; }
        public TextView AnalysisState { get; private set; }
        public ImageView TickBtn { get; private set; }


        public SplitSamplePointViewHolder(View view) : base(view)
        {

            SampleIndex = view.FindViewById<TextView>(2131296936);
            SampleName = view.FindViewById<TextView>(Resource.Id.samplePointName);
            CollectedState = view.FindViewById<TextView>(Resource.Id.collectedState);
            AnalysisState = view.FindViewById<TextView>(Resource.Id.analysisState);
            TickBtn = view.FindViewById<ImageView>(Resource.Id.tickbtn);
        }

        public void Configure(SamplePointItemWrapper item, int displayIndex, bool isSelected)
        {
            // The shown number is the displayIndex argument and is not taken from the item.
            SampleIndex.Text = $"{displayIndex}";
            SampleName.Text = item.Name.Value;
            // Both badges use the same styling extension, each with its own state value.
            CollectedState.ApplyStatusStyle(item.CollectedState.Value);
            AnalysisState.ApplyStatusStyle(item.AnalysisState.Value);
            // Selection is passed in rather than read from the item, so the tick changes only when
            // the caller binds the row again.
            TickBtn.Selected = isSelected;
        }
    }
}
