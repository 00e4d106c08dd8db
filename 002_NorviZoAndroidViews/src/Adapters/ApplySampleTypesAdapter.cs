/*
 * Drives a RecyclerView form with one matrix row per selected sample type and an apply button, all
 * read from ApplySampleTypesViewModel. FormItemTypeAt tells the adapter which form item sits at
 * each index. That same lookup feeds GetItemViewType, OnCreateViewHolder and OnBindViewHolder, so
 * each row gets a matching holder. Tapping a matrix row opens a picker whose choice runs that
 * item's command, and the button asks for confirmation before the view model applies the types.
 * Any change to SelectedSampleTypes reloads the whole list until CleanUp detaches that handler.
 */
using System.Collections.Generic;
using Android.Content;
using Android.Text;
using Android.Views;
using AndroidX.Fragment.App;
using AndroidX.RecyclerView.Widget;
using NorviZo.Android.Views.Adapters.ViewHolders;
using NorviZo.Android.Views.Alerts;
using NorviZo.Android.Views.Extensions;
using NorviZo.Android.Views.Fragments;
using NorviZo.BusinessLogicLayer.DTO.Form;
using NorviZo.BusinessLogicLayer.Models;
using NorviZo.BusinessLogicLayer.ViewModelItemWrappers;
using NorviZo.BusinessLogicLayer.ViewModels;
using Java.Lang;
using MvvmCross.Commands;
using System.Collections.Specialized;
using System.Linq;
using static NorviZo.Android.Views.Alerts.AlertFragment;

namespace NorviZo.Android.Views.Adapters
{
    public class ApplySampleTypesAdapter : BaseSectionAdapter
    {
        private ApplySampleTypesViewModel _viewModel;
        /// <summary>
        /// ItemClicked uses this to turn a tapped row view back into an adapter position.
        /// </summary>
        private RecyclerView _recyclerView;
        /// <summary>
        /// Shows both the sub-matrix picker and the confirmation sheet.
        /// </summary>
        private FragmentManager _fragmentManager;

        /// <summary>
        /// GetItemViewType returns these numbers, and OnCreateViewHolder must build a holder for
        /// each one, otherwise it returns null.
        /// </summary>
        private class ViewTypes
        {
            public const int SubMatrixDropdown = 0;
            public const int ActivityButton = 1;
        }

        public ApplySampleTypesAdapter(RecyclerView parent, ApplySampleTypesViewModel viewModel, FragmentManager fragmentManager)
        {
            _recyclerView = parent;
            _viewModel = viewModel;
            _fragmentManager = fragmentManager;

            // The view model's collection holds a reference to this adapter until CleanUp removes
            // the handler.
            _viewModel.SelectedSampleTypes.CollectionChanged += ViewModelCollectionChanged;
        }

        /// <summary>
        /// Removes the only handler the constructor attached, so it must be called before the
        /// adapter is dropped.
        /// </summary>
        public void CleanUp()
        {
            _viewModel.SelectedSampleTypes.CollectionChanged -= ViewModelCollectionChanged;
        }

        public override int NumberOfSections => _viewModel.NumberOfSections();

        /// <summary>
        /// Adds up the item counts of every section the view model reports, with no header rows, so
        /// one section of 3 items gives 3 rows.
        /// </summary>
        public override int ItemCount => Enumerable.Range(0, _viewModel.NumberOfSections()).Sum(s => GetItemCountInSection(s));

        public override int GetItemCountInSection(int section)
        {
            return _viewModel.GetItemsCount(section);
        }

        /// <summary>
        /// Flattens the list so that every position lands in section 0 with index equal to the
        /// position: position 2 gives section 0, index 2. No position maps to a header.
        /// </summary>
        public override void GetSectionAndIndexbyPosition(int position, out int section, out int index)
        {
            section = 0;
            index = position;
        }

        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            GetSectionAndIndexbyPosition(position, out int section, out int index);

            if (holder is BaseViewHolder baseViewHolder)
            {
                // Holders are recycled, so the handler is removed before being added again.
                // Without the removal a row would collect one handler per bind and run ItemClicked
                // several times per tap.
                baseViewHolder.Parent.Click -= ItemClicked;
                baseViewHolder.Parent.Click += ItemClicked;
            }

