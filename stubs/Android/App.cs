// Stand-in for Android.App, Android.Content, Android.Content.PM, Android.Provider and
// Android.Database: activities, fragments, dialogs and intents whose work the device
// (StandIn.Device) does. Not Android.
using System;
using System.Collections.Generic;
using Android.OS;
using Android.Views;

namespace Android.Content
{
    using Android.Content.PM;

    [Flags]
    public enum ActivityFlags { NewTask = 0x10000000 }

    public class ActivityNotFoundException : Exception
    {
        public ActivityNotFoundException(string message) : base(message) { }
    }

    public class DialogClickEventArgs : EventArgs
    {
        public DialogClickEventArgs(int which) { Which = which; }
        public int Which { get; }
    }

    public class ContentResolver : Java.Lang.Object { }

    public class Context : Java.Lang.Object
    {
        public const string ConnectivityService = "connectivity";

        public string PackageName { get { return StandIn.Device.PackageName; } }
        public PackageManager PackageManager { get; } = new PackageManager();
        public ContentResolver ContentResolver { get; } = new ContentResolver();

        public virtual void StartActivity(Intent intent) { StandIn.Device.StartActivity(this, intent, -1); }

        public Java.Lang.Object GetSystemService(string name)
        {
            // Only the connectivity name gives a service here and every other name gives null,
            // unlike Android, which returns the matching system service.
            return name == ConnectivityService ? new Android.Net.ConnectivityManager() : null;
        }
    }

    public class Intent : Java.Lang.Object
    {
        public const string ActionDial = "android.intent.action.DIAL";
        public const string ActionView = "android.intent.action.VIEW";

        public Intent() { }
        public Intent(Context packageContext, Type type) { Component = type; }
        public Intent(string action) { Action = action; }
        public Intent(string action, Android.Net.Uri uri) { Action = action; Data = uri; }

        public string Action { get; }
        public Type Component { get; }
        public Android.Net.Uri Data { get; private set; }
        public Bundle Extras { get; private set; }

        public Intent SetData(Android.Net.Uri data) { Data = data; return this; }
        public Intent PutExtras(Bundle extras) { Extras = extras; return this; }
        /// <summary>
        /// The flags are ignored here; Android adds them to the intent.
        /// </summary>
        public Intent AddFlags(ActivityFlags flags) { return this; }
    }

    public static class ContentUris
    {
        public static Android.Net.Uri WithAppendedId(Android.Net.Uri contentUri, long id)
        {
            return Android.Net.Uri.WithAppendedPath(contentUri, id.ToString());
        }
    }

    public class CursorLoader : Java.Lang.Object
    {
        readonly Android.Net.Uri uri;
        readonly string[] projection;

        /// <summary>
        /// Only uri and projection are kept; selection, its arguments and the sort order are
        /// dropped, unlike Android's CursorLoader, which applies them to the query.
        /// </summary>
        public CursorLoader(Context context, Android.Net.Uri uri, string[] projection, string selection, string[] selectionArgs, string sortOrder)
        {
            this.uri = uri;
            this.projection = projection;
        }

        public Java.Lang.Object LoadInBackground() { return StandIn.Device.Query(uri, projection); }
    }
}

namespace Android.Content.PM
{
    public enum Permission { Denied = -1, Granted = 0 }

    public class ResolveInfo : Java.Lang.Object { }

    public class PackageManager : Java.Lang.Object
    {
        public IList<ResolveInfo> QueryIntentActivities(Intent intent, int flags)
        {
            var list = new List<ResolveInfo>();
            if (StandIn.Device.CanHandle(intent))
                list.Add(new ResolveInfo());
            return list;
        }

        /// <summary>
        /// Always an empty list here, whatever the intent; Android returns the services that match
        /// it.
        /// </summary>
        public IList<ResolveInfo> QueryIntentServices(Intent intent, int flags) { return new List<ResolveInfo>(); }
    }
}

namespace Android.Database
{
    public interface ICursor
    {
        bool MoveToFirst();
        bool MoveToNext();
        int GetColumnIndex(string columnName);
        string GetString(int columnIndex);
        long GetLong(int columnIndex);
        void Close();
    }
}

namespace Android.Provider
{
    using Android.Content;

    public static class Settings
    {
        public const string ActionApplicationDetailsSettings = "android.settings.APPLICATION_DETAILS_SETTINGS";

        public static class Secure
        {
            public const string AndroidId = "android_id";
            public static string GetString(ContentResolver resolver, string name) { return name == AndroidId ? StandIn.Device.AndroidId : null; }
        }
    }

    public static class ContactsContract
    {
        public static class Contacts
        {
            public static readonly Android.Net.Uri ContentUri = Android.Net.Uri.Parse("content://com.android.contacts/contacts");

            public static class Photo
            {
                public const string ContentDirectory = "photo";
            }
        }

        public static class CommonDataKinds
        {
            public static class Phone
            {
                public static readonly Android.Net.Uri ContentUri = Android.Net.Uri.Parse("content://com.android.contacts/data/phones");

