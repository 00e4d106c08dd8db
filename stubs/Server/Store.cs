// Stands in for the backend web service: the data it holds in memory (seeded from seed.json),
// its tokens and the JSON it answers with.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Buffers.Text;

namespace NorviZo.Server
{
    /// <summary>
    /// A stored photo of a sample point; its URL ends in {Id}.png, as the app expects.
    /// </summary>
    public class Photo
    {
        public string Id;
        public long EventId;
        public long PointId;
        public byte[] Data;
    }

    /// <summary>
    /// Everything the server holds. Objects keep the JSON the app sent (keys camelCased); users,
    /// projects and events refer to users by email and are expanded when answered.
    /// </summary>
    public class Store
    {
        public static readonly JsonNodeOptions CI = new JsonNodeOptions { PropertyNameCaseInsensitive = true };
        public static readonly JsonSerializerOptions JsonOut = new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };

        public readonly List<JsonObject> Accounts, Users, Regions, BottleTypes, Quotes, Projects, Events;
        public readonly List<Photo> Photos = new List<Photo>();
        public readonly HashSet<string> Files = new HashSet<string>();
        public readonly Dictionary<string, (string Email, string Uuid, DateTime Expires)> RefreshTokens = new Dictionary<string, (string, string, DateTime)>();
        public readonly long BottleTypesChanged = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
        public int TokenMinutes = 60;

        private readonly byte[] _secret = RandomNumberGenerator.GetBytes(32);
        private long _nextEventId = 1001, _nextPointId = 5001, _nextProject = 2;

        public Store(string seedPath)
        {
            var seed = (JsonObject)Camel(JsonNode.Parse(File.ReadAllText(seedPath)));
            List<JsonObject> list(string key) => ((JsonArray)seed[key]).Select(n => (JsonObject)n).ToList();
            Accounts = list("accounts");
            Users = list("users");
            Regions = list("regions");
            BottleTypes = list("bottleTypes");
            Quotes = list("quotes");
            Projects = list("projects");
            Events = seed["sampleEvents"] != null ? list("sampleEvents") : new List<JsonObject>();
            CollectFiles(seed);
        }

        // ---- ids -------------------------------------------------------------------------------

        public long NextEventId() => _nextEventId++;
        public long NextPointId() => _nextPointId++;
        public string NextProjectId() => $"PRJ-{_nextProject++:0000}";

        // ---- JSON helpers ----------------------------------------------------------------------

        /// <summary>
        /// Copy of a node whose object keys are camelCase and looked up case-insensitively.
        /// </summary>
        public static JsonNode Camel(JsonNode node)
        {
            switch (node)
            {
                case JsonObject o:
                    var r = new JsonObject(CI);
                    foreach (var kv in o)
                    {
                        string key = kv.Key.Length > 0 ? char.ToLowerInvariant(kv.Key[0]) + kv.Key.Substring(1) : kv.Key;
                        r[key] = Camel(kv.Value);
                    }
                    return r;
                case JsonArray a:
                    return new JsonArray(CI, a.Select(Camel).ToArray());
                default:
                    return node?.DeepClone();
            }
        }

        public static JsonArray ListOf(IEnumerable<JsonNode> items) => new JsonArray(CI, items.ToArray());

        public static string S(JsonNode n, string key) =>
            n is JsonObject o && o[key] is JsonValue v && v.TryGetValue(out string s) ? s : null;

        public static long? L(JsonNode n, string key)
        {
            if (n is JsonObject o && o[key] is JsonValue v)
            {
                if (v.TryGetValue(out long l)) return l;
                if (v.TryGetValue(out string s) && long.TryParse(s, out l)) return l;
            }
            return null;
        }

        public static bool? B(JsonNode n, string key) =>
            n is JsonObject o && o[key] is JsonValue v && v.TryGetValue(out bool b) ? b : null;

        public static DateTime? D(JsonNode n, string key) =>
            DateTime.TryParse(S(n, key), CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal | DateTimeStyles.AssumeUniversal, out var d) ? d : null;

        public static string Now() => DateTime.UtcNow.ToString("o", CultureInfo.InvariantCulture);

        public static bool Same(string a, string b) => a != null && string.Equals(a, b, StringComparison.OrdinalIgnoreCase);

        /// <summary>
        /// Removes every "commitStatus" member: the app keeps what it is answered and would treat a
        /// status as unsynced.
        /// </summary>
        public static void StripCommitStatus(JsonNode node)
        {
            if (node is JsonObject o)
            {
                o.Remove("commitStatus");
                foreach (var kv in o) StripCommitStatus(kv.Value);
            }
            else if (node is JsonArray a)
            {
                foreach (var item in a) StripCommitStatus(item);
            }
        }

        private void CollectFiles(JsonNode node)
        {
            if (node is JsonObject o) foreach (var kv in o) CollectFiles(kv.Value);
            else if (node is JsonArray a) foreach (var item in a) CollectFiles(item);
            else if (node is JsonValue v && v.TryGetValue(out string s) && s.StartsWith("files/")) Files.Add(s.Substring(6));
        }

        public void Send(string type, string to, JsonObject content)
        {
            var mail = new JsonObject(CI) { ["type"] = type, ["to"] = to, ["sent"] = Now(), ["content"] = content };
            Console.WriteLine("outbox: " + mail.ToJsonString(JsonOut));
        }

        // ---- tokens ----------------------------------------------------------------------------

