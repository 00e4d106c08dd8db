/*
 * Builds the sectioned edit form for a sample event or template in a RecyclerView, taking every
 * field and command from EditSampleEventViewModel. The base class splits each position into a
 * section and an index, where index -1 marks a section's header row. FormItemTypeAt then names the
 * form item, and that one lookup picks the view type, the holder built and how it is configured.
 * Tapping a row either runs a view model command directly or opens a picker whose selection runs a
 * command. Changes to the selected sample types or to five observed values reload the whole list
 * until CleanUp detaches the handlers.
 */
using System;
using System.ComponentModel;
using System.Linq;
using Android.Content;
using Android.Graphics;
using Android.Text;
using Android.Views;
using AndroidX.Fragment.App;
using AndroidX.RecyclerView.Widget;
using NorviZo.Android.Views.Adapters.ViewHolders;
using NorviZo.Android.Views.Extensions;
using NorviZo.Android.Views.Fragments;
using NorviZo.BusinessLogicLayer.DTO.Form;
using NorviZo.BusinessLogicLayer.ViewModelItemWrappers;
using NorviZo.BusinessLogicLayer.ViewModels;
using Java.Lang;
using SQLite;
using static Android.Graphics.Paint;
using NorviZo.BusinessLogicLayer.Models;
using ICharSequence = Java.Lang.ICharSequence;
using System.Collections.Specialized;
using NorviZo.BusinessLogicLayer.ViewModels.Base;
using MvvmCross.Commands;
using AndroidX.AppCompat.App;

namespace NorviZo.Android.Views.Adapters
{
    public class EditSampleEventAdapter : BaseSectionAdapter
    {
        private EditSampleEventViewModel _viewModel;
        /// <summary>
        /// Its position lookup maps tapped views back to rows, and its Context supplies the
        /// fragment manager for the pickers.
        /// </summary>
        private RecyclerView _recyclerView;

        /// <summary>
        /// GetItemViewType and OnCreateViewHolder share these numbers. A number returned by the
        /// first but not built by the second would yield a null holder.
        /// </summary>
        private class ViewTypes
        {
            public const int Section = 0;
            public const int Value = 1;
            public const int Input = 2;
            public const int SamplerDropDown = 3;
            public const int SampleTypeSelectable = 4;
            public const int Toggle = 5;
            public const int ValueDisclosure = 6;
            public const int ActivityButton = 7;
            public const int SegmentCollection = 8;
            public const int SubMatrixDropdown = 9;
        }

        public EditSampleEventAdapter(RecyclerView parent, EditSampleEventViewModel viewModel)
        {
            _recyclerView = parent;
            _viewModel = viewModel;

            // Each subscription keeps this adapter reachable from the view model until CleanUp
            // removes the same handler.
            _viewModel.SelectedSampleTypes.CollectionChanged += ViewModelCollectionChanged;
            _viewModel.DefaultSampleTypeSegmentIndex.PropertyChanged += ViewModelPropertyChanged;
            _viewModel.SelectedPrimarySampler.PropertyChanged += ViewModelPropertyChanged;
            _viewModel.SelectedSecondarySampler.PropertyChanged += ViewModelPropertyChanged;
            _viewModel.AssignedAnalysisGroupStatus.PropertyChanged += ViewModelPropertyChanged;
            _viewModel.IsBiosecurityRisk.PropertyChanged += ViewModelPropertyChanged;
        }

        /// <summary>
        /// Must be called before the adapter is dropped. It removes all six handlers attached in
        /// the constructor, so the two lists must stay in step.
        /// </summary>
        public void CleanUp()
        {
            _viewModel.SelectedSampleTypes.CollectionChanged -= ViewModelCollectionChanged;
            _viewModel.DefaultSampleTypeSegmentIndex.PropertyChanged -= ViewModelPropertyChanged;
            _viewModel.SelectedPrimarySampler.PropertyChanged -= ViewModelPropertyChanged;
            _viewModel.SelectedSecondarySampler.PropertyChanged -= ViewModelPropertyChanged;
            _viewModel.AssignedAnalysisGroupStatus.PropertyChanged -= ViewModelPropertyChanged;
            _viewModel.IsBiosecurityRisk.PropertyChanged -= ViewModelPropertyChanged;
        }

