// Part of the Android device stand-in (see README): the device's screen as text. It shows the page that
// Xamarin.Forms has on top, its toolbar and tabs, and any dialog over it, and numbers what can be touched.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

namespace AndroidDevice
{
    public static partial class Screen
    {
        /// <summary>What [n] on the screen stands for.</summary>
        static readonly List<object> numbered = new List<object>();
        /// <summary>Every printed text with the element it belongs to, for finding by text.</summary>
        static readonly List<(string text, object target)> texts = new List<(string, object)>();
        /// <summary>What #n on the screen stands for: a list's row.</summary>
        static readonly List<(ListView list, int group, int index, Cell cell)> rows = new List<(ListView, int, int, Cell)>();
        static StringBuilder text;
        static Page appeared;

        /// <summary>The pages shown, from the app's main page down to the one on top.</summary>
        static List<Page> Chain()
        {
            var chain = new List<Page>();
            for (var page = Application.Current?.MainPage; page != null; page = (page as IPageContainer<Page>)?.CurrentPage)
                chain.Add(page);
            return chain;
        }

        /// <summary>
        /// What the platform does once the pages have changed: every page gets a platform, the main
        /// page fills the screen (360 x 640 on a 1080 x 1920 phone), each element shown gets its
        /// renderer, and the page on top appears. True when a page appeared.
        /// </summary>
        static bool Sync()
        {
            var main = Application.Current?.MainPage;
            if (main == null) return false;
            Enable(main);
            if (main.Width != 360) main.Layout(new Rectangle(0, 0, 360, 640));
            Attach(main);
            var top = Chain().Last();
            if (top == appeared) return false;
            appeared?.SendDisappearing();
            appeared = top;
            top.SendAppearing();
            return true;
        }

        static void Enable(Page page)
        {
            page.IsPlatformEnabled = true;
            foreach (IVisualElementController picker in page.Descendants().Where(v => v is Picker || v is DatePicker))
            {
                picker.FocusChangeRequested -= OpenOrClose;
                picker.FocusChangeRequested += OpenOrClose;
            }
            foreach (var child in ((IElementController)page).LogicalChildren.OfType<Page>()) Enable(child);
        }

        /// <summary>
        /// An element shown, and what it shows, get their renderers once: the one the app exports for
        /// the element's type, else a plain one, handed the element as the platform does.
        /// </summary>
        static void Attach(Element e)
        {
            if (e is VisualElement v)
            {
                if (!v.IsVisible) return;
                if (Platform.GetRenderer(v) == null) Platform.SetRenderer(v, Platform.CreateRenderer(v));
            }
            if (e is ListView list)
            {
                ITemplatedItemsList<Cell> items = list.TemplatedItems;
                var cells = list.IsGroupingEnabled ? Enumerable.Range(0, items.Count).SelectMany(g => items.GetGroup(g).Prepend(items.GetGroup(g).HeaderContent)) : (IEnumerable<Cell>)items;
                foreach (var shown in new[] { list.HeaderElement, list.FooterElement }.Concat(cells.OfType<ViewCell>().Select(c => c.View)).Where(x => x != null))
                    Attach(shown);
                return;
            }
            IEnumerable<Element> children = e is IPageContainer<Page> pages ? new Element[] { pages.CurrentPage } : ((IElementController)e).LogicalChildren;
            foreach (var child in children.Where(c => c != null).ToList()) Attach(child);
        }

        /// <summary>Focusing a picker or date picker opens its dialog, as its Android renderer does; unfocusing closes it.</summary>
        static void OpenOrClose(object sender, VisualElement.FocusRequestArgs e)
        {
            ((IElementController)sender).SetValueFromRenderer(VisualElement.IsFocusedPropertyKey, e.Focus);
            e.Result = true;
        }

        /// <summary>The picker or date picker whose dialog is open.</summary>
        static View OpenDialog() => Shown().FirstOrDefault(v => (v is Picker || v is DatePicker) && v.IsFocused);

