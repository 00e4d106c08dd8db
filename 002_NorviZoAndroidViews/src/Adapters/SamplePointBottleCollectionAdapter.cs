/*
 * Drives a sectioned bottle-collection form in a RecyclerView. Each flat position is split into a
 * section and an index, where index -1 marks a section header and other indexes are looked up in
 * the view model to choose a view type, holder and binding. The adapter listens to several
 * view-model properties and collections and answers any change with NotifyDataSetChanged, so all
 * rows are rebound rather than updated one by one. Location and image-display holders are tracked
 * as they are created so Cleanup can release them along with the listeners. Taps arrive through
 * each holder's Parent view, and only the collection date row acts on them, opening a date and
 * time dialog that writes back to the view model.
 */
using System;
using System.Collections.Specialized;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

using Android.App;
using Android.Content;
using AndroidX.RecyclerView.Widget;
using Android.Text;
using Android.Views;
using Android.Widget;

using NorviZo.Android.Helpers;
using NorviZo.Android.Views.Adapters.ViewHolders;
using NorviZo.BusinessLogicLayer.DTO.Form;
using NorviZo.BusinessLogicLayer.ViewModels;
using NorviZo.BusinessLogicLayer.ViewModels.Base;

namespace NorviZo.Android.Views.Adapters
{
    public class SamplePointBottleCollectionAdapter : BaseSectionAdapter
    {
        /// <summary>
        /// Source of sections, item types and values; counts and bindings are read from it on every
        /// call rather than copied.
        /// </summary>
        private BottleCollectionViewModel _viewModel;
        /// <summary>
        /// Used only to turn a tapped item view back into its adapter position.
        /// </summary>
        private RecyclerView _recyclerView;
        /// <summary>
        /// Holders of these two kinds are collected when created so this adapter's Cleanup can call
        /// theirs; holders of other kinds are not tracked.
        /// </summary>
        private List<ImageDisplayViewHolder> _imageViewHolders;
        private List<LocationViewHolder> _locationViewHolders;

        /// <summary>
        /// Subscribes to the view model right away, so each instance needs a matching Cleanup;
        /// Position is subscribed only if it is non-null at this moment.
        /// </summary>
        public SamplePointBottleCollectionAdapter(BottleCollectionViewModel viewModel, RecyclerView recyclerView)
        {
            _viewModel = viewModel;
            _recyclerView = recyclerView;
            _imageViewHolders = new List<ImageDisplayViewHolder>();
            _locationViewHolders = new List<LocationViewHolder>();

            // Add listeners for Sample Differentiator properties
            _viewModel.IsContaminated.PropertyChanged += ViewModelPropertyChanged;

            // Add listeners for Image Collection properties
            _viewModel.ImagePaths.CollectionChanged += ViewModelCollectionChanged;

            // Location GPS Post
            if (_viewModel.Position != null)
            {
                _viewModel.Position.PropertyChanged += ViewModelPropertyChanged;
            }

            // CALDEVIK Collected Bottles
            _viewModel.CollectedBottles.CollectionChanged += ViewModelCollectionChanged;
            _viewModel.NonCaldevikBottleCount.PropertyChanged += ViewModelPropertyChanged;
        }

        /// <summary>
        /// Undoes the constructor: releases the tracked holders, then detaches each listener added
        /// there, with the same null check on Position.
        /// </summary>
        public void Cleanup()
        {
            // Imageview holders.
            foreach (ImageDisplayViewHolder holder in _imageViewHolders)
            {
                holder.Cleanup();
            }

            // Location view holders
            foreach (LocationViewHolder holder in _locationViewHolders)
            {
                holder.Cleanup();
            }

            // Remove listeners for Sample Differentiator properties
            _viewModel.IsContaminated.PropertyChanged -= ViewModelPropertyChanged;

            // Remove listeners for Image Collection properties
            _viewModel.ImagePaths.CollectionChanged -= ViewModelCollectionChanged;

            // Location GPS Post
            if (_viewModel.Position != null)
            {
                _viewModel.Position.PropertyChanged -= ViewModelPropertyChanged;
            }

            // CALDEVIK Collected Bottles
            _viewModel.CollectedBottles.CollectionChanged -= ViewModelCollectionChanged;
            _viewModel.NonCaldevikBottleCount.PropertyChanged -= ViewModelPropertyChanged;
        }


