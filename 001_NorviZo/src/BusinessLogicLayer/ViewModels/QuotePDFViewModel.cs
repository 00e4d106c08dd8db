/*
 * Fetches and exposes the PDF address for one quote passed in at navigation. Prepare must store
 * the quote before QuoteName or GetQuoteUrl are used, since both read it.
 */
using Navigation = MvvmCross.Navigation;
using NorviZo.BusinessLogicLayer.Utilities;
using NorviZo.Business_Logic_Layer.Utilities;
using NorviZo.BusinessLogicLayer.ViewModels.Base;
using NorviZo.BusinessLogicLayer.Models;
using NorviZo.ServiceAccessLayer;
using System;
using System.Threading.Tasks;
using MvvmCross.Navigation;

namespace NorviZo.BusinessLogicLayer.ViewModels
{
    public class QuotePDFViewModel : ViewModelBase<Quote>
    {
        Navigation.IMvxNavigationService _navigationService;
        Quote _quote;
        QuoteService _quoteService;
        public ObservableProperty<string> QuoteUrl { get; private set; } = new ObservableProperty<string>();
        public string QuoteName => _quote.Name;

        public QuotePDFViewModel(IMvxNavigationService navigationService, ILogger logger) : base(logger)
        {
            _navigationService = navigationService;
            _quoteService = new QuoteService();
        }

        public override void Prepare(Quote parameter)
        {
            _quote = parameter;
        }

        public async Task<string> GetQuoteUrl()
        {
            IsBusy.Value = true;
            try
            {
                // The quote Id is cast to int for the service call. A null result leaves any
                // earlier QuoteUrl value in place.
                string quoteUrl = await _quoteService.GetQuotePdfUri((int)_quote.Id);
                if (quoteUrl != null)
                {
                    QuoteUrl.Value = quoteUrl;
                }
            }
            catch (Exception ex)
            {
                // Failures go to ErrorMessage instead of being thrown, so the method returns
                // normally and busy is cleared below.
                ErrorMessage.Value = ex.Message;
            }
            IsBusy.Value = false;
            // Returns null if no address has been fetched yet.
            return QuoteUrl.Value;
        }

        public void Done()
        {
            _navigationService.Close(this);
        }
    }
}
