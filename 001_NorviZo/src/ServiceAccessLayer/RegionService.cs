/*
 * Fetches the region list from API_Region, passing false as the second argument, which most
 * GetResponseAsync calls in these services leave out.
 */
using NorviZo.BusinessLogicLayer.DTO;
using System.Threading.Tasks;

namespace NorviZo.ServiceAccessLayer
{
    public class RegionService
    {
        public RegionService()
        {
        }

        public async Task<RegionsResponseDto> GetRegions()
        {
            var client = TorviTra.Shared;
            var apiEndpoint = client.Cfg.API_Region;

            return await client.GetResponseAsync<RegionsResponseDto>(apiEndpoint, false);
        }
    }
}
