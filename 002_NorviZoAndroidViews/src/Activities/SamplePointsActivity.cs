/*
 * Shows a project's sample point list and, when the presenter supplies one, a details fragment,
 * using a two-pane layout on tablets and a single shared container on phones. On creation it
 * registers itself with the AndroidPresenter under the view model's ContainerId; AddFragment and
 * RemoveFragment then place or drop the details fragment. The list fragment, the details fragment
 * and the tablet placeholder are found through fixed tags and view ids shared by these methods.
 * The toolbar popup builds a different option menu depending on whether the sample event is a
 * template, an active COC or neither. Back navigation closes the details before the screen on
 * phones.
 */
using System;
using System.ComponentModel;
using Android.OS;
using AndroidX.AppCompat.Widget;
using AndroidX.Fragment.App;
using NorviZo.Android.Presentation;
using NorviZo.Android.Views.Adapters;
using NorviZo.Android.Views.Alerts;
using NorviZo.Android.Views.Fragments;
using NorviZo.Android.Views.Helpers;
using NorviZo.BusinessLogicLayer.ViewModels;
using Android.Content;
using MvvmCross;
using Android.Widget;
using Android.Views;
using Android.App;
using Android.Util;
using MvvmCross.Platforms.Android.Views.Fragments;
using MvvmCross.ViewModels;
using MvvmCross.Platforms.Android.Presenters;
using NorviZo.Android.Presenters.Attributes;
using AndroidX.Core.Content;
using NorviZo.BusinessLogicLayer.Models;
using AndroidX.RecyclerView.Widget;
using Java.Security;
using Android.Runtime;
using MvvmCross.Commands;
using Toolbar = AndroidX.AppCompat.Widget.Toolbar;

namespace NorviZo.Android.Views.Activities
{
    [Activity (Label = "SamplePointsActivity")]
	public class SamplePointsActivity
       : BaseActivity<SamplePointsViewModel>, IFragmentViewHost
	{
		Toolbar toolbar;
		ImageView back;
		FrameLayout masterLayout;
		View emptyView;
		View popupMenu;
		ImageButton gridView;

		/// <summary>
		/// Set by ShowSampleEventList, either to the fragment the system restored or to a new one.
		/// </summary>
		SamplePointsListFragment _listFragment;
		/// <summary>
		/// Read once from the isTablet boolean resource. It picks the frame that receives the
		/// details fragment and decides how Close behaves.
		/// </summary>
		bool _isTablet;

		protected override void OnCreate(Bundle savedInstanceState)
		{
			base.OnCreate(savedInstanceState);

			// Registers this activity as the fragment host for the view model's ContainerId, which
			// is how the IFragmentViewHost methods below are reached.
			var androidPresenter = Mvx.IoCProvider.Resolve<IMvxAndroidViewPresenter>() as AndroidPresenter;
			androidPresenter.RegisterFragmentHost(ViewModel.ContainerId, this);

			SetContentView(Resource.Layout.SamplePointsActivity);
			/// Declaring
			toolbar = FindViewById<Toolbar>(Resource.Id.toolbar);

			/// Ovveride Method
			SetSupportActionBar(toolbar);
			SupportActionBar.SetDisplayShowTitleEnabled(true);

			/// Assign Value
			FindViewById<TextView>(Resource.Id.toolbarTitle).Text = ViewModel.ProjectName.Value;

			masterLayout = FindViewById<FrameLayout>(Resource.Id.flContainer);
			// On tablets the details go into a separate flContDetails pane; on phones details and
			// list share flContainer.
			_isTablet = Resources.GetBoolean(Resource.Boolean.isTablet);

			if (_isTablet)
			{
				var flContDetails = FindViewById<FrameLayout>(Resource.Id.flContDetails);
				// The placeholder is inflated without attaching and then added explicitly, so it
				// fills the details pane until a details fragment is added to the same frame.
				emptyView = LayoutInflater.Inflate(Resource.Layout.empty_sample_layout, flContDetails, false);
				emptyView.FindViewById<TextView>(Resource.Id.noSampleText).Text = "No Sample Point selected.";
				emptyView.FindViewById<ImageView>(Resource.Id.image).SetImageResource(Resource.Drawable.image_svg);
				var imageLayoutParams = emptyView.FindViewById<ImageView>(Resource.Id.image).LayoutParameters;
				// Converts 59 by 51 dp to pixels and rounds to nearest: at density 1.5, 59 dp is
				// 88.5 px, and adding 0.5 gives 89, where a bare cast would truncate to 88.
				imageLayoutParams.Width = (int)(TypedValue.ApplyDimension(ComplexUnitType.Dip, 59, Resources.DisplayMetrics) + 0.5f);
				imageLayoutParams.Height = (int)(TypedValue.ApplyDimension(ComplexUnitType.Dip, 51, Resources.DisplayMetrics) + 0.5f);
				flContDetails.AddView(emptyView);
			}

			// Must run after SetContentView, because the list fragment is added to flContainer
			// from that layout.
			ShowSampleEventList();
			// Undone in OnDestroy, as are the three click handlers below.
			ViewModel.IsEmpty.PropertyChanged += IsEmpty_PropertyChanged;

			back = FindViewById<ImageView>(Resource.Id.back);
			back.Click += BackClicked;

			popupMenu = FindViewById(Resource.Id.popupMenu);
			popupMenu.Click += PopupMenuClicked;
			gridView = FindViewById<ImageButton>(Resource.Id.gridViewButton);
			gridView.Click += GridViewClicked;
		}

		protected override void OnDestroy()
		{
			ViewModel.IsEmpty.PropertyChanged -= IsEmpty_PropertyChanged;
			gridView.Click -= GridViewClicked;
			popupMenu.Click -= PopupMenuClicked;
			back.Click -= BackClicked;
			base.OnDestroy();
		}

		/// <summary>
		/// Hardware back takes the same path as the toolbar back arrow.
		/// </summary>
		public override void OnBackPressed()
		{
			Close();
		}

		void Close()
		{
			// On tablets the details sit beside the list, so back closes the whole screen at once.
			if (_isTablet)
			{
				ViewModel.Close();
				return;
			}

			// On phones a details fragment, tagged in AddFragment, covers the list in flContainer;
			// closing it first returns to the list instead of leaving the screen.
			var detailsFragment = SupportFragmentManager.FindFragmentByTag("detailsFragment") as SamplePointDetailsFragment;
			if (detailsFragment != null)
			{
				detailsFragment.Close();
			}
			else
			{
				ViewModel.Close();
			}
		}

		void BackClicked(object sender, EventArgs args) => Close();

		void IsEmpty_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			// When the list becomes empty, leftover details are removed; a change back to
			// non-empty does nothing here.
			if (ViewModel.IsEmpty.Value)
			{
				RemoveDetailsViewIfPossible();
			}
		}

