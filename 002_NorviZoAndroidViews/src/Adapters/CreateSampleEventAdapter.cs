/*
 * Drives a form for creating a sample event by turning the view model's sections into one flat
 * RecyclerView list: each section gives one title row, followed by its form items. GetItemViewType
 * asks the view model which form item sits at a position and maps it to a layout id,
 * OnCreateViewHolder inflates that layout, and OnBindViewHolder fills the holder from view model
 * values. Taps on any row come back through ItemClicked, which resolves the position to the same
 * section and index and runs the matching command or picker. The constructor subscribes to view
 * model changes, and any change rebinds the whole list, so Cleanup must be called when the list is
 * torn down. The host calls HandleDocumentUri with a file picked from the document picker opened
 * by the browse row.
 */
using System;
using System.Collections.Specialized;
using System.ComponentModel;
using System.IO;
using System.Linq;

using Android.App;
using Android.Content;
using Android.OS;
using Android.Provider;
using Android.Runtime;
using Android.Text;
using Android.Views;
using Android.Widget;

using AndroidX.AppCompat.App;
using AndroidX.Core.Content;
using AndroidX.Fragment.App;
using AndroidX.RecyclerView.Widget;

using NorviZo.Android.Views.Adapters.ViewHolders;
using NorviZo.Android.Views.Extensions;
using NorviZo.Android.Views.Fragments;
using NorviZo.BusinessLogicLayer.DTO.Form;
using NorviZo.BusinessLogicLayer.Models;
using NorviZo.BusinessLogicLayer.ViewModelItemWrappers;
using NorviZo.BusinessLogicLayer.ViewModels;

using static NorviZo.Android.Views.Adapters.ViewHolders.SegmentSelectionViewHolder;
using static NorviZo.Android.Views.Adapters.ViewHolders.ToggleViewHolder;

namespace NorviZo.Android.Views.Adapters
{
	public class CreateSampleEventAdapter : BaseSectionAdapter
	{
		#region ViewTypes

		/// <summary>
		/// Layout ids handed to RecyclerView, which pools holders per id. The four segment toggles
		/// share one layout but get separate ids, so a recycled holder is reused only by the same
		/// toggle kind.
		/// </summary>
		private class ViewTypes
		{
			public const int Section = 0;
			public const int COCToggle = 25;
			public const int DefaultSampleToggle = 26;
			public const int CreateSampleToggle = 27;
			public const int SegmentCollection = 1;
			public const int Input = 2;
			public const int SamplerDropDown = 3;
			public const int SampleTypeSelectable = 4;
			public const int Toggle = 5;
			public const int MultilineInput = 6;
			public const int Dropdown = 7;
			public const int Button = 8;
			public const int Value = 9;
			public const int Header = 10;
			public const int SampleEventsEmpty = 11;
			public const int PreviousSampleEvent = 12;
			public const int SampleEventTemplate = 13;
			public const int FileBrowse = 14;
			public const int FileSelected = 15;
			public const int SubMatrixDropdown = 16;
		}

		#endregion

		/// <summary>
		/// The single source for which rows exist, their order and their values; the adapter keeps
		/// no row state of its own.
		/// </summary>
		readonly CreateSampleEventViewModel _viewModel;
		/// <summary>
		/// Kept to map a tapped view back to its adapter position and to reach the Context that
		/// shows pickers and fragments.
		/// </summary>
		readonly RecyclerView _recyclerView;

