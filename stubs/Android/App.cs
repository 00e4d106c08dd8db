// Stand-in for Android: Android.App, Android.Content (+ .PM, .Res), Android.Database, Android.Net,
// Android.Provider and Android.Manifest. Activities live in the stand-in's activity stack.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Android.Content;
using Android.Content.PM;
using Android.Content.Res;
using Android.OS;
using Android.Runtime;
using Android.StandIn;
using Android.Views;
using Android.Views.InputMethods;

namespace Android
{
    public static class Manifest
    {
        public static class Permission
        {
            public const string Camera = "android.permission.CAMERA";
        }
    }
}

namespace Android.App
{
    public enum Result
    {
        Canceled = 0,
        FirstUser = 1,
        Ok = -1,
    }

    public class Activity : Context
    {
        internal const int Created = 1, Started = 2, Resumed = 3, Destroyed = 4;
        // State: 0 new, then Created, Started, Resumed; Destroyed at the end.

        private readonly Android.Widget.FrameLayout _content;
        private readonly List<Action> _pendingResults = new List<Action>();
        private Result _resultCode = Result.Canceled;
        private Intent _resultData;
        internal int State;
        internal Activity ResultTo;
        internal int RequestCode = -1;

        public Activity()
        {
            _content = new Android.Widget.FrameLayout(this);
            Window = new Window();
        }

        public Intent Intent { get; set; }

        public bool IsFinishing { get; private set; }

        public virtual LayoutInflater LayoutInflater => LayoutInflater.From(this);

        public virtual Window Window { get; }

        public virtual IWindowManager WindowManager => Window.WindowManager;

        public virtual ScreenOrientation RequestedOrientation { get; set; }

        public Application Application => Host.Application;

        /// <summary>The activity's content frame (what SetContentView filled).</summary>
        internal View Content => _content;

        public virtual View FindViewById(int id) => _content.FindViewById(id);

        public T FindViewById<T>(int id) where T : View => View.Cast<T>(FindViewById(id));

        public virtual void SetContentView(int layoutResID) => SetContent(LayoutInflater.Inflate(layoutResID, _content, false));

        public virtual void SetContentView(View view) => SetContent(view);

        private void SetContent(View view)
        {
            _content.RemoveAllViews();
            _content.AddView(view);
        }

        protected virtual void OnCreate(Bundle savedInstanceState)
        {
        }

        protected virtual void OnStart()
        {
        }

        protected virtual void OnResume()
        {
        }

        protected virtual void OnPause()
        {
        }

        protected virtual void OnStop()
        {
        }

        protected virtual void OnDestroy()
        {
        }

        protected virtual void OnActivityResult(int requestCode, Result resultCode, Intent data)
        {
        }

        public virtual void OnBackPressed() => Finish();

        public virtual void OnRequestPermissionsResult(int requestCode, string[] permissions, [GeneratedEnum] Permission[] grantResults)
        {
        }

        public virtual void Finish()
        {
            if (!IsFinishing)
            {
                IsFinishing = true;
                MainLoop.Post(() => ActivityRunner.Finish(this));
            }
        }

        public void SetResult(Result resultCode) => SetResult(resultCode, null);

        public void SetResult(Result resultCode, Intent data)
        {
            _resultCode = resultCode;
            _resultData = data;
        }

        public virtual void StartActivityForResult(Intent intent, int requestCode) => ActivityRunner.Start(this, intent, requestCode);

        public void RunOnUiThread(Action action) => MainLoop.Run(action);

        /// <summary>
        /// Does nothing in this stub; on Android it sets the enter and exit animations for the
        /// transition just started or finished.
        /// </summary>
        public void OverridePendingTransition(int enterAnim, int exitAnim)
        {
        }

        /// <summary>
        /// Ignored in this stub; on Android it sets the activity's theme.
        /// </summary>
        public void SetTheme(int resid)
        {
        }

        /// <summary>Moves the activity's fragments along with it (FragmentActivity).</summary>
        internal virtual void DispatchState(int state)
        {
        }

        internal void MoveTo(int state)
        {
            if (State == 0 && state <= Resumed)
            {
                State = Created;
                OnCreate(null);
                DispatchState(Created);
            }

            if (state >= Started && state <= Resumed && State == Created)
            {
                State = Started;
                OnStart();
                DispatchState(Started);
            }

            if (state == Resumed && State == Started)
            {
                foreach (var result in _pendingResults.ToList())
                {
                    _pendingResults.Remove(result);
                    result();
                }

                State = Resumed;
                OnResume();
                DispatchState(Resumed);
            }

            if ((state <= Started || state == Destroyed) && State == Resumed)
            {
                DispatchState(Started);
                State = Started;
                OnPause();
            }

            if ((state <= Created || state == Destroyed) && State == Started)
            {
                DispatchState(Created);
                State = Created;
                OnStop();
            }

            if (state == Destroyed && State == Created)
            {
                DispatchState(Destroyed);
                State = Destroyed;
                OnDestroy();
                _content.Detach();
            }
        }

