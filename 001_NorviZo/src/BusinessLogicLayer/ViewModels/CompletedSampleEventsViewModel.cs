/*
 * Lists sample events that either await review or are completed, joins them with stored quotes and
 * the user's matrices, and opens the review or detail screen for the tapped one. The page index
 * set by the view picks the filter and starts a fetch. Reload does the same for the current filter
 * unless a fetch is already busy. Each fetch raises a generation counter, so when fetches overlap
 * only the newest one fills the list and updates the busy and empty flags after its await.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using NorviZo.Business_Logic_Layer.Utilities;
using NorviZo.BusinessLogicLayer.Models;
using NorviZo.BusinessLogicLayer.Utilities;
using NorviZo.BusinessLogicLayer.ViewModelItemWrappers;
using NorviZo.BusinessLogicLayer.ViewModels.Base;
using NorviZo.DataAccessLayer.Interfaces;
using NorviZo.ServiceAccessLayer;
using MvvmCross;
using MvvmCross.Commands;
using MvvmCross.Navigation;
using MvvmCross.ViewModels;
using Xamarin.Essentials;

namespace NorviZo.BusinessLogicLayer.ViewModels
{
    public class CompletedSampleEventsViewModel : ViewModelBase
    {
        private readonly IMvxNavigationService _navigationService;
        
        private SampleEventService _sampleEventService;

        private QuoteEntityManager _quoteItemManager;
        private AccountEntityManager _accountEntityManager;
        
        /// <summary>
        /// Query status strings: the review-required tab asks for events with status "completed",
        /// and the completed tab asks for "approved".
        /// </summary>
        private static string kStatusReviewRequired = "completed";
        private static string kStatusCompleted = "approved";

        /// <summary>
        /// Member order matters because SelectedPageIndex casts the page index straight to this
        /// enum: page 0 is ReviewRequired and page 1 is Completed.
        /// </summary>
        public enum FilterStatusType
        {
            ReviewRequired,
            Completed
        }

        private FilterStatusType _filterStatusType;
        
        private int _selectedPageIndex;

        /// <summary>
        /// Incremented at the start of each fetch; a fetch compares its captured value with this
        /// field to tell whether a newer fetch has started since.
        /// </summary>
        private int _fetchGeneration;

        public bool CanReview => CurrentUser.IsProjectManager;

        public ICommand DoSampleEventSelectedCommand => new MvxCommand<QuoteSampleEventItemWrapper>(HandleSampleEventSelected);
        
        public int SelectedPageIndex
        {
            get => _selectedPageIndex;
            set
            {
                _selectedPageIndex = value;

                _filterStatusType = (FilterStatusType) value;

                // The returned task is not awaited, so the setter raises the change while the
                // fetch is still running; errors are logged inside the fetch.
                FetchSampleEventsFor(_filterStatusType);
                
                RaisePropertyChanged(() => SelectedPageIndex);
            }
        }
        
        public MvxObservableCollection<QuoteSampleEventItemWrapper> SampleEvents { get; private set; } = new MvxObservableCollection<QuoteSampleEventItemWrapper>();
        
        public CompletedSampleEventsViewModel(IMvxNavigationService navigationService, Business_Logic_Layer.Utilities.ILogger logger) : base(logger)
        {
            _navigationService = navigationService;
            
            var entityManagerFactory = Mvx.IoCProvider.Resolve<IEntityManagerFactory>();
            
            _quoteItemManager = entityManagerFactory.Get().GetEntityManager<QuoteEntityManager>();
            _accountEntityManager = entityManagerFactory.Get().GetEntityManager<AccountEntityManager>();
            
            _sampleEventService = new SampleEventService();

            // Only the starting filter is set here, with no fetch; Initialize loads it. Project
            // managers start on events awaiting review, everyone else on completed ones.
            if (CanReview)
            {
                _filterStatusType = FilterStatusType.ReviewRequired;
            }
            else
            {
                _filterStatusType = FilterStatusType.Completed;
            }
        }

        public override async Task Initialize()
        {
            await base.Initialize();

            await Reload();
        }

        private async void HandleSampleEventSelected(QuoteSampleEventItemWrapper item)
        {
            var sampleEvent = item.SampleEvent;
            
            switch (_filterStatusType)
            {
                case FilterStatusType.ReviewRequired:
                {
                    var response =
                        await _navigationService.Navigate<ReviewSampleEventViewModel, SampleEvent,
                            NavigationResponse<SampleEvent>>(sampleEvent);

                    // Only an Update response changes the list. The item is removed, then put back
                    // at the same index with the returned event only if that event's status is
                    // still Completed, so an event whose status changed leaves this tab.
                    if (response != null && response.Status == NavigationStatus.Update)
                    {
                        var index = SampleEvents.IndexOf(item);
                        
                        // remove from completed
                        if (sampleEvent == null || index < 0 || index >= SampleEvents.Count) return;

                        SampleEvents.RemoveAt(index);

                        var updatedSampleEvent = response.Value;
                        
                        // If the sample event status is still completed add it back
                        if (updatedSampleEvent != null && updatedSampleEvent.Status == SampleEventStatus.Completed)
                        {
                            var updatedItem = new QuoteSampleEventItemWrapper(item.QuoteName, item.QuoteIdentifier, updatedSampleEvent);
                            SampleEvents.Insert(index, updatedItem);
                        }
                    }
                    
                    // Recomputed on every return from review, whether or not the list changed.
                    IsEmpty.Value = SampleEvents.Count <= 0;
                    
                    break;
                }
                case FilterStatusType.Completed:
                {
                    await _navigationService.Navigate<CompletedSampleEventViewModel, SampleEvent>(sampleEvent);
                    break;
                }
            }
        }
        
        public async Task Reload()
        {
            // A running fetch blocks Reload, but the page-index setter does not check IsBusy, so
            // switching pages still starts a new fetch.
            if (IsBusy.Value) return;

            await FetchSampleEventsFor(_filterStatusType);
        }

        private async Task FetchSampleEventsFor(FilterStatusType filterStatusType)
        {
            var status = GetStatusFor(filterStatusType);

            // Example: fetch 1 awaits its query and the user switches page, so fetch 2 sets this
            // to 2 and clears the list. When fetch 1 resumes it sees 1 != 2 and returns, adding no
            // items and leaving IsBusy to fetch 2.
            var generation = ++_fetchGeneration;

            // The list is cleared and the flags set before the await, so the view shows an empty,
            // busy state at once.
            SampleEvents.Clear();
            
            IsEmpty.Value = true;
            
            IsBusy.Value = true;

            try
            {
                var sampleEvents = await _sampleEventService.QuerySampleEvents(status);

                if (generation != _fetchGeneration) return;

                var quotes = _quoteItemManager.GetAllQuotes();

                var matrices = _accountEntityManager.GetAccountByUser(IdentityManager.Shared.UserId).Matrices;

                // With no stored quotes, nothing is added even if the query returned events.
                if (sampleEvents != null && quotes != null && quotes.Count > 0)
                {
                    foreach (var sampleEvent in sampleEvents)
                    {
                        // Events whose quote is not stored locally are skipped.
                        var quote = quotes.Find(obj => obj.Id == sampleEvent.QuoteId);

                        if (quote != null)
                        {
                            // Keeps the account matrices whose Id appears in the event's MatrixIds
                            // and writes them onto the event.
                            var sampleEventMatrices = matrices
                                .Where(m => sampleEvent.MatrixIds.Any(i => i == m.Matrix.Id))
                                .Select(m => m.Matrix).ToList();
                            
                            sampleEvent.Matrices = sampleEventMatrices;
                            
                            var item = new QuoteSampleEventItemWrapper(quote.Name, quote.QuoteIdentifier, sampleEvent);
                            
                            SampleEvents.Add(item);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                Logger.Error("Failed to fetch sample events with status: " + status, e);
            }
            finally
            {
                // Runs on success and failure alike, so the latest fetch always clears the busy
                // flag and IsEmpty matches whatever got loaded.
                if (generation == _fetchGeneration)
                {
                    IsBusy.Value = false;
                
                    IsEmpty.Value = SampleEvents.Count <= 0;
                }
            }
        }

        /// <summary>
        /// Any value other than ReviewRequired maps to the approved status string.
        /// </summary>
        private string GetStatusFor(FilterStatusType filterStatusType)
        {
            switch (filterStatusType)
            {
                case FilterStatusType.ReviewRequired:
                {
                    return kStatusReviewRequired;
                }
                default:
                {
                    return kStatusCompleted;
                }
            }
        }
    }
}