		public CreateSampleEventAdapter(RecyclerView parent, CreateSampleEventViewModel viewModel)
		{
			// Both checks run before any subscription, so a failed construction leaves no handler
			// attached to the view model.
			if (viewModel == null) throw new ArgumentNullException($"{nameof(CreateSampleEventViewModel)} {nameof(viewModel)} cannot be null");
			if (parent == null) throw new ArgumentNullException($"{nameof(RecyclerView)} {nameof(parent)} cannot be null");

			_recyclerView = parent;
			_viewModel = viewModel;
			// Each observed value or collection triggers a full rebind. Every subscription here
			// has a matching removal in Cleanup, and the two lists must stay in step.
			_viewModel.SelectedPrimarySampler.PropertyChanged += ViewModelPropertyChanged;
			_viewModel.DefaultSampleTypeSegmentIndex.PropertyChanged += ViewModelPropertyChanged;
			_viewModel.SelectedSecondarySampler.PropertyChanged += ViewModelPropertyChanged;
			_viewModel.BiosecurityRisk.PropertyChanged += ViewModelPropertyChanged;
			_viewModel.SelectedSampleTypes.CollectionChanged += ViewModelCollectionChanged;
			_viewModel.SampleDetailsSegmentIndex.PropertyChanged += ViewModelPropertyChanged;
			_viewModel.CreateNewSegmentIndex.PropertyChanged += ViewModelPropertyChanged;
		}

		/// <summary>
		/// Detaches the seven handlers the constructor attached. Until it runs, the view model
		/// keeps referencing this adapter and calls NotifyDataSetChanged on it. Running it twice
		/// does no harm, because removing a delegate that is not attached does nothing.
		/// </summary>
		public void Cleanup()
		{
			_viewModel.SampleDetailsSegmentIndex.PropertyChanged -= ViewModelPropertyChanged;
			_viewModel.CreateNewSegmentIndex.PropertyChanged -= ViewModelPropertyChanged;
			_viewModel.DefaultSampleTypeSegmentIndex.PropertyChanged -= ViewModelPropertyChanged;
			_viewModel.SelectedPrimarySampler.PropertyChanged -= ViewModelPropertyChanged;
			_viewModel.SelectedSecondarySampler.PropertyChanged -= ViewModelPropertyChanged;
			_viewModel.BiosecurityRisk.PropertyChanged -= ViewModelPropertyChanged;
			_viewModel.SelectedSampleTypes.CollectionChanged -= ViewModelCollectionChanged;
		}

		public override int NumberOfSections => _viewModel.NumberOfSections();

		public override int GetItemCountInSection(int section)
		{
			return _viewModel.GetItemsCount(section);
		}

		/// <summary>
		/// One title row per section plus every section's items. Three sections holding 2, 4 and 1
		/// items give 3 + 7 = 10 positions. The Select pairs each section with its index only so
		/// the index can be passed to GetItemCountInSection.
		/// </summary>
		public override int ItemCount => _viewModel.NumberOfSections() + _viewModel.Sections.Select((s, i) => (s, i)).Sum(x => GetItemCountInSection(x.i));

