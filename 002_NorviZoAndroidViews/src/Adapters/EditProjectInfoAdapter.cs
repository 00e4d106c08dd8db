/*
 * Shows a sectioned, editable project form in a RecyclerView, driven by an
 * EditProjectInfoViewModel. Each adapter position is split into a section and an item index, and
 * the view model's form item type at that spot picks the view type, the holder that
 * OnCreateViewHolder inflates, and the data OnBindViewHolder puts into it. Taps on the manager,
 * lab and sampler rows open a picker dialog or run a view model command. The constructor
 * subscribes to view model change events that redraw the whole list, and CleanUp must be called to
 * remove them.
 */
using System;
using System.Linq;
using Android.Content;
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using NorviZo.Android.Views.Adapters.ViewHolders;
using NorviZo.Android.Views.Extensions;
using NorviZo.Android.Views.Fragments;
using NorviZo.BusinessLogicLayer.DTO.Form;
using NorviZo.BusinessLogicLayer.Models;
using NorviZo.BusinessLogicLayer.ViewModels;
using NorviZo.BusinessLogicLayer.ViewModels.Base;
using Java.Lang;

namespace NorviZo.Android.Views.Adapters
{
    /// <summary>
    /// Flattens the view model's sections into one list in which each section has a header row
    /// followed by its item rows, and maps each row to one holder type.
    /// </summary>
    public class EditProjectInfoAdapter : BaseSectionAdapter
    {
        /// <summary>
        /// Row kinds returned by GetItemViewType and handled by OnCreateViewHolder. The values must
        /// stay distinct, because RecyclerView reuses holders by view type.
        /// </summary>
        private class ViewTypes
        {
            public const int Section          = 0;
            public const int Value            = 1;
            public const int Input            = 2;
            public const int SamplerDropdown  = 3;
            public const int Dropdown         = 4;
            public const int AddEmail         = 5;
            public const int Removable        = 6;
            public const int SamplerSelectable= 7;
            public const int Toggle           = 8;
            public const int Button           = 9;

        }

        /// <summary>
        /// The adapter's two dependencies: the form data and commands come from the view model, and
        /// the RecyclerView is used to turn a tapped view back into a position and to reach the
        /// activity's fragment manager.
        /// </summary>
        private EditProjectInfoViewModel _viewModel;
        private RecyclerView _recyclerView;

        /// <summary>
        /// Subscribes to the two email lists and three selectable values so that any change redraws
        /// every row.
        /// </summary>
        public EditProjectInfoAdapter(EditProjectInfoViewModel viewModel, RecyclerView recyclerView) {
            _viewModel    = viewModel;
            _recyclerView = recyclerView;

            _viewModel.NotificationResults.CollectionChanged += ViewModelCollectionChanged;
            _viewModel.NotificationInvoices.CollectionChanged += ViewModelCollectionChanged;
            _viewModel.SelectedProjectManager.PropertyChanged += ViewModelPropertyChanged;
            _viewModel.SelectedLaboratory.PropertyChanged += ViewModelPropertyChanged;
            _viewModel.IsReviewRequired.PropertyChanged += ViewModelPropertyChanged;
        }

        /// <summary>
        /// Removes every handler added in the constructor. Without it the view model keeps
        /// references to this adapter, which keeps the adapter alive and lets it keep calling
        /// NotifyDataSetChanged after its list is gone.
        /// </summary>
        public void CleanUp() {
            _viewModel.NotificationResults.CollectionChanged -= ViewModelCollectionChanged;
            _viewModel.NotificationInvoices.CollectionChanged -= ViewModelCollectionChanged;
            _viewModel.IsReviewRequired.PropertyChanged -= ViewModelPropertyChanged;
            _viewModel.SelectedProjectManager.PropertyChanged -= ViewModelPropertyChanged;
            _viewModel.SelectedLaboratory.PropertyChanged -= ViewModelPropertyChanged;
        }

        /// <summary>
        /// Counts one header row per section plus each section's items. For example, if
        /// NumberOfSections() gives 3 and the sections hold 2, 4 and 1 items, the count is 3 + 7 =
        /// 10.
        /// </summary>
        public override int ItemCount {
            get {
                return _viewModel.NumberOfSections() + _viewModel.Sections.Select((s,i) => new { Index  = i, Value = s }).Sum(x => GetItemCountInSection(x.Index));
            }
        }

        public override int NumberOfSections {
            get {
                return _viewModel.Sections.Count;
            }
        }

