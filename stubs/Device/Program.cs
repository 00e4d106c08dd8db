// The phone (Android's own part, not an Android API): starts the app named by the manifest as
// Android would (the Application, then the MainLauncher activity) and takes a user's commands from
// standard input, one a line, each run on the main thread until the app is idle:
//   screen | tap ID | tap LISTID ROW [ROW...] [ID] | hold LISTID ROW | pull ID | type ID TEXT | type LISTID ROW ID TEXT |
//   back | scan CODE | gps LAT LNG | photo FILE | file FILE | net on|off | quit
// The prompt "> " says that the app is idle and the next command is welcome.
// The app's data folder: --data DIR, else NORVIZO_DATA, else ./norvizo-data.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using Android.StandIn;
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using AndroidX.SwipeRefreshLayout.Widget;
using Google.Android.Material.TextField;
using Plugins.Device;

namespace Device
{
    public static class Program
    {
        private static readonly XNamespace AndroidNs = "http://schemas.android.com/apk/res/android";
        private static int _toastsShown;

        public static int Main(string[] args)
        {
            var data = args.SkipWhile(a => a != "--data").Skip(1).FirstOrDefault()
                ?? Environment.GetEnvironmentVariable("NORVIZO_DATA") ?? "norvizo-data";
            data = Path.GetFullPath(data);
            Host.DataDir = data;
            DeviceState.DataFolder = data;
            // The app's Personal folder (its files folder on Android) is $HOME/Documents on .NET.
            Directory.CreateDirectory(Path.Combine(data, "Documents"));
            Environment.SetEnvironmentVariable("HOME", data);

            var manifest = XDocument.Load(Path.Combine(AppContext.BaseDirectory, "Properties", "AndroidManifest.xml")).Root;
            var app = Assembly.Load("NorviZo.Android.Views");
            var application = manifest.Element("application");
            var launcher = application.Elements("activity").First(a => a.Descendants("category")
                .Any(c => (string)c.Attribute(AndroidNs + "name") == "android.intent.category.LAUNCHER"));
            Host.PackageName = (string)manifest.Attribute("package");
            Host.AppAssembly = app;
            Host.StartApplication(app.GetType((string)application.Attribute(AndroidNs + "name"), true));
            Host.StartActivity(app.GetType((string)launcher.Attribute(AndroidNs + "name"), true));
            Host.FeedToken("device-" + Guid.NewGuid().ToString("N"));
            Idle();
            Console.Write("> ");

            string line;
            while ((line = Console.ReadLine()) != null)
            {
                var w = line.Trim().Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
                if (w.Length == 0)
                {
                    continue;
                }

                if (w[0] == "quit")
                {
                    break;
                }

                Host.Post(() => Run(w));
                Idle();
                Console.Write("> ");
            }

            return 0;
        }

        private static void Idle()
        {
            try
            {
                if (!Host.RunUntilIdle(TimeSpan.FromMilliseconds(300)))
                {
                    Console.WriteLine("(the app is still busy)");
                }
            }
            catch (Exception e)
            {
                Console.WriteLine("The app stopped: " + e);
                Environment.Exit(1);
            }
        }

        private static void Run(string[] w)
        {
            string Arg(int i) => w.Length > i ? w[i] : throw new ArgumentException("usage: see the device's README");
            try
            {
                switch (w[0])
                {
                    case "screen":
                        Screen();
                        break;
                    case "tap" when w.Length > 2:
                        var parts = (Arg(2)).Split(' ', StringSplitOptions.RemoveEmptyEntries);
                        // The list is LISTID, else the first list inside it, else LISTID's children; more numbers pick rows of a list inside the row.
                        var list = (ViewGroup)(Shown(Find(Arg(1))).FirstOrDefault(v => v is RecyclerView || v is AdapterView) ?? Find(Arg(1)));
                        var rowAt = int.Parse(parts[0]);
                        var row = list.GetChildAt(rowAt) ?? throw new ArgumentException("no row " + rowAt);
                        var next = 1;
                        for (; next < parts.Length && int.TryParse(parts[next], out var inner); next++)
                        {
                            list = (ViewGroup)row;
                            rowAt = inner;
                            row = list.GetChildAt(rowAt) ?? throw new ArgumentException("no row " + rowAt);
                        }

                        if (parts.Length > next)
                        {
                            Tap(Find(parts[next], row));
                        }
                        else if (list is AdapterView adapterView)
                        {
                            adapterView.PerformItemClick(row, rowAt, rowAt);
                        }
                        else
                        {
                            Tap(row);
                        }

                        break;
                    case "tap":
                        Tap(Find(Arg(1)));
                        break;
                    case "type":
                        var target = Find(Arg(1));
                        if (target is DatePicker date)
                        {
                            date.DateTime = DateTime.ParseExact(Arg(2), "yyyy-MM-dd", CultureInfo.InvariantCulture);
                            break;
                        }

                        if (target is TimePicker time)
                        {
                            var hm = DateTime.ParseExact(Arg(2), "HH:mm", CultureInfo.InvariantCulture);
                            (time.Hour, time.Minute) = (hm.Hour, hm.Minute);
                            break;
                        }

                        var field = target as TextView;
                        if (field == null)
                        {
                            // type LISTID ROW ID TEXT: a field inside a list row.
                            var inRow = Arg(2).Split(' ', 3);
                            field = (TextView)Find(inRow[1], ((ViewGroup)Find(Arg(1))).GetChildAt(int.Parse(inRow[0])) ?? throw new ArgumentException("no row " + inRow[0]));
                            w[2] = inRow.Length > 2 ? inRow[2] : "";
                        }

                        field.Text = w.Length > 2 ? w[2] : "";
                        break;
                    case "hold":
                        var held = (AdapterView)Find(Arg(1));
                        var heldRow = int.Parse(Arg(2));
                        held.PerformItemLongClick(held.GetChildAt(heldRow) ?? throw new ArgumentException("no row " + heldRow), heldRow, heldRow);
                        break;
                    case "pull":
                        Host.Pull((SwipeRefreshLayout)Find(Arg(1)));
                        break;
                    case "back":
                        Host.Back();
                        break;
                    case "scan":
                        Host.Scan(Arg(1));
                        break;
                    case "gps":
                        var at = Arg(2).Split(' ');
                        DeviceState.Position = (double.Parse(Arg(1), CultureInfo.InvariantCulture), double.Parse(at[0], CultureInfo.InvariantCulture));
                        break;
                    case "photo":
                        DeviceState.PhotoFile = Path.GetFullPath(Arg(1));
                        break;
                    case "file":
                        Host.PickFile(Path.GetFullPath(Arg(1)));
                        break;
                    case "net":
                        DeviceState.Online = Arg(1) == "on";
                        break;
                    default:
                        Console.WriteLine("unknown command: " + w[0]);
                        break;
                }
            }
            catch (Exception e) when (e is ArgumentException || e is InvalidCastException || e is FormatException || e is NullReferenceException || e is IndexOutOfRangeException)
            {
                Console.WriteLine(e.Message);
            }
        }

