/*
 * Drives a sectioned RecyclerView form for creating a project from a CreateProjectViewModel. The
 * base class turns each flat position into a section and an index, and both GetItemViewType and
 * OnBindViewHolder switch on those numbers, so the section order, the per-section counts and
 * ItemCount must agree. OnCreateViewHolder builds holders through renderers keyed by the ViewTypes
 * constants. The constructor subscribes to view-model collection and property changes and redraws
 * the whole list on each one; CleanUp removes those subscriptions. Taps on item rows open pickers
 * or toggle sampler assignment through view-model commands.
 */
using System;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using Android.Text;
using Android.Views;
using AndroidX.AppCompat.App;
using AndroidX.Fragment.App;
using AndroidX.RecyclerView.Widget;
using NorviZo.Android.Views.Adapters.Renderers;
using NorviZo.Android.Views.Adapters.ViewHolders;
using NorviZo.Android.Views.Extensions;
using NorviZo.Android.Views.Fragments;
using NorviZo.BusinessLogicLayer.ViewModels;
using NorviZo.BusinessLogicLayer.DTO.Form;
using NorviZo.BusinessLogicLayer.Models;
using NorviZo.BusinessLogicLayer.ViewModels.Base;
using Java.Lang;
using System.Collections.Generic;

namespace NorviZo.Android.Views.Adapters
{
    public class CreateProjectAdapter : BaseSectionAdapter
    {
        /// <summary>
        /// View type ids returned by GetItemViewType and used as keys into _viewRenderers.
        /// </summary>
        private class ViewTypes
        {
            public const int Header = 0;
            public const int Section = 1;
            public const int SectionLight = 2;
            public const int QuoteNumber = 3;
            public const int Input = 4;
            public const int SamplerDropdown = 5;
            public const int Dropdown = 6;
            public const int AddEmail = 7;
            public const int Removable = 8;
            public const int Selectable = 9;
            public const int Toggle = 10;
            public const int Button = 11;
        }

        CreateProjectViewModel _viewModel;
        RecyclerView _recyclerView;
        /// <summary>
        /// Maps each view type id to the renderer that creates its holder; filled once by
        /// RegisterViewRenderers in the constructor.
        /// </summary>
        Dictionary<int, BaseViewRenderer> _viewRenderers = new Dictionary<int, BaseViewRenderer>();

        public CreateProjectAdapter(RecyclerView parent, CreateProjectViewModel viewModel)
        {
            _recyclerView = parent;
            _viewModel = viewModel;

            // Only these five sources trigger a refresh. Sampler assignment is not observed here,
            // which is why ItemClicked calls NotifyDataSetChanged itself after a sampler tap.
            _viewModel.NotificationResults.CollectionChanged    += ViewModelCollectionChanged;
            _viewModel.NotificationInvoices.CollectionChanged   += ViewModelCollectionChanged;
            _viewModel.IsReviewRequired.PropertyChanged         += ViewModelPropertyChanged;
            _viewModel.SelectedProjectManager.PropertyChanged   += ViewModelPropertyChanged;
            _viewModel.SelectedLaboratory.PropertyChanged       += ViewModelPropertyChanged;

            RegisterViewRenderers();
        }

        /// <summary>
        /// Detaches the handlers added in the constructor. The view model's events hold references
        /// to this adapter, so it stays reachable and keeps calling NotifyDataSetChanged until this
        /// runs; call it when the list is torn down.
        /// </summary>
        public void CleanUp()
        {
            _viewModel.NotificationResults.CollectionChanged    -= ViewModelCollectionChanged;
            _viewModel.NotificationInvoices.CollectionChanged   -= ViewModelCollectionChanged;
            _viewModel.IsReviewRequired.PropertyChanged         -= ViewModelPropertyChanged;
            _viewModel.SelectedProjectManager.PropertyChanged   -= ViewModelPropertyChanged;
            _viewModel.SelectedLaboratory.PropertyChanged       -= ViewModelPropertyChanged;
        }

        public override int NumberOfSections => _viewModel.Sections.Count;

        /// <summary>
        /// Counts exclude the section header. Each email section has an extra leading add-email
        /// row. The 6 for ProjectInfo must match the cases in BindProjectInformationSection
        /// and GetProjectViewType.
        /// </summary>
        public override int GetItemCountInSection(int section)
        {
            FormSection<CreateProjectFormSectionType> CurrentSection = _viewModel.Sections[section];

            switch (CurrentSection.Type)
            {
                case CreateProjectFormSectionType.Header:
                    return 0;
                case CreateProjectFormSectionType.ProjectInfo:
                    return 6;
                case CreateProjectFormSectionType.SendResultsTo:
                    return _viewModel.NotificationResults.Count + 1;
                case CreateProjectFormSectionType.SendInvoicesTo:
                    return _viewModel.NotificationInvoices.Count + 1;
                case CreateProjectFormSectionType.AssignSamplers:
                    return _viewModel.Samplers.Count;
                case CreateProjectFormSectionType.OtherInformation:
                    return 2;
                default:
                    return 0;
            }
        }