		public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
		{
			// An index of -1 marks a section's title row; any other value is the item's position
			// inside its section.
			GetSectionAndIndexbyPosition(position, out int section, out int index);

			//Unregister events before Bind again
			if (holder is BaseViewHolder h)
			{
				// Removing before adding keeps exactly one ItemClicked handler on a holder that is
				// bound again after recycling. Without the removal, one tap would run ItemClicked
				// once for each time the holder had been bound.
				h.Parent.Click -= ItemClicked;
				h.Parent.Click += ItemClicked;
			}

			//Header - Section
			if (index == -1)
			{
				//Header
				if (section == 0)
				{
					// Only section 0 uses the list header layout; GetItemViewType makes the same
					// split, so the holder matches the cast.
					var headerViewHolder = holder as ListHeaderViewHolder;
					headerViewHolder.Title.Text = _viewModel.Sections[section].Title;
					return;
				}

				//Section
				var sectionviewHolder = holder as SectionViewHolder;
				sectionviewHolder.Title.Text = _viewModel.Sections[section].Title;
				return;
			}

			// The form type may be null, and null matches no case below, so such a row is left
			// unconfigured.
			var formType = _viewModel.FormItemTypeAt(section, index);

			switch (formType)
			{
				// All three segments drive CreateNewSegmentIndex. Each passes false as the second
				// SegmentConfig argument, while the New Samples segment further down passes the
				// view model's ManuallyAddSamplePointsDisabled value in that slot.
				case CreateSampleEventFormItemType.CreateToggle:
					(holder as SegmentSelectionViewHolder).Configure(
						_viewModel.CreateNewSegmentIndex,
						new SegmentConfig("Blank COC", false),
						new SegmentConfig("Based off COC template", false),
						new SegmentConfig("Based off previous COC", false));
					break;

				case CreateSampleEventFormItemType.SiteName:
					(holder as InputViewHolder).Configure(
						"Site Name *", "Enter Site Name", _viewModel.SampleEventName, InputTypes.ClassText);
					break;

				case CreateSampleEventFormItemType.PrimarySampler:
					(holder as SamplerDropdownViewHolder).Configure(
						"Primary Sampler*", _viewModel.SelectedPrimarySampler);
					break;

				case CreateSampleEventFormItemType.SecondarySampler:
					(holder as SamplerDropdownViewHolder).Configure(
						"Secondary Sampler", _viewModel.SelectedSecondarySampler);
					break;

				case CreateSampleEventFormItemType.SampleType:
					// Text, description and assigned state are all looked up by the item index
					// within the section; a tap on the row passes the same index to
					// DoAssignSampleTypeTappedCommand.
					var message = _viewModel.SampleEventTypeAt(index);
					var description = _viewModel.SampleEventTypeDescriptionAt(index);
					var assigned = _viewModel.IsSampleTypeAssignedAt(index);
					(holder as SampleTypeSelectableViewHolder).Configure(message, description, assigned);
					break;

				case CreateSampleEventFormItemType.DefaultSampleTypeToggle:
					(holder as SegmentSelectionViewHolder).Configure(
						"None", "Select Default Matrix", _viewModel.DefaultSampleTypeSegmentIndex);
					break;

				case CreateSampleEventFormItemType.DefaultSampleType:
					// The minus one offset means item index 1 reads SelectedSampleTypes[0] and
					// index 3 reads SelectedSampleTypes[2]. It relies on the view model placing
					// exactly one row ahead of these rows in the section. ItemClicked uses the
					// same offset.
					var matrix = _viewModel.SelectedSampleTypes[index - 1];
					var text = matrix.Matrix.Code + " Matrix";
					(holder as MatrixSelectionViewHolder).Configure(text, matrix.SelectedSubMatrix);
					break;

				case CreateSampleEventFormItemType.CreateSamplePointToggle:
					(holder as SegmentSelectionViewHolder).Configure(
						_viewModel.SampleDetailsSegmentIndex,
						new SegmentConfig("New Samples", _viewModel.ManuallyAddSamplePointsDisabled.Value),
						new SegmentConfig("Import Sample Data", false));
					break;

				case CreateSampleEventFormItemType.NumSamplePoints:
					(holder as InputViewHolder).Configure(
						"No. of sample points", "Set No.", _viewModel.NumberOfSamplePoints, InputTypes.ClassNumber);
					break;

				case CreateSampleEventFormItemType.SamplePointPrefix:
					(holder as InputViewHolder).Configure(
						"Sample name reference prefix", "None", _viewModel.SamplePointPrefix, InputTypes.ClassText);
					break;

				case CreateSampleEventFormItemType.IsBiosecurityRisk:
					(holder as ToggleViewHolder).Configure(
						"Does the site contain a biosecurity risk?", "Sites that may contain fire ants, weed or contaminant.",
						_viewModel.BiosecurityRisk, ToggleColor.Green);
					break;

				case CreateSampleEventFormItemType.TypeOfRisk:
					(holder as InputViewHolder).Configure(
						"Type of risk?", "Add details", _viewModel.TypeOfRisk, InputTypes.ClassText);
					break;

				case CreateSampleEventFormItemType.ActiveAnalysisGroups:
					(holder as ValueDisclosureViewHolder).Configure(
						"Active Analysis Groups", _viewModel.AssignedAnalysisGroupStatus);
					break;

				case CreateSampleEventFormItemType.TurnaroundTime:
					(holder as InputViewHolder).Configure(
						"Turn around time (Days) *", "Standard 5-7 days", _viewModel.TurnAroundTimeInDays, InputTypes.ClassNumber);
					break;

				case CreateSampleEventFormItemType.Submit:
					(holder as ActivityButtonViewHolder).Configure(
						"Create COC", _viewModel.DoCreateSampleEventCommand, _viewModel.IsBusy);
					break;

				case CreateSampleEventFormItemType.FileSelected ://File is selected
					(holder as FileSelectedViewHolder).Configure(_viewModel.CSVFileName.Value);
					break;
				case CreateSampleEventFormItemType.FileBrowse:
					// The browse row has nothing to bind; its only behaviour is the document
					// picker opened in ItemClicked.
					break;

				case CreateSampleEventFormItemType.PreviousSampleEvent:
					var previousSampleEventHolder = holder as PreviousSamplePointsViewHolder;
					var previousSampleEvent = _viewModel.GetSampleEventAt(index);
					previousSampleEventHolder.Configure(
						previousSampleEvent.Name, previousSampleEvent.SamplePoints.Count, previousSampleEvent.Matrices);
					// Exactly one previous event or template row is drawn as selected, the one
					// whose index equals SelectedSampleEventIndex. Nothing is selected while that
					// index is null. ItemClicked sets the index and then rebinds all rows.
					previousSampleEventHolder.Selected = _viewModel.SelectedSampleEventIndex.HasValue && index == _viewModel.SelectedSampleEventIndex.Value;
					break;

				case CreateSampleEventFormItemType.SampleEventTemplate:
					var templateHolder = holder as SampleEventTemplateViewHolder;
					var template = _viewModel.GetSampleEventAt(index);
					templateHolder.Configure(
						template.TemplateName, template.Name, template.SamplePoints.Count, template.Matrices);
					templateHolder.Selected = _viewModel.SelectedSampleEventIndex.HasValue && index == _viewModel.SelectedSampleEventIndex.Value;
					break;
				case CreateSampleEventFormItemType.SampleEventsEmpty:
					(holder as SampleEventsEmptyViewHolder).Configure(_viewModel.GetEmptySampleEventMessage());
					break;
			}
		}

