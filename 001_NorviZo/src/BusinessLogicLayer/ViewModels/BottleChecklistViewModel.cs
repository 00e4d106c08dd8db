/*
 * Builds a bottle checklist for one sample event, offering two totals: the bottles suggested by
 * the event's sample points (COC) and the bottles listed by the analysis groups of the event's
 * quote. Prepare stores the event, Initialize fills the quote name and event summary from it, and
 * each ViewAppearing rebuilds both lists and copies the selected one into CurrentDisplayBottles.
 * Changing BottlesBasedOffSegmentIndex swaps the displayed list without reloading it. The table
 * view reads four fixed sections through NumberOfSections, GetItemsCount and FormItemTypeAt. The
 * order command hands the displayed list and the event to the order screen.
 */
using NorviZo.Business_Logic_Layer.Utilities;
using NorviZo.BusinessLogicLayer.DTO.Form;
using NorviZo.BusinessLogicLayer.Models;
using NorviZo.BusinessLogicLayer.Utilities;
using NorviZo.BusinessLogicLayer.ViewModels.Base;
using NorviZo.BusinessLogicLayer.ViewModelItemWrappers;
using NorviZo.DataAccessLayer.Interfaces;
using NorviZo.Extensions;
using MvvmCross;
using MvvmCross.Commands;
using MvvmCross.Navigation;
using MvvmCross.ViewModels;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;

namespace NorviZo.BusinessLogicLayer.ViewModels
{
    public class BottleChecklistViewModel : ViewModelBase<SampleEvent>
    {
        protected IMvxNavigationService _navigationService;
        private SampleEvent _sampleEvent;

        private AnalysisGroupEntityManager _analysisGroupItemManager;
        private SampleEventEntityManager _sampleEventItemManager;
        private QuoteEntityManager _quoteItemManager;
        private BottleTypeEntityManager _bottleManager;

        private IFileHelper fileHelper;

        public int? SelectedSegmentIndex;

        /// <summary>
        /// The enum values double as segment indexes, COC as 0 and Quote as 1, because
        /// BottlesBasedOffSegmentIndex.Value is cast straight to this type.
        /// </summary>
        public enum BottleChecklistType { COC, Quote, }

        public void Done()
        {
            _navigationService.Close(this);
        }

        public ICommand DoOrderBottleCommand => new MvxCommand(() => OrderBottles());

        public MvxObservableCollection<BottleChecklistWrapper> CurrentDisplayBottles { get; private set; } = new MvxObservableCollection<BottleChecklistWrapper>();
        /// <summary>
        /// Holds the selected segment as an int, starting at COC (0). The constructor subscribes to
        /// its changes, so setting it redraws CurrentDisplayBottles.
        /// </summary>
        public ObservableProperty<int> BottlesBasedOffSegmentIndex { get; private set; } = new ObservableProperty<int>((int)BottleChecklistType.COC);

        public ObservableProperty<SampleEventInfoItem> SampleEventInfo { get; private set; } = new ObservableProperty<SampleEventInfoItem>();
        public ObservableProperty<string> QuoteName { get; private set; } = new ObservableProperty<string>();
        public ObservableProperty<string> QuoteIdentifier { get; private set; } = new ObservableProperty<string>();


        /// <summary>
        /// These per-source lists are refilled in ViewAppearing. CurrentDisplayBottles receives the
        /// same wrapper objects, not copies, so the displayed items and these lists share state.
        /// </summary>
        private List<BottleChecklistWrapper> COCBottles = new List<BottleChecklistWrapper>();
        private List<BottleChecklistWrapper> QuoteBottles = new List<BottleChecklistWrapper>();

        public MvxObservableCollection<FormSection<BottleChecklistFormSectionType>> Sections { get; private set; } = new MvxObservableCollection<FormSection<BottleChecklistFormSectionType>>();