        public override int NumberOfSections => _viewModel.NumberOfSections();

        /// <summary>
        /// Counts one header row per section plus the items of every section: sections holding 2
        /// and 3 items give 2 + 5 = 7 rows. The Select only pairs each section with its index so
        /// that GetItemCountInSection can be called.
        /// </summary>
        public override int ItemCount => _viewModel.NumberOfSections() + _viewModel.Sections.Select((s, i) => new { index = i, Section = s }).Sum(x => GetItemCountInSection(x.index));

        public override int GetItemCountInSection(int section)
        {
            return _viewModel.GetItemsCount(section);
        }

        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            // Relies on the base class mapping, which returns index -1 for a section header row.
            GetSectionAndIndexbyPosition(position, out int section, out int index);

            if (holder is BaseViewHolder baseViewHolder)
            {
                // Holders are recycled, so the handler is removed before being re-added. Otherwise
                // one row would gather several handlers and fire ItemClicked repeatedly.
                baseViewHolder.Parent.Click -= ItemClicked;
                baseViewHolder.Parent.Click += ItemClicked;
            }

            if (index == -1)
            {
                // configure as section header.
                var sectionHolder = holder as SectionViewHolder;
                // GetItemViewType returns Section for index -1, so this holder was built as a
                // SectionViewHolder. Its title comes from the section at that position.
                sectionHolder.Title.Text = _viewModel.Sections[section].Title;

                return;
            }

            var itemType = _viewModel.FormItemTypeAt(section, index);
            if (itemType.HasValue)
            {
                switch(itemType.Value)
                {
                    // Input rows are given the view model's value object along with a label, a
                    // hint and the Android input type that sets the keyboard.
                    case EditSampleEventFormItemType.TemplateName:
                        ((InputViewHolder)holder).Configure("Template Name *", "Enter Template Name", _viewModel.SampleEventTemplateName, global::Android.Text.InputTypes.ClassText);
                        break;
                    case EditSampleEventFormItemType.SiteName:
                        ((InputViewHolder)holder).Configure("Site Name *", "Enter Site Name", _viewModel.SampleEventName, global::Android.Text.InputTypes.ClassText);
                        break;
                    case EditSampleEventFormItemType.PrimarySampler:
                        ((SamplerDropdownViewHolder)holder).Configure("Primary Sampler*", _viewModel.SelectedPrimarySampler);
                        break;
                    case EditSampleEventFormItemType.SecondarySampler:
                        ((SamplerDropdownViewHolder)holder).Configure("Secondary Sampler", _viewModel.SelectedSecondarySampler);
                        break;
                    case EditSampleEventFormItemType.SampleType:
                        {
                            // The row index goes unchanged to the view model to fetch the type,
                            // its description and whether it is assigned.
                            var item = _viewModel.SampleEventTypeAt(index);
                            var description = _viewModel.SampleEventTypeDescriptionAt(index);
                            var isSelected = _viewModel.IsSampleTypeAssignedAt(index);

                            ((SampleTypeSelectableViewHolder)holder).Configure(item, description, isSelected);
                        }
                        break;
                    case EditSampleEventFormItemType.DefaultSampleTypeToggle:
                        ((SegmentSelectionViewHolder)holder).Configure("None", "Select Default Matrix", _viewModel.DefaultSampleTypeSegmentIndex);
                        break;
                    case EditSampleEventFormItemType.DefaultSampleType:
                        {
                            // The index is offset by one: the row at index 1 of its section shows
                            // SelectedSampleTypes[0], index 2 shows [1], and so on.
                            var item = _viewModel.SelectedSampleTypes[index - 1];
                            var title = $"{item.Matrix.Code} Matrix";

                            ((MatrixSelectionViewHolder)holder).Configure(title, item.SelectedSubMatrix);
                        }
                        break;
                    // IsBiosecurityRisk is also observed in the constructor, so flipping the
                    // toggle reloads the list and FormItemTypeAt is asked again for every row.
                    case EditSampleEventFormItemType.IsBiosecurityRisk: 
                        {
                            ((ToggleViewHolder)holder).Configure("Does the site contain a biosecurity risk?", "Sites that may contain fire ants, weed or contaminant.", _viewModel.IsBiosecurityRisk, ToggleViewHolder.ToggleColor.Green); 
                        }
                        break;
                    case EditSampleEventFormItemType.TypeOfRisk:
                        {
                            ((InputViewHolder)holder).Configure("Type of risk?", "Add details", _viewModel.TypeOfRisk, global::Android.Text.InputTypes.ClassText);
                        }
                        break;
                    case EditSampleEventFormItemType.ActiveAnalysisGroups: 
                        ((ValueDisclosureViewHolder)holder).Configure("Active Analysis Groups", _viewModel.AssignedAnalysisGroupStatus); 
                        break;
                    // ClassNumber asks for a numeric keyboard for the day count.
                    case EditSampleEventFormItemType.TurnaroundTime:
                        {
                            ((InputViewHolder)holder).Configure("Turn around time (Days) *", "Standard 5-7 days", _viewModel.TurnAroundTimeInDays, global::Android.Text.InputTypes.ClassNumber);
                        }
                        break;
                    case EditSampleEventFormItemType.Save:
                        {
                            // The caption follows IsTemplate. Pressing the button runs
                            // DoSaveSampleEventCommand, and IsBusy is handed to the holder.
                            var title = _viewModel.IsTemplate ? "Save COC Template" : "Save COC";

                            ((ActivityButtonViewHolder)holder).Configure(title, _viewModel.DoSaveSampleEventCommand, _viewModel.IsBusy);
                        }
                        break;
                }
            }
        }

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            var inflater = LayoutInflater.FromContext(parent.Context);