        #region Adapter

        public override int NumberOfSections => _viewModel.NumberOfSections();

        /// <summary>
        /// One header row per section plus that section's items: for three sections holding 2, 0
        /// and 4 items the count is 3 + 6 = 9. Only the first NumberOfSections entries of Sections
        /// are counted, and the projected index i is what GetItemsCount receives.
        /// </summary>
        public override int ItemCount => _viewModel.NumberOfSections() +
                    _viewModel.Sections.Take(_viewModel.NumberOfSections()).Select((s, i) => new { s, i })
                    .Sum(x => _viewModel.GetItemsCount(x.i));

        public override int GetItemViewType(int position)
        {
            int section = -1;
            int index = -1;
            // Header positions come back with index -1; item positions come back with their
            // zero-based index inside the section.
            GetSectionAndIndexbyPosition(position, out section, out index);

            if (-1 == index)
            {
                return ViewTypes.Section;
            }

            FormSection<SamplePointBottleCollectionFormSectionType> s = _viewModel.GetSectionItem(section);
            SamplePointBottleCollectionFormSectionType sectionType = s.Type;

            SamplePointBottleCollectionFormItemType? itemType = _viewModel.FormItemTypeAt(section, index);
            if (itemType != null)
            {
                switch (itemType.Value)
                {
                    case SamplePointBottleCollectionFormItemType.CollectionDate:
                        return ViewTypes.DatePicker;

                    case SamplePointBottleCollectionFormItemType.IsHighlyContaminated:
                        return ViewTypes.Toggle;

                    case SamplePointBottleCollectionFormItemType.ContaminationReason:
                        return ViewTypes.Input;

                    case SamplePointBottleCollectionFormItemType.GPSPosition:
                        return ViewTypes.Location;

                    case SamplePointBottleCollectionFormItemType.Notes:
                        return ViewTypes.MultilineInput;

                    case SamplePointBottleCollectionFormItemType.FieldData:
                        return ViewTypes.FieldData;

                    case SamplePointBottleCollectionFormItemType.Photos:
                        return ViewTypes.ImageDisplay;

                    case SamplePointBottleCollectionFormItemType.CALDEVIKBottle:
                        return ViewTypes.CaldevikCollectedBottle;

                    case SamplePointBottleCollectionFormItemType.NoBottles:
                        return ViewTypes.EmptyContent;

                    case SamplePointBottleCollectionFormItemType.NonCaldevikBottle:
                        return ViewTypes.NonCaldevikBottle;
                }
            }

            // Reached when the view model reports no item type or a type without a case above.
            return base.GetItemViewType(position);
        }

        /// <summary>
        /// Returns the same GetItemsCount value that ItemCount sums, so the per-section counts and
        /// the total stay consistent.
        /// </summary>
        public override int GetItemCountInSection(int section)
        {
            return _viewModel.GetItemsCount(section);
        }

        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            int section = -1;
            int index = -1;
            GetSectionAndIndexbyPosition(position, out section, out index);

            if (holder is BaseViewHolder adapterHolder)
            {
                // Holders are reused across positions, so the handler is removed before it is
                // added, keeping one subscription per Parent view; ItemClicked resolves the
                // position from the view at tap time, not from this bind.
                adapterHolder.Parent.Click -= ItemClicked;
                adapterHolder.Parent.Click += ItemClicked;
            }

