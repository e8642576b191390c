// Part of the Android device stand-in (see README): touch as typed commands. The loop reads a command,
// does what a finger would do on the UI thread, waits for the app to settle and prints the screen.
using System;
using System.Collections;
using System.Collections.ObjectModel;
using System.Globalization;
using System.IO;
using System.Linq;
using Android.Content;
using Android.Provider;
using BottomNavigationBar;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Result = Android.App.Result;

namespace AndroidDevice
{
    public static partial class Screen
    {
        /// <summary>Starts the app on the UI thread, then reads commands until quit or the end of input.</summary>
        public static void Run(Action start)
        {
            UiThread.Main.Post(_ => start(), null);
            Show();
            string line;
            while ((line = Console.ReadLine()) != null && line.Trim() != "quit")
            {
                string answer = null;
                UiThread.Main.Send(() => answer = Do(line.Trim()));
                if (answer != null) Console.WriteLine(answer);
                Show();
            }
        }

        static void Show()
        {
            bool appeared;
            do
            {
                UiThread.Main.WaitIdle();
                appeared = false;
                UiThread.Main.Send(() => appeared = Sync());
            } while (appeared);
            string screen = null;
            UiThread.Main.Send(() => screen = Render());
            Console.Write(screen + "> ");
            Console.Out.Flush();
        }

        /// <summary>Does one command; returns what to tell the user when it can't be done.</summary>
        static string Do(string line)
        {
            var words = line.Split(new[] { ' ' }, 2);
            string arg = words.Length > 1 ? words[1].Trim() : "";
            // A dialog on top takes the touches: only its own commands reach it.
            if (DialogOpen() && !new[] { "", "screen", "answer", "pick", "date", "datetime", "back" }.Contains(words[0]))
                return "a dialog is open: answer it, or back";
            switch (words[0])
            {
                case "": case "screen": return null;
                case "tap": return Tap(Find<object>(arg, o => true));
                // A field named alone is emptied.
                case "type": return Two(arg.Contains(' ') ? arg : arg + " ", (f, s) => Input(Find<InputView>(f, o => o is InputView), v => v.Text = s));
                case "search":
                    var bar = numbered.OfType<SearchBar>().FirstOrDefault();
                    return bar == null ? "no search bar" : Input(bar, v => { v.Text = arg; bar.OnSearchButtonPressed(); });
                case "pick":
                    return OpenDialog() is Picker open ? Pick(open, arg) : Two(arg, (f, s) => Pick(Find<Picker>(f, o => o is Picker), s));
                case "date":
                    return OpenDialog() is DatePicker opened ? Date(opened, arg) : Two(arg, (f, s) => Date(Find<DatePicker>(f, o => o is DatePicker), s));
                case "switch": return Two(arg, (f, s) => Input(Find<Switch>(f, o => o is Switch), w => w.IsToggled = s == "on"));
                case "rate":
                    return Two(arg, (f, s) => float.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out var stars)
                        ? Input(Find<View>(f, o => Is(o, "CustomRatingBar")), r => Set(r, "Rating", stars)) : "rate <bar> <stars>");
                case "segment":
                    // The user checks the radio button with that text in the radio group the control's renderer shows.
                    var first = arg.Split(' ')[0];
                    var named = int.TryParse(first, out _) ? Find<View>(first, o => Is(o, "SegmentedControl")) : null;
                    string option = named == null ? arg : arg.Substring(first.Length).Trim();
                    var control = named ?? numbered.OfType<View>().FirstOrDefault(o => Is(o, "SegmentedControl") && Segment(o, option) != null);
                    var chosen = control == null ? null : Segment(control, option);
                    if (chosen == null) return "no segment " + option;
                    if (!chosen.Enabled) return "the segment " + option + " is disabled";
                    chosen.Checked = true;
                    return null;
                case "datetime":
                    var picker = OpenPickers().FirstOrDefault();
                    if (picker == null) return "no date-time picker is open";
                    if (arg == "cancel") { picker.GetType().GetMethod("PressCancel").Invoke(picker, null); return null; }
                    var values = arg.Split(' ');
                    if (values.Length < 4) return "datetime <date> <hour> <minute> <AM|PM>";
                    var selected = new ObservableCollection<object> { string.Join(" ", values.Take(values.Length - 3)) };
                    foreach (var v in values.Skip(values.Length - 3)) selected.Add(v);
                    var columns = ((IEnumerable)Get(picker, "ItemsSource")).Cast<IEnumerable>().ToList();
                    for (int c = 0; c < columns.Count; c++)
                        if (!columns[c].Cast<object>().Any(x => x.ToString() == selected[c].ToString())) return "no " + selected[c] + " in column " + (c + 1);
                    Set(picker, "SelectedItem", selected);
                    picker.GetType().GetMethod("PressOk").Invoke(picker, null);
                    return null;
                case "row":
                    if (!int.TryParse(arg.TrimStart('#'), out int n) || n < 1 || n > rows.Count) return "no row " + arg;
                    return TapRow(rows[n - 1].cell);
                case "back": return Back();
                case "answer":
                    IShown top;
                    lock (Host.Overlays) top = Host.Overlays.LastOrDefault();
                    return top == null ? "no dialog" : top.Answer(arg) ? null : "no button " + arg;
                case "push":
                    // The message carries the parts typed; a part left out (no | for it) is missing from its data.
                    var parts = arg.Split('|');
                    var data = new System.Collections.Generic.Dictionary<string, string> { ["sound"] = "default", ["badge"] = "1" };
                    string[] keys = { "title", "body", "url" };
                    for (int i = 0; i < keys.Length && i < parts.Length; i++) data[keys[i]] = parts[i];
                    Push.Arrive(data);
                    return null;
                case "token": Push.NewToken(); return null;
                case "home": Activities.InBackground = Activities.Top != null; return null;
                case "revoke":
                    // In the phone's settings the user turns off one of the app's permissions, and Android ends the app's process.
                    Android.Content.PM.PackageManager.Revoke("android.permission." + arg.ToUpperInvariant());
                    Console.WriteLine("(the app's process is ended)");
                    Console.Out.Flush();
                    Environment.Exit(0);
                    return null;
                case "notification":
                    IShown posted;
                    lock (Host.Notifications) posted = int.TryParse(arg, out int k) && k >= 1 && k <= Host.Notifications.Count ? Host.Notifications[k - 1] : null;
                    return posted == null ? "no notification " + arg : posted.Answer("") ? null : "no notification " + arg;
                case "camera": case "gallery":
                    if (Host.Pending == null || IsCamera(Host.Pending) != (words[0] == "camera")) return "the " + words[0] + " is not open";
                    if (!File.Exists(arg)) return "no file " + arg;
                    Host.Pending.Return(Path.GetFullPath(arg));
                    return null;
                case "outbox":
                    foreach (var file in Directory.GetFiles(Host.Outbox, "*", SearchOption.AllDirectories).OrderBy(f => f))
                        Console.WriteLine("-- " + Path.GetRelativePath(Host.Outbox, file) + (file.EndsWith(".txt") ? "\n" + File.ReadAllText(file) : ""));
                    return null;
            }
            return "commands: tap, type, search, pick, date, switch, segment, rate, datetime, row, back, home, revoke, answer, push, token, notification, camera, gallery, outbox, screen, quit";
        }

