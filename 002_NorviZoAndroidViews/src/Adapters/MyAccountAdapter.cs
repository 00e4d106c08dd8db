/*
 * Shows the signed-in user's account details as a sectioned RecyclerView list. Each section has a
 * header row followed by form rows, which are plain values (name, email, phone, office), a region
 * value with a Change button, or disclosure rows for notification and location settings.
 * GetItemViewType and OnBindViewHolder both split the adapter position into a section and an index
 * within it, with index -1 for headers. They then ask the view model for the form item type. Taps
 * on disclosure rows go through ItemClicked to view model commands, while the region button calls
 * a handler supplied by the creator.
 */
using System;
using System.Linq;
using AndroidX.RecyclerView.Widget;
using Android.Views;
using NorviZo.Android.Views.Adapters.ViewHolders;
using NorviZo.BusinessLogicLayer.ViewModels;
using RecyclerView = AndroidX.RecyclerView.Widget.RecyclerView;

namespace NorviZo.Android.Views.Adapters
{
    public class MyAccountAdapter : BaseSectionAdapter
    {
        private RecyclerView _recyclerView;
        private MyAccountViewModel _viewModel;
        /// <summary>
        /// Supplied by the caller and passed unchanged to the Region row's button, so the
        /// region-change flow lives outside this adapter.
        /// </summary>
        EventHandler _changeRegionHandler;

        public MyAccountAdapter(RecyclerView recyclerView, MyAccountViewModel viewModel, EventHandler changeRegionHandler)
        {
            _recyclerView = recyclerView;
            _viewModel = viewModel;
            _changeRegionHandler = changeRegionHandler;
        }

        public override int NumberOfSections => _viewModel.NumberOfSections();
        /// <summary>
        /// Adds one header row per section to the items in all sections. For example, sections with
        /// 5, 1 and 2 items give 3 + 8 = 11 rows.
        /// </summary>
        public override int ItemCount => _viewModel.NumberOfSections() + _viewModel.Sections.Select((s, i) => new { s, index = i }).Select(x => GetItemCountInSection(x.index)).Sum();
        public override int GetItemCountInSection(int section) => _viewModel.GetItemsCount(section);

        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            int section = -1;
            int index = -1;
            // Index -1 marks the section's header row.
            GetSectionAndIndexbyPosition(position, out section, out index);
            var holderBase = holder as BaseViewHolder;
            if (holderBase != null)
            {
                // Holders are reused across positions, so the handler is unsubscribed before
                // subscribing. This keeps exactly one ItemClicked subscription per holder however
                // often it is rebound.
                holderBase.Parent.Click -= ItemClicked;
                holderBase.Parent.Click += ItemClicked;
            }

            // Header rows show only the section title and skip the form-item lookup.
            if (-1 == index)
            {
                (holder as SectionViewHolder).Title.Text = _viewModel.Sections[section].Title;
                return;
            }
            
            // A null item type leaves the holder unconfigured.
            var itemType = _viewModel.FormItemTypeAt(section, index);
            if (itemType.HasValue)
            {
                switch (itemType.Value)
                {
                    case BusinessLogicLayer.DTO.Form.MyAccountFormItemType.FirstName:
                        (holder as ValueViewHolder).Configure("First Name", _viewModel.FirstName);
                        break;
                    case BusinessLogicLayer.DTO.Form.MyAccountFormItemType.LastName:
                        (holder as ValueViewHolder).Configure("Last Name", _viewModel.LastName);
                        break;
                    case BusinessLogicLayer.DTO.Form.MyAccountFormItemType.Email:
                        (holder as ValueViewHolder).Configure("Email", _viewModel.Email);
                        break;
                    case BusinessLogicLayer.DTO.Form.MyAccountFormItemType.Mobile:
                        (holder as ValueViewHolder).Configure("Mobile", _viewModel.Mobile);
                        break;
                    case BusinessLogicLayer.DTO.Form.MyAccountFormItemType.Office:
                        (holder as ValueViewHolder).Configure("Office", _viewModel.Office);
                        break;
                    case BusinessLogicLayer.DTO.Form.MyAccountFormItemType.Region:
                        (holder as ValueButtonViewHolder).Configure("Region", "Change", _viewModel.Region, _changeRegionHandler);
                        break;
                    case BusinessLogicLayer.DTO.Form.MyAccountFormItemType.Notifications:
                        (holder as ValueDisclosureViewHolder).Configure("Notifications", _viewModel.NotificationStatus);
                        break;
                    case BusinessLogicLayer.DTO.Form.MyAccountFormItemType.LocationServices:
                        (holder as ValueDisclosureViewHolder).Configure("Location Services", _viewModel.LocationStatus);
                        break;
                }
            }
        }