		public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
		{
			// Inflating with the parent's Context lets the rows use the hosting screen's theme.
			var inflator = LayoutInflater.FromContext(parent.Context);

			switch (viewType)
			{
				case ViewTypes.Header:
					// The parent is passed so the layout's parameters resolve against the
					// RecyclerView. attachToRoot is false because RecyclerView attaches the view
					// itself.
					var header = inflator.Inflate(Resource.Layout.form_item_list_header, parent, false);
					return new ListHeaderViewHolder(header);

				case ViewTypes.Section:
					var sectionheader = inflator.Inflate(Resource.Layout.form_item_section_header, parent, false);
					return new SectionViewHolder(sectionheader);

				case ViewTypes.Button:
					var button = inflator.Inflate(Resource.Layout.form_item_button, parent, false);
					return new ActivityButtonViewHolder(button);

				case ViewTypes.Dropdown:
					var dropdown = inflator.Inflate(Resource.Layout.form_item_selection, parent, false);
					return new DropdownViewHolder(dropdown);

				case ViewTypes.Input:
					var input = inflator.Inflate(Resource.Layout.form_item_input, parent, false);
					return new InputViewHolder(input);

				case ViewTypes.MultilineInput:
					var multiline = inflator.Inflate(Resource.Layout.form_item_multiline, parent, false);
					return new MultilineViewHolder(multiline);

				case ViewTypes.SamplerDropDown:
					var dropDown = inflator.Inflate(Resource.Layout.form_item_sampler_selection, parent, false);
					return new SamplerDropdownViewHolder(dropDown);

				case ViewTypes.SampleTypeSelectable:
					var selectable = inflator.Inflate(Resource.Layout.sample_type_checkable, parent, false);
					return new SampleTypeSelectableViewHolder(selectable);

				case ViewTypes.COCToggle:
					var segment = inflator.Inflate(Resource.Layout.form_item_segment, parent, false);
					return new SegmentSelectionViewHolder(segment);

				case ViewTypes.DefaultSampleToggle:
					var defaultSegment = inflator.Inflate(Resource.Layout.form_item_segment, parent, false);
					return new SegmentSelectionViewHolder(defaultSegment);

				case ViewTypes.CreateSampleToggle:
					var previousSegment = inflator.Inflate(Resource.Layout.form_item_segment, parent, false);
					return new SegmentSelectionViewHolder(previousSegment);

				case ViewTypes.SegmentCollection:
					var segmentCollection = inflator.Inflate(Resource.Layout.form_item_segment, parent, false);
					return new SegmentSelectionViewHolder(segmentCollection);

				case ViewTypes.Toggle:
					var toggle = inflator.Inflate(Resource.Layout.form_item_toggle, parent, false);
					return new ToggleViewHolder(toggle);

				case ViewTypes.Value:
					var disclosure = inflator.Inflate(Resource.Layout.form_item_value_disclosure, parent, false);
					return new ValueDisclosureViewHolder(disclosure);

				case ViewTypes.SubMatrixDropdown:
					// Reuses the generic selection layout with a holder that binds a sub-matrix
					// choice.
					var matrixSelection = inflator.Inflate(Resource.Layout.form_item_selection, parent, false);
					return new MatrixSelectionViewHolder(matrixSelection);

				case ViewTypes.FileBrowse:
					var browse = inflator.Inflate(Resource.Layout.form_item_csvuploadbtn, parent, false);
					return new FileBrowseViewHolder(browse);

				case ViewTypes.FileSelected:
					var selecteditem = inflator.Inflate(Resource.Layout.form_item_csvselected, parent, false);
					return new FileSelectedViewHolder(selecteditem);

				case ViewTypes.SampleEventsEmpty:
					var emptyView = inflator.Inflate(Resource.Layout.create_sampleevent_empty_previousevents, parent, false);
					return new SampleEventsEmptyViewHolder(emptyView);

				case ViewTypes.PreviousSampleEvent:
					var previousCoc = inflator.Inflate(Resource.Layout.create_sampleevent_previousevent, parent, false);
					return new PreviousSamplePointsViewHolder(previousCoc);

				case ViewTypes.SampleEventTemplate:
					var template = inflator.Inflate(Resource.Layout.sampleevent_template_selection, parent, false);
					return new SampleEventTemplateViewHolder(template);

				default:
					// Any id not listed gives no holder. Every id that GetItemViewType can return
					// has a case above.
					return null;
			}
		}