        /// <summary>
        /// Sum of one header per section plus each section's rows as counted by
        /// GetItemCountInSection, written out for the six section types. Example: 6 sections, 2
        /// result emails, 1 invoice email and 3 samplers give 6 + 6 + 3 + 2 + 3 + 2 = 22 positions.
        /// Adding or changing a section means updating both this and GetItemCountInSection.
        /// </summary>
        public override int ItemCount => _viewModel.Sections.Count + 6 +
            _viewModel.NotificationResults.Count + 1 +
            _viewModel.NotificationInvoices.Count + 1 +
            _viewModel.Samplers.Count + 2;

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            // Looks up the renderer by view type. A type without a registered renderer yields null
            // here, so every value GetItemViewType can return for a shown row must be registered.
            BaseViewRenderer renderer = _viewRenderers.FirstOrDefault(vr => vr.Key == viewType).Value;
            return renderer.OnCreateViewHolder(parent);
        }

        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            // Get the section and index relating to the incoming position

            int section     = -1;
            int index       = -1;
            // With the layout above, position 0 is the list header (section 0, index -1), 1 is the
            // Project Info header, 2 to 7 are its six rows (index 0 to 5), and 8 is the Send
            // Results To header.
            GetSectionAndIndexbyPosition(position, out section, out index);

            // Set up recycled view holder

            if (holder is BaseViewHolder BaseHolder)
            {
                // Removing before adding leaves a recycled holder with a single click handler
                // however often it is rebound; adding alone would fire ItemClicked once per
                // earlier bind.
                BaseHolder.Parent.Click     -= ItemClicked;
                BaseHolder.Parent.Click     += ItemClicked;
            }

            // Bind section header

            if (index == -1)
            {
                // Section 0 is the list header and uses a different holder type from the other
                // section headers. The casts rely on GetItemViewType having chosen Header or
                // Section for the same position.
                if (section == 0)
                {
                    ListHeaderViewHolder header = holder as ListHeaderViewHolder;
                    header.Title.Text = _viewModel.Sections[section].Title;
                }
                else
                {
                    SectionViewHolder header    = holder as SectionViewHolder;
                    header.Title.Text           = _viewModel.Sections[section].Title;
                }
                return;
            }

            // Bind items

