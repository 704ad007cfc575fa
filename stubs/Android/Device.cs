// Stand-in for the Android device: it does the host's part for the app (resources and
// inflating, activity and fragment lifecycle, the one UI thread, the device's own apps:
// dialer, browser, settings, address book, connectivity, permissions). Not Android.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Xml.Linq;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Runtime;
using Android.Views;
using Android.Widget;

namespace StandIn
{
    /// <summary>The UI thread's queue: posts and async void continuations run in order on the thread that pumps it.</summary>
    public class UiContext : SynchronizationContext
    {
        readonly BlockingCollection<(SendOrPostCallback Callback, object State)> queue = new BlockingCollection<(SendOrPostCallback, object)>();
        int outstanding;

        public int Outstanding { get { return Volatile.Read(ref outstanding); } }
        public override void Post(SendOrPostCallback d, object state) { queue.Add((d, state)); }
        public override void Send(SendOrPostCallback d, object state) { d(state); }
        public override SynchronizationContext CreateCopy() { return this; }
        public override void OperationStarted() { Interlocked.Increment(ref outstanding); }
        public override void OperationCompleted() { Interlocked.Decrement(ref outstanding); }

        internal bool RunOne(int millisecondsTimeout)
        {
            if (!queue.TryTake(out var item, millisecondsTimeout))
                return false;
            try { item.Callback(item.State); }
            catch (Exception ex) { Device.Crash(ex); }
            return true;
        }
    }

    class MenuItem : IMenuItem
    {
        public MenuItem(int itemId, string title, IContextMenuContextMenuInfo menuInfo) { ItemId = itemId; Title = title; MenuInfo = menuInfo; }
        public int ItemId { get; }
        public string Title { get; }
        public IContextMenuContextMenuInfo MenuInfo { get; }
    }

    class Menu : IContextMenu
    {
        public readonly List<MenuItem> Items = new List<MenuItem>();
        public string Header;
        public IContextMenuContextMenuInfo Info;
        public View Target;

        /// <summary>
        /// Keeps items in the order they are added and ignores groupId and order, where Android
        /// sorts menu items by their order value.
        /// </summary>
        public IMenuItem Add(int groupId, int itemId, int order, string title)
        {
            var item = new MenuItem(itemId, title, Info);
            Items.Add(item);
            return item;
        }

        public IContextMenu SetHeaderTitle(string title) { Header = title; return this; }
    }

    class Cursor : Java.Lang.Object, Android.Database.ICursor
    {
        readonly string[] columns;
        readonly List<object[]> rows;
        int position = -1;

        public Cursor(string[] columns, List<object[]> rows) { this.columns = columns; this.rows = rows; }
        public bool MoveToFirst() { position = 0; return rows.Count > 0; }
        public bool MoveToNext() { return ++position < rows.Count; }
        public int GetColumnIndex(string columnName) { return Array.IndexOf(columns, columnName); }
        public string GetString(int columnIndex) { return rows[position][columnIndex]?.ToString(); }
        public long GetLong(int columnIndex) { return Convert.ToInt64(rows[position][columnIndex]); }
        public void Close() { rows.Clear(); }
    }

    public static class Device
    {
        static readonly XNamespace AndroidNs = "http://schemas.android.com/apk/res/android";
        static readonly string BaseDir = AppContext.BaseDirectory;
        static Dictionary<int, string> layouts, menus, stringIds, idNames;
        static Dictionary<string, string> strings;
        static readonly List<string> output = new List<string>();

        public static UiContext Ui { get; private set; } = new UiContext();
        public static bool NetworkOn { get; set; } = true;
        public static string ContactsFile { get; set; }
        public static string PackageName { get; private set; }
        /// <summary>
        /// Derived from the machine name, so it is the same for every app and run on one host,
        /// where Android gives each app signing key and user its own value.
        /// </summary>
        public static string AndroidId { get; } = Convert.ToHexString(SHA256.HashData(Encoding.UTF8.GetBytes(Environment.MachineName))).Substring(0, 16).ToLowerInvariant();
        public static Dictionary<string, int> Ids { get; private set; }
        public static List<Activity> Stack { get; } = new List<Activity>();
        public static Activity Top { get { return Stack.LastOrDefault(); } }
        public static List<AlertDialog> Dialogs { get; } = new List<AlertDialog>();
        public static HashSet<string> Granted { get; } = new HashSet<string>();
        public static HashSet<string> Denied { get; } = new HashSet<string>();
        public static (Activity Activity, string[] Permissions, int RequestCode)? PermissionRequest { get; set; }
        internal static Menu ContextMenu { get; set; }

