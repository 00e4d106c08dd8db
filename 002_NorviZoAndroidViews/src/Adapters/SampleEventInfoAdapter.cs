/*
 * Base for sectioned sample-event summary forms, in which each section shows one header row
 * followed by its item rows. GetSectionAndIndexbyPosition turns a flat position into a section and
 * an index within it, where -1 stands for the section's own header. GetItemViewType picks a layout
 * from the section type for headers and from the view model's form item type for items.
 * OnCreateViewHolder inflates that layout, and OnBindViewHolder fills it from the view model's
 * sampler, section titles and status counts. Subclasses supply the section and row counts, add
 * their own view types and hand unhandled positions back to these methods.
 */
using System;
using Android.App;
using Android.OS;
using Android.Views;
using AndroidX.RecyclerView.Widget;
using NorviZo.Android.Views.Adapters.Shared;
using NorviZo.Android.Views.Adapters.ViewHolders;
using NorviZo.Android.Views.Extensions;
using NorviZo.BusinessLogicLayer.DTO.Form;
using NorviZo.Interfaces;

namespace NorviZo.Android.Views.Adapters
{
    public abstract class SampleEventInfoAdapter : global::NorviZo.Android.Views.Adapters.BaseSectionAdapter, ISampleEventInfoSource
    {
        RecyclerView _parent;
        /// <summary>
        /// Protected so subclasses read sections, counts and commands from the same view model.
        /// </summary>
        protected ISampleEventInfoViewModel _viewModel;
        /// <summary>
        /// Read once in the constructor from a resource boolean. It decides whether the
        /// SamplesStatus section gets its extra row.
        /// </summary>
        bool _isTablet;


        public SampleEventInfoAdapter(RecyclerView parent, ISampleEventInfoViewModel viewModel)
        {
            _viewModel = viewModel;
            _parent = parent;
            _isTablet = parent.Context.Resources.GetBoolean(Resource.Boolean.isTablet);
        }

        /// <summary>
        /// Declared abstract so each subclass must decide how many sections are shown.
        /// </summary>
        public abstract override int NumberOfSections { get; }

        /// <summary>
        /// Subclasses must total the header rows and item rows across all sections themselves.
        /// </summary>
        public abstract override int ItemCount { get; }

        /// <summary>
        /// Row count for one section, not counting its header row. Example: a SamplesStatus section
        /// with 5 items gives 6 rows on a tablet and 5 on a phone.
        /// </summary>
        public override int GetItemCountInSection(int section)
        {
            var sectionViewModel = _viewModel.GetSectionItem(section);
            var numberOfItems = _viewModel.GetItemsCount(section);

            // On tablets the SamplesStatus section gets one row beyond the view model's items.
            // That extra index is still passed to FormItemTypeAt, so the view model must answer
            // for it. A null type falls back to base.GetItemViewType.
            if (sectionViewModel.Type == SampleEventInfoFormSectionType.SamplesStatus && _isTablet)
            {
                return numberOfItems + 1;
            }

            return numberOfItems;
        }

        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            GetSectionAndIndexbyPosition(position, out int section, out int index);

            // Removing before adding keeps one click handler per recycled row, and ItemClicked is
            // virtual so subclasses decide what a tap does.
            if (holder is BaseViewHolder item)
            {
                item.Parent.Click -= ItemClicked;
                item.Parent.Click += ItemClicked;
            }

