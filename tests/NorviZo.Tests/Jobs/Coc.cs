using System;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Text.Json;

namespace NorviZo.Tests.Jobs
{
    /// <summary>
    /// Steps the COC job tests share: the project's COC list, a blank COC, and what the server holds.
    /// </summary>
    internal static class Coc
    {
        /// <summary>Starts the app, signs in and opens PRJ-0001's COC list.</summary>
        public static Phone OpenProject(Server server, string email = "pm@norvizo.test", string password = "manager123")
        {
            var phone = new Phone(server);
            phone.SignInToProjects(email, password);
            phone.Do("tap recyclerView 0 projectItem_viewbutton");
            return phone;
        }

        /// <summary>Creates a blank water COC with the points PREFIX-1..N from the COC list and
        /// returns the created popup, left open.</summary>
        public static string CreateBlank(Phone phone, string site, int points, string prefix = "BH")
        {
            phone.Do("tap recyclerView 0");
            phone.Do($"type recyclerView 4 input_editText {site}");
            phone.Do("tap recyclerView 8");
            phone.Do("tap recyclerView 13 firstButton");
            phone.Do($"type recyclerView 14 input_editText {points}");
            phone.Do($"type recyclerView 15 input_editText {prefix}");
            phone.Do("tap actionButton");
            return phone.Screen();
        }

        /// <summary>Taps option N of an open COC's menu (for an active COC: 2 Edit, 5 Split,
        /// 6 Create Template, 7 Apply Matrix Types, 8 Remove; for a template: 4 Remove).</summary>
        public static void Menu(Phone phone, int option)
        {
            phone.Do("tap popupMenu");
            phone.Do($"tap menuParent {option} optionsParent");
        }

        /// <summary>The project's events (or templates) on the server, read as the project manager.</summary>
        public static JsonElement[] ServerEvents(Server server, bool templates = false)
        {
            using var client = new HttpClient { BaseAddress = new Uri(server.Url) };
            var body = "{\"username\":\"pm@norvizo.test\",\"password\":\"manager123\",\"uuid\":\"tests\",\"platform\":\"gcm\",\"currentRegion\":\"North\"}";
            var login = client.PostAsync("api/authenticate", new StringContent(body, Encoding.UTF8, "application/json")).Result.Content.ReadAsStringAsync().Result;
            var token = JsonDocument.Parse(login).RootElement.GetProperty("token").GetString();
            client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", token);
            var events = client.GetStringAsync("api/project/PRJ-0001/sampleevent" + (templates ? "/template" : "")).Result;
            return JsonDocument.Parse(events).RootElement.EnumerateArray().ToArray();
        }

        public static JsonElement ServerEvent(Server server, string name, bool templates = false) =>
            ServerEvents(server, templates).Single(e => e.GetProperty("name").GetString() == name);

        public static string[] PointNames(JsonElement sampleEvent) =>
            sampleEvent.GetProperty("samplePoints").EnumerateArray().Select(p => p.GetProperty("name").GetString()).ToArray();
    }
}