        static string Render()
        {
            numbered.Clear(); texts.Clear(); rows.Clear();
            text = new StringBuilder();
            var chain = Chain();
            if (Activities.Top == null) text.AppendLine("(the app is closed)");
            else if (Activities.InBackground) text.AppendLine("(the app is in the background)");
            else if (chain.Count > 0)
            {
                var top = chain.Last();
                text.AppendLine("== " + (top.Title + " ").TrimStart() + "==");
                var tools = chain.SelectMany(p => p.ToolbarItems).ToList();
                if (tools.Count > 0)
                    text.AppendLine("toolbar: " + string.Join("  ", tools.Select(t => Number(t) + " " + Texted(t.Text ?? Name(t.IconImageSource), t))));
                Walk(top, null);
                foreach (var tabs in chain.OfType<TabbedPage>())
                    text.AppendLine("tabs: " + string.Join("  ", tabs.Children.Select(c => Number(c) + " " + Texted(c.Title, c) + (c == tabs.CurrentPage ? " (*)" : ""))));
                foreach (var picker in OpenPickers())
                {
                    text.AppendLine("=== " + Get(picker, "HeaderText") + " ===");
                    text.AppendLine("selected: " + string.Join(" ", ((IEnumerable)Get(picker, "SelectedItem") ?? new object[0]).Cast<object>()));
                    text.AppendLine("(datetime <date> <hour> <minute> <AM|PM>, or datetime cancel)");
                }
                var open = OpenDialog();
                if (open is Picker p) text.AppendLine("=== " + p.Title + " ===\n" + string.Join("  ", p.Items.Select(i => "( " + i + " )")) + "\n(pick <item>, or back)");
                if (open is DatePicker d) text.AppendLine("=== " + d.Date.ToString("MM/dd/yyyy") + " ===\n(date <MM/dd/yyyy>, or back)");
            }
            if (Host.Pending != null)
            {
                var app = IsCamera(Host.Pending) ? "camera" : "gallery";
                text.AppendLine("=== the " + app + " is open ===\n(" + app + " <image file>, or back)");
            }
            lock (Host.Notifications)
                for (int i = 0; i < Host.Notifications.Count; i++) text.AppendLine("notification " + (i + 1) + ": " + Host.Notifications[i].Render());
            lock (Host.Overlays)
                foreach (var shown in Host.Overlays) text.AppendLine(shown.Render());
            return text.ToString();
        }

        static string Number(object target)
        {
            numbered.Add(target);
            return "[" + numbered.Count + "]";
        }

        static string Texted(string s, object target)
        {
            texts.Add((s, target));
            return s;
        }

        /// <summary>Prints an element and what it holds; parts of a list row go into row instead of lines.</summary>
        static void Walk(Element e, List<string> row)
        {
            if (e is VisualElement v && !v.IsVisible) return;
            var (part, touchable) = Describe(e);
            // A view that takes taps but shows nothing of its own is numbered on a line of its own, before what it holds.
            if (part == null && e is View view && HasTap(view)) (part, touchable) = ("", true);
            if (part != null)
            {
                var s = (touchable ? Number(e) + " " : "") + Texted(part, e);
                if (row != null) row.Add(s); else text.AppendLine(s);
            }
            if (e is ListView list) { Rows(list); return; }
            foreach (var child in ((IElementController)e).LogicalChildren) Walk(child, row);
        }

