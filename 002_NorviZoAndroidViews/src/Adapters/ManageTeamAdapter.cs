/*
 * Shows the manage-team form as a sectioned RecyclerView list whose rows are section headers, an
 * invite-by-email row, pending invitations and team users. GetItemViewType asks the view model for
 * the form item type and maps it to an integer view type. OnCreateViewHolder turns that integer
 * into an inflated holder, and OnBindViewHolder fills the holder from the view model. Each of
 * these methods first turns the flat adapter position into a section and an index within that
 * section, where index -1 marks the header row.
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
    public class ManageTeamAdapter : BaseSectionAdapter
    {
        private RecyclerView _recyclerView;
        private ManageTeamViewModel _viewModel;

        public ManageTeamAdapter(RecyclerView recyclerView, ManageTeamViewModel viewModel)
        {
            _recyclerView = recyclerView;
            _viewModel = viewModel;
        }

        public override int NumberOfSections => _viewModel.NumberOfSections();
        /// <summary>
        /// Counts one header row per section plus that section's items. For example, sections with
        /// 1, 2 and 4 items give 3 + 7 = 10 rows.
        /// </summary>
        public override int ItemCount => _viewModel.NumberOfSections() + _viewModel.Sections.Select((s, i) => new { s, index = i }).Select(x => GetItemCountInSection(x.index)).Sum();
        public override int GetItemCountInSection(int section) => _viewModel.GetItemsCount(section);

        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            int section = -1;
            int index = -1;
            // Index -1 means the position falls on the section's header rather than on one of its
            // items.
            GetSectionAndIndexbyPosition(position, out section, out index);
            var holderBase = holder as BaseViewHolder;
            if (holderBase != null)
            {
                // Holders are recycled and bound many times, so the handler is removed before it
                // is added again. Otherwise each rebind would stack one more ItemClicked
                // subscription.
                holderBase.Parent.Click -= ItemClicked;
                holderBase.Parent.Click += ItemClicked;
            }

            // Header rows only carry the section title, and GetItemViewType gives them a
            // SectionViewHolder.
            if (-1 == index)
            {
                (holder as SectionViewHolder).Title.Text = _viewModel.Sections[section].Title;
                return;
            }
            
            // When the view model reports no item type, the holder is left as it was.
            var itemType = _viewModel.FormItemTypeAt(section, index);
            if (itemType.HasValue)
            {
                switch (itemType.Value)
                {
                    case BusinessLogicLayer.DTO.Form.ManageTeamFormItemType.InviteUser:
                        (holder as AddEmailViewHolder).Configure("Add email address", "Send", _viewModel.InviteUserEmail, _viewModel.DoInviteUserCommand);
                        break;
                    case BusinessLogicLayer.DTO.Form.ManageTeamFormItemType.PendingUser:
                        (holder as ResendInvitationViewHolder).Configure(_viewModel.PendingUsers[index]);
                        break;
                    case BusinessLogicLayer.DTO.Form.ManageTeamFormItemType.UserDetail:
                        // Only the first user row in its section gets a border.
                        var showBorder = index == 0;
                        (holder as UserDisplayViewHolder).Configure(_viewModel.Users[index], showBorder);
                        break;
                }
            }
        }

        /// <summary>
        /// The view type values come from GetItemViewType below. A value not listed here gives
        /// null.
        /// </summary>
        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            var inflater = LayoutInflater.FromContext(parent.Context);

            switch (viewType)
            {
                case ViewTypes.Section:
                    return new SectionViewHolder(inflater.Inflate(Resource.Layout.partial_label_prompt_view, parent, false));
                case ViewTypes.AddEmail:
                    return new AddEmailViewHolder(inflater.Inflate(Resource.Layout.partial_add_email_cell, parent, false));
                case ViewTypes.ResendInvitation:
                    return new ResendInvitationViewHolder(inflater.Inflate(Resource.Layout.partial_pending_user_cell, parent, false));
                case ViewTypes.UserDisplay:
                    return new UserDisplayViewHolder(inflater.Inflate(Resource.Layout.partial_team_user_view, parent, false));
            }

            return null;
        }

        /// <summary>
        /// Must return the same ViewTypes value for a position that OnBindViewHolder expects, or
        /// the casts in binding give null holders.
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
                    case BusinessLogicLayer.DTO.Form.ManageTeamFormItemType.InviteUser:
                        return ViewTypes.AddEmail;
                    case BusinessLogicLayer.DTO.Form.ManageTeamFormItemType.PendingUser:
                        return ViewTypes.ResendInvitation;
                    case BusinessLogicLayer.DTO.Form.ManageTeamFormItemType.UserDetail:
                        return ViewTypes.UserDisplay;
                }
            }

            // Rows with no known item type fall back to the base adapter's view type.
            return base.GetItemViewType(position);
        }

        private void ItemClicked(object sender, EventArgs args)
        {
            var view = sender as View;
            // Turns the clicked view back into its current adapter position and then into a
            // section and row.
            int index = _recyclerView.GetChildAdapterPosition(view);
            int section = -1;
            int row = -1;
            GetSectionAndIndexbyPosition(index, out section, out row);
        }

        /// <summary>
        /// The constants only need to be distinct from one another and to agree between
        /// GetItemViewType and OnCreateViewHolder.
        /// </summary>
        private class ViewTypes
        {
            public const int Section = 1;
            public const int AddEmail = 2;
            public const int ResendInvitation = 3;
            public const int UserDisplay = 4;
        }
    }
}
