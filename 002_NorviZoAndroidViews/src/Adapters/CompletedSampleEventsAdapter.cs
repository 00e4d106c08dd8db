/*
 * Shows the view model's completed sample events as a flat list, with one row per event and a
 * single row layout. A tap on a row runs the view model's selection command with that row's event.
 * A null SampleEvents list shows as zero rows.
 */
using Android.OS;
using Android.Views;
using AndroidX.RecyclerView.Widget;
using NorviZo.Android.Views.Adapters.ViewHolders;
using NorviZo.BusinessLogicLayer.ViewModels;
using NorviZo.BusinessLogicLayer.ViewModels.Base;
using System;

namespace NorviZo.Android.Views.Adapters
{
    public class CompletedSampleEventsAdapter : RecyclerView.Adapter
    {
        RecyclerView _parent;
        CompletedSampleEventsViewModel _viewModel;
        
        public CompletedSampleEventsAdapter(RecyclerView parent, CompletedSampleEventsViewModel viewModel)
        {
            _parent = parent;
            _viewModel = viewModel;

        }

        public override int ItemCount
        {
            get
            {
                // Returning zero while the list is null keeps RecyclerView from asking to bind any
                // position.
                if (_viewModel.SampleEvents is null)
                {
                    return 0;
                }

                return _viewModel.SampleEvents.Count;
            }
        }

        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            var item = holder as CompletedSampleEventViewHolder;
            // Removing before adding leaves a recycled row with exactly one click handler, however
            // often it is rebound.
            item.Parent.Click -= ItemClicked;
            item.Parent.Click += ItemClicked;
            // The position indexes SampleEvents directly, because every row is an event and there
            // are no headers.
            item.Configure(_viewModel.SampleEvents[position]);
        }

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            var inflater = LayoutInflater.FromContext(parent.Context);

            var item = new CompletedSampleEventViewHolder(inflater.Inflate(Resource.Layout.CompletedSampleEventItem, parent, false));
            return item;
        }

        private void ItemClicked(object sender, EventArgs args)
        {
            var view = sender as View;
            // Looks up the position at click time from the tapped view. NoPosition means the row
            // is no longer bound to an item, so the tap is dropped.
            var index = _parent.GetChildAdapterPosition(view);
            if (index == RecyclerView.NoPosition)
            {
                return;
            }
            var sampleEvent = _viewModel.SampleEvents[index];
            // The event object itself is passed as the command parameter.
            _viewModel.DoSampleEventSelectedCommand.Execute(sampleEvent);
        }
    }
}