            switch(viewType)
            {
                case ViewTypes.Section:
                    return new SectionViewHolder(inflater.Inflate(Resource.Layout.StandardSectionView, parent, false));
                case ViewTypes.Value:
                    return new ValueViewHolder(inflater.Inflate(Resource.Layout.StandardValueView, parent, false));
                case ViewTypes.Input:
                    return new InputViewHolder(inflater.Inflate(Resource.Layout.InputViewRowLayout, parent, false));
                case ViewTypes.SamplerDropDown:
                    return new SamplerDropdownViewHolder(inflater.Inflate(Resource.Layout.SamplerSelectorLayout, parent, false));
                case ViewTypes.SampleTypeSelectable:
                    return new SampleTypeSelectableViewHolder(inflater.Inflate(Resource.Layout.SelectionViewLayout, parent, false));
                case ViewTypes.SubMatrixDropdown:
                    return new MatrixSelectionViewHolder(inflater.Inflate(Resource.Layout.SampleEventMatrixDropdown, parent, false));
                case ViewTypes.SegmentCollection:
                    return new SegmentSelectionViewHolder(inflater.Inflate(Resource.Layout.SegmentPickerViewLayout, parent, false));
                case ViewTypes.Toggle: 
                    return new ToggleViewHolder(inflater.Inflate(Resource.Layout.ToggleLayout, parent, false));
                case ViewTypes.ValueDisclosure: 
                    return new ValueDisclosureViewHolder(inflater.Inflate(Resource.Layout.ValueDisclosureViewLayout, parent, false));
                case ViewTypes.ActivityButton: 
                    return new ActivityButtonViewHolder(inflater.Inflate(Resource.Layout.ActivityButton, parent, false));
            }

