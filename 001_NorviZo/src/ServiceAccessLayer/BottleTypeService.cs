/*
 * Fetches bottle type data and images through the shared TorviTra client, with endpoints taken
 * from its Cfg. GetDefaultBottleImageUrl yields a URL that GetBottleImage can then download as raw
 * bytes.
 */
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;
using NorviZo.BusinessLogicLayer.DTO;

namespace NorviZo.ServiceAccessLayer
{
    public class BottleTypeService
    {
        public BottleTypeService()
        {
        }

        public async Task<BottleTypesDto> GetBottleTypes(string timestamp = null)
        {
            var client = TorviTra.Shared;
            var apiEndpoint = client.Cfg.API_BottleTypes;

            // A given timestamp is appended as a query parameter. For example, endpoint "/bt" with
            // "123" gives "/bt?timestamp=123"; null fetches everything.
            if (timestamp != null)
                apiEndpoint = string.Format("{0}?timestamp={1}", apiEndpoint, timestamp);

            return await client.GetResponseAsync<BottleTypesDto>(apiEndpoint);
        }

        public async Task<string> GetDefaultBottleImageUrl()
        {
            var client = TorviTra.Shared;
            var apiEndpoint = client.Cfg.API_BottleTypeImages;

            var response = await client.GetResponseAsync<Dictionary<string, string>>(apiEndpoint);
            // The URL is read from the "bottleTypeImageUri" key of the response. A response
            // without that key makes the indexer throw KeyNotFoundException.
            return response["bottleTypeImageUri"];
        }

        public async Task<byte[]> GetBottleImage(string url)
        {
            return await TorviTra.Shared.DownloadImage(url);
        }
    }
}
