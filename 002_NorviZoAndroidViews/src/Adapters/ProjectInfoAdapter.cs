/*
 * Shows the project's details as a list of differently shaped rows, driven by the view model's
 * ListItems sequence of ProjectInfoItemType values. GetItemViewType folds those item kinds into
 * five layout types, OnCreateViewHolder inflates the matching holder class, and OnBindViewHolder
 * casts back to that class to fill it. The casts only hold while the three switches agree on each
 * item kind's layout. The whole list is redrawn whenever the view model raises DataChanged. Row
 * taps are routed through one shared handler, and only the Quote row acts on them.
 */
using Android.Views;
using AndroidX.RecyclerView.Widget;
using NorviZo.Android.Views.Adapters.ViewHolders;
using NorviZo.BusinessLogicLayer.DTO.Form;
using NorviZo.BusinessLogicLayer.ViewModels;
using Java.Lang;
using System;

namespace NorviZo.Android.Views.Adapters
{
    public class ProjectInfoAdapter : RecyclerView.Adapter
    {
        ProjectInfoViewModel _viewModel;
        /// <summary>
        /// Kept so a click handler can turn a tapped view back into an adapter position.
        /// </summary>
        RecyclerView _recyclerView;

        public ProjectInfoAdapter(ProjectInfoViewModel viewModel, RecyclerView recyclerView)
        {
            _viewModel = viewModel;
            _recyclerView = recyclerView;

            // Subscribed once per adapter; any view model change rebinds every visible row instead
            // of updating single items.
            _viewModel.DataChanged += (object sender, EventArgs e) => NotifyDataSetChanged();
        }

        public override int ItemCount
        {
            get
            {
                return _viewModel.ListItems.Count;
            }
        }

        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            var viewHolder = holder as BaseViewHolder;
            // A recycled holder is bound many times, so the handler is removed before it is added
            // again. Without the removal, each rebind would stack another subscription and one tap
            // would run ItemClick several times.
            viewHolder.Parent.Click -= ItemClick;
            viewHolder.Parent.Click += ItemClick;

            var item = _viewModel.ListItems[position];

            // Each cast depends on the holder type that GetItemViewType chose for this position.
            // For example, ProjectManager maps to ViewTypes.ProjectManager, which
            // OnCreateViewHolder builds as a ProjectManagerViewHolder.
            switch(item)
            {
                case ProjectInfoItemType.ProjectName:
                    var projectNameHolder = holder as ValueViewHolder;
                    projectNameHolder.Configure("Project Name", _viewModel.ProjectName);
                    break;
                case ProjectInfoItemType.ProjectManager:
                    var projectManagerHolder = holder as ProjectManagerViewHolder;
                    var projectManager = _viewModel.ProjectManager.Value;
                    projectManagerHolder.Configure("Project Manager", projectManager.Initials, projectManager.FullName, projectManager.Mobile);
                    break;
                case ProjectInfoItemType.Office:
                    var officeViewHolder = holder as ValueViewHolder;
                    officeViewHolder.Configure("Office", _viewModel.Office);
                    break;
                case ProjectInfoItemType.Lab:
                    var labViewHolder = holder as ValueViewHolder;
                    labViewHolder.Configure("Lab", _viewModel.Lab);
                    break;
                case ProjectInfoItemType.PurchaseOrder:
                    var poViewHolder = holder as ValueViewHolder;
                    poViewHolder.Configure("PO", _viewModel.PurchaseOrder);
                    break;
                case ProjectInfoItemType.SendResultsTo:
                    var sendResultsViewHolder = holder as NotificationCollectionViewHolder;
                    sendResultsViewHolder.Configure("Send results to", _viewModel.SendResultsTo);
                    break;
                case ProjectInfoItemType.SendInvoicesTo:
                    var sendInvoicesViewHolder = holder as NotificationCollectionViewHolder;
                    sendInvoicesViewHolder.Configure("Send invoices to", _viewModel.SendInvoicesTo);
                    break;
                case ProjectInfoItemType.AssignSamplers:
                    var assignedSamplersViewHolder = holder as AssignedSamplersViewHolder;
                    assignedSamplersViewHolder.Configure("Assigned Samplers", _viewModel.AssignedSamplers);
                    break;
                // This row is filled through the holder's Title and Value fields directly rather
                // than a Configure call. A quote identifier of 42 would read "Quote ID #42".
                case ProjectInfoItemType.Quote:
                    var quoteViewHolder = holder as ValueDisclosureViewHolder;
                    quoteViewHolder.Title.Text = "Quote";
                    quoteViewHolder.Value.Text = "Quote ID #" + _viewModel.QuoteIdentifier.Value;
                    break;
                case ProjectInfoItemType.ReviewRequired:
                    var reviewOfCocViewHolder = holder as ValueViewHolder;
                    reviewOfCocViewHolder.Configure("Review of COC required", _viewModel.ReviewCocRequired);
                    break;
            }
        }