            // Header row of a section. A Header section uses the checklist header filled from
            // SampleEventInfo, and every other section shows its title.
            if (-1 == index)
            {
                var sectionViewModel = _viewModel.GetSectionItem(section);
                switch (sectionViewModel.Type)
                {
                    case SampleEventInfoFormSectionType.Header:
                        (holder as BottleChecklistHeaderViewHolder).Configure(_viewModel.SampleEventInfo);
                        break;
                    default:
                        var title = _viewModel.Sections[section].Title;
                        (holder as SectionViewHolder).Title.Text = title;
                        (holder as SectionViewHolder).Title.Visibility = String.IsNullOrEmpty(title) ? ViewStates.Gone : ViewStates.Visible;
                        break;
                }
                // The return keeps header rows from falling into the item binding below.
                return;
            }
            else
            {
                // Item types without a case here, such as Blank, are left as inflated with nothing
                // bound.
                var itemType = GetItemTypeAt(section, index);

                if (itemType.HasValue)
                {
                    switch (itemType)
                    {
                        case SampleEventInfoFormItemType.PrimarySampler:
                            (holder as SamplerViewHolder)!.Configure("Primary Sampler", _viewModel.PrimarySampler);
                            break;
                        // All five status rows share one holder type, and the label type, text and
                        // count tell them apart.
                        case SampleEventInfoFormItemType.ToBeAnalysed:
                            (holder as SamplePointStatusViewHolder)!.Configure(SamplePointStatusLabelType.ToBeAnalysed,
                                                                                    "Samples with analyses set", _viewModel.AnalysisSetCount);
                            break;
                        case SampleEventInfoFormItemType.NotCollected:
                            (holder as SamplePointStatusViewHolder)!.Configure(SamplePointStatusLabelType.NotCollected,
                                                                                    "Samples not collected", _viewModel.NotCollectedCount);
                            break;
                        case SampleEventInfoFormItemType.OnHold:
                            (holder as SamplePointStatusViewHolder)!.Configure(SamplePointStatusLabelType.OnHold,
                                                                                    "Samples on hold", _viewModel.OnHoldCount);
                            break;
                        case SampleEventInfoFormItemType.PartiallyCollected:
                            (holder as SamplePointStatusViewHolder)!.Configure(SamplePointStatusLabelType.PartiallyCollected,
                                                                                    "Samples partially collected", _viewModel.PartiallyCollectedCount);
                            break;
                        case SampleEventInfoFormItemType.FullyCollected:
                            (holder as SamplePointStatusViewHolder)!.Configure(SamplePointStatusLabelType.FullyCollected,
                                                                    "Samples fully collected", _viewModel.FullyCollectedCount); 
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Inflates the layout for a view type from GetItemViewType. An unlisted type returns null,
        /// so subclasses check their own types first and then call this method.
        /// </summary>
        public override RecyclerView.ViewHolder? OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            var inflater = LayoutInflater.FromContext(parent.Context);

            switch (viewType)
            {
                case SampleViewTypes.Section:
                    return new SectionViewHolder(inflater.Inflate(Resource.Layout.SampleEventSectionViewHolder, parent, false)!);
                case SampleViewTypes.SampleEventInfoHeader:
                    return new BottleChecklistHeaderViewHolder(inflater.Inflate(Resource.Layout.BottleChecklistHeader, parent, false)!);
                case SampleViewTypes.Sampler:
                    return new SamplerViewHolder(inflater.Inflate(Resource.Layout.SamplerRow, parent, false)!);
                case SampleViewTypes.SamplePointStatus:
                    return new SamplePointStatusViewHolder(inflater.Inflate(Resource.Layout.SamplePointStatus, parent, false)!);
                case SampleViewTypes.Blank:
                    return new BlankViewHolder(inflater.Inflate(Resource.Layout.Blank, parent, false)!);
            }

            return null;
        }

        public override int GetItemViewType(int position)
        {
            GetSectionAndIndexbyPosition(position, out int section, out int index);

            if (-1 == index)
            {
                var sectionViewModel = _viewModel.GetSectionItem(section);
                // The Header section gets the checklist header layout, and every other section
                // gets a plain title row.
                switch (sectionViewModel.Type)
                {
                    case SampleEventInfoFormSectionType.Header:
                        return SampleViewTypes.SampleEventInfoHeader;
                    default:
                        return SampleViewTypes.Section;
                }
            }
            else
            {
                var itemType = GetItemTypeAt(section, index);

                if (itemType.HasValue)
                {
                    switch (itemType.Value)
                    {
                        case SampleEventInfoFormItemType.PrimarySampler:
                            return SampleViewTypes.Sampler;
                        // The five status item types fall through to one shared layout.
                        case SampleEventInfoFormItemType.ToBeAnalysed:
                        case SampleEventInfoFormItemType.NotCollected:
                        case SampleEventInfoFormItemType.OnHold:
                        case SampleEventInfoFormItemType.PartiallyCollected:
                        case SampleEventInfoFormItemType.FullyCollected:
                            return SampleViewTypes.SamplePointStatus;
                        case SampleEventInfoFormItemType.Blank:
                            return SampleViewTypes.Blank;
                    }
                }
            }

            // A null or unlisted item type ends here, and the base implementation returns 0, which
            // is the value of SampleViewTypes.Section.
            return base.GetItemViewType(position);
        }

        /// <summary>
        /// Passes straight to the view model and is shared with subclasses and
        /// ISampleEventInfoSource callers.
        /// </summary>
        public SampleEventInfoFormItemType? GetItemTypeAt(int section, int position)
        {
            return _viewModel.FormItemTypeAt(section, position);
        }

        /// <summary>
        /// Only the section type is checked and the index is ignored. Every row of a
        /// Header section answers true.
        /// </summary>
        public bool HasSectionTitleAt(int section, int index)
        {
            var sectionViewModel = _viewModel.GetSectionItem(section);
            switch (sectionViewModel.Type)
            {
                case SampleEventInfoFormSectionType.Header:
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Empty by default, and subclasses override it to react to row taps.
        /// </summary>
        protected virtual void ItemClicked(object? sender, EventArgs args)
        {
        }

        /// <summary>
        /// Public so subclasses can compare against these values, and any view types a subclass
        /// adds must avoid 0 to 4.
        /// </summary>
        public class SampleViewTypes
        {
            public const int Section = 0x00000000;
            public const int SampleEventInfoHeader = 0x00000001;
            public const int Sampler = 0x00000002;
            public const int SamplePointStatus = 0x00000003;
            public const int Blank = 0x00000004;
        }

    }
}