        internal void DeliverResult(int requestCode, Result resultCode, Intent data)
        {
            _pendingResults.Add(() => OnActivityResult(requestCode, resultCode, data));
            if (State == Resumed)
            {
                MoveTo(Started);
                MoveTo(Resumed);
            }
        }

        internal void SendResultTo() => ResultTo?.DeliverResult(RequestCode, _resultCode, _resultData);
    }

    /// <summary>Starts and finishes activities on the stand-in's stack.</summary>
    internal static class ActivityRunner
    {
        internal static void Start(Context from, Intent intent, int requestCode)
        {
            // An intent with no component is only recorded here and is never resolved, so starting
            // it never throws. Android throws ActivityNotFoundException when no installed app
            // handles an implicit intent.
            if (intent.Component == null)
            {
                Host.OutsideList.Add(intent);
                var target = intent.Target ?? intent;
                if (requestCode >= 0 && from is Activity caller && target.Action == Intent.ActionGetContent)
                {
                    Host.PendingPick = (caller, requestCode);
                }

                return;
            }

            MainLoop.Post(() =>
            {
                var activity = (Activity)Activator.CreateInstance(intent.Component);
                activity.Intent = intent;
                if (requestCode >= 0)
                {
                    activity.ResultTo = from as Activity;
                    activity.RequestCode = requestCode;
                }

                // ClearTask: the activities already there are finished, the new one is the root.
                if (intent.Flags.HasFlag(ActivityFlags.ClearTask))
                {
                    // This stub clears the stack whenever ClearTask is set; on Android ClearTask
                    // takes effect only together with NewTask.
                    Host.ActivityStack.ForEach(a => a.Finish());
                }

                var below = Host.TopActivity;
                below?.MoveTo(Activity.Started);
                Host.ActivityStack.Add(activity);
                activity.MoveTo(Activity.Created);
                activity.MoveTo(Activity.Resumed);
                below?.MoveTo(Activity.Created);
            });
        }