        /// <summary>
        /// Several item kinds share one layout, such as Office, Lab, PurchaseOrder, ProjectName and
        /// ReviewRequired, which all use ViewTypes.Value. Their holders can therefore be recycled
        /// between those rows.
        /// </summary>
        public override int GetItemViewType(int position)
        {
            var item = _viewModel.ListItems[position];

            switch (item)
            {
                case ProjectInfoItemType.ProjectManager: return (int)ViewTypes.ProjectManager;
                case ProjectInfoItemType.SendResultsTo:
                case ProjectInfoItemType.SendInvoicesTo: return (int)ViewTypes.NotificationEmails;
                case ProjectInfoItemType.AssignSamplers: return (int)ViewTypes.AssignedSamplers;
                case ProjectInfoItemType.ReviewRequired:
                case ProjectInfoItemType.Office:
                case ProjectInfoItemType.Lab:
                case ProjectInfoItemType.PurchaseOrder:
                case ProjectInfoItemType.ProjectName: return (int)ViewTypes.Value;
                case ProjectInfoItemType.Quote: return (int)ViewTypes.ValueDisclosure;
                default: return base.GetItemViewType(position);
            }
        }

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            var inflater = LayoutInflater.FromContext(parent.Context);

            switch (viewType)
            {
                case (int)ViewTypes.AssignedSamplers:
                    {
                        return new AssignedSamplersViewHolder(inflater.Inflate(Resource.Layout.item_assigned_samplers, parent, false));
                    }
                case (int)ViewTypes.NotificationEmails:
                    {
                        return new NotificationCollectionViewHolder(inflater.Inflate(Resource.Layout.item_send_emails, parent, false));
                    }
                case (int)ViewTypes.ProjectManager:
                    {
                        return new ProjectManagerViewHolder(inflater.Inflate(Resource.Layout.item_project_manager, parent, false));
                    }
                case (int)ViewTypes.Value:
                    {
                        return new ValueViewHolder(inflater.Inflate(Resource.Layout.item_project_value, parent, false));
                    }
                case (int)ViewTypes.ValueDisclosure:
                    {
                        return new ValueDisclosureViewHolder(inflater.Inflate(Resource.Layout.item_project_value_disclosure, parent, false));
                    }
                default: return null;
            }
        } 

        /// <summary>
        /// The tapped view's position is looked up at click time rather than captured at bind time,
        /// so it stays correct after rows shift. Taps on rows other than Quote are ignored.
        /// </summary>
        void ItemClick(object sender, EventArgs args)
        {
            var itemView = sender as View;
            var itemPosition = _recyclerView.GetChildAdapterPosition(itemView);
            // NoPosition comes back when the view no longer maps to an adapter position. Returning
            // here keeps that value from being used to index ListItems.
            if (itemPosition == RecyclerView.NoPosition)
            {
                return;
            }
            var item = _viewModel.ListItems[itemPosition];
            if (item == ProjectInfoItemType.Quote)
            {
                _viewModel.DoViewQuoteCommand.Execute(null);
            }
        }

        /// <summary>
        /// The constants link GetItemViewType to OnCreateViewHolder, so each value must be distinct
        /// within this adapter.
        /// </summary>
        class ViewTypes
        {
            public const int ProjectManager = 1;
            public const int Value = 2;
            public const int NotificationEmails = 3;
            public const int AssignedSamplers = 4;
            public const int ValueDisclosure = 5;
        }
    }
}