        /// <summary>Splits "field text" into the field (a number or a word) and the rest.</summary>
        static string Two(string arg, Func<string, string, string> act)
        {
            int space = arg.IndexOf(' ');
            return space < 0 ? "which field, and what?" : act(arg.Substring(0, space), arg.Substring(space + 1).Trim());
        }

        /// <summary>
        /// Finds what the user means: [n] on the screen, else the printed text (placeholder, title,
        /// label), else the element's x:Name on the page.
        /// </summary>
        static T Find<T>(string what, Func<object, bool> fits) where T : class
        {
            if (int.TryParse(what.Trim('[', ']'), out int n))
                return n >= 1 && n <= numbered.Count && fits(numbered[n - 1]) ? numbered[n - 1] as T : null;
            var found = texts.Where(t => fits(t.target) && t.target is T).ToList();
            return (found.FirstOrDefault(t => string.Equals(t.text, what, StringComparison.OrdinalIgnoreCase)).target
                ?? found.FirstOrDefault(t => t.text != null && t.text.IndexOf("\"" + what + "\"", StringComparison.OrdinalIgnoreCase) >= 0).target
                ?? found.FirstOrDefault(t => t.text != null && t.text.IndexOf(what, StringComparison.OrdinalIgnoreCase) >= 0).target
                ?? Visible(Chain().LastOrDefault()?.FindByName(what))) as T;
        }

        /// <summary>A named element can be touched only while it and the views around it are shown.</summary>
        static object Visible(object named)
        {
            for (var e = named as Element; e != null; e = e.Parent)
                if (e is VisualElement v && !v.IsVisible) return null;
            return named;
        }