		void GridViewClicked(object sender, EventArgs args)
		{
			ViewModel.DoViewSamplePointGridCommand.Execute(null);
		}

		void PopupMenuClicked(object sender, EventArgs args)
		{
			// Every option is built up front, and then only the subset for the current state is
			// added, in display order.
			var requestSampleOption = new SampleEventOptionAction(Resource.Drawable.popup_report_icon, "Request COC", SampleEventOptionActionStyle.Default, ViewModel.DoRequestSampleEventReportCommand);
			var editTestOption = new SampleEventOptionAction(Resource.Drawable.popup_edit_icon, ViewModel.IsTemplate ? "Edit COC Template" : "Edit COC", SampleEventOptionActionStyle.Default, ViewModel.DoEditSampleEventCommand);
			var bottleChecklistOption = new SampleEventOptionAction(Resource.Drawable.popup_bottle_icon, "Bottle Checklist", SampleEventOptionActionStyle.Default, ViewModel.DoBottleChecklistCommand);
			var identifyBottleOption = new SampleEventOptionAction(Resource.Drawable.popup_identify_bottle_icon, "Identify Bottle", SampleEventOptionActionStyle.Default, ViewModel.DoIdentifyContainerCommand);
			var applyMatrixTypesOption = new SampleEventOptionAction(Resource.Drawable.popup_apply_matrix_types, "Apply Matrix Types", SampleEventOptionActionStyle.Default, ViewModel.DoApplySampleTypesCommand);
			// Remove is not bound straight to a view model command; it first asks for confirmation
			// through HandleRemoveCOCAction.
			var removeOption = new SampleEventOptionAction(Resource.Drawable.popup_icon_delete, ViewModel.IsTemplate? "Remove COC Template" : "Remove COC", SampleEventOptionActionStyle.Destructive, new MvxCommand(HandleRemoveCOCAction));
			// Cancel has no icon (0) and no command, and it is appended last in all three menus.
			var cancelOption = new SampleEventOptionAction(0, "Cancel", SampleEventOptionActionStyle.Cancel, null);

			var optionsAdapter = new SampleEventOptionsAdapter(this, null);

			// Templates get create-from-template, edit, duplicate, matrix types and remove. An
			// active COC gets the full set. Anything else gets only report, edit and the two
			// bottle options.
			if (ViewModel.IsTemplate)
			{
				var createCocFromTemplateOption = new SampleEventOptionAction(Resource.Drawable.popup_create_template_from_sampling_event_icon, "Create COC from Template", SampleEventOptionActionStyle.Default, ViewModel.DoCreateSampleEventFromTemplateCommand);
				var duplicateCocTemplate = new SampleEventOptionAction(Resource.Drawable.popup_duplicate_sampling_event_template_icon, "Duplicate COC Template", SampleEventOptionActionStyle.Default, ViewModel.DoDuplicateSampleEventTemplateCommand);

				optionsAdapter.AddAction(createCocFromTemplateOption);
				optionsAdapter.AddAction(editTestOption);
				optionsAdapter.AddAction(duplicateCocTemplate);
				optionsAdapter.AddAction(applyMatrixTypesOption);
				optionsAdapter.AddAction(removeOption);
			}
			else if(ViewModel.IsCocActive)
            {
				var finistCoc = new SampleEventOptionAction(Resource.Drawable.popup_icon_finish_coc, "Finish COC", SampleEventOptionActionStyle.Default, ViewModel.DoFinishSampleEventCommand);
				var splitCoc = new SampleEventOptionAction(Resource.Drawable.popup_split_coc_icon, "Split COC", SampleEventOptionActionStyle.Default, ViewModel.DoSplitSamplesCommand);
				var createTemplateFromSample = new SampleEventOptionAction(Resource.Drawable.popup_create_template_from_sampling_event_icon, "Create Template from COC", SampleEventOptionActionStyle.Default, ViewModel.DoCreateTemplateFromSampleEventComand);

				optionsAdapter.AddAction(finistCoc);
				optionsAdapter.AddAction(requestSampleOption);
				optionsAdapter.AddAction(editTestOption);
				optionsAdapter.AddAction(bottleChecklistOption);
				optionsAdapter.AddAction(identifyBottleOption);
				optionsAdapter.AddAction(splitCoc);
				optionsAdapter.AddAction(createTemplateFromSample);
				optionsAdapter.AddAction(applyMatrixTypesOption);
				optionsAdapter.AddAction(removeOption);
			}
			else
			{
				optionsAdapter.AddAction(requestSampleOption);
				optionsAdapter.AddAction(editTestOption);
				optionsAdapter.AddAction(bottleChecklistOption);
				optionsAdapter.AddAction(identifyBottleOption);
			}

			optionsAdapter.AddAction(cancelOption);
			var tag = "SamplePointsOptionAdapter";
			
            // The tapped popupMenu view is passed along with the adapter and the tag.
            SampleOptionsHelper.ShowSampleOptions(this, tag, optionsAdapter, popupMenu);
		}

