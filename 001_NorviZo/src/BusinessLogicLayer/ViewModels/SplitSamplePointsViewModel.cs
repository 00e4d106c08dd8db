/*
 * Lets the user pick sample points of a sample event and move them into a new sample event named
 * on the form. Prepare wraps each point once, and the view lays out three sections through
 * NumberOfSections, GetItemsCount and FormItemTypeAt. Taps go through
 * ToggleSamplePointSelectionAt, which keeps SelectedSamplePoints and the "x of y selected" text in
 * step. CanSplit enables the split command, and DoSplit hands the work to SampleEventHelper.Split,
 * closing with the new event on success. Cancel closes with the original event and status None.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Windows.Input;
using MvvmCross;
using MvvmCross.Commands;
using MvvmCross.Navigation;
using MvvmCross.ViewModels;
using NorviZo.Business_Logic_Layer.Utilities;
using NorviZo.BusinessLogicLayer.DTO.Form;
using NorviZo.BusinessLogicLayer.Models;
using NorviZo.BusinessLogicLayer.Utilities;
using NorviZo.BusinessLogicLayer.ViewModelItemWrappers;
using NorviZo.BusinessLogicLayer.ViewModels.Base;
using NorviZo.DataAccessLayer.Interfaces;
using NorviZo.ServiceAccessLayer;
using NorviZo.Validations;

namespace NorviZo.BusinessLogicLayer.ViewModels
{
    /// <summary>
    /// Moves the selected sample points of a sample event into a new sample event with the same
    /// settings. Closes with Update and the new event after a split.
    /// </summary>
    public class SplitSamplePointsViewModel : ViewModelBase<SampleEvent, NavigationResponse<SampleEvent>>
    {
        private readonly IMvxNavigationService _navigationService;
        private readonly SampleEventEntityManager _sampleEventItemManager;
        private readonly AnalysisGroupEntityManager _analysisGroupItemManager;
        /// <summary>
        /// Set by Prepare; the source event whose points are split.
        /// </summary>
        private SampleEvent _sampleEvent;

        public List<FormSection<SplitSamplePointsFormSectionType>> Sections { get; private set; } = new List<FormSection<SplitSamplePointsFormSectionType>>();

        public ObservableProperty<string> SampleEventName { get; private set; } = new ObservableProperty<string>();
        public ObservableProperty<string> SelectedStatus { get; private set; } = new ObservableProperty<string>();
        public ValidatingProperty<string> SplitSampleEventName { get; private set; } = new ValidatingProperty<string>();

        /// <summary>
        /// Filled once in Prepare, so selection checks match these same wrapper instances.
        /// </summary>
        public MvxObservableCollection<SamplePointItemWrapper> SamplePoints { get; private set; } = new MvxObservableCollection<SamplePointItemWrapper>();
        /// <summary>
        /// Kept in tap order, and the points are passed to the split in that order.
        /// </summary>
        public MvxObservableCollection<SamplePointItemWrapper> SelectedSamplePoints { get; private set; } = new MvxObservableCollection<SamplePointItemWrapper>();
        public int SelectedSamplePointsCount => SelectedSamplePoints.Count;

        public ICommand DoSplitCommand => new MvxCommand(DoSplit, CanSplit);

        public SplitSamplePointsViewModel(IMvxNavigationService navigationService, ILogger logger) : base(logger)
        {
            _navigationService = navigationService;
            var entityManagerFactory = Mvx.IoCProvider.Resolve<IEntityManagerFactory>();
            _sampleEventItemManager = entityManagerFactory.Get().GetEntityManager<SampleEventEntityManager>();
            _analysisGroupItemManager = entityManagerFactory.Get().GetEntityManager<AnalysisGroupEntityManager>();

            Sections.Add(new FormSection<SplitSamplePointsFormSectionType>(SplitSamplePointsFormSectionType.Header, "Split Samples"));
            Sections.Add(new FormSection<SplitSamplePointsFormSectionType>(SplitSamplePointsFormSectionType.Site, "New COC".ToUpper()));
            Sections.Add(new FormSection<SplitSamplePointsFormSectionType>(SplitSamplePointsFormSectionType.SamplePoints, "Samples".ToUpper()));
            SplitSampleEventName.Validations.Add(new IsNotNullOrEmptyRule<string> { ValidationMessage = "A site name is required." });
        }

        public override void Prepare(SampleEvent parameter)
        {
            _sampleEvent = parameter;
            SampleEventName.Value = _sampleEvent.Name;
            // One wrapper per point, in the event's order.
            SamplePoints.AddRange(_sampleEvent.SamplePoints.Select(sp => new SamplePointItemWrapper(sp, _analysisGroupItemManager)));
            // Shows "0 of N selected" before any tap.
            UpdateSelectedStatus();
        }

        public int NumberOfSections()
        {
            return Sections.Count;
        }

        /// <summary>
        /// Header: the hint; Site: the new name and the selection hint; SamplePoints: one row per
        /// point, in SamplePoints order.
        /// </summary>
        public int GetItemsCount(int section)
        {
            // Example: with 5 points, the three sections have 1, 2 and 5 rows.
            switch (Sections[section].Type)
            {
                case SplitSamplePointsFormSectionType.Header:
                    return 1;
                case SplitSamplePointsFormSectionType.Site:
                    return 2;
                default:
                    return SamplePoints.Count;
            }
        }

        public SplitSamplePointsFormItemType? FormItemTypeAt(int section, int item)
        {
            switch (Sections[section].Type)
            {
                case SplitSamplePointsFormSectionType.Header:
                    // The header has one row, so the item index is not checked.
                    return SplitSamplePointsFormItemType.SampleEventInfoHint;
                case SplitSamplePointsFormSectionType.Site:
                    // Any Site row other than 0 is the hint.
                    return item == 0 ? SplitSamplePointsFormItemType.SiteName : SplitSamplePointsFormItemType.SelectSamplesHint;
                default:
                    return SplitSamplePointsFormItemType.SelectSamplePoint;
            }
        }

        public bool IsSamplePointSelectedAt(int index)
        {
            // Contains looks for the wrapper built in Prepare, which both lists share.
            return SelectedSamplePoints.Contains(SamplePoints[index]);
        }

        public void ToggleSamplePointSelectionAt(int index)
        {
            var samplePoint = SamplePoints[index];
            // Remove returns false when the point was not selected, so one call either deselects
            // or selects it.
            if (!SelectedSamplePoints.Remove(samplePoint))
            {
                SelectedSamplePoints.Add(samplePoint);
            }
            UpdateSelectedStatus();
        }

        /// <summary>
        /// Needs a name for the new sample event and at least one selected point; tells the user
        /// otherwise.
        /// </summary>
        private bool CanSplit()
        {
            // The name is checked first, so with no name and no selection only the name error
            // shows.
            if (!SplitSampleEventName.Validate())
            {
                ErrorMessage.Value = SplitSampleEventName.Errors.First();
                return false;
            }
            if (SelectedSamplePoints.Count <= 0)
            {
                ErrorMessage.Value = "Select the samples to split into the new COC.";
                return false;
            }
            return true;
        }

        public async void DoSplit()
        {
            try
            {
                IsBusy.Value = true;
                BusyState.Value = Models.BusyState.Create;
                var splitSampleEvent = await SampleEventHelper.Split(new SampleEventService(),
                    new SamplePointService(Logger),
                    _sampleEventItemManager,
                    _sampleEvent,
                    SplitSampleEventName.Value,
                    SelectedSamplePoints.Select(wrapper => wrapper.SamplePoint).ToList(),
                    Logger);
                // A null result keeps the screen open with a message; a split event closes it with
                // Update.
                if (splitSampleEvent != null)
                {
                    await _navigationService.Close(this, new NavigationResponse<SampleEvent>(NavigationStatus.Update, splitSampleEvent));
                    return;
                }
                ErrorMessage.Value = "The samples could not be split.";
            }
            catch (Exception e)
            {
                // Exceptions are logged and their message is shown, and the screen stays open.
                Logger.Error("Failed to split sample points", e);
                ErrorMessage.Value = e.Message;
            }
            finally
            {
                // Also runs after a successful close, resetting the busy display.
                IsBusy.Value = false;
                BusyState.Value = Models.BusyState.Idle;
            }
        }

        public void Cancel()
        {
            // Status None with the unchanged source event tells the caller that nothing was split.
            _navigationService.Close(this, new NavigationResponse<SampleEvent>(NavigationStatus.None, _sampleEvent));
        }

        private void UpdateSelectedStatus()
        {
            // Example: 2 of 7 points picked gives "2 of 7 selected".
            SelectedStatus.Value = $"{SelectedSamplePoints.Count} of {SamplePoints.Count} selected";
        }
    }
}