            if (-1 == index)
            {
                SectionViewHolder sectionHolder = holder as SectionViewHolder;
                var itemsCount = _viewModel.GetItemsCount(section);
                FormSection<SamplePointBottleCollectionFormSectionType> s = _viewModel.GetSectionItem(section);
                SamplePointBottleCollectionFormItemType? itemType = _viewModel.FormItemTypeAt(section, index);
                var title = s.Title;
                var shouldHideFormSection = itemsCount > 0;
                var hasTitle = !string.IsNullOrEmpty(title);
                var showForStandardType = itemType == SamplePointBottleCollectionFormItemType.NoBottles;
                // When isVisible is true the title is set to Gone. The title shows only when the
                // section has items, its title is non-empty and the item type at index -1 is not
                // NoBottles: a titled section with 2 items shows its title, while a section with 0
                // items hides it.
                var isVisible = (!shouldHideFormSection || !hasTitle) || showForStandardType;

                sectionHolder.Title.Visibility = isVisible ? ViewStates.Gone : ViewStates.Visible;
                sectionHolder.Title.Text = title;
                return;
            }

            SamplePointBottleCollectionFormItemType? itemType2 = _viewModel.FormItemTypeAt(section, index);
            if (itemType2 != null)
            {
                // Each case casts the holder to the class OnCreateViewHolder builds for the view
                // type that GetItemViewType returns for the same item type, so the three switches
                // must stay paired.
                switch (itemType2.Value)
                {
                    case SamplePointBottleCollectionFormItemType.CollectionDate:
                        DateTimeViewHolder dateTimeViewHolder = holder as DateTimeViewHolder;
                        dateTimeViewHolder.Configure("Collection Date", null, _viewModel.CollectionDate);
                        break;

                    case SamplePointBottleCollectionFormItemType.IsHighlyContaminated:
                        ToggleViewHolder toggleViewHolder = holder as ToggleViewHolder;
                        toggleViewHolder.Configure("Sample is Highly Contaminated",
                            _viewModel.IsContaminated, ToggleViewHolder.ToggleColor.Green);
                        break;

                    case SamplePointBottleCollectionFormItemType.ContaminationReason:
                        InputViewHolder inputViewHolder = holder as InputViewHolder;
                        inputViewHolder.Configure("Reason for Contamination", "Add Reason",
                            _viewModel.ReasonForContamination, InputTypes.ClassText);
                        break;

                    case SamplePointBottleCollectionFormItemType.GPSPosition:
                        LocationViewHolder locationViewHolder = holder as LocationViewHolder;
                        locationViewHolder.Configure("GPS Position",
                            _viewModel.Position, _viewModel.DoGetLocationCommand);
                        break;

                    case SamplePointBottleCollectionFormItemType.Notes:
                        MultilineViewHolder multilineViewHolder = holder as MultilineViewHolder;
                        multilineViewHolder.Configure("Notes", "Add Notes", _viewModel.Notes, InputTypes.ClassText);
                        break;

                    case SamplePointBottleCollectionFormItemType.FieldData:
                        FieldDataViewHolder customDataViewHolder = holder as FieldDataViewHolder;
                        // FieldsData is indexed by the item's index within its section.
                        customDataViewHolder.ConfigureWith("Add Data", _viewModel.FieldsData[index]);
                        break;

                    case SamplePointBottleCollectionFormItemType.Photos:
                        ImageDisplayViewHolder imageViewHolder = holder as ImageDisplayViewHolder;
                        imageViewHolder.Configure(_viewModel);
                        break;

                    case SamplePointBottleCollectionFormItemType.CALDEVIKBottle:
                        CALDEVIKBottleViewHolder caldevikBottleViewHolder = holder as CALDEVIKBottleViewHolder;
                        // This row is looked up by the flat adapter position minus one, not by the
                        // section index.
                        caldevikBottleViewHolder.Configure(_viewModel.CollectedBottles[position - 1]);
                        break;

                    case SamplePointBottleCollectionFormItemType.NoBottles:
                        EmptyContentViewHolder emptyViewHolder = holder as EmptyContentViewHolder;
                        emptyViewHolder.Configure(Resource.Drawable.ic_bottle_solid, "No Bottles Added.");
                        break;

                    case SamplePointBottleCollectionFormItemType.NonCaldevikBottle:
                        NonCaldevikBottleViewHolder nonCaldevikBottleViewHolder = holder as NonCaldevikBottleViewHolder;
                        nonCaldevikBottleViewHolder.Configure("Non CALDEVIK Container", _viewModel.DoRemoveNonCaldevikBottleCommand);
                        break;
                }
            }
        }

