using System;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace NorviZo.Tests
{
    /// <summary>
    /// The server's REST API called directly, signed in as a user, as that user's other phone would.
    /// </summary>
    public sealed class ServerApi : IDisposable
    {
        public const string Project = "api/project/PRJ-0001/sampleevent";

        private readonly HttpClient _client;

        public ServerApi(Server server, string email, string password)
        {
            _client = new HttpClient { BaseAddress = new Uri(server.Url) };
            var tokens = Send(HttpMethod.Post, "api/authenticate", new { username = email, password, uuid = "other-phone" });
            _client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", (string)tokens["token"]);
        }

        /// <summary>Sends the body as JSON and returns the answer; fails on an error status.</summary>
        public JsonNode Send(HttpMethod method, string path, object body = null)
        {
            var request = new HttpRequestMessage(method, path);
            if (body != null)
            {
                request.Content = new StringContent(JsonSerializer.Serialize(body), Encoding.UTF8, "application/json");
            }
            var response = _client.Send(request);
            var text = response.Content.ReadAsStringAsync().Result;
            if (!response.IsSuccessStatusCode)
            {
                throw new InvalidOperationException($"{method} {path}: {(int)response.StatusCode} {text}");
            }
            return string.IsNullOrWhiteSpace(text) ? null : JsonNode.Parse(text);
        }

        /// <summary>A COC of project PRJ-0001 with water points of these names; returns its id.</summary>
        public long CreateCoc(string name, params string[] points)
        {
            var id = (long)Send(HttpMethod.Post, Project, new { name, matrixIds = new[] { 1 }, turnAroundDays = 5 })["id"];
            Send(HttpMethod.Post, $"{Project}/{id}/samplepoint", Array.ConvertAll(points, p => new { name = p, additional = new { matrixId = 1 } }));
            return id;
        }

        public void Dispose() => _client.Dispose();
    }
}