		public override int GetItemViewType(int position)
		{
			GetSectionAndIndexbyPosition(position, out int section, out int index);

			// Title rows are decided from the position alone, before the view model is asked for a
			// form type.
			if (index == -1 && section == 0)
			{
				return ViewTypes.Header;
			}

			if (index == -1 && section != 0)
			{
				return ViewTypes.Section;
			}

			var formType = _viewModel.FormItemTypeAt(section, index);
			// A position with no form type falls back to the section layout. OnBindViewHolder then
			// matches no case and leaves the row empty.
			if (!formType.HasValue)
			{
				return ViewTypes.Section;
			}

			// This mapping must stay in step with the casts in OnBindViewHolder. If a form type
			// were mapped to a layout whose holder differs from the cast, `as` would yield null
			// and the Configure call would throw NullReferenceException.
			switch (formType.Value)
			{
				case CreateSampleEventFormItemType.CreateToggle:
					return ViewTypes.COCToggle;

				case CreateSampleEventFormItemType.DefaultSampleTypeToggle:
					return ViewTypes.DefaultSampleToggle;

				case CreateSampleEventFormItemType.CreateSamplePointToggle:
					return ViewTypes.CreateSampleToggle;

				case CreateSampleEventFormItemType.SampleEventsEmpty:
					return ViewTypes.SampleEventsEmpty;

				case CreateSampleEventFormItemType.PreviousSampleEvent:
					return ViewTypes.PreviousSampleEvent;

				case CreateSampleEventFormItemType.SampleEventTemplate:
					return ViewTypes.SampleEventTemplate;

				// Both sampler rows share one layout; OnBindViewHolder passes each its own label
				// and selected sampler.
				case CreateSampleEventFormItemType.PrimarySampler:
				case CreateSampleEventFormItemType.SecondarySampler:
					return ViewTypes.SamplerDropDown;

				case CreateSampleEventFormItemType.SampleType:
					return ViewTypes.SampleTypeSelectable;

				case CreateSampleEventFormItemType.DefaultSampleType:
					return ViewTypes.SubMatrixDropdown;

				case CreateSampleEventFormItemType.FileBrowse:
					return ViewTypes.FileBrowse;

				case CreateSampleEventFormItemType.FileSelected:
					return ViewTypes.FileSelected;

				// Five text or number fields share the input layout; each binds its own label,
				// hint, view model value and keyboard input type.
				case CreateSampleEventFormItemType.NumSamplePoints:
				case CreateSampleEventFormItemType.SamplePointPrefix:
				case CreateSampleEventFormItemType.SiteName:
				case CreateSampleEventFormItemType.TypeOfRisk:
				case CreateSampleEventFormItemType.TurnaroundTime:
					return ViewTypes.Input;

				case CreateSampleEventFormItemType.IsBiosecurityRisk:
					return ViewTypes.Toggle;

				case CreateSampleEventFormItemType.ActiveAnalysisGroups:
					return ViewTypes.Value;

				case CreateSampleEventFormItemType.Submit:
					return ViewTypes.Button;

				default:
					return ViewTypes.Section;
			}
		}

