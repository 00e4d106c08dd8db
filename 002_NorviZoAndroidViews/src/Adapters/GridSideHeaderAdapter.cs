/*
 * Fills a RecyclerView with one row per sample point from the grid view model. Each row is built
 * from the item_grid layout and shows a one-based index, the point's name, its soil depth and its
 * collected state. The row count and the per-row lookups both index the same SamplePoints list by
 * adapter position.
 */
using Android.Views;
using AndroidX.RecyclerView.Widget;
using NorviZo.Android.Views.Adapters.ViewHolders;
using NorviZo.Android.Views.Extensions;
using NorviZo.BusinessLogicLayer.ViewModels;
using Java.Lang;

namespace NorviZo.Android.Views.Adapters
{
	public class GridSideHeaderAdapter : RecyclerView.Adapter
	{
		SamplePointsGridViewModel _viewModel;

		public GridSideHeaderAdapter(SamplePointsGridViewModel viewModel)
		{
			_viewModel = viewModel;
		}

		public override int ItemCount
		{
			get
			{
				return _viewModel.SamplePoints.Count;
			}
		}

		public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
		{
			var samplePoint = _viewModel.SamplePoints[position];
			var samplePointCollectedState = _viewModel.GetSamplePointCollectedStateAt(position);
			var samplePointSoilDepth = _viewModel.GetSamplePointSoilDepthAt(position);

			var rowViewHolder = holder as ViewHolders.GridRowViewHolder;

			// Adapter positions start at zero, so position 0 is shown as "1".
			rowViewHolder.Index.Text = $"{position + 1}";
			rowViewHolder.Title.Text = samplePoint.Name;
			rowViewHolder.SoilDepth.Text = samplePointSoilDepth;
			// A null or empty depth sets the field to Gone, so it takes no space in the row
			// instead of leaving a blank gap.
			rowViewHolder.SoilDepth.Visibility = string.IsNullOrEmpty(samplePointSoilDepth) ? ViewStates.Gone : ViewStates.Visible;
			rowViewHolder.CollectedState.ApplyStatusStyle(samplePointCollectedState);
		}

		public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
		{
			return new ViewHolders.GridRowViewHolder(LayoutInflater.FromContext(parent.Context).Inflate(Resource.Layout.item_grid, parent, false));
		}
	}
}
