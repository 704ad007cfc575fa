// Stand-in for Android.Views, Android.Widget and Android.Webkit: plain view objects that the
// device's inflater builds from the app's layout XML and that the shell prints and drives.
// Not Android.
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Graphics;

namespace Android.Views
{
    public enum ViewStates { Visible = 0, Invisible = 4, Gone = 8 }

    [Flags]
    public enum SoftInput { StateVisible = 4, StateAlwaysVisible = 5 }

    public class Window : Java.Lang.Object
    {
        /// <summary>
        /// Does nothing here, where on Android it sets how the window treats the soft keyboard.
        /// </summary>
        public void SetSoftInputMode(SoftInput mode) { }
    }

    public interface IContextMenuContextMenuInfo { }

    public interface IMenuItem
    {
        int ItemId { get; }
        string Title { get; }
        IContextMenuContextMenuInfo MenuInfo { get; }
    }

    public interface IMenu
    {
        IMenuItem Add(int groupId, int itemId, int order, string title);
    }

    public interface IContextMenu : IMenu
    {
        IContextMenu SetHeaderTitle(string title);
    }

    public class View : Java.Lang.Object
    {
        internal Action<IContextMenu, View, IContextMenuContextMenuInfo> CreateContextMenu;
        internal Func<IMenuItem, bool> ContextItemSelected;

        public int Id { get; set; }
        public ViewStates Visibility { get; set; }
        public virtual bool Enabled { get; set; } = true;
        public ViewGroup Parent { get; internal set; }
        public event EventHandler Click;

        public bool Post(Action action) { StandIn.Device.Ui.Post(_ => action(), null); return true; }
        public bool RequestFocus() { return Visibility == ViewStates.Visible; }

        internal virtual void PerformClick() { Click?.Invoke(this, EventArgs.Empty); }
        internal virtual IEnumerable<View> Children { get { yield break; } }

        public View FindViewById(int id)
        {
            if (Id == id)
                return this;
            foreach (var child in Children)
            {
                var found = child.FindViewById(id);
                if (found != null)
                    return found;
            }
            return null;
        }

        public T FindViewById<T>(int id) where T : View { return (T)FindViewById(id); }
    }

    public class ViewGroup : View
    {
        readonly List<View> children = new List<View>();
        internal override IEnumerable<View> Children { get { return children; } }
        /// <summary>
        /// Takes a child that already has a parent, where Android throws IllegalStateException.
        /// </summary>
        public void AddView(View child) { child.Parent = this; children.Add(child); }
        /// <summary>
        /// Removed children keep their Parent here, where Android clears it.
        /// </summary>
        public void RemoveAllViews() { children.Clear(); }
    }

    public class LayoutInflater : Java.Lang.Object
    {
        public View Inflate(int resource, ViewGroup root, bool attachToRoot)
        {
            var view = StandIn.Device.Inflate(resource);
            if (root != null && attachToRoot)
                root.AddView(view);
            // Returns the inflated view even when it was attached, where Android then returns
            // root.
            return view;
        }
    }

    public class MenuInflater : Java.Lang.Object
    {
        public void Inflate(int menuRes, IMenu menu) { StandIn.Device.InflateMenu(menuRes, menu); }
    }
}

namespace Android.Widget
{
    using Android.Views;

    public class TextView : View
    {
        public enum BufferType { Normal, Spannable, Editable }

        public string Text { get; set; } = "";
        public void SetText(string text, BufferType type) { Text = text; }
        /// <summary>
        /// Ignores the colour, unlike Android.
        /// </summary>
        public void SetTextColor(Color color) { }
    }

    public class Button : TextView { }
    public class EditText : TextView { }

    public class CompoundButton : Button
    {
        public bool Checked { get; set; }
        internal override void PerformClick() { Checked = !Checked; base.PerformClick(); }
    }

    public class CheckBox : CompoundButton { }
    /// <summary>
    /// Through the inherited toggle, tapping a checked RadioButton unchecks it here, where Android
    /// leaves it checked.
    /// </summary>
    public class RadioButton : CompoundButton { }
    public class Switch : CompoundButton { }
    public class TableRow : ViewGroup { }

    public abstract class BaseAdapter : Java.Lang.Object
    {
        public abstract int Count { get; }
        public abstract Java.Lang.Object GetItem(int position);
        public abstract long GetItemId(int position);
        public abstract View GetView(int position, View convertView, ViewGroup parent);
        internal int NotifiedCount; // the count its list last heard of, as Android's ListView keeps it
        public void NotifyDataSetChanged() { NotifiedCount = Count; }
    }

    public class AdapterView : ViewGroup
    {
        public class AdapterContextMenuInfo : Java.Lang.Object, IContextMenuContextMenuInfo
        {
            public AdapterContextMenuInfo(int position) { Position = position; }
            public int Position { get; }
        }

        public class ItemClickEventArgs : EventArgs
        {
            public ItemClickEventArgs(int position) { Position = position; }
            public int Position { get; }
        }

        BaseAdapter adapter;
        public BaseAdapter Adapter { get { return adapter; } set { adapter = value; value?.NotifyDataSetChanged(); } }
        public event EventHandler<ItemClickEventArgs> ItemClick;

        internal void PerformItemClick(int position)
        {
            ItemClick?.Invoke(this, new ItemClickEventArgs(position));
        }
    }

    public class ListView : AdapterView { }

    public class SearchView : ViewGroup
    {
        public class QueryTextChangeEventArgs : EventArgs
        {
            public QueryTextChangeEventArgs(bool handled, string newText) { Handled = handled; NewText = newText; }
            public bool Handled { get; set; }
            public string NewText { get; }
        }

        public string Query { get; private set; } = "";
        public event EventHandler<QueryTextChangeEventArgs> QueryTextChange;

        internal void SetQuery(string query)
        {
            Query = query;
            QueryTextChange?.Invoke(this, new QueryTextChangeEventArgs(false, query));
        }
    }
}

namespace Android.Webkit
{
    public class WebView : Android.Views.View
    {
        public string Url { get; private set; }
        /// <summary>
        /// Only stores the URL and loads nothing, unlike Android's WebView.
        /// </summary>
        public void LoadUrl(string url) { Url = url; }
    }
}