        /// <summary>
        /// FieldData reuses the plain input layout with its own holder; a view type with no case
        /// here, such as BottleDisplay or Button, yields null.
        /// </summary>
        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            LayoutInflater inflater = LayoutInflater.FromContext(parent.Context);

            switch (viewType)
            {
                case ViewTypes.Section:
                    {
                        View itemView = inflater.Inflate(Resource.Layout.sectionview_form_bottlecollection, parent, false);
                        return new SectionViewHolder(itemView);
                    }

                case ViewTypes.Value:
                    {
                        View itemView = inflater.Inflate(Resource.Layout.formview_static, parent, false);
                        return new ValueViewHolder(itemView);
                    }

                case ViewTypes.DatePicker:
                    {
                        View itemView = inflater.Inflate(Resource.Layout.formview_date, parent, false);
                        return new DateTimeViewHolder(itemView);
                    }

                case ViewTypes.Toggle:
                    {
                        View itemView = inflater.Inflate(Resource.Layout.formview_toggle, parent, false);
                        return new ToggleViewHolder(itemView);
                    }

                case ViewTypes.Input:
                    {
                        View itemView = inflater.Inflate(Resource.Layout.formview_input, parent, false);
                        return new InputViewHolder(itemView);
                    }

                case ViewTypes.Location:
                    {
                        View itemView = inflater.Inflate(Resource.Layout.formview_location, parent, false);
                        LocationViewHolder viewHolder = new LocationViewHolder(itemView);
                        _locationViewHolders.Add(viewHolder);
                        return viewHolder;
                    }

                case ViewTypes.MultilineInput:
                    {
                        View itemView = inflater.Inflate(Resource.Layout.formview_text, parent, false);
                        return new MultilineViewHolder(itemView);
                    }

                case ViewTypes.FieldData:
                    {
                        View itemView = inflater.Inflate(Resource.Layout.formview_input, parent, false);
                        return new FieldDataViewHolder(itemView);
                    }

                case ViewTypes.ImageDisplay:
                    {
                        View itemView = inflater.Inflate(Resource.Layout.formview_images, parent, false);
                        ImageDisplayViewHolder viewHolder = new ImageDisplayViewHolder(itemView);
                        _imageViewHolders.Add(viewHolder);
                        return viewHolder;
                    }

                case ViewTypes.CaldevikCollectedBottle:
                    {
                        View itemView = inflater.Inflate(Resource.Layout.itemview_caldevik_container, parent, false);
                        return new CALDEVIKBottleViewHolder(itemView);
                    }

                case ViewTypes.EmptyContent:
                    {
                        View itemView = inflater.Inflate(Resource.Layout.item_empty, parent, false);
                        return new EmptyContentViewHolder(itemView);
                    }

                case ViewTypes.NonCaldevikBottle:
                    {
                        View itemView = inflater.Inflate(Resource.Layout.itemview_non_caldevik_container, parent, false);
                        return new NonCaldevikBottleViewHolder(itemView);
                    }
            }