            switch (section)
            {
                // Sections are matched by position, not by Type, so Sections must be ordered
                // Header, ProjectInfo, SendResultsTo, SendInvoicesTo, AssignSamplers,
                // OtherInformation to agree with GetItemCountInSection and GetItemViewType.
                case 1:
                    BindProjectInformationSection(index, holder);
                    break;

                case 2:
                    // Row 0 of an email section is the add-email input; the listed emails start at
                    // row 1.
                    if (index == 0)
                    {
                        AddEmailViewHolder data = (holder as AddEmailViewHolder);
                        data.Configure("Add email address", "Add", _viewModel.NotificationResultsEmail, _viewModel.DoAddEmailToNotificationResultsCommand);
                    }
                    else
                    {
                        // Shifts past the add-email row: index 3 reads NotificationResults[2], and
                        // that same list index is handed to the remove command.
                        int offsetIndex             = index - 1;
                        RemovableViewHolder holder2 = holder as RemovableViewHolder;
                        string data                 = _viewModel.NotificationResults[offsetIndex];
                        holder2.Configure(data, offsetIndex, _viewModel.DoRemoveEmailFromNotificationResultsCommand);
                    }
                    break;

                case 3:
                    // Same layout as section 2, backed by the invoice list and the invoice
                    // commands.
                    if (index == 0)
                    {
                        AddEmailViewHolder data = (holder as AddEmailViewHolder);
                        data.Configure("Add email address", "Add", _viewModel.NotificationInvoicesEmail, _viewModel.DoAddEmailToNotificationInvoicesCommand);
                    }
                    else
                    {
                        int offsetIndex             = index - 1;
                        RemovableViewHolder holder2 = holder as RemovableViewHolder;
                        string data                 = _viewModel.NotificationInvoices[offsetIndex];
                        holder2.Configure(data, offsetIndex, _viewModel.DoRemoveEmailFromNotificationInvoicesCommand);
                    }
                    break;

                case 4:
                    // This section has no leading extra row, so index is the sampler's position in
                    // Samplers. The assigned flag is recomputed on every bind.
                    User Sampler = _viewModel.Samplers[index];
                    bool assigned = _viewModel.IsSamplerAssigned(Sampler);
                    SamplerSelectableViewHolder holder3 = holder as SamplerSelectableViewHolder;
                    holder3.Configure(Sampler.Initials, Sampler.FullName, Sampler.Mobile, assigned);
                    break;

                case 5:
                    // Only indexes 0 and 1 occur here, because GetItemCountInSection returns 2 for
                    // this section.
                    if (index == 0)
                    {
                        ToggleViewHolder holder4 = holder as ToggleViewHolder;
                        holder4.Configure("Review of COC required", _viewModel.IsReviewRequired, ToggleViewHolder.ToggleColor.Green);
                    }
                    else if (index == 1)
                    {
                        ActivityButtonViewHolder data = (holder as ActivityButtonViewHolder);
                        data.Configure("Create Project", _viewModel.DoCreateProjectCommand, _viewModel.IsBusy);
                    }
                    break;
            }
        }

        /// <summary>
        /// Binds the six Project Info rows. Each index must get the holder type that
        /// GetProjectViewType returns for it; on a mismatch the as-cast gives null and the
        /// Configure call throws.
        /// </summary>
        private void BindProjectInformationSection(int index, RecyclerView.ViewHolder holder)
        {
            switch (index)
            {
                case 0:
                    QuoteNumberViewHolder ProjectNumberHolder = holder as QuoteNumberViewHolder;
                    ProjectNumberHolder.Configure("Northlab Quote Number", _viewModel.QuoteIdentifier);
                    break;
                case 1:
                    InputViewHolder ProjectNameHolder = holder as InputViewHolder;
                    ProjectNameHolder.Configure("Project Name *", "Northlab Quote project name", _viewModel.ProjectName, InputTypes.ClassText);
                    break;
                case 2:
                    SamplerDropdownViewHolder manager = holder as SamplerDropdownViewHolder;
                    manager.Configure("Project Manager *", _viewModel.SelectedProjectManager);
                    break;
                case 3:
                    InputViewHolder office = holder as InputViewHolder;
                    office.Configure("Office", "Office", _viewModel.Office, InputTypes.ClassText);
                    break;
                case 4:
                    DropdownViewHolder lab = holder as DropdownViewHolder;
                    lab.Configure<Laboratory>("Lab *", _viewModel.SelectedLaboratory, "_LabRefCode", "Select Lab");
                    break;
                case 5:
                    InputViewHolder po = holder as InputViewHolder;
                    po.Configure("PO", "Purchase Order", _viewModel.PurchaseOrder, InputTypes.ClassText);
                    break;
            }
        }

        /// <summary>
        /// Derives the view type from the same section and index mapping that OnBindViewHolder
        /// uses, so both must treat every position alike. Example: position 9 (section 2, index 0)
        /// gives AddEmail, and position 10 gives Removable.
        /// </summary>
        public override int GetItemViewType(int position)
        {
            int section = -1;
            int index = -1;
            GetSectionAndIndexbyPosition(position, out section, out index);

            if (index == -1)
            {
                if (section == 0)
                {
                    return ViewTypes.Header;
                }
                else
                {
                    return ViewTypes.Section;
                }
            }

            switch (section)
            {
                case 1:
                    return GetProjectViewType(index);
                case 2:
                    if (index == 0)
                    {
                        return ViewTypes.AddEmail;
                    }
                    else
                    {
                        return ViewTypes.Removable;
                    }
                case 3:
                    if (index == 0)
                    {
                        return ViewTypes.AddEmail;
                    }
                    else
                    {
                        return ViewTypes.Removable;
                    }
                case 4:
                    return ViewTypes.Selectable;
                case 5:
                    if (index == 0)
                    {
                        return ViewTypes.Toggle;
                    }
                    else
                    {
                        // Any index other than 0 in the last section is treated as the button.
                        return ViewTypes.Button;
                    }
            }
            // Positions that match no section, such as those past the end, return -1.
            return -1;
        }

        private void ItemClicked(object sender, EventArgs args)
        {
            // The sender is the holder's Parent view that carries the handler. Its adapter
            // position is looked up at tap time because holders are recycled across positions.
            View view = sender as View;
            int adapterPosition = _recyclerView.GetChildAdapterPosition(view);
            int section = -1;
            int index = -1;
            GetSectionAndIndexbyPosition(adapterPosition, out section, out index);

            // If given position is invalid, 
			if (-1 == index)
			{
				// Header rows (index -1) stop here, and so does NoPosition, which
				// GetChildAdapterPosition returns for a view not tied to a position.
				return;
			}

            // The view model decides what a tapped row means; a null result, or a type not handled
            // below, does nothing.
            CreateProjectFormItemType? itemType = _viewModel.FormItemTypeAt(section, index);
            if (itemType != null)
            {
                switch (itemType)
                {
                    case CreateProjectFormItemType.ProjectManager:
                        // Opens a picker over ProjectManagers; the chosen user is passed to
                        // DoProjectManagerSelectedCommand.
                        SelectItemFragment<User> pmSI = SelectItemFragment<User>.NewInstance(
                            _viewModel.ProjectManagers,
                            _recyclerView.Context,
                            GetNameForManager,
                            _viewModel.DoProjectManagerSelectedCommand);
                        // The list's Context must be an AppCompatActivity for its fragment manager
                        // to be reached.
                        pmSI.Show(((FragmentActivity)(_recyclerView.Context as AppCompatActivity)).SupportFragmentManager, "selectManager");
                        break;

                    case CreateProjectFormItemType.Lab:
                        SelectItemFragment<Laboratory> labSI = SelectItemFragment<Laboratory>.NewInstance(
                            _viewModel.Laboratories,
                            _recyclerView.Context,
                            GetNameForLab,
                            _viewModel.DoLaboratorySelectedCommand);
                        labSI.Show(((FragmentActivity)(_recyclerView.Context as AppCompatActivity)).SupportFragmentManager, "selectLab");
                        break;

                    case CreateProjectFormItemType.SelectSampler:
                        // Here index is the sampler's position in Samplers, as in
                        // OnBindViewHolder. Samplers is not observed, so the list is refreshed by
                        // hand to redraw the assignment state.
                        _viewModel.DoAssignSamplerTappedCommand.Execute(index);

                        NotifyDataSetChanged();
                        break;
                }
            }
        }

        /// <summary>
        /// Builds the picker row text as HTML, with the lab description in bold followed by a colon
        /// and the address, then parses it into a spanned string.
        /// </summary>
        private ISpanned GetNameForLab(Laboratory lab)
        {
            string name     = lab._LabRefDescription;
            string address  = lab.Address;
            return StringExtensions.FromHtml($"<b>{name}:</b> {address}");
        }

        /// <summary>
        /// Plain "First Last" text for the manager picker.
        /// </summary>
        private ISpanned GetNameForManager(User manager)
        {
            return StringExtensions.ToSpannedString($"{manager.FirstName} {manager.LastName}");
        }

        /// <summary>
        /// Only the types registered here can be created by OnCreateViewHolder, and Dictionary.Add
        /// throws on a duplicate key.
        /// </summary>
        private void RegisterViewRenderers()
        {
            _viewRenderers.Add(ViewTypes.AddEmail, new AddEmailViewRenderer());
            _viewRenderers.Add(ViewTypes.Button, new ActivityButtonViewRenderer());
            _viewRenderers.Add(ViewTypes.SamplerDropdown, new SamplerDropdownViewRenderer());
            _viewRenderers.Add(ViewTypes.Dropdown, new DropdownViewRenderer());
            _viewRenderers.Add(ViewTypes.Header, new QuoteHeaderViewRenderer());
            _viewRenderers.Add(ViewTypes.Input, new InputViewRenderer());
            _viewRenderers.Add(ViewTypes.QuoteNumber, new QuoteNumberViewRenderer());
            _viewRenderers.Add(ViewTypes.Removable, new RemovableViewRenderer());
            _viewRenderers.Add(ViewTypes.Section, new SectionViewRenderer());
            _viewRenderers.Add(ViewTypes.Selectable, new SelectableViewRenderer());
            _viewRenderers.Add(ViewTypes.Toggle, new ToggleViewRenderer());
        }

        /// <summary>
        /// Adding or removing an email shifts every later position, so the whole list is redrawn
        /// rather than a range.
        /// </summary>
        private void ViewModelCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            NotifyDataSetChanged();
        }

        /// <summary>
        /// Selection and toggle changes also redraw the whole list.
        /// </summary>
        private void ViewModelPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            NotifyDataSetChanged();
        }

        /// <summary>
        /// Must mirror the cases in BindProjectInformationSection; indexes 1, 3 and 5 all use the
        /// plain input holder. An index outside 0 to 5 returns -1.
        /// </summary>
        private int GetProjectViewType(int index)
        {
            switch (index)
            {
                case 0:
                    return ViewTypes.QuoteNumber;
                case 1:
                case 3:
                case 5:
                    return ViewTypes.Input;
                case 2:
                    return ViewTypes.SamplerDropdown;
                case 4:
                    return ViewTypes.Dropdown;
            }
            return -1;
        }
    }
}