        /// <summary>
        /// An item index of -1 marks a section header. Any other index is looked up in the view
        /// model and mapped to a row kind.
        /// </summary>
        public override int GetItemViewType(int position) {
            int section = -1, item = -1;
            GetSectionAndIndexbyPosition(position, out section, out item);

            if(item ==  -1) {
                // Is section title
                return ViewTypes.Section;
            }

            // Query formItem at Section[item] and provide a view type based on that
            EditProjectInfoFormItemType? formItem = _viewModel.FormItemTypeAt(section, item);
            // The view type chosen here decides which holder OnCreateViewHolder builds.
            // OnBindViewHolder then casts to the holder for the same form item type, so a form
            // item type must map to the same holder in all three places. For example,
            // the AddEmail item maps to the AddEmail view type, which becomes an AddEmailViewHolder.
            switch (formItem) {
                case EditProjectInfoFormItemType.QuoteNumber:
                    return ViewTypes.Value;
                case EditProjectInfoFormItemType.ProjectName:
                    return ViewTypes.Input;
                case EditProjectInfoFormItemType.ProjectManager:
                    return ViewTypes.SamplerDropdown;
                case EditProjectInfoFormItemType.Office:
                    return ViewTypes.Input;
                case EditProjectInfoFormItemType.Lab:
                    return ViewTypes.Dropdown;
                case EditProjectInfoFormItemType.PurchaseOrder:
                    return ViewTypes.Input;
                case EditProjectInfoFormItemType.AddEmail:
                    return ViewTypes.AddEmail;
                case EditProjectInfoFormItemType.RemovableEmail:
                    return ViewTypes.Removable;
                case EditProjectInfoFormItemType.SelectSampler:
                    return ViewTypes.SamplerSelectable;
                case EditProjectInfoFormItemType.ReviewRequired:
                    return ViewTypes.Toggle;
                case EditProjectInfoFormItemType.Save:
                    return ViewTypes.Button;
            }
            // Reached when the view model has no form item at this spot or returns a type not
            // listed above. OnCreateViewHolder has no case for such a value and returns null.
            return base.GetItemViewType(position);
        }

