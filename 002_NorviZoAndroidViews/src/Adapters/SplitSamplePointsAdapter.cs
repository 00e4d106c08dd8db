/*
 * Builds the screen for choosing which sample points to split off, in a RecyclerView backed by
 * SplitSamplePointsViewModel. Each section gives one title row followed by its items, and the
 * title of section 0 uses a list-header layout while later sections use the usual section header.
 * GetItemViewType maps each SplitSamplePointsFormItemType to a ViewTypes code, OnCreateViewHolder
 * inflates the layout, and OnBindViewHolder fills in the site name input, the two hint texts or a
 * sample point row with its selection state. Tapping a sample point row flips its selection in the
 * view model and redraws the list.
 */
using AndroidX.RecyclerView.Widget;
using NorviZo.Android.Views.Adapters.ViewHolders;
using NorviZo.BusinessLogicLayer.DTO.Form;
using NorviZo.BusinessLogicLayer.ViewModels;
using NorviZo.BusinessLogicLayer.ViewModels.Base;
using System;
using System.Linq;

namespace NorviZo.Android.Views.Adapters
{
    public class SplitSamplePointsAdapter : BaseSectionAdapter
    {
        #region Top Level Constructs
        /// <summary>
        /// Private codes shared by GetItemViewType and OnCreateViewHolder. Description and
        /// TitleDark both create a TextViewHolder, but from different layouts.
        /// </summary>
        class ViewTypes
        {
            /// <summary>
            /// View type for section headers.
            /// </summary>
            public const int Section = 1;
            /// <summary>
            /// View type for input of text.
            /// </summary>
            public const int Input = 2;
            /// <summary>
            /// View type for displaying a 
            /// description.
            /// </summary>
            public const int Description = 3;
            /// <summary>
            /// View type for displaying a 
            /// dark title.
            /// </summary>
            public const int TitleDark = 4;
            /// <summary>
            /// View type for split samples
            /// </summary>
            public const int SplitSample = 5;
            /// <summary>
            /// View type for Header placeholder
            /// </summary>
            public const int Header = 6;
        }
        #endregion

        #region Fields
        /// <summary>
        /// Set once in the constructor. It supplies the sections, the counts, the item kinds, the
        /// sample points and their selection state.
        /// </summary>
        SplitSamplePointsViewModel _viewModel = default;
        /// <summary>
        /// Held only so ItemClicked can turn a tapped view back into its adapter position.
        /// </summary>
        RecyclerView _recyclerView = default;
        #endregion

        #region Constructors
        public SplitSamplePointsAdapter(RecyclerView parent, SplitSamplePointsViewModel viewModel)
        {
            _recyclerView = parent;
            _viewModel = viewModel;
        }
        #endregion

        #region Properties
        public override int NumberOfSections => _viewModel.NumberOfSections();

        /// <summary>
        /// One title row per section plus all of its items. Two sections holding 3 and 5 items give
        /// 2 + 3 + 5 = 10 rows.
        /// </summary>
        public override int ItemCount => _viewModel.NumberOfSections() + _viewModel.Sections.Select((s, i) => new { s, i }).Sum(x => GetItemCountInSection(x.i));
        #endregion

        #region Methods
        public override int GetItemCountInSection(int section)
        {
            return _viewModel.GetItemsCount(section);
        }

        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            #region Base ViewHolder
            // An index of -1 marks the section's own title row.
            GetSectionAndIndexbyPosition(position, out int section, out int index);

            if (holder is Adapters.ViewHolders.BaseViewHolder baseHolder)
            {
                // Holders are rebound often. Removing the handler first keeps exactly one
                // ItemClicked subscription per root view.
                baseHolder.Parent.Click -= ItemClicked;
                baseHolder.Parent.Click += ItemClicked;
            }
            #endregion

