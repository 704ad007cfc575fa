// Stand-in for using a phone: the device shell. It starts the app on the device stand-in, carries
// out one typed command a line and prints the screen as text. Not Android.
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using Android.App;
using Android.Content;
using Android.Views;
using Android.Webkit;
using Android.Widget;

namespace StandIn
{
    public class Shell
    {
        public const string Help = "commands: tap ID | type ID TEXT | item LIST N | longpress LIST N | choose TITLE | menu ID | up | back | tab N|LABEL | button TEXT | allow | deny | network on|off | wait SECONDS | screen | quit";

        public static Shell Start(Assembly app, string contactsFile = null)
        {
            Device.Start(app, contactsFile);
            return new Shell();
        }

        public bool Closed { get { return Device.Top == null; } }

        public static void Run(Assembly app, string contactsFile, TextReader input, TextWriter output, bool echo)
        {
            var shell = Start(app, contactsFile);
            output.WriteLine(Help);
            output.WriteLine(shell.Screen());
            string line;
            while (!shell.Closed && (line = input.ReadLine()) != null)
            {
                if (echo)
                    output.WriteLine("$ " + line);
                output.WriteLine(shell.Do(line));
            }
            Device.Quit();
        }

        /// <summary>Carries out one command and answers with the screen, or with a one-line error.</summary>
        public string Do(string line)
        {
            string error;
            Device.Pump(30, true); // a phone's main loop has already run what a timer or another thread posted
            try { error = Execute(line); }
            catch (Exception ex) { error = "error: " + ex.Message; }
            return error ?? Screen();
        }

        string Execute(string line)
        {
            var parts = line.Trim().Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
            if (parts.Length == 0)
                return null;
            string command = parts[0].ToLowerInvariant(), rest = parts.Length > 1 ? parts[1].Trim() : "";
            var top = Device.Top;
            switch (command)
            {
                case "screen":
                    return null;
                case "quit":
                    Device.Quit();
                    return null;
                case "wait":
                    if (!double.TryParse(rest, out var seconds))
                        return "error: wait needs a number of seconds";
                    Device.Pump(seconds, false);
                    return null;
                case "network":
                    if (rest != "on" && rest != "off")
                        return "error: network on or network off";
                    Device.NetworkOn = rest == "on";
                    return null;
                case "allow":
                case "deny":
                    if (Device.PermissionRequest == null)
                        return "error: no permission is being asked";
                    Device.Run(() => Device.AnswerPermission(command == "allow"));
                    return null;
                case "button":
                    var dialog = Device.Dialogs.LastOrDefault();
                    var button = dialog?.Buttons.FirstOrDefault(b => string.Equals(b.Text, rest, StringComparison.OrdinalIgnoreCase));
                    if (button?.Text == null)
                        return "error: no dialog button '" + rest + "'";
                    Device.Dialogs.Remove(dialog);
                    Device.Run(() => button.Value.Handler?.Invoke(dialog, new DialogClickEventArgs(button.Value.Which)));
                    return null;
                case "choose":
                    var menu = Device.ContextMenu;
                    var chosen = menu?.Items.FirstOrDefault(i => string.Equals(i.Title, rest, StringComparison.OrdinalIgnoreCase));
                    if (chosen == null)
                        return "error: no menu entry '" + rest + "'";
                    Device.ContextMenu = null;
                    Device.Run(() => menu.Target.ContextItemSelected(chosen));
                    return null;
                // Back closes the top context menu or dialog without running any of its handlers,
                // and otherwise calls Finish directly. So an activity's own back handling never
                // runs here, where Android sends the key through the activity's OnBackPressed,
                // which finishes by default.
                case "back":
                    if (Device.ContextMenu != null)
                        Device.ContextMenu = null;
                    else if (Device.Dialogs.Count > 0)
                        Device.Dialogs.RemoveAt(Device.Dialogs.Count - 1);
                    else if (Device.PermissionRequest != null)
                        Device.Run(() => Device.AnswerPermission(false));
                    else
                        Device.Run(() => top.Finish());
                    return null;
            }
            if (top == null)
                return "error: the app is closed";
            if (Device.Dialogs.Count > 0 || Device.ContextMenu != null || Device.PermissionRequest != null)
                return "error: answer the open dialog first";
            switch (command)
            {
                case "tap":
                {
                    var view = Find(top, rest, out var error);
                    if (view == null)
                        return error;
                    if (!view.Enabled)
                        return "error: " + rest + " is disabled";
                    Device.Run(view.PerformClick);
                    return null;
                }
                case "type":
                {
                    var args = rest.Split(' ', 2);
                    var view = Find(top, args[0], out var error);
                    string text = args.Length > 1 ? args[1] : "";
                    if (view is SearchView search)
                        Device.Run(() => search.SetQuery(text));
                    else if (view is TextView textView)
                        Device.Run(() => textView.Text = text);
                    else
                        return error ?? "error: " + args[0] + " takes no text";
                    return null;
                }
                case "item":
                case "longpress":
                {
                    var args = rest.Split(' ', 2);
                    var list = Find(top, args[0], out var error) as AdapterView;
                    if (list?.Adapter == null)
                        return error ?? "error: " + args[0] + " is not a list";
                    if (args.Length < 2 || !int.TryParse(args[1], out int position) || position < 0 || position >= list.Adapter.Count)
                        return "error: no row " + (args.Length > 1 ? args[1] : "given") + " in " + args[0];
                    if (command == "item")
                    {
                        Device.Run(() => list.PerformItemClick(position));
                        return null;
                    }
                    if (list.CreateContextMenu == null)
                        return "error: " + args[0] + " has no menu";
                    var contextMenu = new Menu { Target = list, Info = new AdapterView.AdapterContextMenuInfo(position) };
                    Device.Run(() => list.CreateContextMenu(contextMenu, list, contextMenu.Info));
                    if (contextMenu.Items.Count > 0)
                        Device.ContextMenu = contextMenu;
                    return null;
                }
                case "menu":
                {
                    var item = OptionsMenu(top).Items.FirstOrDefault(i => Device.IdName(i.ItemId) == rest || string.Equals(i.Title, rest, StringComparison.OrdinalIgnoreCase));
                    if (item == null)
                        return "error: no menu item '" + rest + "'";
                    Device.Run(() => top.OnOptionsItemSelected(item));
                    return null;
                }
                case "up":
                    if (!top.ActionBar.HomeAsUp)
                        return "error: this screen has no up button";
                    Device.Run(() => top.OnOptionsItemSelected(new MenuItem(Android.Resource.Id.Home, "up", null)));
                    return null;
                case "tab":
                {
                    var tabs = top.ActionBar.Tabs;
                    var tab = int.TryParse(rest, out int n) && n >= 1 && n <= tabs.Count ? tabs[n - 1]
                        : tabs.FirstOrDefault(t => string.Equals(t.Text, rest, StringComparison.OrdinalIgnoreCase));
                    if (tab == null)
                        return "error: no tab '" + rest + "'";
                    Device.Run(() => top.ActionBar.SelectTab(tab));
                    return null;
                }
                default:
                    return "error: unknown command '" + command + "'; " + Help;
            }
        }