                public static class InterfaceConsts
                {
                    public const string Id = "_id";
                    public const string DisplayName = "display_name";
                    public const string Number = "data1";
                    public const string PhotoId = "photo_id";
                }
            }
        }
    }
}

namespace Android.App
{
    using Android.Content;
    using Android.Content.PM;
    using Android.Graphics.Drawables;

    public enum Result { Canceled = 0, Ok = -1 }

    public enum ActionBarNavigationMode { Standard = 0, Tabs = 2 }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ActivityAttribute : Attribute
    {
        public string Label { get; set; }
        public bool MainLauncher { get; set; }
    }

    public static class Application
    {
        public static Context Context { get; } = new Context();
    }

    public class FragmentTransaction : Java.Lang.Object
    {
        readonly Activity activity;
        internal FragmentTransaction(Activity activity) { this.activity = activity; }

        /// <summary>
        /// The fragment is shown at once inside Replace; in Android the tab's transaction is only
        /// recorded here and committed after the listener returns.
        /// </summary>
        public FragmentTransaction Replace(int containerViewId, Fragment fragment)
        {
            activity.ShowFragment(containerViewId, fragment);
            return this;
        }
    }

    public class ActionBar : Java.Lang.Object
    {
        public class TabEventArgs : EventArgs
        {
            internal TabEventArgs(FragmentTransaction transaction) { FragmentTransaction = transaction; }
            public FragmentTransaction FragmentTransaction { get; }
        }

        public class Tab : Java.Lang.Object
        {
            public string Text { get; private set; }
            public event EventHandler<TabEventArgs> TabSelected;
            public Tab SetText(string text) { Text = text; return this; }
            internal void Select(Activity activity) { TabSelected?.Invoke(this, new TabEventArgs(new FragmentTransaction(activity))); }
        }

        readonly Activity activity;
        internal ActionBar(Activity activity) { this.activity = activity; }

        internal List<Tab> Tabs { get; } = new List<Tab>();
        internal Tab SelectedTab { get; private set; }
        internal bool HomeAsUp { get; private set; }

        public ActionBarNavigationMode NavigationMode { get; set; }
        /// <summary>
        /// Has no effect here; Android draws the drawable as the action bar background.
        /// </summary>
        public void SetBackgroundDrawable(Drawable d) { }
        public void SetHomeButtonEnabled(bool enabled) { }
        public void SetDisplayHomeAsUpEnabled(bool showHomeAsUp) { HomeAsUp = showHomeAsUp; }
        public Tab NewTab() { return new Tab(); }

        public void AddTab(Tab tab)
        {
            Tabs.Add(tab);
            if (SelectedTab == null)
                SelectTab(tab);
        }

        public void SelectTab(Tab tab)
        {
            SelectedTab = tab;
            tab.Select(activity);
        }
    }

    public class Activity : Context
    {
        internal readonly List<Fragment> Fragments = new List<Fragment>();
        internal View ContentView;
        internal Activity Caller;
        internal int RequestCode = -1;
        internal Result ResultCode = Result.Canceled;
        internal Intent ResultData;
        internal bool Started;

        public Intent Intent { get; internal set; }
        public string Title { get; set; }
        public ActionBar ActionBar { get; }
        public Window Window { get; } = new Window();
        public LayoutInflater LayoutInflater { get; } = new LayoutInflater();
        public MenuInflater MenuInflater { get; } = new MenuInflater();
        public bool IsFinishing { get; private set; }

        public Activity() { ActionBar = new ActionBar(this); }

        protected virtual void OnCreate(Bundle savedInstanceState) { }
        protected virtual void OnStart() { }
        protected virtual void OnResume() { }
        protected virtual void OnDestroy() { }
        protected virtual void OnActivityResult(int requestCode, Result resultCode, Intent data) { }
        public virtual bool OnCreateOptionsMenu(IMenu menu) { return true; }
        public virtual bool OnOptionsItemSelected(IMenuItem item) { return false; }
        public virtual void OnCreateContextMenu(IContextMenu menu, View v, IContextMenuContextMenuInfo menuInfo) { }
        public virtual bool OnContextItemSelected(IMenuItem item) { return false; }
        public virtual void OnRequestPermissionsResult(int requestCode, string[] permissions, Permission[] grantResults) { }

        public void SetContentView(int layoutResID) { ContentView = LayoutInflater.Inflate(layoutResID, null, false); }
        public T FindViewById<T>(int id) where T : View { return ContentView?.FindViewById<T>(id); }
        public void StartActivityForResult(Intent intent, int requestCode) { StandIn.Device.StartActivity(this, intent, requestCode); }
        public void SetResult(Result resultCode) { SetResult(resultCode, null); }
        public void SetResult(Result resultCode, Intent data) { ResultCode = resultCode; ResultData = data; }
        /// <summary>
        /// Only marks IsFinishing here; Android also ends the activity and hands its result back to
        /// the caller.
        /// </summary>
        public void Finish() { IsFinishing = true; }

        public void RegisterForContextMenu(View view)
        {
            view.CreateContextMenu = OnCreateContextMenu;
            view.ContextItemSelected = OnContextItemSelected;
        }

