/*
 * Feeds a ListView with one row per sample point, numbered from 1 and highlighted when its
 * position equals SelectedSamplePointIndex. A tap selects the point and a long press deletes it;
 * each runs a view model command with the sample point at the tapped position. The list's click
 * events are subscribed in the constructor and must be released with Cleanup before the adapter is
 * dropped or replaced.
 */
using System;
using Android.Widget;
using Java.Lang;
using NorviZo.BusinessLogicLayer.ViewModels;
using Android.Views;
using Android.Content;
using NorviZo.Android.Views.Adapters.ViewHolders;
using AndroidX.Fragment.App;
using NorviZo.BusinessLogicLayer.Models;
using AndroidX.AppCompat.App;
using AndroidX.RecyclerView.Widget;
using AndroidX.Core.Content;
using NorviZo.Android.Views.Fragments;
using NorviZo.Android.Views.Alerts;

namespace NorviZo.Android.Views.Adapters
{
    public class SamplePointsEventAdapter : BaseAdapter
    {
        private ListView _recyclerView;

        public SamplePointsViewModel _viewModel { get; internal set; }

        public SamplePointsEventAdapter(SamplePointsViewModel viewModel, ListView recyclerView)
        {
            _viewModel = viewModel;
            _recyclerView = recyclerView;
            _recyclerView.ItemClick += ItemClicked;
            _recyclerView.ItemLongClick += ItemLongClicked;
        }

        public void Cleanup()
        {
            _recyclerView.ItemClick -= ItemClicked;
            _recyclerView.ItemLongClick -= ItemLongClicked;
        }

        /// <summary>
        /// A null SamplePoints collection gives zero rows.
        /// </summary>
        public override int Count => _viewModel.SamplePoints?.Count ?? 0;

        public override Java.Lang.Object GetItem(int position)
        {
            // Returns the position instead of a sample point; rows read their data from the view
            // model in GetView.
            return position;
        }

        public override long GetItemId(int position)
        {
            return position;
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            // Each row view is inflated once and its holder is kept in the view's Tag, so a reused
            // row skips both inflation and holder creation.
            if (convertView == null)
            {
                convertView = LayoutInflater.FromContext(_recyclerView.Context).Inflate(Resource.Layout.custom_list_header_view, parent, false);
                convertView.Tag = new SamplePointViewHolder(convertView);
            }
            var viewholder = convertView.Tag as SamplePointViewHolder;
            var item = _viewModel.SamplePoints[position];
            // Position 0 gets the label 1, and only the row matching SelectedSamplePointIndex is
            // configured as selected.
            viewholder.Configure(item, $"{position + 1}", position == _viewModel.SelectedSamplePointIndex);
            return convertView;
        }


        private void ItemClicked(object sender, AdapterView.ItemClickEventArgs args)
        {
            _viewModel.DoSelectSamplePointCommand.Execute(_viewModel.SamplePoints[args.Position]);
        }

        private void ItemLongClicked(object sender, AdapterView.ItemLongClickEventArgs args)
        {
            // A long press deletes at once through the command; this adapter shows no
            // confirmation.
            _viewModel.DoDeleteSamplePointCommand.Execute(_viewModel.SamplePoints[args.Position]);
        }
    }
}