        public BottleChecklistViewModel(IMvxNavigationService navigationService, ILogger logger) : base(logger)
        {
            _navigationService = navigationService;

            // The order of these adds fixes the section indexes used by GetSectionItem: 0 Header,
            // 1 filter selector, 2 checklist, 3 action button.
            Sections.Add(new FormSection<BottleChecklistFormSectionType>(BottleChecklistFormSectionType.Header));
            Sections.Add(new FormSection<BottleChecklistFormSectionType>(BottleChecklistFormSectionType.DisplayFilterType, "Check required bottles".ToUpper()));
            Sections.Add(new FormSection<BottleChecklistFormSectionType>(BottleChecklistFormSectionType.BottleChecklist, "Bottle checklist".ToUpper()));
            Sections.Add(new FormSection<BottleChecklistFormSectionType>(BottleChecklistFormSectionType.Action));

            fileHelper = Mvx.IoCProvider.Resolve<IFileHelper>();

            // One manager per entity kind is taken from the factory here, and the bottle-building
            // methods below use them.
            IEntityManagerFactory entityManagerFactory = Mvx.IoCProvider.Resolve<IEntityManagerFactory>();
            _quoteItemManager = entityManagerFactory.Get().GetEntityManager<QuoteEntityManager>();
            _sampleEventItemManager = entityManagerFactory.Get().GetEntityManager<SampleEventEntityManager>();
            _analysisGroupItemManager = entityManagerFactory.Get().GetEntityManager<AnalysisGroupEntityManager>();
            _bottleManager = entityManagerFactory.Get().GetEntityManager<BottleTypeEntityManager>();

            // Subscribing in the constructor attaches the handler once per instance, not once per
            // appearance.
            BottlesBasedOffSegmentIndex.PropertyChanged += CreateNewSegmentIndex_PropertyChanged;
        }

        public override void ViewAppearing()
        {
            base.ViewAppearing();

            // Both lists are rebuilt each time the view appears, before the selected list is
            // copied into the display, so switching segments later needs no reload.
            GetBottlesBasedOnCOC();
            GetBottlesBasedOnQuote();
            UpdateSectionsFor((BottleChecklistType)BottlesBasedOffSegmentIndex.Value);
        }

        public override Task Initialize()
        {
            // Relies on Prepare having set _sampleEvent first. QuoteId.Value throws
            // InvalidOperationException when QuoteId has no value, and the quote name fields stay
            // unset when no quote is found.
            Quote quote = _quoteItemManager.GetQuoteById(_sampleEvent.QuoteId.Value);
            if (quote != null)
            {
                QuoteName.Value = quote.Name;
                QuoteIdentifier.Value = quote.QuoteIdentifier;
            }

            SampleEventInfo.Value = new SampleEventInfoItem(_sampleEvent.Name, _sampleEvent.CocNumber, _sampleEvent.Modified, _sampleEvent.Matrices, _sampleEvent.SamplePoints.Count);

            return base.Initialize();
        }

        private void GetBottlesBasedOnCOC()
        {
            COCBottles.Clear();

            // One list is shared across all sample points, so a bottle type suggested by several
            // points appears once with the combined quantity.
            List<BottleChecklistWrapper> bottleChecklists = new List<BottleChecklistWrapper>();

            foreach (SamplePoint point in _sampleEvent.SamplePoints)
            {
                List<AnalysisGroupBottles> suggestedBottles = point.GetSuggestedBottles(_analysisGroupItemManager);
                GetBottleChecklistsWithSuggestedBottles(suggestedBottles, bottleChecklists);
            }

            COCBottles.AddRange(bottleChecklists);
        }

        private void GetBottlesBasedOnQuote()
        {
            QuoteBottles.Clear();

            List<BottleChecklistWrapper> bottleChecklists = new List<BottleChecklistWrapper>();

            // Quote bottles come from each analysis group's own Bottles list rather than from
            // sample point suggestions, and they are merged by bottle type in the same way.
            List<AnalysisGroup> analysisGroups = _analysisGroupItemManager.GetAnalysisGroupsByQuote(_sampleEvent.QuoteId.Value);
            foreach (AnalysisGroup group in analysisGroups)
            {
                GetBottleChecklistsWithSuggestedBottles(group.Bottles, bottleChecklists);
            }

            QuoteBottles.AddRange(bottleChecklists);
        }

