using System;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Threading;
using SQLite;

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

        /// <summary>Signs in as the project manager and opens the seeded COC-901 (points Wharf-1 and
        /// Wharf-2 of PRJ-0001).</summary>
        public static void Open(Phone phone)
        {
            phone.SignInToProjects();
            phone.Do("tap recyclerView 0 projectItem_viewbutton");
            phone.Do("tap recyclerView 1");
        }

        /// <summary>The phone's SQLite store.</summary>
        public static SQLiteConnection Store(Phone phone) =>
            new SQLiteConnection(Path.Combine(phone.DataFolder, "Documents", "Library", "Databases", "NorviZo.sqlite"));

        /// <summary>The screen once the named view is on top: some screens close after a short delay.</summary>
        public static string Await(Phone phone, string view)
        {
            var screen = phone.Screen();
            for (var tries = 0; !screen.StartsWith(view) && tries < 20; tries++)
            {
                Thread.Sleep(250);
                screen = phone.Screen();
            }
            return screen;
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

        /// <summary>Taps option N of an open COC's menu (for an active COC: 0 Finish, 1 Request COC,
        /// 2 Edit, 3 Bottle Checklist, 4 Identify Bottle, 5 Split, 6 Create Template, 7 Apply Matrix
        /// Types, 8 Remove; for a template: 4 Remove).</summary>
        public static void Menu(Phone phone, int option)
        {
            phone.Do("tap popupMenu");
            phone.Do($"tap menuParent {option} optionsParent");
        }

        /// <summary>The project's events (or templates) on the server, read as the project manager.</summary>
        public static JsonElement[] ServerEvents(Server server, bool templates = false) =>
            JsonDocument.Parse(Get(server, "project/PRJ-0001/sampleevent" + (templates ? "/template" : "")).ToJsonString())
                .RootElement.EnumerateArray().ToArray();

        /// <summary>The names of the project's events on the server; the seed holds "Harbour wharf" (COC-901).</summary>
        public static string[] ServerEventNames(Server server) =>
            ServerEvents(server).Select(e => e.GetProperty("name").GetString()).ToArray();

        /// <summary>GET of an api path on the server, as the project manager.</summary>
        public static JsonNode Get(Server server, string path)
        {
            using var api = new ServerApi(server, "pm@norvizo.test", "manager123");
            return api.Send(HttpMethod.Get, "api/" + path);
        }

        public static JsonElement ServerEvent(Server server, string name, bool templates = false) =>
            ServerEvents(server, templates).Single(e => e.GetProperty("name").GetString() == name);

        public static string[] PointNames(JsonElement sampleEvent) =>
            sampleEvent.GetProperty("samplePoints").EnumerateArray().Select(p => p.GetProperty("name").GetString()).ToArray();
    }
}
