/*
 * Runs a form for ordering sample bottles for one sample event. The caller passes in the bottle
 * list and the event, and Prepare stores them. Initialize then reads the event's quote to fill the
 * quote labels. The view builds the form from five fixed sections through NumberOfSections,
 * GetItemsCount and FormItemTypeAt. Ordering first validates the required-days field and checks
 * that the event has an Id. It then builds a request from the bottles and fields and sends it.
 * After a successful order it opens a confirmation screen and closes this screen if that screen
 * returns true.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows.Input;
using NorviZo.Business_Logic_Layer.Utilities;
using NorviZo.BusinessLogicLayer.DTO;
using NorviZo.BusinessLogicLayer.DTO.Form;
using NorviZo.BusinessLogicLayer.Models;
using NorviZo.BusinessLogicLayer.Utilities;
using NorviZo.BusinessLogicLayer.ViewModelItemWrappers;
using NorviZo.BusinessLogicLayer.ViewModels.Base;
using NorviZo.DataAccessLayer.Interfaces;
using NorviZo.ServiceAccessLayer;
using NorviZo.Validations;
using MvvmCross;
using MvvmCross.Commands;
using MvvmCross.Navigation;
using MvvmCross.ViewModels;

namespace NorviZo.BusinessLogicLayer.ViewModels
{
    /// <summary>
    /// The navigation parameter is a pair: Item1 is the bottle collection to order and Item2 is the
    /// sample event it belongs to.
    /// </summary>
    public class OrderBottleViewModel : ViewModelBase<Tuple<MvxObservableCollection<BottleChecklistWrapper>, SampleEvent>>
    {
        /// <summary>
        /// Set in Prepare and read by Initialize and OrderBottles, so Prepare has to run before
        /// either of them.
        /// </summary>
        SampleEvent _sampleEvent;

        IMvxNavigationService _navigationService;
        SampleEventService _sampleEventService;
        QuoteEntityManager _quoteItemManager;

        public void Cancel()
        {
            _navigationService.Close(this);
        }

        public ICommand DoOrderBottleCommand => new MvxCommand(async () =>
        {
            await OrderBottles();
        });

        public MvxObservableCollection<FormSection<BottleOrderFormSectionType>> Sections { get; private set; } = new MvxObservableCollection<FormSection<BottleOrderFormSectionType>>();
        public ObservableProperty<string> QuoteName { get; private set; } = new ObservableProperty<string>();
        public ObservableProperty<string> QuoteIdentifier { get; private set; } = new ObservableProperty<string>();

        public ValidatingProperty<string> Address { get; private set; } = new ValidatingProperty<string>();
        public ValidatingProperty<string> Notes { get; private set; } = new ValidatingProperty<string>();
        public ValidatingProperty<string> RequiredDateString { get; private set; } = new ValidatingProperty<string>();
        /// <summary>
        /// A public field that Prepare replaces with the caller's collection, so the empty instance
        /// created here is only used until then.
        /// </summary>
        public MvxObservableCollection<BottleChecklistWrapper> Bottles = new MvxObservableCollection<BottleChecklistWrapper>();

        public OrderBottleViewModel(IMvxNavigationService navigationService, ILogger logger) : base(logger)
        {
            _navigationService = navigationService;
            // The entity manager factory is taken from the IoC container here rather than passed
            // to the constructor.
            var manager = Mvx.IoCProvider.Resolve<IEntityManagerFactory>();
            _quoteItemManager = manager.Get().GetEntityManager<QuoteEntityManager>();
            _sampleEventService = new SampleEventService();
            // The order of these adds fixes the section indexes that GetSectionItem uses: 0
            // bottles, 1 date, 2 address, 3 notes, 4 action. Only the bottle list has a title.
            Sections.Add(new FormSection<BottleOrderFormSectionType>(BottleOrderFormSectionType.BottleList, "ORDER BOTTLES"));
            Sections.Add(new FormSection<BottleOrderFormSectionType>(BottleOrderFormSectionType.DeliveryDate, null));
            Sections.Add(new FormSection<BottleOrderFormSectionType>(BottleOrderFormSectionType.Address, null));
            Sections.Add(new FormSection<BottleOrderFormSectionType>(BottleOrderFormSectionType.Notes, null));
            Sections.Add(new FormSection<BottleOrderFormSectionType>(BottleOrderFormSectionType.Action, null));
        }

        public override Task Initialize()
        {
            var quote = _quoteItemManager.GetQuoteById(_sampleEvent.QuoteId.Value);
            // If no quote is found, the quote name and identifier keep their current values.
            if (quote != null)
            {
                QuoteName.Value = quote.Name;
                QuoteIdentifier.Value = quote.QuoteIdentifier;
            }
            return base.Initialize();
        }

        public override void Prepare(Tuple<MvxObservableCollection<BottleChecklistWrapper>, SampleEvent> parameter)
        {
            Bottles = parameter.Item1;
            _sampleEvent = parameter.Item2;
        }

        async Task OrderBottles()
        {
            // ValidateProperties sets ErrorMessage itself, so this method only has to stop.
            if (!ValidateProperties())
            {
                return;
            }
            // An event without an Id has not been synced, and the request below needs that Id.
            if (!_sampleEvent.Id.HasValue)
            {
                ErrorMessage.Value = "The COC needs to be synced before ordering bottles.";
                return;
            }
            var sampleEventRequestBottleTypesDtos = new List<SampleEventRequestBottleTypesDto>();
            foreach (var bottle in Bottles)
            {        
                // Each bottle becomes one request line made of its Id and its current quantity.
                sampleEventRequestBottleTypesDtos.Add(new SampleEventRequestBottleTypesDto(bottle.Id, bottle.Quantity.Value));
            }
            // int.Parse cannot fail here because ValidateProperties has already accepted the text
            // as a positive integer, for example "14" becomes 14 days.
            var bottleRequestDto = new BottleRequestDto(int.Parse(RequiredDateString.Value), Address.Value, Notes.Value, sampleEventRequestBottleTypesDtos);
            var orderSuccessful = false;
            // The finally block resets IsBusy even when the request throws.
            IsBusy.Value = true;
            try
            {
                orderSuccessful = await _sampleEventService.RequestBottlesForSampleEvent(bottleRequestDto, _sampleEvent.ProjectId, _sampleEvent.Id.Value);
            }
            catch (Exception e)
            {
                // After an exception orderSuccessful stays false, so the error message is shown
                // and no navigation happens.
                ErrorMessage.Value = e.Message;
            }
            finally
            {
                IsBusy.Value = false;
            }
            if (orderSuccessful)
            {
                // Waits for the confirmation screen's bool result.
                var result = await _navigationService.Navigate<BottleOrderedViewModel, bool>();
                if (result == true)
                {
                    // Pauses for 300 ms before closing this screen, and only when the confirmation
                    // returned true.
                    await Task.Delay(300);
                    await _navigationService.Close(this);
                }
            }
        }

        /// <summary>
        /// Runs its checks in order and stops at the first failure. For example, "" fails as
        /// missing, "abc" fails as not a number, "0" or "-3" fails as not greater than 0, and "7"
        /// passes.
        /// </summary>
        bool ValidateProperties()
        {
            if (string.IsNullOrEmpty(RequiredDateString.Value))
            {
                ErrorMessage.Value = "Required days must be provided.";
                return false;
            }
            int days = 0;
            if (!int.TryParse(RequiredDateString.Value, out days))
            {
                ErrorMessage.Value = "Required days must be a number.";
                return false;
            }
            if (days <= 0)
            {
                ErrorMessage.Value = "Required days must be a number greater than 0.";
                return false;
            }
            return true;
        }

        /// <summary>
        /// Maps a section index directly onto the Sections list that the constructor built.
        /// </summary>
        public FormSection<BottleOrderFormSectionType> GetSectionItem(int section)
        {
            return Sections[section];
        }

        public int NumberOfSections()
        {
            return Sections.Count;
        }

        public int GetItemsCount(int section)
        {
            var sectionItem = GetSectionItem(section);
            switch (sectionItem.Type)
            {
                case BottleOrderFormSectionType.BottleList:
                    // At least one row is reported, so with 0 bottles the section shows a single
                    // row, and with 3 bottles it shows 3.
                    return Math.Max(1, Bottles.Count);
                default:
                    return 1;
            }
        }

        public BottleOrderFormItemType? FormItemTypeAt(int section, int item)
        {
            var sectionItem = GetSectionItem(section);
            switch (sectionItem.Type)
            {
                case BottleOrderFormSectionType.BottleList:
                    // The item index is ignored. Every row is Bottle when any bottles exist,
                    // otherwise the single row is EmptyBottles.
                    return (Bottles.Count > 0) ? BottleOrderFormItemType.Bottle : BottleOrderFormItemType.EmptyBottles;
                case BottleOrderFormSectionType.DeliveryDate:
                    return BottleOrderFormItemType.DeliveryDate;
                case BottleOrderFormSectionType.Address:
                    return BottleOrderFormItemType.Address;
                case BottleOrderFormSectionType.Notes:
                    return BottleOrderFormItemType.Notes;
                case BottleOrderFormSectionType.Action:
                    return BottleOrderFormItemType.ActionButton;
            }
            // Reached only for a section type that none of the cases above covers.
            return null;
        }
    }
}
