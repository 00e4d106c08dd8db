/*
 * Reads quotes, a quote's analysis groups and a quote's PDF link through the shared TorviTra
 * client. GetQuotes can be narrowed by a timestamp; the other two insert the quote id into
 * configured route formats.
 */
using NorviZo.BusinessLogicLayer.DTO;
using NorviZo.BusinessLogicLayer.Models;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace NorviZo.ServiceAccessLayer
{
    public class QuoteService
    {
        public QuoteService()
        {
        }

        public async Task<QuotesResponseDto> GetQuotes(string timestamp = null)
        {
            var client = TorviTra.Shared;
            var apiEndpoint = client.Cfg.API_Quote;

            // A non-null timestamp appends "?timestamp=..." to the route. For example, "/q" with
            // "5" gives "/q?timestamp=5".
            if (timestamp != null)
                apiEndpoint = string.Format("{0}?timestamp={1}", apiEndpoint, timestamp);

            return await client.GetResponseAsync<QuotesResponseDto>(apiEndpoint);
        }

        public async Task<List<AnalysisGroup>> GetQuoteAnalysisGroups(int quoteId)
        {
            var client = TorviTra.Shared;
            var apiEndpoint = string.Format(client.Cfg.API_Quote_Analysis, quoteId);

            return await client.GetResponseAsync<List<AnalysisGroup>>(apiEndpoint);
        }

        public async Task<string> GetQuotePdfUri(int quoteId)
        {
            var client = TorviTra.Shared;
            var apiEndpoint = string.Format(client.Cfg.API_Quote_Pdf, quoteId);

            var quotePdfResponse = await client.GetResponseAsync<QuotePdfResponse>(apiEndpoint);
            // The null-conditional returns null instead of throwing when the response object
            // itself is null.
            return quotePdfResponse?.PdfUri;
        }
    }
}
