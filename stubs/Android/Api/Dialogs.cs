// Stand-in for Android.App.Dialog and Android.App.AlertDialog (Mono.Android): a dialog is shown on the
// device's screen over the page (through Host.Show) until the user taps one of its buttons or list items.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Views;
using Android.Widget;
using AndroidDevice;

namespace Android.App
{
    public class Dialog : Java.Lang.Object
    {
        internal IShown Shown;
        public virtual void Show() => Host.Show(Shown);
        public virtual void Dismiss() => Host.Dismiss(Shown);
    }

    public class AlertDialog : Dialog
    {
        string title, message;
        View view;
        readonly List<(string text, EventHandler<DialogClickEventArgs> handler)> buttons = new List<(string, EventHandler<DialogClickEventArgs>)>();

        AlertDialog() { Shown = new OnScreen(this); }

        class OnScreen : IShown
        {
            readonly AlertDialog d;
            public OnScreen(AlertDialog d) { this.d = d; }

            public string Render()
            {
                var lines = new List<string>();
                if (d.title != null) lines.Add("=== " + d.title + " ===");
                if (d.message != null) lines.Add(d.message);
                if (d.view != null) Lines(d.view, lines);
                lines.Add(string.Join("  ", d.buttons.Select(b => "( " + b.text + " )")));
                return string.Join(System.Environment.NewLine, lines);
            }

            static void Lines(View v, List<string> lines)
            {
                if (v is ListView list && list.Items != null)
                    foreach (var item in list.Items.Items) lines.Add("  - " + item);
                else if (v is TextView text && !string.IsNullOrEmpty(text.Text))
                    lines.Add(text.Text);
                if (v is ViewGroup group && !(v is ListView))
                    foreach (var c in group.Children) Lines(c, lines);
            }

            /// <summary>A button dismisses the dialog before its handler runs; a list item goes to the list's ItemClick.</summary>
            public bool Answer(string text)
            {
                var button = d.buttons.FirstOrDefault(b => Same(b.text, text));
                if (button.text != null)
                {
                    d.Dismiss();
                    button.handler?.Invoke(d, new DialogClickEventArgs());
                    return true;
                }
                var list = d.view == null ? null : Lists(d.view).FirstOrDefault(l => l.Items != null && l.Items.Items.Cast<object>().Any(i => Same(i.ToString(), text)));
                if (list == null) return false;
                list.Tap(list.Items.Items.Cast<object>().ToList().FindIndex(i => Same(i.ToString(), text)));
                return true;
            }

            static bool Same(string a, string b) => string.Equals(a, b, StringComparison.OrdinalIgnoreCase);

            static IEnumerable<ListView> Lists(View v)
                => v is ListView l ? new[] { l } : v is ViewGroup g ? g.Children.SelectMany(Lists) : Enumerable.Empty<ListView>();
        }

        public class Builder : Java.Lang.Object
        {
            readonly AlertDialog dialog = new AlertDialog();
            public Builder(Context context) { }

            /// <summary>
            /// Every call hands back the one dialog this builder filled in, whereas Android's
            /// Create builds a new dialog each time.
            /// </summary>
            public virtual AlertDialog Create() => dialog;
            /// <summary>
            /// The flag is ignored, so this dialog only closes through a button or a list item,
            /// whereas Android lets the back key or a tap outside cancel a dialog unless cancelable
            /// is false.
            /// </summary>
            public virtual Builder SetCancelable(bool cancelable) => this;
            public virtual Builder SetTitle(string title) { dialog.title = title; return this; }
            public virtual Builder SetMessage(string message) { dialog.message = message; return this; }
            public virtual Builder SetView(View view) { dialog.view = view; return this; }
            public virtual Builder SetPositiveButton(string text, EventHandler<DialogClickEventArgs> handler) => Button(text, handler);
            public virtual Builder SetNegativeButton(string text, EventHandler<DialogClickEventArgs> handler) => Button(text, handler);

            Builder Button(string text, EventHandler<DialogClickEventArgs> handler)
            {
                dialog.buttons.Add((text, handler));
                return this;
            }
        }
    }
}
