/*
 * Wraps the sample point and sample point image endpoints of the shared TorviTra client. Points
 * are created, updated and removed in batches on the single API_SamplePoint route, differing only
 * in HTTP verb (POST, PUT, or DELETE with a body). Each batch returns a list of per-point result
 * DTOs. Image methods use API_SamplePoint_Image routes keyed by project, event and point ids. The
 * injected logger is used only when a raw image upload throws.
 */
using NorviZo.Business_Logic_Layer.Utilities;
using NorviZo.BusinessLogicLayer.DTO;
using NorviZo.BusinessLogicLayer.Models;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace NorviZo.ServiceAccessLayer
{
    public class SamplePointService
    {
        private readonly ILogger _logger;

        public SamplePointService(ILogger logger)
        {
            this._logger = logger;
        }
        public async Task<List<SamplePointResultDto>> BatchUpdateSamplePoints(List<SamplePoint> samplePoints, string projectId, long sampleEventId)
        {
            var client = TorviTra.Shared;
            var apiEndpoint = string.Format(client.Cfg.API_SamplePoint, projectId, sampleEventId);

            // The whole list goes in one PUT, and the server answers with one result list.
            return await client.PutDataAsync<List<SamplePointResultDto>, List<SamplePoint>>(apiEndpoint, true, samplePoints);
        }

        public async Task<List<SamplePointResultDto>> CreateNewSamplePoints(IEnumerable<CreateSamplePointDto> samplePoints,
            string projectId,
            long sampleEventId)
        {
            var client = TorviTra.Shared;
            var apiEndpoint = string.Format(client.Cfg.API_SamplePoint, projectId, sampleEventId);

            // Copying the sequence into a list first means the timestamped objects are exactly the
            // ones posted. A lazy sequence enumerated twice could yield fresh objects without the
            // stamp.
            var samplePointsList = samplePoints.ToList();
            // Every DTO is stamped with the current UTC time just before sending, which overwrites
            // any value the caller set.
            samplePointsList.ForEach(x => x.LastModifiedDateTime = DateTime.UtcNow);

            return await client.PostDataAsync<List<SamplePointResultDto>, IEnumerable<CreateSamplePointDto>>(apiEndpoint, true, samplePointsList);
        }

        public async Task<List<SamplePointDeleteDto>> BatchRemoveSamplePoints(List<SamplePointIdDto> samplePointIds, string projectId, long sampleEventId)
        {
            var client = TorviTra.Shared;
            var apiEndpoint = string.Format(client.Cfg.API_SamplePoint, projectId, sampleEventId);

            // Removal sends all ids as the body of one DELETE rather than one request per point.
            return await client.DeleteDataPayloadAsync<List<SamplePointDeleteDto>, List<SamplePointIdDto>>(apiEndpoint, true, samplePointIds);
        }

        public async Task<List<SamplePointImage>> GetAllImageUrlsForSamplePoint(string projectId, string sampleEventId, string samplePointId)
        {
            var client = TorviTra.Shared;
            var apiEndpoint = string.Format(client.Cfg.API_SamplePoint_Image, projectId, sampleEventId, samplePointId);
            var response = await client.GetResponseAsync<SamplePointGetPhotosResponse>(apiEndpoint);
            // Only the Images list is passed on; the rest of the response is discarded.
            return response.Images;
        }

        public async Task<bool> SplitImagesForSamplePoint(string fromSamplePointId, string fromSampleEventId, string toSamplePointId, string toSampleEventId, string projectId)
        {
            var client = TorviTra.Shared;
            // The PUT targets the destination point's image route and names the source in the
            // body. For example, moving from point A in event 1 to point B in event 2 calls B's
            // route in event 2 with previousSamplePointId A and previousSampleEventId 1.
            var apiEndpoint = string.Format(client.Cfg.API_SamplePoint_Image, projectId, toSampleEventId, toSamplePointId);

            var requestBody = new Dictionary<string, string>
            {
                {"previousSamplePointId" , fromSamplePointId},
                {"previousSampleEventId" , fromSampleEventId},
            };

            // This call passes false as its second argument, while the other image calls pass
            // true.
            var statusCode = await client.PutDataAsync<HttpStatusCode, Dictionary<string, string>>(apiEndpoint, false, requestBody);
            return statusCode == HttpStatusCode.NoContent;
        }

        public async Task<byte[]> GetImageFromUrl(string url)
        {
            return await TorviTra.Shared.DownloadImage(url);
        }

        public async Task<HttpStatusCode> AddSamplePointImage(SamplePointGetPhotosResponse photoImages, string projectId, string sampleEventId, string samplePointId)
        {
            var client = TorviTra.Shared;
            var apiEndpoint = string.Format(client.Cfg.API_SamplePoint_Image, projectId, sampleEventId, samplePointId);

            // This overload posts an already built photos object and returns the raw status code
            // instead of a bool.
            return await client.PostDataAsync<HttpStatusCode, SamplePointGetPhotosResponse>(apiEndpoint, true, photoImages);
        }

        public async Task<bool> AddSamplePointImage(byte[] imageData, string projectId, string sampleEventId, string samplePointId)
        {
            var client = TorviTra.Shared;
            var apiEndpoint = string.Format(client.Cfg.API_SamplePoint_Image, projectId, sampleEventId, samplePointId);

            // Each byte is widened to an int without sign change, so 200 stays 200, not -56. The
            // image is tagged Png whatever its data.
            var responseObj = new Image(new List<byte>(imageData).Select(x => (int)x).ToArray(), Image.ImageTypeEnum.Png);

            // The body is the image's JSON text in UTF-8, labelled application/json;
            // "application/bson" is a separate argument to PostDataAsync.
            var content = new StringContent(responseObj.ToJson(), Encoding.UTF8, "application/json");

            // Unlike the other methods here, any exception is caught, logged and returned as
            // false, the same result as a rejected upload.
            try
            {
                return await client.PostDataAsync(apiEndpoint, true, content, "application/bson");
            }
            catch (Exception ex)
            {
                _logger.Error("Error uploading image", ex);
                return false;
            }
        }

        public async Task<bool> RemoveImageFromSamplePoint(string projectId, string sampleEventId, string samplePointId, string imageId)
        {
            var client = TorviTra.Shared;
            var apiEndpoint = string.Format(client.Cfg.API_SamplePoint_Image_Delete, projectId, sampleEventId, samplePointId, imageId);

            var statusCode = await client.DeleteDataAsync(apiEndpoint);
            // Only 204 No Content counts as a successful removal.
            return statusCode == HttpStatusCode.NoContent;
        }
    }
}
