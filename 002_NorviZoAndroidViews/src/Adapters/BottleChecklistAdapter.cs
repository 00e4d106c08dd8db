/*
 * Feeds a RecyclerView with a sectioned bottle checklist taken from BottleChecklistViewModel. Each
 * section gives one title row followed by its items. GetSectionAndIndexbyPosition from
 * BaseSectionAdapter turns a flat position into a section and an in-section index, with -1 meaning
 * the title row. GetItemViewType maps the view model's section and item kinds onto the private
 * ViewTypes codes, OnCreateViewHolder inflates one layout per code, and OnBindViewHolder fills
 * that holder from the view model. Each bound row's root view reports taps to ItemClicked, which
 * finds the row again and runs the order command for the action button row.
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
    public class BottleChecklistAdapter : BaseSectionAdapter
    {
        #region Top Level Constructs
        /// <summary>
        /// Private codes shared by GetItemViewType and OnCreateViewHolder. A code returned by one
        /// must also be handled by the other, because OnCreateViewHolder returns null for any code
        /// it does not list.
        /// </summary>
        class ViewTypes
        {
            /// <summary>
            /// View type for section headers.
            /// </summary>
            public const int Section = 1;
            /// <summary>
            /// View type for a display drop down with label and hint.
            /// </summary>
            public const int DisplayFilterType = 2;
            /// <summary>
            /// View type for bottle display.
            /// </summary>
            public const int BottleChecklist = 3;
            /// <summary>
            /// View type for empty list placeholder.
            /// </summary>
            public const int Empty = 4;
            /// <summary>
            /// View type for action button.
            /// </summary>
            public const int ActionButton = 5;
            /// <summary>
            /// View type for header placeholder.
            /// </summary>
            public const int Header = 6;
        }
        #endregion

        #region Fields
        /// <summary>
        /// Set once in the constructor. It supplies the sections, the per-section counts, the item
        /// kinds and the data bound into every row.
        /// </summary>
        BottleChecklistViewModel _viewModel = default;
        /// <summary>
        /// Held only so ItemClicked can turn a tapped view back into its adapter position.
        /// </summary>
        RecyclerView _recyclerView = default;
        #endregion

        #region Constructors
        public BottleChecklistAdapter(RecyclerView parent, BottleChecklistViewModel viewModel)
        {
            _recyclerView = parent;
            _viewModel = viewModel;
        }
        #endregion

        #region Properties
        public override int NumberOfSections => _viewModel.NumberOfSections();

        /// <summary>
        /// One title row per section plus all of that section's items. For two sections holding 3
        /// and 0 items, the count is 2 + 3 + 0 = 5. The projection is used only to pass each
        /// section's index to GetItemCountInSection.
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
            // An index of -1 marks the section's own title row rather than one of its items.
            GetSectionAndIndexbyPosition(position, out int section, out int index);

            if (holder is Adapters.ViewHolders.BaseViewHolder baseHolder)
            {
                // Holders are recycled and rebound many times. Removing the handler before adding
                // it keeps one subscription per root view instead of adding another on every bind.
                baseHolder.Parent.Click -= ItemClicked;
                baseHolder.Parent.Click += ItemClicked;
            }
            #endregion

            #region Layout Bind
            if (-1 == index)
            {
                // The section's own type picks its header layout. GetItemViewType makes the same
                // choice, so each cast below matches the holder that was created for this
                // position.
                var data = _viewModel.GetSectionItem(section);

                switch (data.Type)
                {
                    case BottleChecklistFormSectionType.Header:
                        {
                            (holder as BottleChecklistHeaderViewHolder)
                                .Configure(_viewModel.SampleEventInfo);
                        }
                        break;
                    default:
                        {
                            // A null or empty title sets the view to Gone, so the row takes no
                            // space.
                            var title = _viewModel.Sections[section].Title;

                            (holder as SectionViewHolder).Title.Text = title;
                            (holder as SectionViewHolder).Title.Visibility = string.IsNullOrEmpty(title) ? global::Android.Views.ViewStates.Gone : global::Android.Views.ViewStates.Visible;
                        }
                        break;
                }

            }
            else
            {
                // When the item type is null, no case runs and the holder is not configured here.
                var viewtype = _viewModel.FormItemTypeAt(section, index);
                if (viewtype != null)
                {
                    switch (viewtype)
                    {
                        // The two labels are the segment captions, and the view model's index
                        // picks which segment shows as selected.
                        case BottleChecklistFormItemType.DisplayFilterType:
                            (holder as SegmentSelectionViewHolder)
                                .Configure("Based on COC",
                                    "Based on Quote",
                                    _viewModel.BottlesBasedOffSegmentIndex);
                            break;
                        // The in-section index is used directly as the list index. The rows of
                        // this section must therefore line up one-to-one with
                        // CurrentDisplayBottles, starting at 0.
                        case BottleChecklistFormItemType.BottleChecklist:
                            (holder as BottleChecklistViewHolder)
                                .Configure(_viewModel.CurrentDisplayBottles[index], index);
                            break;
                        case BottleChecklistFormItemType.EmptyChecklist:
                            (holder as EmptyContentViewHolder)
                                .Configure(Resource.Drawable.no_bottle_bag, "There are no bottles available.");
                            break;
                        case BottleChecklistFormItemType.ActionButton:
                            (holder as ActionButtonViewHolder)
                                .Configure("I need to order bottles");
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
                case ViewTypes.Section:
                    return new SectionViewHolder(inflator.Inflate(Resource.Layout.cell_interaction_appearance_header, parent, false));
                case ViewTypes.Header:
                    return new BottleChecklistHeaderViewHolder(inflator.Inflate(Resource.Layout.cell_bottle_checklist_header, parent, false));
                case ViewTypes.DisplayFilterType:
                    return new SegmentSelectionViewHolder(inflator.Inflate(Resource.Layout.cell_segment_selection, parent, false));
                case ViewTypes.BottleChecklist:
                    return new BottleChecklistViewHolder(inflator.Inflate(Resource.Layout.cell_bottle_display_minimal_replenish, parent, false));
                case ViewTypes.Empty:
                    return new EmptyContentViewHolder(inflator.Inflate(Resource.Layout.cell_empty_content, parent, false));
                case ViewTypes.ActionButton:
                    return new ActionButtonViewHolder(inflator.Inflate(Resource.Layout.cell_action_button, parent, false));
                default: break;
            }
            // Reached for any code not listed above, so the caller gets null.
            return null;
        }

        /// <summary>
        /// Repeats the branching of OnBindViewHolder, so the code chosen here always leads to the
        /// holder type that the bind step casts to.
        /// </summary>
        public override int GetItemViewType(int position)
        {
            GetSectionAndIndexbyPosition(position, out int section, out int index);

            #region Layout Bind
            if (-1 == index)
            {
                var data = _viewModel.GetSectionItem(section);

                switch (data.Type)
                {
                    case BottleChecklistFormSectionType.Header:
                        {
                            return ViewTypes.Header;
                        }
                    default:
                        {
                            return ViewTypes.Section;
                        }
                }
            }
            else
            {
                var viewtype = _viewModel.FormItemTypeAt(section, index);
                if (viewtype != null)
                {
                    switch (viewtype)
                    {
                        case BottleChecklistFormItemType.DisplayFilterType:
                            return ViewTypes.DisplayFilterType;
                        case BottleChecklistFormItemType.BottleChecklist:
                            return ViewTypes.BottleChecklist;
                        case BottleChecklistFormItemType.EmptyChecklist:
                            return ViewTypes.Empty;
                        case BottleChecklistFormItemType.ActionButton:
                            return ViewTypes.ActionButton;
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
            // The position is read from the view's current place in the list, not from a stored
            // value, so it stays correct after the holder is recycled for another row.
            int position = _recyclerView.GetChildAdapterPosition(parent);
            GetSectionAndIndexbyPosition(position, out int section, out int index);

            // Taps on title rows are ignored.
            if (-1 == index) return;

            var viewtype = _viewModel.FormItemTypeAt(section, index);
            if (viewtype != null)
            {
                switch (viewtype)
                {
                    case BottleChecklistFormItemType.ActionButton:
                        // Only the action button row reacts. It runs the order command with a null
                        // parameter, and every other item kind ignores the tap.
                        _viewModel.DoOrderBottleCommand.Execute(null);
                        break;
                    default: break;
                }
            }
        }
        #endregion

    }
}