        static (string, bool) Describe(Element e)
        {
            switch (e)
            {
                case Label l:
                    var s = l.FormattedText?.ToString() ?? l.Text;
                    return (string.IsNullOrEmpty(s) ? null : s, HasTap(l));
                case Button b: return ("[ " + (string.IsNullOrEmpty(b.Text) ? Name(b.ImageSource) : b.Text) + " ]", true);
                case SearchBar sb: return ($"search \"{sb.Placeholder}\": {sb.Text}", true);
                case Entry en: return ($"entry \"{en.Placeholder}\": " + (en.IsPassword ? new string('*', en.Text?.Length ?? 0) : en.Text), true);
                case Editor ed: return ($"editor \"{ed.Placeholder}\": {ed.Text}", true);
                case Picker p: return ($"picker \"{p.Title}\": " + (p.SelectedIndex >= 0 ? p.Items[p.SelectedIndex] : "") + "  {" + string.Join(" | ", p.Items) + "}", true);
                case DatePicker d: return ("date: " + d.Date.ToString(d.Format), true);
                case Switch sw: return ("switch: " + (sw.IsToggled ? "on" : "off"), true);
                case Image i: return (i.Source == null ? null : "image: " + Name(i.Source), HasTap(i));
                case ListView _: return ("list:", false);
            }
            if (Is(e, "SegmentedControl"))
                return ("segments: " + string.Join(" | ", ((IEnumerable)Get(e, "Children")).Cast<object>().Select(o =>
                    (string)Get(o, "Text") == (string)Get(e, "SelectedValue") ? "(" + Get(o, "Text") + ")" : Get(o, "Text"))), true);
            if (Is(e, "CustomRatingBar")) return ($"rating: {Get(e, "Rating")} of {Get(e, "MaxStars")}", true);
            if (Is(e, "SfChart"))
                return ("chart: " + string.Join("; ", ((IEnumerable)Get(e, "Series")).Cast<object>().Select(series => Get(series, "Label") + ": " +
                    string.Join(", ", ((IEnumerable)Get(series, "ItemsSource") ?? new object[0]).Cast<object>().Select(point =>
                        Get(point, (string)Get(series, "XBindingPath")) + " = " + Get(point, (string)Get(series, "YBindingPath")))))), false);
            return (null, false);
        }

        static void Rows(ListView list)
        {
            if (list.HeaderElement != null) Walk(list.HeaderElement, null);
            ITemplatedItemsList<Cell> items = list.TemplatedItems;
            if (!list.IsGroupingEnabled)
                for (int i = 0; i < items.Count; i++) Row(list, -1, i, items[i]);
            else
                for (int g = 0; g < items.Count; g++)
                {
                    var group = items.GetGroup(g);
                    text.AppendLine("  -- " + CellText(group.HeaderContent, null) + " --");
                    for (int i = 0; i < group.Count; i++) Row(list, g, i, group[i]);
                }
            if (list.FooterElement != null) Walk(list.FooterElement, null);
        }

        static void Row(ListView list, int group, int index, Cell cell)
        {
            rows.Add((list, group, index, cell));
            var row = new List<string>();
            text.AppendLine("  #" + rows.Count + " " + CellText(cell, row));
        }

        static string CellText(Cell cell, List<string> row)
        {
            row = row ?? new List<string>();
            switch (cell)
            {
                case TextCell t: row.Add(Texted(t.Text, cell)); if (!string.IsNullOrEmpty(t.Detail)) row.Add(Texted(t.Detail, cell)); break;
                case ViewCell v when v.View != null: Walk(v.View, row); break;
            }
            return string.Join(" | ", row);
        }

        static bool HasTap(View v) => v.GestureRecognizers.OfType<TapGestureRecognizer>().Any();

        static string Name(ImageSource source) =>
            source is FileImageSource f ? f.File : source is UriImageSource u ? u.Uri?.ToString() : source == null ? "" : "(image)";

        /// <summary>The date-time picker dialogs that are open on the page (the Syncfusion picker's stand-in).</summary>
        static IEnumerable<View> OpenPickers() => Shown().Where(v => Is(v, "SfPicker") && (bool)Get(v, "IsOpen"));

        /// <summary>The views of the page on top.</summary>
        static IEnumerable<View> Shown() => Chain().LastOrDefault()?.Descendants().OfType<View>() ?? Enumerable.Empty<View>();

        /// <summary>A type of the app or of another stand-in, known here only by name.</summary>
        static bool Is(object o, string typeName)
        {
            for (var t = o.GetType(); t != null; t = t.BaseType)
                if (t.Name == typeName) return true;
            return false;
        }

        static object Get(object o, string property) => o.GetType().GetProperty(property)?.GetValue(o);

        static void Set(object o, string property, object value) => o.GetType().GetProperty(property).SetValue(o, value);
    }
}