        /// <summary>A field is focused, changed and left, as when the user opens and closes its keyboard or dialog.</summary>
        static string Input<T>(T view, Action<T> change) where T : VisualElement
        {
            if (view == null) return "no such field";
            if (!view.IsEnabled) return "the field is disabled";
            ((IElementController)view).SetValueFromRenderer(VisualElement.IsFocusedPropertyKey, true);
            change(view);
            ((IElementController)view).SetValueFromRenderer(VisualElement.IsFocusedPropertyKey, false);
            return null;
        }

        static string Pick(Picker p, string item)
        {
            int i = p == null ? -1 : p.Items.IndexOf(p.Items.FirstOrDefault(x => string.Equals(x, item, StringComparison.OrdinalIgnoreCase)));
            return p != null && i < 0 ? "no item " + item : Input(p, _ => p.SelectedIndex = i);
        }

        static string Date(DatePicker d, string day) =>
            DateTime.TryParseExact(day, "MM/dd/yyyy", CultureInfo.InvariantCulture, DateTimeStyles.None, out var date) ? Input(d, _ => d.Date = date) : "date MM/dd/yyyy";

        /// <summary>The radio button with this text in the radio group that the control's renderer shows.</summary>
        static Android.Widget.RadioButton Segment(View control, string text) =>
            Shown<Android.Widget.RadioGroup>(control)?.Children.OfType<Android.Widget.RadioButton>().FirstOrDefault(b => string.Equals(b.Text, text, StringComparison.OrdinalIgnoreCase));

        /// <summary>The native view of this kind that the element's renderer holds.</summary>
        static T Shown<T>(VisualElement element) where T : Android.Views.View =>
            (Platform.GetRenderer(element)?.View as Android.Views.ViewGroup)?.Children.OfType<T>().FirstOrDefault();

        /// <summary>An alert, action sheet or list dialog, a picker's dialog or the date-time picker is open.</summary>
        static bool DialogOpen()
        {
            lock (Host.Overlays) if (Host.Overlays.Count > 0) return true;
            return OpenDialog() != null || OpenPickers().Any();
        }

        static string Tap(object target)
        {
            switch (target)
            {
                case null: return "nothing there to tap";
                case MenuItem item: ((IMenuItemController)item).Activate(); return null;
                case Page tab:
                    // The tap lands on the tab bar of the tabbed page's renderer.
                    var tabs = (TabbedPage)tab.Parent;
                    var bar = Shown<BottomBar>(tabs);
                    if (bar == null) return "the tabs take no taps";
                    bar.Tap(tabs.Children.IndexOf(tab));
                    return null;
                case Button b:
                    if (!b.IsEnabled) return "the button is disabled";
                    // A finger goes down (Pressed), up (Released), and the click follows, as on Android.
                    ((IButtonController)b).SendPressed();
                    ((IButtonController)b).SendReleased();
                    ((IButtonController)b).SendClicked();
                    return null;
                case Cell cell: return TapRow(cell);
            }
            // The touch goes to the nearest view that takes taps, or to the list row it lies in.
            for (var e = target as Element; e != null; e = e.Parent)
            {
                if (e is View v && v.GestureRecognizers.OfType<TapGestureRecognizer>().FirstOrDefault() is TapGestureRecognizer tap)
                {
                    tap.SendTapped(v);
                    return null;
                }
                if (e is Cell c) return TapRow(c);
            }
            return "that does nothing when tapped";
        }

        static string TapRow(Cell cell)
        {
            var row = rows.FirstOrDefault(r => r.cell == cell);
            if (row.list == null) return "no such row";
            if (row.group < 0) row.list.NotifyRowTapped(row.index, cell);
            else row.list.NotifyRowTapped(row.group, row.index, cell);
            return null;
        }

        /// <summary>The back key: closes what is open on top, else goes back a page, else leaves the app.</summary>
        static string Back()
        {
            IShown top;
            lock (Host.Overlays) top = Host.Overlays.LastOrDefault();
            if (top is FormsDialog dialog) { dialog.Cancel(); return null; }
            if (top != null) return "the dialog can't be closed with back";
            if (Host.Pending != null) { Host.Pending.Deliver((int)Result.Canceled, null); return null; }
            var picker = OpenPickers().FirstOrDefault();
            if (picker != null) { picker.GetType().GetMethod("PressCancel").Invoke(picker, null); return null; }
            var open = OpenDialog();
            if (open != null) { open.Unfocus(); return null; }
            var activity = Activities.Top;
            if (activity == null) return "the app is closed";
            if (Activities.InBackground) return "the app is in the background";
            activity.OnBackPressed();
            return null;
        }

        static bool IsCamera(PendingResult pending) => ((Intent)pending.Intent).Action == MediaStore.ActionImageCapture;
    }
}