        /// <summary>
        /// An HS256 JWT whose payload carries what the app reads: id (email), uuid, exp and
        /// clientAccountId.
        /// </summary>
        public string IssueJwt(JsonObject user, string uuid)
        {
            long now = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
            var payload = new JsonObject
            {
                ["id"] = S(user, "email"),
                ["uuid"] = uuid,
                ["clientAccountId"] = L(user, "accountId").ToString(),
                ["role"] = S(user, "role"),
                ["iat"] = now,
                ["exp"] = now + TokenMinutes * 60
            };
            string head = Base64Url.EncodeToString(Encoding.UTF8.GetBytes("{\"alg\":\"HS256\",\"typ\":\"JWT\"}"));
            string body = Base64Url.EncodeToString(Encoding.UTF8.GetBytes(payload.ToJsonString()));
            return head + "." + body + "." + Sign(head + "." + body);
        }

        /// <summary>
        /// The payload of a token this server signed and that has not expired, else null.
        /// </summary>
        public JsonObject ReadJwt(string token)
        {
            var parts = token.Split('.');
            if (parts.Length != 3 || Sign(parts[0] + "." + parts[1]) != parts[2])
                return null;
            var payload = JsonNode.Parse(Base64Url.DecodeFromChars(parts[1])) as JsonObject;
            return L(payload, "exp") > DateTimeOffset.UtcNow.ToUnixTimeSeconds() ? payload : null;
        }

        private string Sign(string data) => Base64Url.EncodeToString(HMACSHA256.HashData(_secret, Encoding.UTF8.GetBytes(data)));

        public string IssueRefreshToken(string email, string uuid)
        {
            string token = Base64Url.EncodeToString(RandomNumberGenerator.GetBytes(32));
            RefreshTokens[token] = (email, uuid, DateTime.UtcNow.AddDays(30));
            return token;
        }

        // ---- lookups ---------------------------------------------------------------------------

        public JsonObject User(string email) => Users.FirstOrDefault(u => Same(S(u, "email"), email));

        public JsonObject AccountOf(JsonObject user) => Accounts.First(a => L(a, "id") == L(user, "accountId"));

        public IEnumerable<JsonObject> TeamOf(JsonObject user) => Users.Where(u => L(u, "accountId") == L(user, "accountId"));

        public JsonObject TeamMember(JsonObject me, string email) => TeamOf(me).FirstOrDefault(u => Same(S(u, "email"), email));

        public IEnumerable<JsonObject> Labs() => Regions.SelectMany(r => ((JsonArray)r["labs"]).Select(l => (JsonObject)l));

        public JsonObject Lab(long? id) => Labs().FirstOrDefault(l => L(l["ref"], "id") == id);

        public JsonObject Quote(long? id, JsonObject me) => Quotes.FirstOrDefault(q => L(q, "id") == id && L(q, "accountId") == L(me, "accountId"));

        public static bool IsPm(JsonObject project, JsonObject me) => Same(S(project, "projectManagerId"), S(me, "email"));

        public static bool IsSampler(JsonObject project, JsonObject me) =>
            ((JsonArray)project["samplerIds"]).Any(e => Same((string)e, S(me, "email")));

        /// <summary>
        /// The project, if the caller manages it or samples on it.
        /// </summary>
        public JsonObject Project(string id, JsonObject me) =>
            Projects.FirstOrDefault(p => S(p, "id") == id && L(p, "accountId") == L(me, "accountId") && (IsPm(p, me) || IsSampler(p, me)));

        public JsonObject Event(long id) => Events.FirstOrDefault(e => L(e, "id") == id);

        public static JsonArray Points(JsonObject ev) => (JsonArray)ev["samplePoints"];

        // ---- answers ---------------------------------------------------------------------------

        public static JsonObject RenderUser(JsonObject user)
        {
            if (user == null) return null;
            var r = (JsonObject)user.DeepClone();
            foreach (var key in new[] { "password", "accountId", "currentRegion", "devices" }) r.Remove(key);
            return r;
        }

        public JsonObject RenderProject(JsonObject p, string host)
        {
            var r = (JsonObject)p.DeepClone();
            foreach (var key in new[] { "accountId", "projectManagerId", "samplerIds", "labId" }) r.Remove(key);
            r["projectManager"] = RenderUser(User(S(p, "projectManagerId")));
            r["samplers"] = ListOf(((JsonArray)p["samplerIds"]).Select(e => RenderUser(User((string)e))));
            r["lab"] = Lab(L(p, "labId"))?["ref"]?.DeepClone();
            r["sampleEventsUri"] = $"{host}/api/project/{S(p, "id")}/sampleevent";
            return r;
        }

        /// <summary>
        /// The whole event with its points and its samplers as users.
        /// </summary>
        public JsonObject RenderEvent(JsonObject ev)
        {
            var r = (JsonObject)ev.DeepClone();
            r.Remove("primarySamplerId");
            r.Remove("secondarySamplerId");
            r["primarySampler"] = RenderUser(User(S(ev, "primarySamplerId")));
            r["secondarySampler"] = RenderUser(User(S(ev, "secondarySamplerId")));
            return r;
        }

        public string FileUrl(string host, string name) => name != null && name.StartsWith("files/") ? host + "/" + name : name;

        public string PhotoUrl(string host, Photo photo) => $"{host}/files/photos/{photo.Id}.png";
    }
}
