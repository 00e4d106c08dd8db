/*
 * Presents the bottle order form in a RecyclerView, using OrderBottleViewModel. Each section gives
 * one title row followed by its items. GetSectionAndIndexbyPosition splits a flat position into a
 * section and an in-section index, with -1 meaning the title row. GetItemViewType turns the view
 * model's BottleOrderFormItemType into a ViewTypes code, OnCreateViewHolder inflates the matching
 * layout, and OnBindViewHolder fills it with bottles, address, required-days text, notes, the
 * order button or an empty-list placeholder. Each bound row's root view sends taps to ItemClicked,
 * which works out the tapped row's section, index and item type.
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
    public class OrderBottleAdapter : BaseSectionAdapter
    {
        #region Top Level Constructs
        /// <summary>
        /// GetItemViewType and OnCreateViewHolder share these values. Address and DeliveryDate both
        /// map to Input, so they reuse the same holder kind.
        /// </summary>
        class ViewTypes
        {
            /// <summary>
            /// View type for section headers.
            /// </summary>
            public const int Section = 1;
            /// <summary>
            /// View type for bottle item display.
            /// </summary>
            public const int BorderedBottleDisplayWithStepper = 2;
            /// <summary>
            /// View type for input of text.
            /// </summary>
            public const int Input = 3;
            /// <summary>
            /// View type for multiline input
            /// </summary>
            public const int MultilineInput = 4;
            /// <summary>
            /// View type for button
            /// </summary>
            public const int Button = 5;
            /// <summary>
            /// View type to display as empty.
            /// </summary>
            public const int Empty = 6;
        }
        #endregion

        #region Fields
        /// <summary>
        /// Held only so ItemClicked can map a tapped view back to its adapter position.
        /// </summary>
        RecyclerView _recyclerView = default;
        /// <summary>
        /// Set once in the constructor. It supplies the sections, the counts, the item kinds and
        /// the form values shown in each row.
        /// </summary>
        OrderBottleViewModel _viewModel = default;
        #endregion

        #region Constructors
        public OrderBottleAdapter(RecyclerView parent, OrderBottleViewModel viewModel)
        {
            _recyclerView = parent;
            _viewModel = viewModel;
        }
        #endregion

        #region Properties
        public override int NumberOfSections => _viewModel.NumberOfSections();

        /// <summary>
        /// One title row per section plus every section's items. Three sections holding 4, 2 and 1
        /// items give 3 + 4 + 2 + 1 = 10 rows.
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
                // Removing the handler before adding it means a holder rebound many times keeps a
                // single subscription to ItemClicked.
                baseHolder.Parent.Click -= ItemClicked;
                baseHolder.Parent.Click += ItemClicked;
            }
            #endregion

            #region Layout Bind
            if (-1 == index)
            {
                // Every title row uses SectionViewHolder, matching the single Section code that
                // GetItemViewType returns for index -1. A null or empty title hides the view.
                var title = _viewModel.Sections[section].Title;

                (holder as SectionViewHolder).Title.Text = title;
                (holder as SectionViewHolder).Title.Visibility = string.IsNullOrEmpty(title) ? global::Android.Views.ViewStates.Gone : global::Android.Views.ViewStates.Visible;
            }
            else
            {
                // When the item type is null, no case runs and the holder is not configured.
                var viewtype = _viewModel.FormItemTypeAt(section, index);
                if (viewtype != null)
                {
                    switch (viewtype)
                    {
                        // The in-section index doubles as the index into Bottles, so the bottle
                        // rows of this section must match that list in order, starting at 0. The
                        // holder also receives this adapter.
                        case BottleOrderFormItemType.Bottle:
                            (holder as BottleStepperViewHolder)
                                .Configure(_viewModel.Bottles[index], index, this);
                            break;
                        // Address and required days share InputViewHolder. They differ only in
                        // label, hint, current value and keyboard input type, which is plain text
                        // here.
                        case BottleOrderFormItemType.Address:
                            (holder as InputViewHolder)
                                .Configure("Address",
                                "Delivery Address", 
                                _viewModel.Address, 
                                global::Android.Text.InputTypes.ClassText);
                            break;
                        // Numeric input type, since the value is entered as a number of days
                        // rather than a date.
                        case BottleOrderFormItemType.DeliveryDate:
                            (holder as InputViewHolder)
                                .Configure("When are they required? *", 
                                "Enter days",
                                _viewModel.RequiredDateString, 
                                global::Android.Text.InputTypes.ClassNumber);
                            break;
                        case BottleOrderFormItemType.Notes:
                            (holder as MultilineViewHolder)
                                .Configure("Notes", 
                                "Add Notes",
                                _viewModel.Notes, 
                                global::Android.Text.InputTypes.ClassText);
                            break;
                        // The button holder receives the order command and the view model's busy
                        // flag along with its caption.
                        case BottleOrderFormItemType.ActionButton:
                            (holder as ActivityButtonViewHolder).Configure("Order Bottles",
                                _viewModel.DoOrderBottleCommand, _viewModel.IsBusy);
                            break;
                        // Placeholder row with an image and message, shown when the view model
                        // reports no bottles.
                        case BottleOrderFormItemType.EmptyBottles:
                            (holder as EmptyContentViewHolder)
                                .Configure(Resource.Drawable.no_bottle_bag,"There are no bottles available.");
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
                case ViewTypes.BorderedBottleDisplayWithStepper:
                    return new BottleStepperViewHolder(inflator.Inflate(Resource.Layout.cell_bottle_display_with_stepper, parent, false));
                case ViewTypes.MultilineInput:
                    return new MultilineViewHolder(inflator.Inflate(Resource.Layout.cell_multiline, parent, false));
                case ViewTypes.Input:
                    return new InputViewHolder(inflator.Inflate(Resource.Layout.cell_input, parent, false));
                case ViewTypes.Button:
                    return new ActivityButtonViewHolder(inflator.Inflate(Resource.Layout.cell_activity_button, parent, false));                
                case ViewTypes.Empty:
                    return new EmptyContentViewHolder(inflator.Inflate(Resource.Layout.cell_empty_content, parent, false));
                default: break;
            }
            // Reached for any code not listed above, so the caller gets null.
            return null;
        }

        public override int GetItemViewType(int position)
        {
            GetSectionAndIndexbyPosition(position, out int section, out int index);

            #region Layout Bind
            // All title rows share one layout, unlike forms whose first section uses a special
            // header.
            if (-1 == index)
            {
                return ViewTypes.Section;
            }
            else
            {
                // These cases must stay in step with the casts in OnBindViewHolder. For example,
                // Notes returns MultilineInput so that the bind step receives a
                // MultilineViewHolder.
                var viewtype = _viewModel.FormItemTypeAt(section, index);
                if (viewtype != null)
                {
                    switch (viewtype)
                    {
                        case BottleOrderFormItemType.Bottle:
                            return ViewTypes.BorderedBottleDisplayWithStepper;
                        case BottleOrderFormItemType.Address:
                            return ViewTypes.Input;
                        case BottleOrderFormItemType.DeliveryDate:
                            return ViewTypes.Input;
                        case BottleOrderFormItemType.Notes:
                            return ViewTypes.MultilineInput;
                        case BottleOrderFormItemType.ActionButton:
                            return ViewTypes.Button;
                        case BottleOrderFormItemType.EmptyBottles:
                            return ViewTypes.Empty;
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
            // The position is taken from the view's current place in the list, so it follows the
            // holder even after recycling.
            int position = _recyclerView.GetChildAdapterPosition(parent);
            GetSectionAndIndexbyPosition(position, out int section, out int index);

            // Taps on title rows stop here.
            if (-1 == index) return;

            var viewtype = _viewModel.FormItemTypeAt(section, index);
        }
        #endregion

    }
}