        static View Find(Activity top, string name, out string error)
        {
            error = null;
            var view = Device.Ids.TryGetValue(name, out int id) ? top.ContentView?.FindViewById(id) : null;
            for (var v = view; v != null; v = v.Parent)
                if (v.Visibility != ViewStates.Visible)
                    view = null;
            if (view == null)
                error = "error: no view '" + name + "' on the screen";
            return view;
        }

        static Menu OptionsMenu(Activity activity)
        {
            var menu = new Menu();
            return activity.OnCreateOptionsMenu(menu) ? menu : new Menu();
        }

        /// <summary>The screen as text: what the device printed, the title, tabs, menu, views, dialogs.</summary>
        public string Screen()
        {
            Device.Pump(30, true);
            var text = new StringBuilder();
            foreach (var line in Device.TakeOutput())
                text.AppendLine("> " + line);
            var top = Device.Top;
            if (top == null)
                return text.Append("(the app is closed)").ToString();
            text.AppendLine("== " + top.Title + " ==");
            var bar = top.ActionBar;
            if (bar.Tabs.Count > 0)
                text.AppendLine("tabs: " + string.Join("  ", bar.Tabs.Select((t, i) => t == bar.SelectedTab ? "[" + (i + 1) + " " + t.Text + "]" : (i + 1) + " " + t.Text)));
            var items = OptionsMenu(top).Items.Select(i => Device.IdName(i.ItemId) + " \"" + i.Title + "\"").ToList();
            if (bar.HomeAsUp)
                items.Insert(0, "up");
            if (items.Count > 0)
                text.AppendLine("menu: " + string.Join(", ", items));
            Render(top.ContentView, text, "  ");
            foreach (var dialog in Device.Dialogs)
                text.AppendLine("dialog: " + (dialog.Title != null ? dialog.Title + ": " : "") + dialog.Message + " " + string.Join(" ", dialog.Buttons.Select(b => "[" + b.Text + "]")));
            if (Device.ContextMenu != null)
                text.AppendLine("menu of " + Device.ContextMenu.Header + ": " + string.Join(" ", Device.ContextMenu.Items.Select(i => "[" + i.Title + "]")));
            if (Device.PermissionRequest != null)
                text.AppendLine("permission asked: " + string.Join(", ", Device.PermissionRequest.Value.Permissions.Select(p => p.Substring(p.LastIndexOf('.') + 1))) + " [allow] [deny]");
            return text.ToString().TrimEnd();
        }

        static string Describe(View view)
        {
            string state = (view.Enabled ? "" : " (disabled)") + (view is CompoundButton b ? (b.Checked ? " [x]" : " [ ]") : "");
            if (view is TextView textView)
                return "\"" + textView.Text + "\"" + state;
            if (view is SearchView search)
                return "search \"" + search.Query + "\"";
            if (view is WebView web)
                return "web " + web.Url;
            return state.Trim();
        }

        static void Render(View view, StringBuilder text, string indent)
        {
            if (view == null || view.Visibility != ViewStates.Visible)
                return;
            string name = Device.IdName(view.Id), description = Describe(view);
            if (name != null || description.Length > 2)
                text.AppendLine(indent + (name != null ? name + (description.Length > 0 ? ": " : "") : "") + description);
            if (view is AdapterView list)
            {
                // Every row is built through GetView with no view to reuse, where Android's
                // ListView builds only the rows on screen and passes old rows back for reuse.
                for (int i = 0; list.Adapter != null && i < list.Adapter.Count; i++)
                    text.AppendLine(indent + "  " + i + ". " + RowText(list.Adapter.GetView(i, null, list)));
                return;
            }
            foreach (var child in view.Children)
                Render(child, text, name != null ? indent + "  " : indent);
        }

        static string RowText(View view)
        {
            if (view.Visibility != ViewStates.Visible)
                return "";
            var own = view is CompoundButton b ? ((b.Checked ? "[x] " : "[ ] ") + b.Text).Trim() : view is TextView t ? t.Text : "";
            return string.Join(" | ", new[] { own }.Concat(view.Children.Select(RowText)).Where(s => s.Length > 0));
        }
    }
}