            var itemType = _viewModel.FormItemTypeAt(section, index);
            if (itemType.HasValue)
            {
                switch(itemType.Value)
                {
                    case ApplySampleTypesFormItemType.DefaultSampleType:
                        {
                            // The row index is used directly as the position in
                            // SelectedSampleTypes, so row 0 shows SelectedSampleTypes[0], row 1
                            // shows [1], and so on.
                            var item = _viewModel.SelectedSampleTypes[index];
                            var title = $"{item.Matrix.Code} Matrix";

                            ((MatrixSelectionViewHolder)holder).Configure(title, item.SelectedSubMatrix);
                        }
                        break;
                    // The button does not apply anything at once: its command opens the
                    // confirmation sheet, and IsBusy is passed through to the holder.
                    case ApplySampleTypesFormItemType.Save:
                        {
                            ((ActivityButtonViewHolder)holder).Configure("Apply to Samples", new MvxCommand(PresentConfirmationAlert), _viewModel.IsBusy);
                        }
                        break;
                }
            }
        }

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            var inflater = LayoutInflater.FromContext(parent.Context);

            switch (viewType)
            {
                case ViewTypes.SubMatrixDropdown:
                    return new MatrixSelectionViewHolder(inflater.Inflate(Resource.Layout.SampleEventMatrixDropdown, parent, false));
                case ViewTypes.ActivityButton: 
                    return new ActivityButtonViewHolder(inflater.Inflate(Resource.Layout.ActivityButton, parent, false));
            }

            // Reached for any view type that has no case above.
            return null;
        }

        public override int GetItemViewType(int position)
        {
            GetSectionAndIndexbyPosition(position, out int section, out int index);

            var itemType = _viewModel.FormItemTypeAt(section, index);
            if (itemType.HasValue)
            {
                switch(itemType.Value)
                {
                    case ApplySampleTypesFormItemType.DefaultSampleType:
                        return ViewTypes.SubMatrixDropdown;
                    case ApplySampleTypesFormItemType.Save:
                        return ViewTypes.ActivityButton;
                }
            }

            // Positions whose form item type is missing or is neither of the two cases fall back
            // to the base class view type.
            return base.GetItemViewType(position);
        }

        private void ItemClicked(object sender, System.EventArgs args)
        {
            var view = sender as View;

            // Gives -1 when the view is not bound to an adapter position. Because index equals
            // position here, the check below catches that case.
            var position = _recyclerView.GetChildAdapterPosition(view);
            GetSectionAndIndexbyPosition(position, out int section, out int index);

            if (index == -1)
            {
                return;
            }

            var itemType = _viewModel.FormItemTypeAt(section, index);
            if (itemType.HasValue)
            {
                switch(itemType.Value)
                {
                    case ApplySampleTypesFormItemType.DefaultSampleType:
                        {
                            var item = _viewModel.SelectedSampleTypes[index];

                            // The picker lists the item's sub-matrices labelled by their
                            // description, and the chosen one is passed to that item's
                            // DoSampleTypeSelectedCommand.
                            var fragment = SelectItemFragment<SubMatrixInfo>.NewInstance(item.Submatrices, view.Context, GetDescriptionForSubMatrix, item.DoSampleTypeSelectedCommand);
                            fragment.Show(_fragmentManager, "MatrixSelect");
                        }
                        break;
                }
            }
        }

        private ISpanned GetDescriptionForSubMatrix(SubMatrixInfo subMatrix)
        {
            return subMatrix.Description.ToSpannedString();
        }

        private void PresentConfirmationAlert()
        {
            var alertActions = new List<ActionButton>();
            // Cancel carries no action, so only Confirm runs DoApplySampleTypes.
            var cancelAction = new ActionButton { Action = null, Title = "Cancel", Color = Resource.Color.colorOnSurface };
            var confirmAction = new ActionButton { Action = _viewModel.DoApplySampleTypes, Title = "Confirm", Color = Resource.Color.colorPrimary };

            alertActions.Add(cancelAction);
            alertActions.Add(confirmAction);

            var alertFragment = AlertFragment.NewInstance("Apply Matrix Types", "Are you sure you wish to apply these sample types to existing samples? This action will override any previous settings.\nDo you want to continue?", alertActions, Resource.Layout.AlertSheetLayout);
            alertFragment.Show(_fragmentManager, "apply_sample_types");
        }

        private void ViewModelCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Any add, remove, move or reset redraws every row, not only the changed ones.
            NotifyDataSetChanged();
        }
    }
}
