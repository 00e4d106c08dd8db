/*
 * Supplies the header row of a grid: a fixed HOLD column followed by one column per entry in
 * DisplayAnalysisGroups, so adapter position p shows group p − 1. Tapping a group column asks the
 * RecyclerView for the tapped view's position. It then opens an alert with that group's full name
 * and a single OK button. The HOLD column does not react to taps.
 */
using System;
using AndroidX.RecyclerView.Widget;
using Android.Views;
using NorviZo.Android.Views.Adapters.ViewHolders;
using Android.Widget;
using AndroidX.Fragment.App;
using NorviZo.Android.Views.Extensions;
using NorviZo.Android.Views.Alerts;
using NorviZo.BusinessLogicLayer.ViewModels;
using NorviZo.BusinessLogicLayer.Models;
using AndroidX.Core.Content;

namespace NorviZo.Android.Views.Adapters
{
    public class GridHeaderAdapter : RecyclerView.Adapter
    {
        private FragmentManager _fragmentManager;
        private RecyclerView _recyclerView;
        private SamplePointsGridViewModel _viewModel;

        public GridHeaderAdapter(FragmentManager fragmentManager, RecyclerView recyclerView, SamplePointsGridViewModel viewModel)
        {
            _fragmentManager = fragmentManager;
            _recyclerView = recyclerView;
            _viewModel = viewModel;
        }

        /// <summary>
        /// One extra item for the HOLD column, so 3 groups give 4 columns.
        /// </summary>
        public override int ItemCount => _viewModel.DisplayAnalysisGroups.Count + 1;

        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            var viewHolder = holder as GridColumnViewHolder;

            if (position == 0)
            {
                // A recycled holder may still carry the click handler from when it showed a group
                // column, so the handler is removed here and not added again.
                viewHolder.Parent.Click -= GroupNameHeader_Clicked;
                viewHolder.Title.Text = "HOLD";
                viewHolder.Parent.SetBackgroundResource(Resource.Color.white);
                return;
            }

            // Removing before adding keeps a single subscription when the same holder is bound
            // again.
            viewHolder.Parent.Click -= GroupNameHeader_Clicked;
            viewHolder.Parent.Click += GroupNameHeader_Clicked;
            viewHolder.Title.Text = _viewModel.DisplayAnalysisGroups[position - 1].Name;
            viewHolder.Parent.SetBackgroundResource(Resource.Color.wisteria);
        }

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            var inflater = LayoutInflater.FromContext(parent.Context);
            var rootView = inflater.Inflate(Resource.Layout.grid_column_cell, parent, false);
            var viewholder = new GridColumnViewHolder(rootView);
            return viewholder;
        }

        void GroupNameHeader_Clicked(object sender, EventArgs e)
        {
            var view = sender as View;
            var absolutePosition = _recyclerView.GetChildAdapterPosition(view);
            // When the tapped view has no adapter position, the tap is ignored.
            if (absolutePosition == RecyclerView.NoPosition)
            {
                return;
            }
            // Shifts by one for the HOLD column: a tap at position 2 shows the name of group index
            // 1.
            var name = _viewModel.DisplayAnalysisGroups[absolutePosition - 1].Name;
            ShowGroupNameAlert(name);
        }

        private void ShowGroupNameAlert(string groupName)
        {
            var buttons = new System.Collections.Generic.List<AlertFragment.ActionButton>();
            var ok = new AlertFragment.ActionButton
            {
                Title = "OK",
                Color = Resource.Color.aqua_polished
            };
            buttons.Add(ok);

            // The title is empty and the group name becomes the alert's message; the second
            // argument to Show is the tag of the fragment in the manager.
            var alert = AlertFragment.NewInstance(string.Empty, groupName, buttons);
            alert.Show(_fragmentManager, "Analysis Group Name");
        }
    }
}