        /// <summary>
        /// Decodes the position again in the same way as GetItemViewType, so the cast in each case
        /// below matches the holder built for that row.
        /// </summary>
        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position) {
            int section = -1, item = -1;
            GetSectionAndIndexbyPosition(position, out section, out item);



            //-----------------
            // Click Events
            //-----------------
            if(holder is BaseViewHolder parent) {
                // Holders are rebound many times as they are recycled. Removing the handler first
                // keeps exactly one ItemClicked subscription per view, and removing a handler that
                // was never added does nothing.
                parent.Parent.Click    -= ItemClicked;
                parent.Parent.Click    += ItemClicked;
            }

            //--------------
            // Bind Data
            //--------------
            if(item == -1) {
                // Bind Section Title
                SectionViewHolder header = holder as SectionViewHolder;
                header.Title.Text = _viewModel.Sections[section].Title;
                return;
            }

            // The section type decides which email list and commands the shared AddEmail and
            // RemovableEmail rows use.
            FormSection<EditProjectInfoFormSectionType> sectionType = _viewModel.GetSectionItem(section);
            EditProjectInfoFormSectionType type           = sectionType.Type;

            EditProjectInfoFormItemType? formItemType = _viewModel.FormItemTypeAt(section, item);
            // A spot with no form item is left with whatever the holder showed before.
            if( ! formItemType.HasValue) return;

            ValueViewHolder temp;
            InputViewHolder tempInput;
            SamplerDropdownViewHolder samplerDropdown;
            User sampler;
            RemovableViewHolder removable;
            int itemAdjustedForSectionPlacement;
            switch (formItemType) {
                case EditProjectInfoFormItemType.QuoteNumber:
                    temp = holder as ValueViewHolder;
                    temp.Configure("Contoso Quote Number", _viewModel.QuoteIdentifier);
                    break;
                case EditProjectInfoFormItemType.ProjectName:
                    tempInput = holder as InputViewHolder;
                    tempInput.Configure("Project Name *", "Contoso Quote project name", _viewModel.ProjectName, global::Android.Text.InputTypes.ClassText);
                    break;
                case EditProjectInfoFormItemType.ProjectManager:
                    samplerDropdown = holder as SamplerDropdownViewHolder;
                    samplerDropdown.Configure("Project Manager *", _viewModel.SelectedProjectManager);
                    break;
                case EditProjectInfoFormItemType.Office:
                    tempInput = holder as InputViewHolder;
                    tempInput.Configure("Office", "Office", _viewModel.Office, global::Android.Text.InputTypes.ClassText);
                    break;
                case EditProjectInfoFormItemType.Lab:
                    DropdownViewHolder dropdown = holder as DropdownViewHolder;
                    dropdown.Configure<Laboratory>("Lab *", _viewModel.SelectedLaboratory, "_LabRefCode", "Select Lab");
                    break;
                case EditProjectInfoFormItemType.PurchaseOrder:
                    InputViewHolder value = holder as InputViewHolder;
                    value.Configure("PO", "Purchase Order", _viewModel.PurchaseOrder, global::Android.Text.InputTypes.ClassText);
                    break;
                case EditProjectInfoFormItemType.AddEmail:
                    AddEmailViewHolder addEmail = holder as AddEmailViewHolder;
                    if (type == EditProjectInfoFormSectionType.SendResultsTo) {
                        // The results section uses the results email and add command. Every other
                        // section falls to the invoice email and command.
                        addEmail.Configure("Add email address", "Add", _viewModel.NotificationResultsEmail, _viewModel.DoAddEmailToNotificationResultsCommand);
                    } else {
                        addEmail.Configure("Add email address", "Add", _viewModel.NotificationInvoicesEmail, _viewModel.DoAddEmailToNotificationInvoicesCommand);
                    }
                    break;
                case EditProjectInfoFormItemType.RemovableEmail:
                    removable = holder as RemovableViewHolder;
                    // The email list is read at item - 1, so item 3 shows list entry 2. The same
                    // adjusted index is handed to the remove command so that it deletes the entry
                    // that is displayed.
                    itemAdjustedForSectionPlacement = item - 1;
                    if (type == EditProjectInfoFormSectionType.SendResultsTo) {
                        string email = _viewModel.NotificationResults[itemAdjustedForSectionPlacement];
                        removable.Configure(email, itemAdjustedForSectionPlacement, _viewModel.DoRemoveEmailFromNotificationResultsCommand);
                    } else {
                        string email = _viewModel.NotificationInvoices[itemAdjustedForSectionPlacement];
                        removable.Configure(email, itemAdjustedForSectionPlacement, _viewModel.DoRemoveEmailFromNotificationInvoicesCommand);
                    }
                    break;
                case EditProjectInfoFormItemType.SelectSampler:
                    // Unlike the email rows, sampler rows use the item index directly as the index
                    // into Samplers.
                    sampler = _viewModel.Samplers[item];
                    bool isAssigned      = _viewModel.IsSamplerAssigned(sampler);
                    SamplerSelectableViewHolder samplerSelectable = holder as SamplerSelectableViewHolder;
                    samplerSelectable.Configure(sampler.Initials, sampler.FullName, sampler.Mobile, isAssigned);
                    break;
                case EditProjectInfoFormItemType.ReviewRequired:
                    ToggleViewHolder toggle = holder as ToggleViewHolder;
                    toggle.Configure("Review of COC required", _viewModel.IsReviewRequired, ToggleViewHolder.ToggleColor.Green);
                    break;
                case EditProjectInfoFormItemType.Save:
                    ActivityButtonViewHolder activityButton = holder as ActivityButtonViewHolder;
                    // Passes IsBusy along with the save command to the button holder.
                    activityButton.Configure("Save Project", _viewModel.DoSaveProjectCommand, _viewModel.IsBusy);
                    break;
            }

        }
        /// <summary>
        /// Builds one holder per view type. The layouts are inflated with attachToRoot false
        /// because RecyclerView attaches the views itself.
        /// </summary>
        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType) {
            LayoutInflater inflater = LayoutInflater.FromContext(parent.Context);
            switch (viewType) {
                case ViewTypes.Section:
                    return new SectionViewHolder(inflater.Inflate(Resource.Layout.template_section, parent, false));
                case ViewTypes.Value:
                    return new ValueViewHolder(inflater.Inflate(Resource.Layout.template_value, parent, false));
                case ViewTypes.Input:
                    return new InputViewHolder(inflater.Inflate(Resource.Layout.template_input, parent, false));
                case ViewTypes.SamplerDropdown:
                    return new SamplerDropdownViewHolder(inflater.Inflate(Resource.Layout.template_sampler_dropdown, parent, false));
                case ViewTypes.Dropdown:
                    return new DropdownViewHolder(inflater.Inflate(Resource.Layout.template_dropdown, parent, false));
                case ViewTypes.AddEmail:
                    return new AddEmailViewHolder(inflater.Inflate(Resource.Layout.template_add_email, parent, false));
                case ViewTypes.Removable:
                    return new RemovableViewHolder(inflater.Inflate(Resource.Layout.template_removable, parent, false));
                case ViewTypes.SamplerSelectable:
                    return new SamplerSelectableViewHolder(inflater.Inflate(Resource.Layout.template_sampler_selectable, parent, false));
                case ViewTypes.Toggle:
                    return new ToggleViewHolder(inflater.Inflate(Resource.Layout.template_toggle, parent, false));
                case ViewTypes.Button:
                    return new ActivityButtonViewHolder(inflater.Inflate(Resource.Layout.template_activity_button, parent, false));
                // An unknown view type yields a null holder.
                default:
                    return null;
            }
        }

        /// <summary>
        /// Delegates to the view model, so ItemCount and the position decoding follow its
        /// per-section counts.
        /// </summary>
        public override int GetItemCountInSection(int section) {
            return _viewModel.GetItemsCount(section);
        }

        /// <summary>
        /// Shared click handler for every row. It recovers the row from the clicked view, since the
        /// handler carries no position of its own.
        /// </summary>
        void ItemClicked(object sender, EventArgs args) {
            View view = sender as View;
            // The position is read at click time rather than captured at bind time, so it stays
            // correct after rows move.
            int position = _recyclerView.GetChildAdapterPosition(view);

            int section = -1, item = -1;
            GetSectionAndIndexbyPosition(position, out section, out item);

            if(item == -1) {
                // Section title
                return;
            }

            EditProjectInfoFormItemType? formItem = _viewModel.FormItemTypeAt(section, item);
            if( ! formItem.HasValue) return;

            switch (formItem.Value) { 
                case EditProjectInfoFormItemType.ProjectManager: {
                    // Opens a picker over the project managers, showing each one by full name. The
                    // chosen manager goes to DoProjectManagerSelectedCommand, and the resulting
                    // change to SelectedProjectManager triggers a redraw through
                    // ViewModelPropertyChanged.
                    var fragment = SelectItemFragment<User>.NewInstance(_viewModel.ProjectManagers, _recyclerView.Context, GetNameForUser, _viewModel.DoProjectManagerSelectedCommand);
                    fragment.Show((_recyclerView.Context as AndroidX.AppCompat.App.AppCompatActivity).SupportFragmentManager, "selectManager");
                    break;
                }
                case EditProjectInfoFormItemType.Lab: {
                        // Opens a picker over the laboratories, showing each with its description
                        // in bold and its address. The choice goes to DoLaboratorySelectedCommand.
                        var fragment = SelectItemFragment<Laboratory>.NewInstance(_viewModel.Laboratories, _recyclerView.Context, GetNameForLab, _viewModel.DoLaboratorySelectedCommand);
                        fragment.Show((_recyclerView.Context as AndroidX.AppCompat.App.AppCompatActivity).SupportFragmentManager, "selectLab");
                        break;
                }
                case EditProjectInfoFormItemType.SelectSampler: {
                        // Passes the raw item index, which is the same index used to read Samplers
                        // during binding.
                        _viewModel.DoAssignSamplerTappedCommand.Execute(item);
                        // Redraws the list directly because the constructor subscribes to no
                        // sampler assignment change event, so the assigned state would otherwise
                        // stay stale.
                        NotifyDataSetChanged();
                        break;

                }
            }
        }

        /// <summary>
        /// Builds the lab picker label as HTML, with the reference description in bold followed by
        /// the address, and converts it to styled text.
        /// </summary>
        global::Android.Text.ISpanned GetNameForLab(Laboratory lab) {
            string name = lab._LabRefDescription;
            string address = lab.Address;
            return StringExtensions.FromHtml("<b\t>" + name + ":</b> " + address);
        }

        /// <summary>
        /// Builds the manager picker label from the first and last name joined by a space, as plain
        /// unstyled text.
        /// </summary>
        global::Android.Text.ISpanned GetNameForUser(User manager) {
            return StringExtensions.ToSpannedString(manager.FirstName + " " + manager.LastName);
        }

        /// <summary>
        /// Any change to either email list changes the row counts of its section, so the whole list
        /// is rebuilt.
        /// </summary>
        void ViewModelCollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e) {
            NotifyDataSetChanged();
        }

        /// <summary>
        /// Any property change on the watched values redraws every row, not just the one bound to
        /// that value.
        /// </summary>
        void ViewModelPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e) {
            NotifyDataSetChanged();
        }
    }
}
