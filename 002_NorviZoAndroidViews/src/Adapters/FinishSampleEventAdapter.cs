/*
 * Extends the sample-event info form with a "Finish COC" action-button row and leaves section
 * headers, sampler rows and status rows to the base adapter. GetItemViewType, OnCreateViewHolder
 * and OnBindViewHolder each handle the ActionButton item type first and pass everything else on to
 * the base methods. Row taps do nothing here, because ItemClicked is overridden with an empty
 * body.
 */
#nullable enable

using System.Linq;
using Android.OS;
using Android.Views;
using AndroidX.RecyclerView.Widget;
using NorviZo.Android.Views.Adapters.ViewHolders;
using NorviZo.BusinessLogicLayer.DTO.Form;
using NorviZo.BusinessLogicLayer.ViewModels;

namespace NorviZo.Android.Views.Adapters
{
    public class FinishSampleEventAdapter : SampleEventInfoAdapter
    {
        RecyclerView _recyclerView;

        /// <summary>
        /// Null when the view model is not a FinishSampleEventViewModel. The constructor accepts
        /// only that type, which is what the ! operators below rely on.
        /// </summary>
        FinishSampleEventViewModel? _finishSampleEventViewModel => _viewModel as FinishSampleEventViewModel;
        public FinishSampleEventAdapter(RecyclerView parent, FinishSampleEventViewModel viewModel) : base(parent, viewModel)
        {
            _recyclerView = parent;
        }

        /// <summary>
        /// Takes the section count straight from the view model.
        /// </summary>
        public override int NumberOfSections
        {
            get
            {
                return _viewModel.NumberOfSections();
            }
        }

        /// <summary>
        /// One header row per section plus each section's item count, and that count already
        /// includes the tablet extra row. Example: sections with 2, 4 and 1 items give 3 + 7 = 10
        /// rows.
        /// </summary>
        public override int ItemCount
        {
            get
            {
                return _viewModel.NumberOfSections() + _viewModel.Sections.Select((s, i) => (section: s, index: i))
                        .Sum(x => GetItemCountInSection(x.index));
            }
        }

        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            GetSectionAndIndexbyPosition(position, out int section, out int index);

            // An index of -1 marks a section's header row, which has no form item type, so only
            // item rows are checked for the button.
            if (index >= 0)
            {
                var itemType = GetItemTypeAt(section, index);

                if (itemType.HasValue)
                {
                    switch (itemType)
                    {
                        // The button runs the finish command and receives IsBusy.
                        case SampleEventInfoFormItemType.ActionButton:
                            (holder as ActivityButtonViewHolder)!.Configure("Finish COC",
                                _finishSampleEventViewModel!.DoFinishSampleEventCommand,
                                _finishSampleEventViewModel.IsBusy);
                            break;
                    }
                }
            }
            // Base is still called for the button row because it attaches the click handler. Its
            // item switch has no ActionButton case, so it never overwrites the button.
            base.OnBindViewHolder(holder, position);
        }
        

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            var inflater = LayoutInflater.FromContext(parent.Context);

            switch (viewType)
            {
                // Button rows get their own layout, and every other view type is inflated by the
                // base adapter.
                case ViewTypes.ActionButton:
                        return new ActivityButtonViewHolder(inflater.Inflate(Resource.Layout.ActivityButton, parent, false)!); 
            }

            return base.OnCreateViewHolder(parent, viewType);
        }

        public override int GetItemViewType(int position)
        {
            GetSectionAndIndexbyPosition(position, out int section, out int index);

            // Header rows (index -1) go straight to the base method, which picks the header or
            // section layout.
            if (index >= 0)
            {
                var itemType = _finishSampleEventViewModel!.FormItemTypeAt(section, index);

                if (itemType.HasValue)
                {
                    switch (itemType)
                    {
                        case NorviZo.BusinessLogicLayer.DTO.Form.SampleEventInfoFormItemType.ActionButton:
                            return ViewTypes.ActionButton;
                    }
                }
            }

            // Any row that is not the action button gets its view type from the base adapter's
            // mapping.
            return base.GetItemViewType(position);
        }

        /// <summary>
        /// Empty on purpose, so row taps on this form trigger nothing. The button runs its command
        /// through its own holder.
        /// </summary>
        protected override void ItemClicked(object sender, System.EventArgs args)
        {
        }

        class ViewTypes
        {
            /// <summary>
            /// Set to 0x14 so it does not clash with the base SampleViewTypes values 0 to 4.
            /// </summary>
            public const int ActionButton = 0x00000014;
        }
    }
}
