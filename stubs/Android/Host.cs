// Stand-in for Android: the device side of this Android stand-in (not an Android API). Android runs
// the app's process; here the device program (stubs/Device) does, through these hooks:
//
//   Folders     Host.DataDir (the app's private data: shared_prefs/), Host.AssetsDir (Assets/),
//               Host.ResourcesDir (Resources/layout/NAME.xml, Resources/values/*.xml); by default
//               under the output folder. Host.AppAssembly: the app assembly (else found by its
//               [assembly: ResourceDesigner] attribute).
//   Start       Host.StartApplication(type) constructs the [Application] class and runs OnCreate;
//               Host.StartActivity(type) starts an activity as the launcher would.
//   Main loop   Host.Post(action) queues work on the main thread; Host.RunUntilIdle(quiet) runs the
//               queue on the calling thread (which becomes the main thread, with a
//               SynchronizationContext so awaits come back to it) until nothing more arrives.
//               An exception thrown by app code on the main thread comes out of RunUntilIdle.
//   Activities  Host.Activities (bottom to top), Host.TopActivity, Host.Back() (closes the top
//               window, else the top activity's OnBackPressed).
//   Windows     Host.Windows: shown dialogs and popup windows, oldest first; Host.ContentOf(x)
//               gives the view tree of an activity or window; Host.Dismiss(window).
//               Host.Toasts: toast and snackbar texts shown, oldest first.
//   Outside     Host.OutsideIntents: intents meant for other apps (browser, dialler, e-mail,
//               settings, file picker), in order.
//   Feeds       Host.Scan(code) hands a barcode to the running camera source's detector;
//               Host.Pull(view) pulls a SwipeRefreshLayout down to refresh;
//               Host.FeedToken(token) answers the Firebase token request; Host.PickFile(path)
//               answers the last file-picker intent started for a result (content:// uri that the
//               ContentResolver reads). Permissions: Plugins.Device.DeviceState.
//   Reset       Host.Reset() forgets the running app, so another can start in the same process.
//   Views       Host.IdName(id) gives the resource name of an id; ViewGroup.ChildCount/GetChildAt
//               walk a tree. View.PerformClick(), TextView.Text, CompoundButton.Checked,
//               TextView.OnEditorAction(action), AdapterView.PerformItemClick(view, position, id) and
//               AdapterView.PerformItemLongClick(view, position, id) act as a user would.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Xml.Linq;
using Android.App;
using Android.Content;
using Android.Gms.Vision;
using Android.Runtime;
using Android.Views;
using Android.Widget;

namespace Android.StandIn
{
    /// <summary>The hooks the device program drives the app through.</summary>
    public static class Host
    {
        private static string _dataDir;
        private static string _assetsDir;
        private static string _resourcesDir;

        internal static readonly List<Activity> ActivityStack = new List<Activity>();
        internal static readonly List<object> WindowList = new List<object>();
        internal static readonly List<string> ToastList = new List<string>();
        internal static readonly List<Intent> OutsideList = new List<Intent>();
        internal static readonly Dictionary<string, string> PickedFiles = new Dictionary<string, string>();
        internal static (Activity Activity, int RequestCode) PendingPick;
        internal static CameraSource RunningCamera;

        public static string DataDir
        {
            get => _dataDir ??= Path.Combine(AppContext.BaseDirectory, "appdata");
            set => _dataDir = value;
        }

        public static string AssetsDir
        {
            get => _assetsDir ??= Path.Combine(AppContext.BaseDirectory, "Assets");
            set => _assetsDir = value;
        }

        public static string ResourcesDir
        {
            get => _resourcesDir ??= Path.Combine(AppContext.BaseDirectory, "Resources");
            set => _resourcesDir = value;
        }

        public static Assembly AppAssembly { get; set; }

        public static string PackageName { get; set; }

        public static Application Application { get; private set; }

        public static IReadOnlyList<Activity> Activities => ActivityStack.ToList();

        public static Activity TopActivity => ActivityStack.LastOrDefault();

        public static IReadOnlyList<object> Windows => WindowList.ToList();

        public static IReadOnlyList<string> Toasts => ToastList.ToList();

        public static IReadOnlyList<Intent> OutsideIntents => OutsideList.ToList();

        public static void StartApplication(Type applicationType)
        {
            AppAssembly ??= applicationType.Assembly;
            Post(() =>
            {
                Application = (Application)Activator.CreateInstance(applicationType, IntPtr.Zero, JniHandleOwnership.DoNotTransfer);
                Application.OnCreate();
            });
        }

        public static void StartActivity(Type activityType)
        {
            AppAssembly ??= activityType.Assembly;
            Post(() => ActivityRunner.Start(Application ?? (Context)TopActivity, new Intent(null, activityType), -1));
        }