        internal void ShowFragment(int containerViewId, Fragment fragment)
        {
            var container = FindViewById<ViewGroup>(containerViewId);
            Fragments.RemoveAll(f => f.ContainerId == containerViewId);
            container.RemoveAllViews();
            fragment.Activity = this;
            fragment.ContainerId = containerViewId;
            if (!fragment.Created)
            {
                fragment.Created = true;
                fragment.OnCreate(null);
            }
            var view = fragment.OnCreateView(LayoutInflater, container, null);
            if (view != null)
                container.AddView(view);
            Fragments.Add(fragment);
            if (Started)
            {
                fragment.OnStart();
                fragment.OnResume();
            }
        }

        internal void PerformCreate() { OnCreate(null); }
        internal void PerformActivityResult(int requestCode, Result resultCode, Intent data) { OnActivityResult(requestCode, resultCode, data); }
        internal void PerformDestroy() { OnDestroy(); }

        internal void PerformStartResume()
        {
            Started = true;
            OnStart();
            foreach (var fragment in Fragments.ToArray())
                fragment.OnStart();
            OnResume();
            foreach (var fragment in Fragments.ToArray())
                fragment.OnResume();
        }
    }

    public class Fragment : Java.Lang.Object
    {
        internal bool Created;
        internal int ContainerId;

        public Activity Activity { get; internal set; }
        public Context Context { get { return Activity; } }

        public virtual void OnCreate(Bundle savedInstanceState) { }
        public virtual View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState) { return null; }
        public virtual void OnStart() { }
        public virtual void OnResume() { }
        public virtual void OnCreateContextMenu(IContextMenu menu, View v, IContextMenuContextMenuInfo menuInfo) { }
        public virtual bool OnContextItemSelected(IMenuItem item) { return false; }
        public virtual void OnRequestPermissionsResult(int requestCode, string[] permissions, Permission[] grantResults) { }

        public void StartActivity(Intent intent) { StandIn.Device.StartActivity(Activity, intent, -1); }

        public void RegisterForContextMenu(View view)
        {
            view.CreateContextMenu = OnCreateContextMenu;
            view.ContextItemSelected = OnContextItemSelected;
        }
    }

    public class AlertDialog : Java.Lang.Object
    {
        internal string Title, Message;
        internal readonly List<(string Text, int Which, EventHandler<DialogClickEventArgs> Handler)> Buttons = new List<(string, int, EventHandler<DialogClickEventArgs>)>();

        /// <summary>
        /// Only adds the dialog to StandIn.Device.Dialogs and draws nothing, unlike Android, which
        /// shows it on screen.
        /// </summary>
        public void Show() { StandIn.Device.Dialogs.Add(this); }

        public class Builder : Java.Lang.Object
        {
            readonly AlertDialog dialog = new AlertDialog();

            public Builder(Context context) { }
            public Builder SetTitle(string title) { dialog.Title = title; return this; }
            public Builder SetMessage(string message) { dialog.Message = message; return this; }
            public Builder SetPositiveButton(string text, EventHandler<DialogClickEventArgs> handler) { dialog.Buttons.Add((text, -1, handler)); return this; }
            public Builder SetNegativeButton(string text, EventHandler<DialogClickEventArgs> handler) { dialog.Buttons.Add((text, -2, handler)); return this; }
            public AlertDialog Create() { return dialog; }
            public AlertDialog Show() { dialog.Show(); return dialog; }
        }
    }
}

namespace Android.Support.V4.App
{
    using Android.Content.PM;

    public static class ActivityCompat
    {
        public interface IOnRequestPermissionsResultCallback
        {
            void OnRequestPermissionsResult(int requestCode, string[] permissions, Permission[] grantResults);
        }

        public static void RequestPermissions(Android.App.Activity activity, string[] permissions, int requestCode)
        {
            // Only records the request; Android shows the permission prompt and later calls
            // OnRequestPermissionsResult with the answer.
            StandIn.Device.PermissionRequest = (activity, permissions, requestCode);
        }

        public static bool ShouldShowRequestPermissionRationale(Android.App.Activity activity, string permission)
        {
            return StandIn.Device.Denied.Contains(permission);
        }
    }
}

namespace Android.Support.V4.Content
{
    using Android.Content.PM;

    public static class ContextCompat
    {
        public static int CheckSelfPermission(Android.Content.Context context, string permission)
        {
            return (int)(StandIn.Device.Granted.Contains(permission) ? Permission.Granted : Permission.Denied);
        }
    }
}

namespace Android.Support.Design.Widget
{
    public class Snackbar : Java.Lang.Object
    {
        public const int LengthShort = -1;
        readonly string text;
        Snackbar(string text) { this.text = text; }

        /// <summary>
        /// The view and duration are ignored and Show prints the text, where Android displays a bar
        /// on the view's screen for that duration.
        /// </summary>
        public static Snackbar Make(Android.Views.View view, int resId, int duration) { return new Snackbar(StandIn.Device.GetString(resId)); }
        public void Show() { StandIn.Device.Print("Snackbar: " + text); }
    }
}