            // Returned for any view type with no case above.
            return null;
        }

        public override int GetItemViewType(int position)
        {
            GetSectionAndIndexbyPosition(position, out int section, out int index);

            // Headers are decided by position alone, before the view model is asked about the row.
            if (index == -1)
            {
                return ViewTypes.Section;
            }

            var itemType = _viewModel.FormItemTypeAt(section, index);
            if (itemType.HasValue)
            {
                switch(itemType.Value)
                {
                    // Four different form items share one input layout, and OnBindViewHolder tells
                    // them apart by label and bound value.
                    case EditSampleEventFormItemType.SiteName:
                    case EditSampleEventFormItemType.TypeOfRisk:
	                case EditSampleEventFormItemType.TurnaroundTime:
	                case EditSampleEventFormItemType.TemplateName:
                        return ViewTypes.Input;
                    case EditSampleEventFormItemType.PrimarySampler:
                    case EditSampleEventFormItemType.SecondarySampler:
                        return ViewTypes.SamplerDropDown;
                    case EditSampleEventFormItemType.SampleType:
                        return ViewTypes.SampleTypeSelectable;
                    case EditSampleEventFormItemType.DefaultSampleTypeToggle:
                        return ViewTypes.SegmentCollection;
                    case EditSampleEventFormItemType.DefaultSampleType:
                        return ViewTypes.SubMatrixDropdown;
                    case EditSampleEventFormItemType.IsBiosecurityRisk:
                        return ViewTypes.Toggle;
                    case EditSampleEventFormItemType.ActiveAnalysisGroups:
                        return ViewTypes.ValueDisclosure;
                    case EditSampleEventFormItemType.Save:
                        return ViewTypes.ActivityButton;
                }
            }

            // Falls back to the base class when FormItemTypeAt gives no value or a type not listed
            // here.
            return base.GetItemViewType(position);
        }

        private void ItemClicked(object sender, EventArgs args)
        {
            var view = sender as View;

            // Gives -1 if the view is not bound to an adapter position.
            var position = _recyclerView.GetChildAdapterPosition(view);
            GetSectionAndIndexbyPosition(position, out int section, out int index);

            if (index == -1)
            {
                // we just clicked a section header. No action needed at this time.
                return;
            }

            var itemType = _viewModel.FormItemTypeAt(section, index);
            if (itemType.HasValue)
            {
                switch(itemType.Value)
                {
                    case EditSampleEventFormItemType.SampleType:
                        // The row index is the command parameter, the same index SampleEventTypeAt
                        // received when the row was bound.
                        _viewModel.DoAssignSampleTypeTappedCommand.Execute(index);
                        break;
                    case EditSampleEventFormItemType.PrimarySampler:
                        {
                            // Both sampler pickers list AssignedSamplers labelled through
                            // GetNameForSampler. They differ only in which command receives the
                            // chosen user and in the fragment tag.
                            var fragment = SelectItemFragment<User>.NewInstance(_viewModel.AssignedSamplers, view.Context, GetNameForSampler, _viewModel.DoPrimarySamplerSelectedCommand);
                            // The fragment manager is taken from the RecyclerView's Context, so
                            // that context must be the hosting AppCompatActivity for the picker to
                            // show.
                            fragment.Show(((FragmentActivity)_recyclerView.Context as AppCompatActivity).SupportFragmentManager, "selectPrimarySampler");
                        }
                        break;
                    case EditSampleEventFormItemType.SecondarySampler:
                        {
                            var fragment = SelectItemFragment<User>.NewInstance(_viewModel.AssignedSamplers, view.Context, GetNameForSampler, _viewModel.DoSecondarySamplerSelectedCommand);
                            fragment.Show(((FragmentActivity)_recyclerView.Context as AppCompatActivity).SupportFragmentManager, "selectSecondarySampler");
                        }
                        break;
                    case EditSampleEventFormItemType.DefaultSampleType: 
                        {
                            // Uses the same offset of one as OnBindViewHolder, so a tap and the
                            // bound row refer to the same selected sample type.
                            var item = _viewModel.SelectedSampleTypes[index - 1];

                            var fragment = SelectItemFragment<SubMatrixInfo>.NewInstance(item.Submatrices, view.Context, GetDescriptionForSubMatrix, item.DoSampleTypeSelectedCommand);
                            fragment.Show(((FragmentActivity)_recyclerView.Context as AppCompatActivity).SupportFragmentManager, "MatrixSelect");
                        }
                        break;
                    case EditSampleEventFormItemType.ActiveAnalysisGroups: 
                        // Runs with no parameter, since this row carries no index-dependent data.
                        _viewModel.DoAssignAnalysisGroupTappedCommand.Execute(null); 
                        break;
                }
            }
        }

        private ISpanned GetNameForSampler(User sampler)
        {
            // Joins first and last name with one space, so FirstName "A" and LastName "B" give "A
            // B".
            var samplerText = $"{sampler.FirstName} {sampler.LastName}";

            return samplerText.ToSpannedString();
        }

        private ISpanned GetDescriptionForSubMatrix(SubMatrixInfo subMatrix)
        {
            return subMatrix.Description.ToSpannedString();
        }

        private void ViewModelCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Any change to the selected sample types redraws every row.
            NotifyDataSetChanged();
        }

        private void ViewModelPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Every observed value change redraws all rows, whichever property the event names.
            NotifyDataSetChanged();
        }
    }
}
