/*
 * Presents the view model's conflicted sample points as a flat list in one section. Every position
 * reports the same view type, so OnCreateViewHolder always inflates the conflict list item layout
 * into a SamplePointConflictViewHolder. OnBindViewHolder then reads the item at that position and
 * passes it to the holder's Configure.
 */
using AndroidX.RecyclerView.Widget;
using NorviZo.BusinessLogicLayer.ViewModels;
using NorviZo.Android.Views.Adapters.ViewHolders;

namespace NorviZo.Android.Views.Adapters
{
    public class ConflictsAdapter : BaseSectionAdapter
    {
        ConflictsViewModel _viewModel;
        RecyclerView _recyclerView;
        public ConflictsAdapter(RecyclerView parent, ConflictsViewModel viewModel)
        {
            _recyclerView = parent;
            _viewModel = viewModel;

        }

        public override int NumberOfSections => 1;

        /// <summary>
        /// Both counts read ConflictedSamplePoints.Count at call time, and there is one section, so
        /// an adapter position is also the list index.
        /// </summary>
        public override int ItemCount => _viewModel.ConflictedSamplePoints.Count;

        public override int GetItemCountInSection(int section)
        {
            return _viewModel.ConflictedSamplePoints.Count;
        }

        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            var conflictModel = _viewModel.ConflictedSamplePoints[position];

            var samplePointConflictViewHolder = holder as SamplePointConflictViewHolder;
            samplePointConflictViewHolder.Configure(conflictModel);
        }

        public override RecyclerView.ViewHolder OnCreateViewHolder(global::Android.Views.ViewGroup parent, int viewType)
        {
            var view = global::Android.Views.LayoutInflater.FromContext(parent.Context);

            var viewTypes = (ViewTypes)viewType;

            // Any view type other than ConflictSamplePoint yields null, but GetItemViewType never
            // returns another type.
            if (viewTypes == ViewTypes.ConflictSamplePoint)
                return new SamplePointConflictViewHolder(view.Inflate(Resource.Layout.samplerpoint_conflictlistitem, parent, false));

            return null;
        }

        public override int GetItemViewType(int position)
        {
            return (int)ViewTypes.ConflictSamplePoint;
        }

        /// <summary>
        /// Values are cast to int for RecyclerView; ConflictSamplePoint is 1.
        /// </summary>
        enum ViewTypes
        {
            ConflictSamplePoint = 1
        }
    }
}
