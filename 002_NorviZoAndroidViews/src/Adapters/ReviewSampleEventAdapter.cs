/*
 * Adapts a sample-event review view model to a sectioned RecyclerView list. It reuses the shared
 * sample event adapter and adds one extra row kind, an action button for approving the COC.
 * GetItemViewType maps that form item type to its own view type, and OnCreateViewHolder inflates a
 * button holder for it. OnBindViewHolder configures the button with the view model's approve
 * command and busy flag. Every other row type and every header is created and bound by the base
 * adapter.
 */
using System.Linq;
using AndroidX.RecyclerView.Widget;
using Android.Views;
using NorviZo.Android.Views.Adapters.ViewHolders;
using NorviZo.BusinessLogicLayer.ViewModels;
using RecyclerView = AndroidX.RecyclerView.Widget.RecyclerView;

namespace NorviZo.Android.Views.Adapters
{
    public class ReviewSampleEventAdapter : SampleEventInfoAdapter
    {
        private RecyclerView _recyclerView;

        /// <summary>
        /// Typed view of the base adapter's view model. It is null if the view model is not a
        /// ReviewSampleEventViewModel.
        /// </summary>
        private new ReviewSampleEventViewModel _reviewSampleEventViewModel => _viewModel as ReviewSampleEventViewModel;

        public ReviewSampleEventAdapter(RecyclerView parent, ReviewSampleEventViewModel viewModel) : base(parent, viewModel)
        {
            _recyclerView = parent;
        }

        public override int NumberOfSections => _viewModel.NumberOfSections();
        /// <summary>
        /// Header rows count one per section on top of all item rows. For example, sections with 4
        /// and 2 items give 2 + 6 = 8 rows.
        /// </summary>
        public override int ItemCount => _viewModel.NumberOfSections() + _viewModel.Sections.Select((s, i) => new { s, index = i }).Select(x => GetItemCountInSection(x.index)).Sum();

        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            int section = -1;
            int index = -1;
            GetSectionAndIndexbyPosition(position, out section, out index);
            // Only item rows are checked here. Index -1 marks a section header, which is left to
            // the base adapter.
            if (-1 < index)
            {
                var itemType = GetItemTypeAt(section, index);
                if (itemType.HasValue)
                {
                    switch (itemType.Value)
                    {
                        case BusinessLogicLayer.DTO.Form.SampleEventInfoFormItemType.ActionButton:
                            (holder as ActivityButtonViewHolder).Configure("Approve COC", _reviewSampleEventViewModel.DoApproveSampleEventCommand, _reviewSampleEventViewModel.IsBusy);
                            break;
                    }
                }
            }

            // Base binding still runs for every position, including the action button row, after
            // the button has been configured.
            base.OnBindViewHolder(holder, position);
        }

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            var inflater = LayoutInflater.FromContext(parent.Context);

            switch (viewType)
            {
                case ViewTypes.ActionButton:
                    return new ActivityButtonViewHolder(inflater.Inflate(Resource.Layout.partial_activity_button_info_cell, parent, false));
            }

            // Every view type other than ActionButton is created by the base adapter.
            return base.OnCreateViewHolder(parent, viewType);
        }

        public override int GetItemViewType(int position)
        {
            int section = -1;
            int index = -1;
            GetSectionAndIndexbyPosition(position, out section, out index);
            if (-1 < index)
            {
                // Here the item type comes from the view model directly, while OnBindViewHolder
                // uses the base GetItemTypeAt. Both must agree on the ActionButton rows.
                var itemType = _reviewSampleEventViewModel.FormItemTypeAt(section, index);
                if (itemType.HasValue)
                {
                    switch (itemType.Value)
                    {
                        case BusinessLogicLayer.DTO.Form.SampleEventInfoFormItemType.ActionButton:
                            return ViewTypes.ActionButton;                         
                    }
                }
            }

            // Rows that are not action buttons keep the base adapter's view type.
            return base.GetItemViewType(position);
        }

        private class ViewTypes
        {
            /// <summary>
            /// OnCreateViewHolder checks this value before delegating to the base, so it must not
            /// equal any view type the base adapter returns.
            /// </summary>
            public const int ActionButton = 20;
        }
    }
}