		//We want to call this from the Activitiy/Fragment which is our Client of this adapter
		public void HandleDocumentUri(global::Android.Net.Uri uri)
		{
			// Uses the application's ContentResolver, so it needs no Activity context.
			var resolver = global::Android.App.Application.Context.ContentResolver;
			// The display name is stored before the stream is opened. The rebind at the end then
			// shows the name on the file row, and the view model reads the file from the reader it
			// now holds.
			_viewModel.CSVFileName.Value = QueryName(resolver, uri);
			_viewModel.CSVStreamReader = new StreamReader(resolver.OpenInputStream(uri));
			NotifyDataSetChanged();
		}

		string QueryName(ContentResolver resolver, global::Android.Net.Uri uri)
		{
			// Queries every column of the picked document, because only the display name column is
			// needed.
			var returnCursor = resolver.Query(uri, null, null, null, null);
			var nameIndex = returnCursor.GetColumnIndex(OpenableColumns.DisplayName);
			// A provider that does not expose a display name gives the fixed name "untitled.csv".
			// The cursor is closed on both paths.
			if (nameIndex < 0)
			{
				returnCursor.Close();
				return "untitled.csv";
			}
			// Reads the display name from the first row of the cursor.
			returnCursor.MoveToFirst();
			var result = returnCursor.GetString(nameIndex);
			returnCursor.Close();
			return result;
		}