        /// <summary>
        /// Merges bottle entries into bottleChecklists by BottleTypeId. On the first sighting of a
        /// type, its name, volume and image path are looked up and a wrapper is added with that
        /// quantity. Later sightings go to AddQuantity instead. For example, entries (type 5, qty
        /// 2), (type 5, qty 3) and (type 7, qty 1) give two wrappers: type 5 created with 2 and
        /// then passed 3, and type 7 with 1.
        /// </summary>
        private void GetBottleChecklistsWithSuggestedBottles(List<AnalysisGroupBottles> analysisGroupBottles, List<BottleChecklistWrapper> bottleChecklists)
        {
            foreach (AnalysisGroupBottles bottle in analysisGroupBottles)
            {
                BottleChecklistWrapper existedBottle = bottleChecklists.FirstOrDefault(b => b.Id == bottle.BottleTypeId.Value);
                if (existedBottle == null)
                {
                    BottleType bottleType = _bottleManager.GetBottleTypeById(bottle.BottleTypeId.Value);
                    string imagePath = fileHelper.GetBottleImagePath(bottleType.Id.Value.ToString());
                    bottleChecklists.Add(
                        new BottleChecklistWrapper(
                            bottle.BottleTypeId.Value,
                            bottleType.Name,
                            bottleType.Volume, new ObservableProperty<int>(bottle.Quantity.Value),
                            imagePath
                        )
                    );
                }
                else
                {
                    existedBottle.AddQuantity(bottle.Quantity.Value);
                }
            }
        }

        private void OrderBottles()
        {
            // Passes the live displayed collection, not a snapshot, together with the event, so
            // the order screen sees whichever segment was active.
            _navigationService.Navigate<OrderBottleViewModel, Tuple<MvxObservableCollection<BottleChecklistWrapper>, SampleEvent>>(Tuple.Create(CurrentDisplayBottles, _sampleEvent));
        }

        public override void Prepare(SampleEvent parameter)
        {
            _sampleEvent = parameter;
        }

        private void CreateNewSegmentIndex_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            UpdateSectionsFor((BottleChecklistType)BottlesBasedOffSegmentIndex.Value);
        }

        /// <summary>
        /// Each case clears the display before copying, so the list never mixes both sources. An
        /// index outside the enum matches no case and leaves the display unchanged.
        /// </summary>
        private void UpdateSectionsFor(BottleChecklistType type)
        {
            switch (type)
            {
                case BottleChecklistType.COC:
                    CurrentDisplayBottles.Clear();
                    CurrentDisplayBottles.AddRange(COCBottles);
                    break;
                case BottleChecklistType.Quote:
                    CurrentDisplayBottles.Clear();
                    CurrentDisplayBottles.AddRange(QuoteBottles);
                    break;
            }
        }

        public FormSection<BottleChecklistFormSectionType> GetSectionItem(int section)
        {
            return Sections[section];
        }

        public int NumberOfSections()
        {
            return Sections.Count;
        }

        /// <summary>
        /// When no bottles are displayed, the checklist section still reports one row, which
        /// FormItemTypeAt reports as EmptyChecklist. These two methods must stay in step for every
        /// section type.
        /// </summary>
        public int GetItemsCount(int section)
        {
            switch (GetSectionItem(section).Type)
            {
                case BottleChecklistFormSectionType.Header:
                    return 0;
                case BottleChecklistFormSectionType.DisplayFilterType:
                    return 1;
                case BottleChecklistFormSectionType.BottleChecklist:
                    if(CurrentDisplayBottles.Count <= 0)
                    {
                        return 1;
                    }
                    else
                    {
                        return CurrentDisplayBottles.Count;
                    }
                case BottleChecklistFormSectionType.Action:
                    return 1;
                default:
                    return 0;
            }
        }

        /// <summary>
        /// The item index is ignored: every row in a section has the same type. The Header section
        /// returns null and also reports zero rows.
        /// </summary>
        public BottleChecklistFormItemType? FormItemTypeAt(int section, int item)
        {
            switch (GetSectionItem(section).Type)
            {
                case BottleChecklistFormSectionType.Header:
                    return null;
                case BottleChecklistFormSectionType.DisplayFilterType:
                    return BottleChecklistFormItemType.DisplayFilterType;
                case BottleChecklistFormSectionType.BottleChecklist:
                    if(CurrentDisplayBottles.Count <= 0)
                    {
                        return BottleChecklistFormItemType.EmptyChecklist;
                    }
                    else
                    {
                        return BottleChecklistFormItemType.BottleChecklist;
                    }
                case BottleChecklistFormSectionType.Action:
                    return BottleChecklistFormItemType.ActionButton;
                default:
                    return null;
            }
        }
    }
}