        /// <summary>Boots the device with the app: reads its resources, then starts its MainLauncher activity.</summary>
        public static void Start(Assembly app, string contactsFile = null)
        {
            Quit();
            Ui = new UiContext();
            Dialogs.Clear();
            Granted.Clear();
            Denied.Clear();
            PermissionRequest = null;
            ContextMenu = null;
            output.Clear();
            NetworkOn = true;
            ContactsFile = contactsFile ?? Path.Combine(BaseDir, "contacts.csv");
            // The app's personal folder (its database lives there): .NET finds it as ~/Documents.
            Directory.CreateDirectory(Path.Combine(Environment.GetEnvironmentVariable("HOME") ?? ".", "Documents"));

            var designer = app.GetCustomAttribute<ResourceDesignerAttribute>();
            var resource = app.GetType(designer.FullName, true);
            Ids = Fields(resource, "Id");
            idNames = Ids.GroupBy(p => p.Value).ToDictionary(g => g.Key, g => g.First().Key);
            layouts = Fields(resource, "Layout").ToDictionary(p => p.Value, p => p.Key);
            menus = Fields(resource, "Menu").ToDictionary(p => p.Value, p => p.Key);
            stringIds = Fields(resource, "String").ToDictionary(p => p.Value, p => p.Key);
            strings = XDocument.Load(Path.Combine(BaseDir, "Resources", "values", "Strings.xml")).Root
                .Elements("string").ToDictionary(e => (string)e.Attribute("name"), e => e.Value);
            PackageName = (string)XDocument.Load(Path.Combine(BaseDir, "AndroidManifest.xml")).Root.Attribute("package");

            var main = app.GetTypes().First(t => t.GetCustomAttribute<ActivityAttribute>()?.MainLauncher == true);
            Run(() => StartActivity(Application.Context, new Intent(Application.Context, main), -1));
        }

        static Dictionary<string, int> Fields(Type resource, string kind)
        {
            var nested = resource.GetNestedType(kind);
            if (nested == null)
                return new Dictionary<string, int>();
            return nested.GetFields(BindingFlags.Public | BindingFlags.Static).ToDictionary(f => f.Name, f => (int)f.GetValue(null));
        }

        public static string IdName(int id) { return idNames.TryGetValue(id, out var name) ? name : null; }
        public static string GetString(int resId) { return strings[stringIds[resId]]; }
        public static void Print(string line) { lock (output) output.Add(line); }
        internal static void Crash(Exception ex) { Print("crash: " + ex.GetType().Name + ": " + ex.Message); }

        public static List<string> TakeOutput()
        {
            lock (output)
            {
                var lines = output.ToList();
                output.Clear();
                return lines;
            }
        }

        /// <summary>Runs one action on the UI thread, then pumps until the queue is idle and no async void work is left.</summary>
        public static void Run(Action action)
        {
            var previous = SynchronizationContext.Current;
            SynchronizationContext.SetSynchronizationContext(Ui);
            try { action(); }
            catch (Exception ex) { Crash(ex); }
            finally { SynchronizationContext.SetSynchronizationContext(previous); }
            Pump(30, true);
        }

        public static void Pump(double seconds, bool untilIdle)
        {
            var previous = SynchronizationContext.Current;
            SynchronizationContext.SetSynchronizationContext(Ui);
            var end = DateTime.UtcNow.AddSeconds(seconds);
            try
            {
                while (DateTime.UtcNow < end)
                {
                    if (Ui.RunOne(0) || Settle())
                        continue;
                    if (untilIdle && Ui.Outstanding == 0)
                        break;
                    Ui.RunOne(20);
                }
            }
            finally { SynchronizationContext.SetSynchronizationContext(previous); }
            try { Layout(Top?.ContentView); }
            catch (Exception ex) { Crash(ex); }
        }

        /// <summary>The layout pass: a list that is not gone, even if invisible, fails as Android's does when its adapter's count changed unannounced.</summary>
        static void Layout(View view)
        {
            if (view == null || view.Visibility == ViewStates.Gone)
                return;
            if (view is AdapterView list && list.Adapter != null && list.Adapter.Count != list.Adapter.NotifiedCount)
                throw new InvalidOperationException("The content of the adapter has changed but ListView did not receive a notification.");
            foreach (var child in view.Children)
                Layout(child);
        }

        /// <summary>Removes one finishing activity: destroys it, hands its result to its caller and restarts the one it covered.</summary>
        static bool Settle()
        {
            var gone = Stack.FirstOrDefault(a => a.IsFinishing);
            if (gone == null)
                return false;
            bool wasTop = gone == Top;
            Stack.Remove(gone);
            try
            {
                // Destroy runs before the caller gets its result and resumes, whereas on Android
                // the covered activity resumes first and the finished one is destroyed after it,
                // so code that depends on that order behaves differently here.
                gone.PerformDestroy();
                if (gone.RequestCode >= 0 && Stack.Contains(gone.Caller))
                    gone.Caller.PerformActivityResult(gone.RequestCode, gone.ResultCode, gone.ResultData);
                if (wasTop && Top != null && !Top.IsFinishing)
                    Top.PerformStartResume();
            }
            catch (Exception ex) { Crash(ex); }
            return true;
        }

        public static void Quit()
        {
            while (Stack.Count > 0)
            {
                var activity = Top;
                Stack.Remove(activity);
                try { activity.PerformDestroy(); }
                catch (Exception ex) { Crash(ex); }
            }
        }

