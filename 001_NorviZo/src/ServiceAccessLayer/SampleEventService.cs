/*
 * Wraps the sample event endpoints of the shared TorviTra client. It reads one event, lists a
 * project's active events and templates, creates, updates and deletes events, queries them by
 * status, and sends bottle, PDF and export requests. Each method formats one route with the
 * project id and/or event id and awaits a single client call. Methods that only report success
 * return true only for 204 No Content, so a 200 OK gives false.
 */
using NorviZo.BusinessLogicLayer.DTO;
using NorviZo.BusinessLogicLayer.Models;
using System.Collections.Generic;
using System.Net;
using System.Threading.Tasks;

namespace NorviZo.ServiceAccessLayer
{
    public class SampleEventService
    {
        public SampleEventService()
        {
        }

        public async Task<SampleEvent> GetSampleEventDetails(long sampleEventId)
        {
            var client = TorviTra.Shared;
            // The route here is a hard-coded literal rather than a Cfg entry; id 42 gives
            // "/api/sampleevent/42". MergeConflictChecker uses this call to fetch the server's
            // copy of an event.
            var apiEndpoint = string.Format("/api/sampleevent/{0}", sampleEventId);

            return await client.GetResponseAsync<SampleEvent>(apiEndpoint);
        }

        public async Task<List<SampleEvent>> GetAllActiveSampleEventsForProject(string projectId)
        {
            var client = TorviTra.Shared;
            var apiEndpoint = string.Format(client.Cfg.API_SampleEvents, projectId);

            return await client.GetResponseAsync<List<SampleEvent>>(apiEndpoint);
        }

        public async Task<List<SampleEvent>> GetAllSampleEventTemplatesForProject(string projectId)
        {
            var client = TorviTra.Shared;
            // Templates come from their own route but deserialize to the same List<SampleEvent> as
            // active events.
            var apiEndpoint = string.Format(client.Cfg.API_SampleEventTemplate, projectId);

            return await client.GetResponseAsync<List<SampleEvent>>(apiEndpoint);
        }

        public async Task<SampleEvent> CreateNewSampleEvent(EditableSampleEvent editableSampleEvent, string projectId)
        {
            var client = TorviTra.Shared;
            // Creation posts to the same API_SampleEvents route that
            // GetAllActiveSampleEventsForProject reads from.
            var apiEndpoint = string.Format(client.Cfg.API_SampleEvents, projectId);

            return await client.PostDataAsync<SampleEvent, EditableSampleEvent>(apiEndpoint, true, editableSampleEvent);
        }

        public async Task<SampleEvent> UpdateSampleEvent(EditableSampleEvent editableSampleEvent,
            string projectId,
            long sampleEventId)
        {
            var client = TorviTra.Shared;
            // Update and delete share API_SampleEvent_Modify, with the project id and event id
            // filling its two placeholders.
            var apiEndpoint = string.Format(client.Cfg.API_SampleEvent_Modify, projectId, sampleEventId);

            return await client.PutDataAsync<SampleEvent, EditableSampleEvent>(apiEndpoint, true, editableSampleEvent);
        }

        public async Task<bool> DeleteSampleEvent(string projectId, long sampleEventId)
        {
            var client = TorviTra.Shared;
            var apiEndpoint = string.Format(client.Cfg.API_SampleEvent_Modify, projectId, sampleEventId);

            var responseCode = await client.DeleteDataAsync(apiEndpoint);
            // Any status other than 204, including 200 OK, gives false.
            return responseCode == HttpStatusCode.NoContent;
        }

        public async Task<List<SampleEvent>> QuerySampleEvents(string eventStatus)
        {
            var client = TorviTra.Shared;
            var apiEndpoint = client.Cfg.API_SampleEvent_Query;

            // A null status leaves the query unfiltered. Otherwise it is appended, so "open" gives
            // "...?status=open".
            if (eventStatus != null)
                apiEndpoint = string.Format("{0}?status={1}", apiEndpoint, eventStatus);

            return await client.GetResponseAsync<List<SampleEvent>>(apiEndpoint);
        }

        public async Task<bool> RequestBottlesForSampleEvent(BottleRequestDto bottleRequestDto, string projectId, long sampleEventId)
        {
            var client = TorviTra.Shared;

            var apiEndpoint = string.Format(client.Cfg.API_SampleEvent_RequestBottles, projectId, sampleEventId);

            // PostDataAsync is asked for the HttpStatusCode itself as its result type, so no
            // response body is read.
            var statusCode = await client.PostDataAsync<HttpStatusCode, BottleRequestDto>(apiEndpoint, true, bottleRequestDto);
            return statusCode == HttpStatusCode.NoContent;
        }

        public async Task<bool> RequestPDF(string projectId, long sampleEventId)
        {
            var client = TorviTra.Shared;
            var apiEndpoint = string.Format(client.Cfg.API_SampleEvent_RequestCoc, projectId, sampleEventId);

            // The PDF request sends an empty string as its body; only the route identifies the
            // event.
            var statusCode = await client.PostDataAsync<HttpStatusCode, string>(apiEndpoint, true, string.Empty);
            return statusCode == HttpStatusCode.NoContent;
        }

        public async Task<bool> RequestExport(string email, string projectId, long sampleEventId)
        {
            var client = TorviTra.Shared;
            var apiEndpoint = string.Format(client.Cfg.API_SampleEvent_Export, projectId, sampleEventId);

            // The export body has a single "email" entry, the same shape UserService uses for
            // invites and password resets.
            var emailDict = new Dictionary<string, string>();
            emailDict.Add("email", email);

            var statusCode = await client.PostDataAsync<HttpStatusCode, Dictionary<string, string>>(apiEndpoint, true, emailDict);
            return statusCode == HttpStatusCode.NoContent;
        }
    }
}