        /// <summary>
        /// The viewType values come from GetItemViewType. Any other value returns null.
        /// </summary>
        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            var inflater = LayoutInflater.FromContext(parent.Context);

            switch (viewType)
            {
                case ViewTypes.Section:
                    return new SectionViewHolder(inflater.Inflate(Resource.Layout.partial_label_prompt_view, parent, false));
                case ViewTypes.Value:
                    return new ValueViewHolder(inflater.Inflate(Resource.Layout.partial_value_cell, parent, false));
                case ViewTypes.ValueButton:
                    return new ValueButtonViewHolder(inflater.Inflate(Resource.Layout.partial_value_button_cell, parent, false));
                case ViewTypes.ValueDisclosure:
                    return new ValueDisclosureViewHolder(inflater.Inflate(Resource.Layout.partial_value_disclosure_cell, parent, false));
            }

            return null;
        }

        /// <summary>
        /// The Value, ValueButton and ValueDisclosure groupings here must match the holder casts in
        /// OnBindViewHolder. A mismatch makes the cast there yield null.
        /// </summary>
        public override int GetItemViewType(int position)
        {
            int section = -1;
            int index = -1;
            GetSectionAndIndexbyPosition(position, out section, out index);
            if (-1 == index)
            {
                return ViewTypes.Section;
            }

            var itemType = _viewModel.FormItemTypeAt(section, index);
            if (itemType.HasValue)
            {
                switch (itemType.Value)
                {
                    case BusinessLogicLayer.DTO.Form.MyAccountFormItemType.FirstName:
                    case BusinessLogicLayer.DTO.Form.MyAccountFormItemType.LastName:
                    case BusinessLogicLayer.DTO.Form.MyAccountFormItemType.Email:
                    case BusinessLogicLayer.DTO.Form.MyAccountFormItemType.Mobile:
                    case BusinessLogicLayer.DTO.Form.MyAccountFormItemType.Office:
                        // The five plain text fields share one layout and differ only in label and
                        // value.
                        return ViewTypes.Value;
                    case BusinessLogicLayer.DTO.Form.MyAccountFormItemType.Region:
                        return ViewTypes.ValueButton;
                    case BusinessLogicLayer.DTO.Form.MyAccountFormItemType.Notifications:
                    case BusinessLogicLayer.DTO.Form.MyAccountFormItemType.LocationServices:
                        return ViewTypes.ValueDisclosure;
                }
            }

            // Positions with no item type defer to the base adapter.
            return base.GetItemViewType(position);
        }

        private void ItemClicked(object sender, EventArgs args)
        {
            var view = sender as View;
            // The position is read at click time from the view, so it stays correct after the
            // holder is rebound to another row.
            int index = _recyclerView.GetChildAdapterPosition(view);
            int section = -1;
            int row = -1;
            GetSectionAndIndexbyPosition(index, out section, out row);
            // Taps on section headers do nothing.
            if (-1 == row)
            {
                return;
            }

            var itemType = _viewModel.FormItemTypeAt(section, row);
            if (itemType.HasValue)
            {
                // Only the two disclosure rows react to taps. Every other item type is ignored
                // here, and the Region row acts through its own button handler.
                switch (itemType.Value)
                {
                    case BusinessLogicLayer.DTO.Form.MyAccountFormItemType.Notifications:
                        _viewModel.DoNotificationSettingsCommand.Execute(null);
                        break;
                    case BusinessLogicLayer.DTO.Form.MyAccountFormItemType.LocationServices:
                        _viewModel.DoLocationSettingsCommand.Execute(null);
                        break;
                }
            }
        }

        /// <summary>
        /// Section uses 0 here. The values must stay distinct and agree between GetItemViewType and
        /// OnCreateViewHolder.
        /// </summary>
        private class ViewTypes
        {
            public const int Section = 0;
            public const int Value = 1;
            public const int ValueDisclosure = 2;
            public const int ValueButton = 3;
        }
    }
}