            return null;
        }

        /// <summary>
        /// The position is read from the RecyclerView at tap time, so it is correct after holder
        /// reuse; header taps and every item type other than CollectionDate are ignored.
        /// </summary>
        private void ItemClicked(object sender, EventArgs args)
        {
            View itemView = sender as View;
            int position = _recyclerView.GetChildAdapterPosition(itemView);
            int section = -1;
            int index = -1;
            GetSectionAndIndexbyPosition(position, out section, out index);

            if (-1 == index)
            {
                return;
            }

            SamplePointBottleCollectionFormItemType? itemType = _viewModel.FormItemTypeAt(section, index);
            if (itemType != null)
            {
                switch (itemType.Value)
                {
                    case SamplePointBottleCollectionFormItemType.CollectionDate:
                        ShowDateTimePicker(itemView.Context);
                        break;
                }
            }
        }

        /// <summary>
        /// Every property change rebinds the whole list, including rows that the change does not
        /// affect.
        /// </summary>
        private void ViewModelPropertyChanged(object sender, PropertyChangedEventArgs args)
        {
            NotifyDataSetChanged();
        }

        private void ViewModelCollectionChanged(object sender, NotifyCollectionChangedEventArgs args)
        {
            NotifyDataSetChanged();
        }

        #endregion Adapter


        #region Supporting Objects

        /// <summary>
        /// Integer view types that GetItemViewType returns and OnCreateViewHolder switches on; each
        /// value must be distinct for the RecyclerView to keep holder kinds apart.
        /// </summary>
        private class ViewTypes
        {
            public const int Section = 0;
            public const int Input = 1;
            public const int BottleDisplay = 2;
            public const int NonCaldevikBottle = 3;
            public const int Toggle = 4;
            public const int MultilineInput = 5;
            public const int FieldData = 6;
            public const int EmptyContent = 7;
            public const int Button = 8;
            public const int Location = 9;
            public const int ImageDisplay = 10;
            public const int DatePicker = 11;
            public const int Value = 12;
            public const int CaldevikCollectedBottle = 13;
        }

        #endregion Supporting Objects


        #region Helper Methods

        /// <summary>
        /// Seeds a date picker and a time picker from CollectionDateTime inside a dialog; only the
        /// OK button writes a value back, so closing the dialog any other way leaves the view model
        /// unchanged.
        /// </summary>
        private void ShowDateTimePicker(Context context)
        {
            DateTime initialDate = _viewModel.CollectionDateTime;

            AlertDialog alertDialog = new AlertDialog.Builder(context).Create();
            // Inflated without a parent because the dialog takes the view through SetView below.
            View view = LayoutInflater.FromContext(context).Inflate(Resource.Layout.dialog_date_time_picker, null);
            DatePicker datePicker = view.FindViewById<DatePicker>(Resource.Id.datepicker);
            TimePicker timePicker = view.FindViewById<TimePicker>(Resource.Id.timepicker);
            Button okButton = view.FindViewById<Button>(Resource.Id.save_button);

            datePicker.DateTime = initialDate;
            // API level 23 added the Hour and Minute properties; earlier levels offer only
            // CurrentHour and CurrentMinute, which use Java Integer objects.
            if ((int)global::Android.OS.Build.VERSION.SdkInt >= 23)
            {
                timePicker.Hour = initialDate.Hour;
                timePicker.Minute = initialDate.Minute;
            }
            else
            {
                timePicker.CurrentHour = new Java.Lang.Integer(initialDate.Hour);
                timePicker.CurrentMinute = new Java.Lang.Integer(initialDate.Minute);
            }

            // The pickers are read when OK is tapped, so any edits the user made in the dialog are
            // included.
            okButton.Click += delegate
            {
                int hour = (int)global::Android.OS.Build.VERSION.SdkInt >= 23 ?
                    timePicker.Hour : (int)timePicker.CurrentHour;
                int minute = (int)global::Android.OS.Build.VERSION.SdkInt >= 23 ?
                    timePicker.Minute : (int)timePicker.CurrentMinute;

                // DatePicker months are zero-based, so the third month arrives as 2 and is stored
                // as 3. Seconds are set to 0 and the kind is Local, so picking 14:05 yields
                // 14:05:00 local time.
                DateTime newDateTime = new DateTime(datePicker.Year, datePicker.Month + 1, datePicker.DayOfMonth,
                    hour, minute, 0, DateTimeKind.Local);
                _viewModel.CollectionDateTime = newDateTime;
                alertDialog.Dismiss();
            };

            alertDialog.SetView(view);
            alertDialog.RequestWindowFeature(1);
            alertDialog.Show();
        }

        #endregion Helper Methods
    }
}