        public static void Post(Action action) => MainLoop.Post(action);

        /// <summary>Runs posted work until the queue stayed empty for <paramref name="quiet"/> (ten
        /// times as long while an async handler started since the last idle still runs). False
        /// when it never settled within a minute.</summary>
        public static bool RunUntilIdle(TimeSpan quiet) => MainLoop.RunUntilIdle((int)quiet.TotalMilliseconds, 60000);

        public static void Back() => Post(() =>
        {
            var window = WindowList.LastOrDefault();
            if (window != null)
            {
                Dismiss(window);
            }
            else
            {
                TopActivity?.OnBackPressed();
            }
        });

        /// <summary>The view tree of an activity, a dialog or a popup window.</summary>
        public static View ContentOf(object window) => window switch
        {
            Activity a => a.Content,
            Dialog d => d.Content,
            PopupWindow p => p.ContentView,
            _ => null,
        };

        /// <summary>Forgets the running app (activities, windows, records, queued work, cached
        /// preferences and resources) so that another can start in the same process.</summary>
        public static void Reset()
        {
            MainLoop.Clear();
            ActivityStack.Clear();
            WindowList.Clear();
            ToastList.Clear();
            OutsideList.Clear();
            PickedFiles.Clear();
            PendingPick = default;
            RunningCamera = null;
            Application = null;
            View.LayoutRequested = false;
            Context.Preferences.Clear();
            AppResources.Clear();
            Firebase.Messaging.FirebaseMessaging.Reset();
        }

        public static void Dismiss(object window)
        {
            if (window is Dialog d)
            {
                d.Dismiss();
            }
            else if (window is PopupWindow p)
            {
                p.Dismiss();
            }
        }

        public static string IdName(int id) => AppResources.NameOf(id);

        public static void Scan(string code) => Post(() => RunningCamera?.Deliver(code));

        public static void Pull(AndroidX.SwipeRefreshLayout.Widget.SwipeRefreshLayout view) => Post(view.Pull);

        public static void FeedToken(string token) => Post(() => Firebase.Messaging.FirebaseMessaging.Instance.SetToken(token));

        public static void PickFile(string path) => Post(() =>
        {
            var (activity, requestCode) = PendingPick;
            if (activity == null)
            {
                return;
            }

            PendingPick = default;
            var uri = Android.Net.Uri.Parse("content://picked/" + PickedFiles.Count);
            PickedFiles[uri.ToString()] = path;
            activity.DeliverResult(requestCode, Result.Ok, new Intent(Intent.ActionGetContent, uri));
        });
    }

    /// <summary>The main thread's queue and the SynchronizationContext that feeds it.</summary>
    internal sealed class MainLoop : SynchronizationContext
    {
        private static readonly object Gate = new object();
        private static readonly Queue<Action> Queue = new Queue<Action>();
        private static readonly MainLoop Instance = new MainLoop();
        private static Thread _thread;
        private static int _operations;
        private static int _settled;

        internal static bool OnMainThread => Thread.CurrentThread == _thread;

        internal static void Clear()
        {
            lock (Gate)
            {
                Queue.Clear();
                _operations = 0;
                _settled = 0;
            }
        }

        internal static void Post(Action action)
        {
            lock (Gate)
            {
                Queue.Enqueue(action);
                Monitor.PulseAll(Gate);
            }
        }

        internal static void Run(Action action)
        {
            if (OnMainThread)
            {
                action();
            }
            else
            {
                Post(action);
            }
        }

        internal static bool RunUntilIdle(int quietMs, int timeoutMs)
        {
            _thread = Thread.CurrentThread;
            SetSynchronizationContext(Instance);
            var deadline = DateTime.UtcNow.AddMilliseconds(timeoutMs);
            while (true)
            {
                Action next;
                lock (Gate)
                {
                    while (Queue.Count == 0)
                    {
                        var left = (int)(deadline - DateTime.UtcNow).TotalMilliseconds;
                        if (left <= 0)
                        {
                            return false;
                        }

                        // Async handlers started since the last idle (e.g. awaiting the server)
                        // get longer; those already running then (awaiting the user) do not.
                        _settled = Math.Min(_settled, _operations);
                        var wait = Math.Min(left, _operations > _settled ? quietMs * 10 : quietMs);
                        if (!Monitor.Wait(Gate, wait) && Queue.Count == 0)
                        {
                            _settled = _operations;
                            return true;
                        }
                    }

                    next = Queue.Dequeue();
                }

                next();
            }
        }

        public override void Post(SendOrPostCallback d, object state) => Post(() => d(state));