		private void ItemClicked(object sender, EventArgs args)
		{
			var view = sender as View;
			// Maps the tapped row view back to its adapter position, then to the same section and
			// index that OnBindViewHolder used.
			var position = _recyclerView.GetChildAdapterPosition(view);
			GetSectionAndIndexbyPosition(position, out int section, out int index);

			if (index == -1)
			{
				// header row
				return;
			}

			var formType = _viewModel.FormItemTypeAt(section, index);

			switch (formType)
			{
				// The input rows do nothing on a row tap; editing happens inside their own fields.
				case CreateSampleEventFormItemType.SiteName:
				case CreateSampleEventFormItemType.SamplePointPrefix:
				case CreateSampleEventFormItemType.NumSamplePoints:
					break;
				case CreateSampleEventFormItemType.SampleType:
					_viewModel.DoAssignSampleTypeTappedCommand.Execute(index);
					break;

				case CreateSampleEventFormItemType.PrimarySampler:
					// Opens a list picker over the assigned samplers, labelled by full name. The
					// choice goes to the primary sampler command, which updates
					// SelectedPrimarySampler and so triggers a rebind. The cast needs the
					// RecyclerView to be hosted in an AppCompatActivity.
					var primarySamplerSelectFragment = SelectItemFragment<User>.NewInstance(_viewModel.AssignedSamplers, _recyclerView.Context, GetNameForUser, _viewModel.DoPrimarySamplerSelectedCommand);
					primarySamplerSelectFragment.Show((_recyclerView.Context as AppCompatActivity).SupportFragmentManager, "primarySampler");
					break;

				case CreateSampleEventFormItemType.SecondarySampler:
					var secondarySamplerSelectFragment = SelectItemFragment<User>.NewInstance(_viewModel.AssignedSamplers, _recyclerView.Context, GetNameForUser, _viewModel.DoSecondarySamplerSelectedCommand);
					secondarySamplerSelectFragment.Show((_recyclerView.Context as AppCompatActivity).SupportFragmentManager, "secondarySampler");
					break;

				case CreateSampleEventFormItemType.DefaultSampleType:
					// Uses the same minus one offset as OnBindViewHolder, so the picker offers the
					// sub-matrices of the matrix shown on the tapped row.
					var selectableMatrix = _viewModel.SelectedSampleTypes[index - 1];
					var matrixSelectFragment = SelectItemFragment<SubMatrixInfo>.NewInstance(selectableMatrix.Submatrices, view.Context, GetDescriptionForSubMatrix, selectableMatrix.DoSampleTypeSelectedCommand);
					matrixSelectFragment.Show((_recyclerView.Context as AppCompatActivity).SupportFragmentManager, "MatrixSelect");
					break;

				case CreateSampleEventFormItemType.ActiveAnalysisGroups:
					_viewModel.DoAssignAnalysisGroupTappedCommand.Execute(null);
					// Rebinds the list so the Active Analysis Groups row shows the view model's
					// AssignedAnalysisGroupStatus after the command has run.
					NotifyDataSetChanged();
					break;

				case CreateSampleEventFormItemType.PreviousSampleEvent:
				case CreateSampleEventFormItemType.SampleEventTemplate:
					// Previous events and templates share one selection index, so picking a row of
					// either kind replaces the earlier choice.
					_viewModel.SelectedSampleEventIndex = index;
					NotifyDataSetChanged();
					break;

				case CreateSampleEventFormItemType.FileBrowse:
					var activity = _recyclerView.Context as Activity;
					// The picked file does not return here. The host receives the result and
					// passes its Uri to HandleDocumentUri.
					activity.ShowDocumentPicker("Please select a file");
					break;

				case CreateSampleEventFormItemType.FileSelected:
					// Clears the stored file through the view model, then rebinds the list so the
					// rows reflect the change.
					_viewModel.RemoveSelectedCSVFile();
					NotifyDataSetChanged();
					break;

				// Toggle and segment rows react only through their own controls, so a tap on the
				// row itself is ignored.
				case CreateSampleEventFormItemType.CreateSamplePointToggle:
				case CreateSampleEventFormItemType.DefaultSampleTypeToggle:
				case CreateSampleEventFormItemType.CreateToggle:
				case CreateSampleEventFormItemType.IsBiosecurityRisk:
				case CreateSampleEventFormItemType.TypeOfRisk:
					break;
			}
		}

		ISpanned GetNameForUser(User user)
		{
			// Joins first and last name with one space, for example "Jo" and "Lee" give "Jo Lee".
			var username = $"{user.FirstName} {user.LastName}";
			return username.ToSpannedString();
		}

		ISpanned GetDescriptionForSubMatrix(SubMatrixInfo subMatrix)
		{
			return subMatrix.Description.ToSpannedString();
		}

		/// <summary>
		/// Any change to the selected sample types rebinds everything, because rows in the matrix
		/// section depend on that collection.
		/// </summary>
		void ViewModelCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
		{
			NotifyDataSetChanged();
		}

		/// <summary>
		/// Sender and property name are ignored: any observed change rebinds the whole list, since
		/// a value can add, remove or change several rows.
		/// </summary>
		void ViewModelPropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			NotifyDataSetChanged();
		}
	}
}
