/*
 * Renders the sample point details form as a sectioned list in which each section has a title row
 * followed by its form rows. The view model's FormItemTypeAt decides which kind of row sits at
 * each section and index. GetItemViewType turns that form item type into one of the ViewTypes
 * codes, OnCreateViewHolder inflates the matching layout, and OnBindViewHolder fills it from view
 * model values. Taps go through ItemClicked, which opens selectors, a confirmation alert or a date
 * and time dialog; these write their result back through view model commands or properties. Any
 * property change on SelectedMatrix rebinds the whole list, and Cleanup drops that subscription.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using Android.Content;
using NorviZo.Android.Views.Adapters.ViewHolders;
using NorviZo.BusinessLogicLayer.DTO.Form;
using NorviZo.BusinessLogicLayer.ViewModels;
using AndroidX.AppCompat.App;
using AndroidX.Fragment.App;
using NorviZo.BusinessLogicLayer.Models;
using NorviZo.Android.Views.Extensions;
using Java.Lang;
using Android.Text;
using NorviZo.BusinessLogicLayer.ViewModels.Base;
using NorviZo.Android.Views.Fragments;
using System.ComponentModel;
using NorviZo.BusinessLogicLayer.ViewModelItemWrappers;
using Android.OS;
using NorviZo.Android.Views.Alerts;

namespace NorviZo.Android.Views.Adapters
{
    /// <summary>
    /// Relies on the base class's GetSectionAndIndexbyPosition to split a flat adapter position
    /// into a section and a row index; an index of -1 marks the section's title row.
    /// </summary>
    public class SamplePointDetailsAdapter : BaseSectionAdapter
    {
        private RecyclerView _recyclerView;
        private FragmentManager _fragmentManager;

        public SamplePointDetailsViewModel _viewModel { get; private set; }

        public SamplePointDetailsAdapter(RecyclerView recyclerView, SamplePointDetailsViewModel viewModel, FragmentManager fragmentManager)
        {
            _recyclerView = recyclerView;
            _viewModel = viewModel;
            _fragmentManager = fragmentManager;
            // Through this handler, SelectedMatrix keeps a reference to the adapter until Cleanup
            // runs.
            _viewModel.SelectedMatrix.PropertyChanged += ViewModelPropertyChanged;
        }

        /// <summary>
        /// Call this when the adapter is discarded; otherwise SelectedMatrix changes keep notifying
        /// an adapter that is no longer shown.
        /// </summary>
        public void Cleanup()
        {
            _viewModel.SelectedMatrix.PropertyChanged -= ViewModelPropertyChanged;
        }

        public override int NumberOfSections => _viewModel.NumberOfSections();

        /// <summary>
        /// One title row per section plus every form row: sections with 2 and 3 items give 2 + 2 +
        /// 3 = 7 positions. The indexed Select is there only to pass the section index i to
        /// GetItemsCount.
        /// </summary>
        public override int ItemCount => _viewModel.NumberOfSections() + _viewModel.Sections.Select((s, i) => new { s, i }).Select(x => _viewModel.GetItemsCount(x.i)).Sum();

        public override int GetItemCountInSection(int section)
        {
            return _viewModel.GetItemsCount(section);
        }

        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            GetSectionAndIndexbyPosition(position, out var section, out var index);

            // Only holders that derive from BaseViewHolder get the click handler, and removing it
            // first keeps one subscription on recycled holders. Title rows receive it too, but
            // ItemClicked returns early for index -1.
            if (holder is BaseViewHolder viewholder)
            {
                viewholder.Parent.Click -= ItemClicked;
                viewholder.Parent.Click += ItemClicked;
            }

            if (-1 == index)
            {
                var sectionHolder = holder as SectionViewHolder;
                var title = _viewModel.Sections[section].Title;

                // An empty or null section title collapses the title view instead of leaving a
                // blank line.
                sectionHolder.Title.Visibility = string.IsNullOrEmpty(title) ? ViewStates.Gone : ViewStates.Visible;
                sectionHolder.Title.Text = title;
                return;
            }

            var formItemType = _viewModel.FormItemTypeAt(section, index);
            // A null form item type leaves the holder as it is.
            if (formItemType != null)
            {
                // Each case casts the holder to the class that GetItemViewType and
                // OnCreateViewHolder chose for this form item, so all three places must agree; if
                // they do not, the cast yields null.
                switch(formItemType.Value)
                {
                    case SamplePointDetailsFormItemType.Name:
                        {
                            // The Name, SampleType and SampleSubType rows set a white background
                            // here; the other cases keep whatever background the holder already
                            // has.
                            holder.ItemView.SetBackgroundResource(Resource.Color.white);
                            var inputholder = holder as InputViewHolder;
                            inputholder.Configure("Sample Name *", "Enter name", _viewModel.Name, InputTypes.ClassText);
                        }
                        break;

                    case SamplePointDetailsFormItemType.Description:
                        {
                            var inputholder = holder as InputViewHolder;
                            inputholder.Configure("Sample Description", "Enter description", _viewModel.Description, InputTypes.ClassText);
                        }
                        break;

                    case SamplePointDetailsFormItemType.OnHold:
                        {
                            var toggleholder = holder as ToggleViewHolder;
                            // Uses the three-argument Configure overload with the red toggle
                            // colour and no description text.
                            toggleholder.Configure("Hold Sample", _viewModel.OnHold, ToggleViewHolder.ToggleColor.Red);
                        }
                        break;

                    case SamplePointDetailsFormItemType.SampleType:
                        {
                            holder.ItemView.SetBackgroundResource(Resource.Color.white);
                            var spinnerholder = holder as SampleTypeDropdownViewHolder;
                            // Passes the whole SelectedMatrix object, whose property changes also
                            // trigger the rebind set up in the constructor.
                            spinnerholder.Configure("Sample Type *", _viewModel.SelectedMatrix);
                        }
                        break;

                    case SamplePointDetailsFormItemType.SampleSubType:
                        {
                            holder.ItemView.SetBackgroundResource(Resource.Color.white);
                            var spinnerholder = holder as MatrixSelectionViewHolder;
                            spinnerholder.Configure("Matrix *", _viewModel.SelectedSubMatrix);
                        }
                        break;

                    case SamplePointDetailsFormItemType.AnalysisGroup:
                        {
                            var holderAnalysisGroup = holder as AnalysisGroupViewHolder;
                            // The row's index within its section is used directly as an index into
                            // ActiveAnalysisGroups, so this section's rows must line up
                            // one-to-one, in order, with that collection.
                            var analysisGroup = GetSelectedSamplePointAnalysisGroupAt(index);
                            holderAnalysisGroup.Configure(analysisGroup);
                        }
                        break;

                    case SamplePointDetailsFormItemType.AlternativeAnalysis:
                        {
                            var inputholder = holder as InputViewHolder;
                            inputholder.Configure("Alternative Analysis", "Add Optional Analysis", _viewModel.AlternativeAnalysis, InputTypes.ClassText);
                        }
                        break;

                    case SamplePointDetailsFormItemType.SoilDepth:
                        {
                            var minmaxholder = holder as MinMaxViewHolder;
                            // Two inputs on one row, filled from the minimum and maximum soil
                            // depth values.
                            minmaxholder.Configure("Soil Depth (m)", "Add Minimum", "Add Maximum",
                                                    _viewModel.MinimumSoilDepth,
                                                    _viewModel.MaximumSoilDepth);
                        }
                        break;

                    case SamplePointDetailsFormItemType.SamplingStartDate:
                        {
                            var dateTimeViewHolder = holder as DateTimeViewHolder;
                            dateTimeViewHolder.Configure("Sampling Start Date", "Add sampling start date", _viewModel.SamplingStartDate);
                        }
                        break;
                }
            }
        }

        /// <summary>
        /// View type codes returned by GetItemViewType and used by OnCreateViewHolder; each code
        /// maps to exactly one layout and one holder class.
        /// </summary>
        private class ViewTypes
        {
            public const int Section = 0;
            public const int Input = 1;
            public const int Toggle = 2;
            public const int AnalysisGroup = 3;
            public const int MatrixDropdown = 4;
            public const int SubMatrixDropdown = 5;
            public const int MinMaxInput = 6;
            public const int DatePicker = 7;
        }

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            var inflater = LayoutInflater.FromContext(parent.Context);

            switch(viewType)
            {
                case ViewTypes.Section:
                    {
                        var rootView = inflater.Inflate(Resource.Layout.section_title_view, parent, false);
                        return new SectionViewHolder(rootView);
                    }

                case ViewTypes.Input:
                    {
                        var rootView = inflater.Inflate(Resource.Layout.input_cell_view, parent, false);
                        return new InputViewHolder(rootView);
                    }

                case ViewTypes.Toggle:
                    {
                        var rootView = inflater.Inflate(Resource.Layout.toggle_cell_view, parent, false);
                        return new ToggleViewHolder(rootView);
                    }

                case ViewTypes.MatrixDropdown:
                    {
                        var rootView = inflater.Inflate(Resource.Layout.sample_type_dropdown_view, parent, false);
                        return new SampleTypeDropdownViewHolder(rootView);
                    }

                case ViewTypes.SubMatrixDropdown:
                    {
                        var rootView = inflater.Inflate(Resource.Layout.matrix_selection_cell_view, parent, false);
                        return new MatrixSelectionViewHolder(rootView);
                    }

                case ViewTypes.AnalysisGroup:
                    {
                        var rootView = inflater.Inflate(Resource.Layout.analysis_group_cell_view, parent, false);
                        return new AnalysisGroupViewHolder(rootView);
                    }

                case ViewTypes.MinMaxInput:
                    {
                        var rootView = inflater.Inflate(Resource.Layout.min_max_input_cell, parent, false);
                        return new MinMaxViewHolder(rootView);
                    }

                case ViewTypes.DatePicker:
                    // The date row is built by a helper that inflates and wraps its layout the
                    // same way as the other cases.
                    return GetDateTimeViewholder(inflater, parent);
            }

            // Reached only for a view type with no case above.
            return null;
        }

        private DateTimeViewHolder GetDateTimeViewholder(LayoutInflater inflater, ViewGroup parent)
        {
            var rootView = inflater.Inflate(Resource.Layout.date_cell_view, parent, false);
            return new DateTimeViewHolder(rootView);
        }       

        public override int GetItemViewType(int position)
        {
            GetSectionAndIndexbyPosition(position, out var section, out var index);

            // Section title view type
            if (-1 == index)
            {
                return ViewTypes.Section;
            }

            // Name, Description and AlternativeAnalysis share the Input type, so a recycled
            // InputViewHolder can serve any of the three rows.
            var formItemType = _viewModel.FormItemTypeAt(section, index);
            if (formItemType != null)
            {
                switch(formItemType)
                {
                    case SamplePointDetailsFormItemType.Name:
                        return ViewTypes.Input;
                    case SamplePointDetailsFormItemType.Description:
                        return ViewTypes.Input;
                    case SamplePointDetailsFormItemType.SampleType:
                        return ViewTypes.MatrixDropdown;
                    case SamplePointDetailsFormItemType.SampleSubType:
                        return ViewTypes.SubMatrixDropdown;
                    case SamplePointDetailsFormItemType.OnHold:
                        return ViewTypes.Toggle;
                    case SamplePointDetailsFormItemType.AnalysisGroup:
                        return ViewTypes.AnalysisGroup;
                    case SamplePointDetailsFormItemType.AlternativeAnalysis:
                        return ViewTypes.Input;
                    case SamplePointDetailsFormItemType.SoilDepth:
                        return ViewTypes.MinMaxInput;
                    case SamplePointDetailsFormItemType.SamplingStartDate:
                        return ViewTypes.DatePicker;
                }
            }

            // Falls back to the base class when the form item type is null or has no case here.
            return base.GetItemViewType(position);
        }

        void ItemClicked(object sender, EventArgs args)
        {
            var view = sender as View;
            // The position is looked up from the tapped view at click time, because a recycled
            // holder may now show a different row than when the handler was attached.
            var absolutePosition = _recyclerView.GetChildAdapterPosition(view);
            GetSectionAndIndexbyPosition(absolutePosition, out var section, out var index);

            // Title rows carry the handler too but do nothing when tapped.
            if (-1 == index)
                return;

            var formItemType = _viewModel.FormItemTypeAt(section, index);
            if (formItemType != null)
            {
                switch (formItemType.Value)
                {
                    // Taps on the row container of these items do nothing here.
                    case SamplePointDetailsFormItemType.OnHold:
                    case SamplePointDetailsFormItemType.AlternativeAnalysis:
                    case SamplePointDetailsFormItemType.SoilDepth:
                        break;

                    case SamplePointDetailsFormItemType.AnalysisGroup:
                        // Uses the same index mapping as OnBindViewHolder to pick the group that
                        // is passed to the command.
                        var selectedAnalysisGroup = GetSelectedSamplePointAnalysisGroupAt(index);
                        _viewModel.DoAnalysisGroupSelectedCommand.Execute(selectedAnalysisGroup);
                        break;

                    case SamplePointDetailsFormItemType.SampleType:
                        // When ShouldAlertUser is true, the user must confirm first. Only the OK
                        // button carries an Action, which opens the sample type selector; the
                        // Cancel button has no Action.
                        if (_viewModel.ShouldAlertUser())
                        {
                            var buttons = new List<AlertFragment.ActionButton>();
                            var cancel = new AlertFragment.ActionButton
                            {
                                Title = "Cancel",
                                Color = Resource.Color.aqua_polished
                            };
                            var ok = new AlertFragment.ActionButton
                            {
                                Title = "OK",
                                Color = Resource.Color.green_emerald,
                                Action = HandleSampleTypeSelection
                            };

                            buttons.Add(cancel);
                            buttons.Add(ok);

                            var alert = AlertFragment.NewInstance("Change Sample Type", "Changing the sample type will remove the field data set. \nDo you want to continue?", buttons);
                            alert.Show(_fragmentManager, "clear_sample_type_data");
                        }
                        else
                        {
                            HandleSampleTypeSelection();
                        }
                        break;

                    case SamplePointDetailsFormItemType.SampleSubType:
                        // The selector lists SubMatrices, describes each with
                        // GetDescriptionForSubMatrix and hands the chosen item to
                        // DoSubMatrixSelectedCommand. It is shown on the activity's support
                        // fragment manager, so the RecyclerView's context must be an
                        // AppCompatActivity.
                        var selector = SelectItemFragment<SubMatrixInfo>.NewInstance(_viewModel.SubMatrices, view.Context, GetDescriptionForSubMatrix, _viewModel.DoSubMatrixSelectedCommand);
                        selector.Show((_recyclerView.Context as AppCompatActivity).SupportFragmentManager, "MatrixSelect");
                        break;
                    case SamplePointDetailsFormItemType.SamplingStartDate:
                        ShowDateTimePicker(view.Context);
                        break;
                }
            }
        }

        private void HandleSampleTypeSelection()
        {
            // Follows the same pattern as the sub-matrix selector, using Matrices and
            // DoSampleTypeSelectedCommand. It runs either directly or from the confirmation
            // alert's OK button.
            var selector = SelectItemFragment<Matrix>.NewInstance(_viewModel.Matrices, _recyclerView.Context, GetDescriptionForMatrix, _viewModel.DoSampleTypeSelectedCommand);
            selector.Show((_recyclerView.Context as AppCompatActivity).SupportFragmentManager, "SelectSamples");
        }

        private ActiveAnalysisGroupSelectedAnalysesItemWrapper GetSelectedSamplePointAnalysisGroupAt(int index)
        {
            return _viewModel.ActiveAnalysisGroups[index];
        }

        private ISpanned GetDescriptionForMatrix(Matrix matrix)
        {
            // Each selector row's description comes from the ToSpannedString extension applied to
            // the model's Description text.
            return matrix.Description.ToSpannedString();
        }

        private ISpanned GetDescriptionForSubMatrix(SubMatrixInfo subMatrix)
        {
            return subMatrix.Description.ToSpannedString();
        }
        
        /// <summary>
        /// Any property change on SelectedMatrix, whatever the property's name, rebinds every row
        /// of the form.
        /// </summary>
        void ViewModelPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            NotifyDataSetChanged();
        }

        private void ShowDateTimePicker(Context context)
        {
            // The dialog opens on the stored start date and time, or on the current local time
            // when none is set.
            var dateTime = _viewModel.SamplingStartDateTime ?? DateTime.Now;
            var alertDialog = new AlertDialog.Builder(context).Create();
            var view = LayoutInflater.FromContext(context).Inflate(Resource.Layout.date_time_picker_view, null);
            var datePicker = view.FindViewById<DatePicker>(Resource.Id.datePicker);
            var timePicker = view.FindViewById<TimePicker>(Resource.Id.timePicker);
            var button = view.FindViewById<Button>(Resource.Id.doneButton);

            datePicker.DateTime = dateTime;

            // The Hour and Minute properties exist from API level 23; older levels use CurrentHour
            // and CurrentMinute, which take Java Integer objects.
            if ((int)Build.VERSION.SdkInt >= 23)
            {
                timePicker.Hour = dateTime.Hour;
                timePicker.Minute = dateTime.Minute;
            }
            else
            {
                timePicker.CurrentHour = new Integer(dateTime.Hour);
                timePicker.CurrentMinute = new Integer(dateTime.Minute);
            }

            // A new dialog and handler are created on every call, so the Done button always has
            // exactly one subscriber.
            button.Click += delegate
            {
                int myHour = (int)Build.VERSION.SdkInt >= 23 ? timePicker.Hour : (int)timePicker.CurrentHour;
                int myMinute = (int)Build.VERSION.SdkInt >= 23 ? timePicker.Minute : (int)timePicker.CurrentMinute;
                // DatePicker months count from zero, so +1 is added. For example, picker values
                // year 2020, Month 0, day 14 with 9:05 on the clock give 14 January 2020 at
                // 09:05:00 local time, with seconds always zero.
                var pickedDateTime = new DateTime(datePicker.Year, datePicker.Month + 1, datePicker.DayOfMonth, myHour, myMinute, 0, DateTimeKind.Local);
                // The picked value is written to the view model; the adapter does not request a
                // rebind here itself.
                _viewModel.SamplingStartDateTime = pickedDateTime;

                alertDialog.Dismiss();
            };

            // The view is attached and the window feature is requested before Show, because
            // Android rejects feature requests once a dialog's content has been added.
            alertDialog.SetView(view);
            alertDialog.RequestWindowFeature(1);
            alertDialog.Show();
        }
    }
}