        public override void Send(SendOrPostCallback d, object state)
        {
            if (OnMainThread)
            {
                d(state);
                return;
            }

            using var done = new ManualResetEventSlim();
            Post(() =>
            {
                try
                {
                    d(state);
                }
                finally
                {
                    done.Set();
                }
            });
            done.Wait();
        }

        public override void OperationStarted() => Interlocked.Increment(ref _operations);

        public override void OperationCompleted()
        {
            Interlocked.Decrement(ref _operations);
            lock (Gate)
            {
                Monitor.PulseAll(Gate);
            }
        }

        public override SynchronizationContext CreateCopy() => this;
    }

    /// <summary>The app's resources: ids through its generated Resource class, values from
    /// Resources/values/*.xml, layouts from Resources/layout/.</summary>
    internal static class AppResources
    {
        private static Dictionary<string, int> _ids;
        private static Dictionary<int, string> _names;
        private static Dictionary<string, string> _values;

        internal static void Clear() => _ids = null;

        private static void Load()
        {
            if (_ids != null)
            {
                return;
            }

            var ids = new Dictionary<string, int>(StringComparer.Ordinal);
            var names = new Dictionary<int, string>();
            var app = Host.AppAssembly ?? AppDomain.CurrentDomain.GetAssemblies()
                .FirstOrDefault(a => a.GetCustomAttribute<ResourceDesignerAttribute>() != null);
            var designer = app?.GetCustomAttribute<ResourceDesignerAttribute>();
            var resource = designer == null ? null : app.GetType(designer.FullName);
            foreach (var nested in resource?.GetNestedTypes() ?? Type.EmptyTypes)
            {
                var kind = nested.Name switch
                {
                    "Animation" => "anim",
                    "Boolean" => "bool",
                    "Dimension" => "dimen",
                    "Attribute" => "attr",
                    _ => nested.Name.ToLowerInvariant(),
                };
                foreach (var field in nested.GetFields(BindingFlags.Public | BindingFlags.Static).Where(f => f.FieldType == typeof(int)))
                {
                    var id = (int)field.GetValue(null);
                    ids[kind + "/" + field.Name] = id;
                    names.TryAdd(id, kind + "/" + field.Name);
                }
            }

            var values = new Dictionary<string, string>(StringComparer.Ordinal);
            var valuesDir = Path.Combine(Host.ResourcesDir, "values");
            foreach (var file in Directory.Exists(valuesDir) ? Directory.GetFiles(valuesDir, "*.xml") : Array.Empty<string>())
            {
                foreach (var e in XDocument.Load(file).Root.Elements())
                {
                    var name = (string)e.Attribute("name");
                    if (name != null && e.Name.LocalName != "item" && e.Name.LocalName != "public" && e.Name.LocalName != "style")
                    {
                        values[e.Name.LocalName + "/" + name] = e.Value.Trim();
                    }
                }
            }

            _values = values;
            _names = names;
            _ids = ids;
        }

        /// <summary>"kind/name" of an id, e.g. "id/buttonOk"; null when unknown.</summary>
        internal static string FullNameOf(int id)
        {
            Load();
            return _names.TryGetValue(id, out var n) ? n : null;
        }

        internal static string NameOf(int id) => FullNameOf(id)?.Substring(FullNameOf(id).IndexOf('/') + 1);

        /// <summary>The id of a "@kind/name" or "@+id/name" reference.</summary>
        internal static int IdOf(string reference)
        {
            Load();
            var key = reference.TrimStart('@', '+');
            return _ids.TryGetValue(key, out var id) ? id : 0;
        }

        /// <summary>The value of a resource id of a value kind (bool, string, color); throws when
        /// the app has none, as Android's Resources.NotFoundException.</summary>
        internal static string Value(int id)
        {
            var name = FullNameOf(id);
            if (name == null || !_values.TryGetValue(name, out var value))
            {
                throw new InvalidOperationException($"Resource ID #0x{id:x} ({name}) not found");
            }

            return value.StartsWith("@") ? Value(IdOf(value)) : value;
        }

        /// <summary>A literal attribute value, or the value it refers to.</summary>
        internal static string Literal(string value) =>
            value != null && value.StartsWith("@") && !value.StartsWith("@+") ? Value(IdOf(value)) : value;

        internal static int ColorOf(int id)
        {
            var hex = Value(id).TrimStart('#');
            var argb = Convert.ToUInt32(hex, 16);
            if (hex.Length <= 6)
            {
                argb |= 0xFF000000;
            }

            return unchecked((int)argb);
        }

        internal static string LayoutPath(int id)
        {
            var name = FullNameOf(id);
            if (name == null || !name.StartsWith("layout/"))
            {
                throw new InvalidOperationException($"Resource ID #0x{id:x} is not a layout");
            }

            return Path.Combine(Host.ResourcesDir, "layout", name.Substring(7) + ".xml");
        }
    }
}