        internal static void Finish(Activity activity)
        {
            if (!Host.ActivityStack.Contains(activity))
            {
                return;
            }

            var wasTop = Host.TopActivity == activity;
            activity.MoveTo(Activity.Started);
            Host.ActivityStack.Remove(activity);
            // The system resumes the activity below in a later message, after work already posted.
            MainLoop.Post(() =>
            {
                activity.SendResultTo();
                if (wasTop)
                {
                    Host.TopActivity?.MoveTo(Activity.Resumed);
                }

                activity.MoveTo(Activity.Created);
                activity.MoveTo(Activity.Destroyed);
                foreach (var window in Host.WindowList.Where(w => (w as Dialog)?.Owner == activity).ToList())
                {
                    Host.WindowList.Remove(window);
                }
            });
        }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ActivityAttribute : Attribute
    {
        public string Label { get; set; }

        public string Theme { get; set; }

        public bool NoHistory { get; set; }

        public bool MainLauncher { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ApplicationAttribute : Attribute
    {
    }

    public class Application : Android.Content.Context
    {
        public Application(IntPtr javaReference, JniHandleOwnership transfer)
        {
        }

        /// <summary>The running application.</summary>
        public static Android.Content.Context Context => Host.Application;

        public virtual void OnCreate()
        {
        }
    }

    public class Dialog : Java.Lang.Object, IDialogInterface
    {
        internal readonly Android.Content.Context Owner;
        internal View Content;
        internal Action<Dialog> Dismissed;

        public Dialog(Android.Content.Context context)
        {
            Owner = context;
            Window = new Window();
        }

        public Window Window { get; }

        public bool IsShowing => Host.WindowList.Contains(this);

        /// <summary>
        /// Always true in this stub. Android returns whether the feature is supported, and throws
        /// if content was already added.
        /// </summary>
        public bool RequestWindowFeature(int featureId) => true;

        public void SetContentView(View view) => Content = view;

        public void SetContentView(int layoutResID) => Content = LayoutInflater.From(Owner).Inflate(layoutResID, null);

        public T FindViewById<T>(int id) where T : View => View.Cast<T>(Content?.FindViewById(id));

        public virtual void Show()
        {
            if (!IsShowing)
            {
                Host.WindowList.Add(this);
            }
        }

        public virtual void Dismiss()
        {
            if (Host.WindowList.Remove(this))
            {
                Dismissed?.Invoke(this);
            }
        }
    }

    public class AlertDialog : Dialog
    {
        protected internal AlertDialog(Android.Content.Context context) : base(context)
        {
        }

        /// <summary>
        /// The view can be searched at once in this stub. Android's AlertDialog installs a view set
        /// this way only when the dialog is first created on Show, so FindViewById gives null
        /// before that.
        /// </summary>
        public void SetView(View view) => SetContentView(view);

        public class Builder : Java.Lang.Object
        {
            private readonly Android.Content.Context _context;

            public Builder(Android.Content.Context context)
            {
                _context = context;
            }

            public AlertDialog Create() => new AlertDialog(_context);
        }
    }

    public enum NotificationImportance
    {
        High = 4,
    }

    public class NotificationChannel : Java.Lang.Object
    {
        /// <summary>
        /// The importance argument is dropped in this stub; an Android channel keeps it and reports
        /// it through its Importance.
        /// </summary>
        public NotificationChannel(string id, string name, NotificationImportance importance)
        {
            Id = id;
            Name = name;
        }

        public string Id { get; }

        public string Name { get; }

        public string Description { get; set; }
    }

    public class NotificationManager : Java.Lang.Object
    {
        private readonly Dictionary<string, NotificationChannel> _channels = new Dictionary<string, NotificationChannel>();

        public NotificationChannel GetNotificationChannel(string channelId) => _channels.TryGetValue(channelId, out var c) ? c : null;

        public void CreateNotificationChannel(NotificationChannel channel) => _channels[channel.Id] = channel;
    }
}

namespace Android.Content
{
    public abstract class Context : Java.Lang.Object
    {
        public const string InputMethodService = "input_method";
        public const string NotificationService = "notification";

        private static readonly Dictionary<string, Java.Lang.Object> Services = new Dictionary<string, Java.Lang.Object>
        {
            [InputMethodService] = new InputMethodManager(),
            [NotificationService] = new Android.App.NotificationManager(),
        };

        internal static readonly Dictionary<string, SharedPreferences> Preferences = new Dictionary<string, SharedPreferences>();

        public virtual Resources Resources => Resources.System;

        public virtual Context ApplicationContext => Host.Application ?? this;

        public virtual string PackageName => Host.PackageName ?? Host.AppAssembly?.GetName().Name.ToLowerInvariant();

        public virtual ContentResolver ContentResolver { get; } = new ContentResolver();

        public virtual AssetManager Assets { get; } = new AssetManager();

        public virtual Java.Lang.Object GetSystemService(string name) => Services.TryGetValue(name, out var s) ? s : null;

        public virtual void StartActivity(Intent intent) => Android.App.ActivityRunner.Start(this, intent, -1);

        public virtual ISharedPreferences GetSharedPreferences(string name, FileCreationMode mode)
        {
            var file = Path.Combine(Host.DataDir, "shared_prefs", name + ".xml");
            if (!Preferences.TryGetValue(file, out var preferences))
            {
                Preferences[file] = preferences = new SharedPreferences(file);
            }

            return preferences;
        }
    }

    [Flags]
    public enum ActivityFlags
    {
        NewTask = 0x10000000,
        ClearTask = 0x8000,
    }

    public enum FileCreationMode
    {
        Private = 0,
    }

    public class ActivityNotFoundException : Exception
    {
    }

    public interface IDialogInterface
    {
    }

    public class Intent : Java.Lang.Object
    {
        public const string ActionGetContent = "android.intent.action.GET_CONTENT";
        public const string CategoryOpenable = "android.intent.category.OPENABLE";
        private const string ActionChooser = "android.intent.action.CHOOSER";

        private readonly Dictionary<string, Bundle> _extras = new Dictionary<string, Bundle>();
        private readonly List<string> _categories = new List<string>();

        public Intent(string action)
        {
            Action = action;
        }

        public Intent(string action, Android.Net.Uri uri)
        {
            Action = action;
            Data = uri;
        }

        public Intent(Context packageContext, Type type)
        {
            Component = type;
        }

        public string Action { get; }

        public Android.Net.Uri Data { get; }

        public string Type { get; private set; }

        public ActivityFlags Flags { get; private set; }

        /// <summary>The activity class this intent starts inside the app; null for other apps.</summary>
        internal Type Component { get; }

        /// <summary>The intent a chooser offers.</summary>
        internal Intent Target { get; private set; }

        public static Intent CreateChooser(Intent target, string title) =>
            new Intent(ActionChooser) { Target = target, Title = title };

        private string Title { get; set; }

        public Intent SetType(string type)
        {
            Type = type;
            return this;
        }

        public Intent AddCategory(string category)
        {
            _categories.Add(category);
            return this;
        }

        public Intent AddFlags(ActivityFlags flags)
        {
            Flags |= flags;
            return this;
        }

        public Intent PutExtra(string name, Bundle value)
        {
            _extras[name] = value;
            return this;
        }

        public Bundle GetBundleExtra(string name) => _extras.TryGetValue(name, out var b) ? b : null;

        public override string ToString() =>
            "Intent { " + string.Join(" ", new[]
            {
                Action == null ? null : "act=" + Action,
                _categories.Count == 0 ? null : "cat=[" + string.Join(",", _categories) + "]",
                Data == null ? null : "dat=" + Data,
                Type == null ? null : "typ=" + Type,
                Component == null ? null : "cmp=" + Component.FullName,
                Title == null ? null : "title=" + Title,
                Target == null ? null : "target=" + Target,
            }.Where(p => p != null)) + " }";
    }

    public class ContentResolver : Java.Lang.Object
    {
        internal ContentResolver()
        {
        }

        private static string FileOf(Android.Net.Uri uri) =>
            uri != null && Host.PickedFiles.TryGetValue(uri.ToString(), out var path) ? path : null;

        /// <summary>
        /// Projection, selection and sort order are ignored. A picked file gives one row holding
        /// only its display name and "_size", and any other uri gives null, whereas an Android
        /// provider answers from its own data.
        /// </summary>
        public Android.Database.ICursor Query(Android.Net.Uri uri, string[] projection, string selection, string[] selectionArgs, string sortOrder)
        {
            var path = FileOf(uri);
            return path == null ? null : new Android.Database.Cursor(new Dictionary<string, string>
            {
                [Android.Provider.OpenableColumns.DisplayName] = Path.GetFileName(path),
                ["_size"] = new FileInfo(path).Length.ToString(),
            });
        }

        public Stream OpenInputStream(Android.Net.Uri uri) =>
            File.OpenRead(FileOf(uri) ?? throw new FileNotFoundException("No content provider: " + uri));
    }

    public interface ISharedPreferences
    {
        ISharedPreferencesEditor Edit();

        bool Contains(string key);

        string GetString(string key, string defValue);

        int GetInt(string key, int defValue);

        bool GetBoolean(string key, bool defValue);
    }

    public interface ISharedPreferencesEditor
    {
        ISharedPreferencesEditor PutString(string key, string value);

        ISharedPreferencesEditor PutInt(string key, int value);

        ISharedPreferencesEditor PutBoolean(string key, bool value);

        ISharedPreferencesEditor Remove(string key);

        bool Commit();
    }

    /// <summary>Preferences kept in DataDir/shared_prefs/NAME.xml.</summary>
    internal sealed class SharedPreferences : Java.Lang.Object, ISharedPreferences
    {
        private readonly string _file;
        private readonly Dictionary<string, object> _values = new Dictionary<string, object>();

        internal SharedPreferences(string file)
        {
            _file = file;
            if (File.Exists(file))
            {
                foreach (var e in XDocument.Load(file).Root.Elements())
                {
                    var value = (string)e.Attribute("value") ?? e.Value;
                    _values[(string)e.Attribute("name")] = e.Name.LocalName switch
                    {
                        "int" => int.Parse(value),
                        "boolean" => bool.Parse(value),
                        _ => value,
                    };
                }
            }
        }

        public ISharedPreferencesEditor Edit() => new Editor(this);

        public bool Contains(string key) => _values.ContainsKey(key);

        /// <summary>
        /// A stored value of another type gives defValue in this getter and the two below.
        /// Android's getters throw ClassCastException instead.
        /// </summary>
        public string GetString(string key, string defValue) => _values.TryGetValue(key, out var v) && v is string s ? s : defValue;

        public int GetInt(string key, int defValue) => _values.TryGetValue(key, out var v) && v is int i ? i : defValue;

        public bool GetBoolean(string key, bool defValue) => _values.TryGetValue(key, out var v) && v is bool b ? b : defValue;

        private bool Save(Dictionary<string, object> changes)
        {
            foreach (var change in changes)
            {
                if (change.Value == null)
                {
                    _values.Remove(change.Key);
                }
                else
                {
                    _values[change.Key] = change.Value;
                }
            }

            Directory.CreateDirectory(Path.GetDirectoryName(_file));
            new XDocument(new XElement("map", _values.Select(p => p.Value switch
            {
                int i => new XElement("int", new XAttribute("name", p.Key), new XAttribute("value", i)),
                bool b => new XElement("boolean", new XAttribute("name", p.Key), new XAttribute("value", b ? "true" : "false")),
                _ => new XElement("string", new XAttribute("name", p.Key), p.Value),
            }))).Save(_file);
            return true;
        }

        private sealed class Editor : Java.Lang.Object, ISharedPreferencesEditor
        {
            private readonly SharedPreferences _owner;
            private readonly Dictionary<string, object> _changes = new Dictionary<string, object>();

            internal Editor(SharedPreferences owner)
            {
                _owner = owner;
            }

            public ISharedPreferencesEditor PutString(string key, string value) => Put(key, value);

            public ISharedPreferencesEditor PutInt(string key, int value) => Put(key, value);

            public ISharedPreferencesEditor PutBoolean(string key, bool value) => Put(key, value);

            public ISharedPreferencesEditor Remove(string key) => Put(key, null);

            /// <summary>
            /// Always true here, because a failed write surfaces as an exception from Save;
            /// Android's commit returns false when it cannot write.
            /// </summary>
            public bool Commit() => _owner.Save(_changes);

            private ISharedPreferencesEditor Put(string key, object value)
            {
                _changes[key] = value;
                return this;
            }
        }
    }
}

namespace Android.Content.PM
{
    public enum Permission
    {
        Denied = -1,
        Granted = 0,
    }

    public enum ScreenOrientation
    {
        Portrait = 1,
        SensorLandscape = 6,
    }
}

namespace Android.Content.Res
{
    public class Resources : Java.Lang.Object
    {
        internal static readonly Resources System = new Resources();

        private Resources()
        {
        }

        public Android.Util.DisplayMetrics DisplayMetrics { get; } = new Android.Util.DisplayMetrics();

        public bool GetBoolean(int id) => bool.Parse(AppResources.Value(id));

        public string GetString(int id) => AppResources.Value(id);
    }

    public class ColorStateList : Java.Lang.Object
    {
        internal ColorStateList(int color)
        {
            DefaultColor = color;
        }

        public int DefaultColor { get; }
    }

    public class AssetManager : Java.Lang.Object
    {
        internal AssetManager()
        {
        }

        /// <summary>Reads an asset; a missing one throws, as on Android.</summary>
        internal byte[] Read(string path)
        {
            var file = Path.Combine(Host.AssetsDir, path);
            if (!File.Exists(file))
            {
                throw new FileNotFoundException("Asset not found: " + path, file);
            }

            return File.ReadAllBytes(file);
        }
    }
}

namespace Android.Database
{
    public interface ICursor
    {
        int GetColumnIndex(string columnName);

        bool MoveToFirst();

        string GetString(int columnIndex);

        void Close();
    }

    internal sealed class Cursor : Java.Lang.Object, ICursor
    {
        private readonly List<KeyValuePair<string, string>> _row;

        internal Cursor(Dictionary<string, string> row)
        {
            _row = row.ToList();
        }

        public int GetColumnIndex(string columnName) => _row.FindIndex(c => c.Key == columnName);

        /// <summary>
        /// Always true, since a cursor here holds exactly one row; Android returns false for an
        /// empty cursor.
        /// </summary>
        public bool MoveToFirst() => true;

        public string GetString(int columnIndex) => _row[columnIndex].Value;

        public void Close()
        {
        }
    }
}

namespace Android.Net
{
    public sealed class Uri : Java.Lang.Object
    {
        private readonly string _text;

        private Uri(string text)
        {
            _text = text;
        }

        /// <summary>
        /// The parts are joined as given. Android's FromParts encodes the scheme-specific part and
        /// the fragment, so text with reserved characters prints differently.
        /// </summary>
        public static Uri FromParts(string scheme, string ssp, string fragment) =>
            new Uri(scheme + ":" + ssp + (fragment == null ? "" : "#" + fragment));

        internal static Uri Parse(string text) => new Uri(text);

        public override string ToString() => _text;
    }
}

namespace Android.Provider
{
    public static class OpenableColumns
    {
        public const string DisplayName = "_display_name";
    }

    public static class Settings
    {
        public const string ActionApplicationDetailsSettings = "android.settings.APPLICATION_DETAILS_SETTINGS";
    }
}
