/*
 * Draws a sample-point grid as one flat RecyclerView list. Each row holds one leading on-hold cell
 * followed by one cell per displayed analysis group, and a position is split into row and column
 * by dividing by the column count. Bind stores each position in the image's Tag so the click
 * handlers can repeat that arithmetic. On-hold cells toggle the point's hold flag. Group cells
 * select an item, or, when it is already selected, offer remove, customise or cancel through an
 * alert. Every change redraws the whole grid with NotifyDataSetChanged.
 */
using System;

using AndroidX.RecyclerView.Widget;
using Android.Views;
using System.Collections.Generic;
using AndroidX.AppCompat.App;
using NorviZo.Android.Views.Adapters.ViewHolders;
using NorviZo.Android.Views.Alerts;
using System.Threading.Tasks;
using NorviZo.BusinessLogicLayer.ViewModels;

namespace NorviZo.Android.Views.Adapters
{
	public class SampleGridAdapter : RecyclerView.Adapter
	{
		SamplePointsGridViewModel _viewModel;

		RecyclerView _recyclerView;

		public SampleGridAdapter(RecyclerView recyclerView, SamplePointsGridViewModel viewModel)
		{
			_recyclerView = recyclerView;
			_viewModel = viewModel;
		}

		public override int ItemCount
		{
			get
			{
				// The leading on-hold column adds one to the group count. For example, 3 groups
				// and 5 points give 4 × 5 = 20 cells.
				return (_viewModel.DisplayAnalysisGroups.Count + 1) * _viewModel.SamplePoints.Count;
			}
		}

		public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
		{
			var sampleHolder = holder as ViewHolders.SampleItemViewHolder;
			// Stored per bind so the shared click handlers can recover which cell was tapped,
			// since a recycled holder can move to another position.
			sampleHolder.Image.Tag = position;

			var columnCount = _viewModel.DisplayAnalysisGroups.Count + 1;
			// Trace: with 4 columns, position 9 gives row 2 and column 1. Column 1 is analysis
			// group index 0, and column 0 is the on-hold cell.
			var sampleRow = position / columnCount;
			var sampleColumn = position % columnCount;

			var analysisGroupRow = sampleColumn -1;

			var samplePoint = _viewModel.SamplePoints[sampleRow];

			if (sampleColumn == 0)
			{
				sampleHolder.Parent.SetBackgroundResource(Resource.Color.background_brand_neutral_light);

				// A null Onhold value counts as not on hold.
				bool onHold = samplePoint.Onhold ?? false;

				if (onHold)
				{
					sampleHolder.Image.SetBackgroundResource(Resource.Drawable.ic_onhold_sample);
				}
				else
				{
					sampleHolder.Image.SetBackgroundResource(Resource.Color.background_white);
				}
				// A recycled holder may last have been either kind of cell, so both handlers are
				// removed before the right one is attached. This leaves exactly one handler per
				// image.
				sampleHolder.Image.Click -= RowItemClicked;
				sampleHolder.Image.Click -= OnHoldClicked;
				sampleHolder.Image.Click += OnHoldClicked;
			}
			else
			{
				sampleHolder.Parent.SetBackgroundResource(Resource.Color.background_white);

				var viewModel = _viewModel.GetItemAt(sampleRow, analysisGroupRow);
				sampleHolder.Configure(viewModel);

				sampleHolder.Image.Click -= OnHoldClicked;
				sampleHolder.Image.Click -= RowItemClicked;
				sampleHolder.Image.Click += RowItemClicked;
            }
		}

		public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
		{
			return new ViewHolders.SampleItemViewHolder(LayoutInflater.FromContext(parent.Context).Inflate(Resource.Layout.item_sample, parent, false));
		}

        void RowItemClicked(object sender, EventArgs args)
		{
			// The Tag was set as a boxed int in OnBindViewHolder, so this unboxing cast matches
			// it. Only group cells attach this handler, so the column is at least 1 and the group
			// index is at least 0.
			var position = (int)(sender as View).Tag;

            var analysisGroupColumnCount = _viewModel.DisplayAnalysisGroups.Count + 1;
            var samplePointIndex = position / analysisGroupColumnCount;
			var analysisGroupIndex = position % analysisGroupColumnCount - 1;

			var activeAnalysisGroupColumnItem = _viewModel.GetItemAt(samplePointIndex, analysisGroupIndex);

            // An unselected cell is selected at once. A selected cell instead asks whether to
            // remove it or customise it.
            if (!activeAnalysisGroupColumnItem.IsSelected)
            {
                _viewModel.ItemSelectedAt(samplePointIndex, analysisGroupIndex);
                NotifyDataSetChanged();
            }
            else
            {
                var options = new List<AlertFragment.ActionButton>();

                var removeActionButton = new AlertFragment.ActionButton
                {
                    Title = "Remove",
                    Color = Resource.Color.primary_orange,
                    Action = () =>
                    {
                        _viewModel.ItemRemovedAt(samplePointIndex, analysisGroupIndex);
                        NotifyDataSetChanged();
                    }
                };

                var customiseActionButton = new AlertFragment.ActionButton
                {
                    Title = "Customise",
                    Color = Resource.Color.secondary_turquoise,
                    ActionAsync = () => RemoveSelectedItem(samplePointIndex, analysisGroupIndex)
                };

                // Carries no action, so choosing it changes nothing in the view model.
                AlertFragment.ActionButton dismissActionButton = new AlertFragment.ActionButton
                {
                    Title = "Cancel",
                    Color = Resource.Color.primary_green,
                };

                options.Add(removeActionButton);
                options.Add(customiseActionButton);
                options.Add(dismissActionButton);

                var samplePoint = _viewModel.SamplePoints[samplePointIndex];
                var analysisGroup = _viewModel.DisplayAnalysisGroups[analysisGroupIndex];

                var message = $"{analysisGroup.Name} for {samplePoint.Name}";

                var alert = AlertFragment.NewInstance(message, string.Empty, options, 0);
                // The RecyclerView must be hosted in an AppCompatActivity, because its Context is
                // cast to one to reach the fragment manager.
                alert.Show((_recyclerView.Context as AppCompatActivity).SupportFragmentManager, "Remove");
            }
        }

        /// <summary>
        /// Waits for the customised item. If it comes back no longer selected, it is removed. The
        /// grid is redrawn in either case so the cell reflects the result.
        /// </summary>
        async Task RemoveSelectedItem(int samplePointIndex, int analysisGroupIndex)
        {
            var customisedItem = await _viewModel.CustomiseItemAt(samplePointIndex, analysisGroupIndex);
            if (!customisedItem.IsSelected) {
                _viewModel.ItemRemovedAt(samplePointIndex, analysisGroupIndex);
            }
            NotifyDataSetChanged();
        }

		void OnHoldClicked(object sender, EventArgs args)
		{
            var position = (int)(sender as View).Tag;

            var analysisGroupColumnCount = _viewModel.DisplayAnalysisGroups.Count + 1;
            // Only the row matters here, since every cell in a row belongs to the same sample
            // point.
            var samplePointIndex = position / analysisGroupColumnCount;

            var samplePoint = _viewModel.SamplePoints[samplePointIndex];
            // Toggles the flag, treating null as false, so the first tap on an unset point puts it
            // on hold.
            _viewModel.SetOnHold(samplePoint, !(samplePoint.Onhold ?? false));
            
			NotifyDataSetChanged();
        }
	}
}