        static string AppFor(Intent intent)
        {
            string scheme = intent.Data?.Scheme;
            if (intent.Action == Intent.ActionDial && scheme == "tel")
                return "Dialer";
            if (intent.Action == Intent.ActionView && (scheme == "http" || scheme == "https"))
                return "Browser";
            if (intent.Action == Android.Provider.Settings.ActionApplicationDetailsSettings)
                return "Settings";
            return null;
        }

        public static bool CanHandle(Intent intent) { return intent.Component != null || AppFor(intent) != null; }

        public static void StartActivity(Context from, Intent intent, int requestCode)
        {
            if (intent.Component == null)
            {
                var app = AppFor(intent);
                // Only a tel dial, an http or https view and the app-details settings intent find
                // an app, and that app is only printed, not started, where Android resolves
                // against every installed app.
                if (app == null)
                    throw new ActivityNotFoundException("No Activity found to handle Intent { act=" + intent.Action + " dat=" + intent.Data + " }");
                Print(app + ": " + intent.Data);
                return;
            }
            var activity = (Activity)Activator.CreateInstance(intent.Component);
            activity.Intent = intent;
            activity.Caller = from as Activity;
            activity.RequestCode = requestCode;
            activity.Title = intent.Component.GetCustomAttribute<ActivityAttribute>()?.Label ?? intent.Component.Name;
            Stack.Add(activity);
            activity.PerformCreate();
            activity.PerformStartResume();
        }

        public static void AnswerPermission(bool allow)
        {
            var request = PermissionRequest.Value;
            PermissionRequest = null;
            foreach (var permission in request.Permissions)
                (allow ? Granted : Denied).Add(permission);
            // One answer covers every requested permission, where Android asks for each separately
            // and may grant some and deny others.
            var results = request.Permissions.Select(_ => allow ? Permission.Granted : Permission.Denied).ToArray();
            request.Activity.OnRequestPermissionsResult(request.RequestCode, request.Permissions, results);
        }

        /// <summary>The address book: a CSV file of name,number lines under a header line; lines starting with # are comments.</summary>
        public static Java.Lang.Object Query(Android.Net.Uri uri, string[] projection)
        {
            var rows = new List<object[]>();
            // Any other content URI gives an empty cursor instead of that provider's rows, and
            // nothing filters or sorts the contact rows.
            if (uri.ToString() == Android.Provider.ContactsContract.CommonDataKinds.Phone.ContentUri.ToString())
            {
                var lines = File.ReadAllLines(ContactsFile).Where(l => l.Trim().Length > 0 && !l.StartsWith("#")).Skip(1).ToList();
                for (int i = 0; i < lines.Count; i++)
                {
                    var cells = lines[i].Split(',');
                    var row = new Dictionary<string, object> { ["_id"] = (long)(i + 1), ["display_name"] = cells[0].Trim(), ["data1"] = cells[1].Trim(), ["photo_id"] = null };
                    rows.Add(projection.Select(c => row.TryGetValue(c, out var v) ? v : null).ToArray());
                }
            }
            return new Cursor(projection, rows);
        }

        public static View Inflate(int layoutId)
        {
            var file = Path.Combine(BaseDir, "Resources", "layout", layouts[layoutId] + ".xml");
            return Build(XDocument.Load(file).Root);
        }

        static View Build(XElement element)
        {
            string name = element.Name.LocalName;
            var type = new[] { "Android.Widget.", "Android.Webkit.", "Android.Views." }
                .Select(ns => typeof(View).Assembly.GetType(ns + name)).FirstOrDefault(t => t != null && typeof(View).IsAssignableFrom(t))
                ?? (element.HasElements || name.EndsWith("Layout") ? typeof(ViewGroup) : typeof(View));
            var view = (View)Activator.CreateInstance(type);
            string Attr(string attribute) { return (string)element.Attribute(AndroidNs + attribute); }
            if (Attr("id") is string id)
                view.Id = Ids[id.Substring(id.IndexOf('/') + 1)];
            if (view is TextView textView && Attr("text") is string text)
                textView.Text = text.StartsWith("@string/") ? strings[text.Substring(8)] : text;
            if (Attr("visibility") is string visibility)
                view.Visibility = visibility == "gone" ? ViewStates.Gone : visibility == "invisible" ? ViewStates.Invisible : ViewStates.Visible;
            view.Enabled = Attr("enabled") != "false";
            if (view is CompoundButton button)
                button.Checked = Attr("checked") == "true";
            if (view is ViewGroup group)
                foreach (var child in element.Elements())
                    group.AddView(Build(child));
            return view;
        }

        public static void InflateMenu(int menuRes, IMenu menu)
        {
            var file = Path.Combine(BaseDir, "Resources", "menu", menus[menuRes] + ".xml");
            foreach (var item in XDocument.Load(file).Root.Elements("item"))
            {
                var id = (string)item.Attribute(AndroidNs + "id");
                menu.Add(0, Ids[id.Substring(id.IndexOf('/') + 1)], 0, (string)item.Attribute(AndroidNs + "title"));
            }
        }
    }
}