            #region Layout Bind
            if (-1 == index)
            {
                var title = _viewModel.Sections[section].Title;

                // Section 0 gets a ListHeaderViewHolder, matching the Header code from
                // GetItemViewType. Its title is always shown, while later section titles are
                // hidden when null or empty.
                if (section == 0)
                {
                    var header = holder as ListHeaderViewHolder;
                    header.Title.Text = title;
                }
                else
                {
                    var headerHolder = holder as SectionViewHolder;
                    headerHolder.Title.Text = title;
                    headerHolder.Title.Visibility = string.IsNullOrEmpty(title) ? global::Android.Views.ViewStates.Gone : global::Android.Views.ViewStates.Visible;
                }
                
            }
            else
            {
                // When the item type is null, no case runs and the holder is not configured.
                var viewtype = _viewModel.FormItemTypeAt(section, index);
                if (viewtype != null)
                {
                    switch (viewtype)
                    {
                        case SplitSamplePointsFormItemType.SiteName:
                            (holder as InputViewHolder)
                                .Configure("Site Name", 
                                    "Enter Site Name", 
                                    _viewModel.SplitSampleEventName, 
                                    global::Android.Text.InputTypes.ClassText);
                            break;
                        // The second argument differs between the two hints and goes into
                        // TextViewHolder, whose layout was already chosen by the Description or
                        // TitleDark code.
                        case SplitSamplePointsFormItemType.SampleEventInfoHint:
                            (holder as TextViewHolder).Configure("The new COC will have the same settings as the current one. These settings can be edited.", true);
                            break;
                        case SplitSamplePointsFormItemType.SelectSamplesHint:
                            (holder as TextViewHolder).Configure("Select the samples you wish to split into new COC", false);
                            break;
                        case SplitSamplePointsFormItemType.SelectSamplePoint:
                            // The in-section index is used as the sample point index, so this
                            // section's rows must match SamplePoints in order, starting at 0.
                            var point = _viewModel.SamplePoints[index];
                            var selected = _viewModel.IsSamplePointSelectedAt(index);
                            (holder as SplitSamplePointViewHolder)
                                .Configure(point, index + 1, selected);
                            break;
                        default: break;
                    }
                }
            }
            #endregion
        }

        /// <summary>
        /// Views are inflated with attachToRoot set to false, because RecyclerView attaches each
        /// item view itself.
        /// </summary>
        public override RecyclerView.ViewHolder OnCreateViewHolder(global::Android.Views.ViewGroup parent, int viewType)
        {
            var inflator = global::Android.Views.LayoutInflater.FromContext((parent).Context);

            switch (viewType)
            {
                case ViewTypes.Header:
                    var v = inflator.Inflate(Resource.Layout.cell_list_header, parent, false);
                    return new ListHeaderViewHolder(v);
                case ViewTypes.Section:
                    return new SectionViewHolder(inflator.Inflate(Resource.Layout.cell_interaction_appearance_header, parent, false));
                case ViewTypes.Input:
                    return new InputViewHolder(inflator.Inflate(Resource.Layout.cell_input, parent, false));
                case ViewTypes.Description:
                    // The same holder type serves two layouts, so one TextViewHolder class can
                    // show both the small description and the dark title.
                    return new TextViewHolder(inflator.Inflate(Resource.Layout.cell_description_small, parent, false));
                case ViewTypes.TitleDark:
                    return new TextViewHolder(inflator.Inflate(Resource.Layout.cell_dialog_title, parent, false));
                case ViewTypes.SplitSample:
                    return new SplitSamplePointViewHolder(inflator.Inflate(Resource.Layout.cell_split_sample, parent, false));
                default: break;
            }
            // Reached for any code not listed above, so the caller gets null.
            return null;
        }

        public override int GetItemViewType(int position)
        {
            GetSectionAndIndexbyPosition(position, out int section, out int index);

            #region Layout Bind
            if (-1 == index)
            {
                // Only the first section's title row uses the Header code. All later ones use
                // Section, matching the holder casts in OnBindViewHolder.
                if (section != 0)
                    return ViewTypes.Section;

                return ViewTypes.Header;
            }
            else
            {
                var viewtype = _viewModel.FormItemTypeAt(section, index);
                if (viewtype != null)
                {
                    switch (viewtype)
                    {
                        case SplitSamplePointsFormItemType.SiteName:
                            return ViewTypes.Input;
                        case SplitSamplePointsFormItemType.SampleEventInfoHint:
                            return ViewTypes.Description;
                        case SplitSamplePointsFormItemType.SelectSamplesHint:
                            return ViewTypes.TitleDark;
                        case SplitSamplePointsFormItemType.SelectSamplePoint:
                            return ViewTypes.SplitSample;
                        default: break;
                    }
                }
            }
            #endregion
            // Item types that are null or unmatched fall back to the base adapter's view type.
            return base.GetItemViewType(position);
        }

        void ItemClicked(object sender, EventArgs args)
        {
            var parent = sender as global::Android.Views.View;
            // The position is read from the view's current place in the list, so it stays right
            // for recycled holders.
            int position = _recyclerView.GetChildAdapterPosition(parent);
            GetSectionAndIndexbyPosition(position, out int section, out int index);

            // Taps on title rows are ignored.
            if (-1 == index) return;

            var viewtype = _viewModel.FormItemTypeAt(section, index);
            if (viewtype != null)
            {
                switch (viewtype)
                {
                    case SplitSamplePointsFormItemType.SelectSamplePoint:
                        // Flips the selection of the point at this in-section index. That is the
                        // same index OnBindViewHolder uses to read SamplePoints and
                        // IsSamplePointSelectedAt.
                        _viewModel.ToggleSamplePointSelectionAt(index);
                        // Rebinds every row so the changed selection state is drawn. Other item
                        // kinds ignore the tap.
                        NotifyDataSetChanged();
                        break;
                    default: break;
                }
            }
        }
        #endregion

    }
}