		void ShowSampleEventList()
		{
			// Looks for an existing list by tag first, so a recreated activity does not add a
			// second list over the restored one.
			_listFragment = SupportFragmentManager.FindFragmentByTag("samplePointList") as SamplePointsListFragment;
			if (_listFragment != null)
			{
				// A list restored by the system has lost its view model, which NewInstance set.
				_listFragment.ViewModel = ViewModel;
				return;
			}

			_listFragment = SamplePointsListFragment.NewInstance(ViewModel);

			SupportFragmentManager.BeginTransaction()
			 .Add(Resource.Id.flContainer, _listFragment, "samplePointList")
			 .Commit();
		}

		void HandleRemoveCOCAction()
		{
			// The dialog runs the remove command only from its remove action; cancelling does
			// nothing.
			var popup = RemoveCOCFragment.NewInstance();
			popup.CancelAction = () => { };
			popup.RemoveAction = () => { ViewModel.DoRemoveSampleEventCommand.Execute(null); };
			popup.Show(SupportFragmentManager, "RemoveCOC");
		}

		void RemoveDetailsViewIfPossible()
		{
			// Does nothing when no fragment carries the detailsFragment tag, so callers need not
			// check first.
			var detailsFragment = SupportFragmentManager.FindFragmentByTag("detailsFragment");
			if (detailsFragment != null)
			{
				SupportFragmentManager.BeginTransaction().Remove(detailsFragment).Commit();
			}
		}

        public void AddFragment(MvxFragment fragment)
        {
			if(fragment is SamplePointDetailsFragment detailsFragment)
            {
				// The previous details are removed first, so a new sample point replaces the old
				// details instead of stacking on them. The new fragment goes to the side pane on
				// tablets and over the list on phones.
				RemoveDetailsViewIfPossible();

				SupportFragmentManager.BeginTransaction()
						 .Add(_isTablet ? Resource.Id.flContDetails : Resource.Id.flContainer, detailsFragment, "detailsFragment")
						 .Commit();
			}
        }

        /// <summary>
        /// Accepts every view model type.
        /// </summary>
        public bool CreateFragment(Type viewModel) => true;

        public void RemoveFragment(IMvxViewModel viewModel)
        {
			// Only a SamplePointDetailsViewModel causes a removal; other view models are ignored.
			if(viewModel is SamplePointDetailsViewModel detailsViewModel)
            {
				RemoveDetailsViewIfPossible();
			}
		}

        /// <summary>
        /// Dialog and show-by-type requests are ignored by this host.
        /// </summary>
        public void ShowDialogFragment(MvxDialogFragment fragment)
        {
            
        }

        public void ShowFragment(Type viewModel)
        {
            
        }
    }
}