        private static void Tap(View view)
        {
            if (!view.Enabled)
            {
                throw new ArgumentException(Host.IdName(view.Id) + " is disabled");
            }

            view.PerformClick();
        }

        /// <summary>The top window (dialog or popup), else the top activity's content.</summary>
        private static View Top() => Host.Windows.Count > 0 ? Host.ContentOf(Host.Windows.Last()) : Host.ContentOf(Host.TopActivity);

        /// <summary>The first shown view with the id name.</summary>
        private static View Find(string name, View from = null)
        {
            var found = Shown(from ?? Top()).FirstOrDefault(v => v.Id != 0 && Host.IdName(v.Id) == name);
            return found ?? throw new ArgumentException("no view " + name + " on the screen");
        }

        private static IEnumerable<View> Shown(View view)
        {
            if (view == null || view.Visibility != ViewStates.Visible)
            {
                yield break;
            }

            yield return view;
            for (var i = 0; view is ViewGroup g && i < g.ChildCount; i++)
            {
                foreach (var v in Shown(g.GetChildAt(i)))
                {
                    yield return v;
                }
            }
        }

        private static void Screen()
        {
            var window = Host.Windows.LastOrDefault();
            Console.WriteLine(window != null ? "dialog " + window.GetType().Name : Host.TopActivity?.GetType().Name ?? "(no activity)");
            Print(Top(), "  ", null);
            if (Host.Toasts.Count > _toastsShown)
            {
                Console.WriteLine("toast: " + Host.Toasts.Last());
            }

            _toastsShown = Host.Toasts.Count;

            foreach (var intent in Host.OutsideIntents)
            {
                Console.WriteLine("sent: " + intent);
            }

            Console.WriteLine();
        }

        /// <summary>One line a view: id name, type, text or hint, checked, error, web page, selected,
        /// disabled, hidden; rows of lists numbered. Containers without an id are left out, their children shown.</summary>
        private static void Print(View v, string indent, int? row)
        {
            if (v == null)
            {
                return;
            }

            var name = v.Id != 0 ? Host.IdName(v.Id) : null;
            var text = v as TextView;
            var parts = new List<string>();
            if (row != null)
            {
                parts.Add("[" + row + "]");
            }

            parts.Add(name);
            parts.Add(v.GetType().Name);
            parts.Add(text == null ? null : text.Text != "" ? "\"" + text.Text + "\"" : string.IsNullOrEmpty(text.Hint) ? null : "hint \"" + text.Hint + "\"");
            parts.Add(v is CompoundButton c ? (c.Checked ? "checked" : "unchecked") : null);
            parts.Add(v is TextInputLayout l && l.ErrorEnabled && !string.IsNullOrEmpty(l.Error) ? "error \"" + l.Error + "\"" : null);
            parts.Add(v is Android.Webkit.WebView web && web.Url != null ? "url " + web.Url : null);
            parts.Add(v.Selected ? "selected" : null);
            parts.Add(v.Enabled ? null : "disabled");
            parts.Add(v.Visibility == ViewStates.Visible ? null : v.Visibility.ToString().ToLowerInvariant());
            var shown = row != null || name != null || !(v is ViewGroup) || v.Visibility != ViewStates.Visible;
            if (shown && (v.Visibility != ViewStates.Gone || name != null))
            {
                Console.WriteLine(indent + string.Join(" ", parts.Where(p => p != null)));
            }

            // Rows as tap LISTID ROW counts them: a list's, or like children (one id, or views without an id holding views).
            var list = v is RecyclerView || v is AdapterView || v is ViewGroup vg && Enumerable.Range(0, vg.ChildCount).Select(vg.GetChildAt)
                .Where(c => c.Id != 0 || c is ViewGroup).GroupBy(c => c.Id).Any(like => like.Count() > 1);
            for (var i = 0; v.Visibility == ViewStates.Visible && v is ViewGroup g && i < g.ChildCount; i++)
            {
                Print(g.GetChildAt(i), shown ? indent + "  " : indent, list ? i : null);
            }
        }
    }
}
