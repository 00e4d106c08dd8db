/*
 * Builds the rows of SampleEventsActivity straight from its view model: position 0 is always the
 * create row and position n shows SampleEvents[n - 1]. Which of the two event layouts is used
 * depends on the view model's SelectedListType when a row is laid out. A single ItemClicked
 * handler serves every row and turns the clicked view back into a position through the
 * RecyclerView passed in.
 */
using System;
using Android.Views;
using AndroidX.RecyclerView.Widget;
using NorviZo.Android.Views.Adapters.ViewHolders;
using NorviZo.BusinessLogicLayer.Utilities;
using NorviZo.BusinessLogicLayer.ViewModels;

namespace NorviZo.Android.Views.Adapters
{
    /// <summary>
    /// A project's COCs or templates: a "Create COC" row first, then one row per sample event of
    /// the selected list.
    /// </summary>
    public class SampleEventsAdapter : RecyclerView.Adapter
    {
        /// <summary>
        /// View type numbers returned by GetItemViewType and switched on in OnCreateViewHolder.
        /// </summary>
        private class ViewTypes
        {
            public const int CreateCOC = 0;
            public const int ActiveCOC = 1;
            public const int Template = 2;
        }

        RecyclerView _parent;
        SampleEventsViewModel _viewModel;

        public SampleEventsAdapter(RecyclerView parent, SampleEventsViewModel viewModel)
        {
            _parent = parent;
            _viewModel = viewModel;
        }

        /// <summary>
        /// One more than the events, for the create row: three events give four rows, and an empty
        /// list still shows the create row.
        /// </summary>
        public override int ItemCount => _viewModel.SampleEvents.Count + 1;

        public override int GetItemViewType(int position)
        {
            if (position == 0)
            {
                return ViewTypes.CreateCOC;
            }
            // Every event row shares one type, so a change of list type needs a full refresh
            // before holders of the other layout are made.
            return _viewModel.SelectedListType == SampleEventsViewModel.ListType.Template ? ViewTypes.Template : ViewTypes.ActiveCOC;
        }

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            var inflater = LayoutInflater.FromContext(parent.Context);

            switch (viewType)
            {
                case ViewTypes.CreateCOC:
                    return new CreateCOCViewHolder(inflater.Inflate(Resource.Layout.item_create_coc, parent, false));
                case ViewTypes.Template:
                    return new ActiveCOCTemplateViewHolder(inflater.Inflate(Resource.Layout.item_active_coc_template, parent, false));
                default:
                    return new ActiveCOCViewHolder(inflater.Inflate(Resource.Layout.item_active_coc, parent, false));
            }
        }

        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            var baseViewHolder = holder as BaseViewHolder;
            // Removed before added so a recycled row keeps one handler.
            baseViewHolder.Parent.Click -= ItemClicked;
            baseViewHolder.Parent.Click += ItemClicked;

            // The create row has no data to bind.
            if (position == 0)
            {
                return;
            }

            var sampleEvent = _viewModel.SampleEvents[position - 1];
            var number = $"COC No. {sampleEvent.CocNumber}";
            var lastUpdated = DateHelper.FormatDate(sampleEvent.Modified);
            // Null sample points read "x0"; five read "x5".
            var count = sampleEvent.SamplePoints != null ? $"x{sampleEvent.SamplePoints.Count}" : "x0";

            if (holder is ActiveCOCTemplateViewHolder templateHolder)
            {
                templateHolder.Configure(sampleEvent.Matrices, sampleEvent.TemplateName, sampleEvent.Name, number, lastUpdated, count);
            }
            else
            {
                (holder as ActiveCOCViewHolder).Configure(sampleEvent.Matrices, sampleEvent.Name, number, lastUpdated, count);
            }
        }

        private void ItemClicked(object sender, EventArgs args)
        {
            // A view without a known adapter position gives a negative value, which matches
            // neither branch, so the tap is ignored.
            var position = _parent.GetChildAdapterPosition(sender as View);
            if (position == 0)
            {
                // The returned value is discarded, so the click handler does not wait for it.
                _ = _viewModel.CreateSampleEvent();
            }
            else if (position > 0)
            {
                _viewModel.DoViewSampleEventCommand.Execute(_viewModel.SampleEvents[position - 1]);
            }
        }
    }
}
