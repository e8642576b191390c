// Stand-in for Android.Widget (Mono.Android): text views, buttons, radio groups and lists with their
// adapters; they keep their text and state, and a list raises ItemClick when its item is tapped.
using System;
using System.Collections;
using System.Linq;
using Android.Content;
using Android.Graphics;
using Android.Text;
using Android.Util;
using Android.Views;

namespace Android.Widget
{
    public enum Orientation { Horizontal = 0, Vertical = 1 }

    public class TextView : View
    {
        public TextView(Context context) : base(context) { }
        public TextView(Context context, IAttributeSet attrs) : base(context, attrs) { }

        public string Text { get; set; }
        public virtual float TextSize { get; set; }
        public virtual TextUtils.TruncateAt Ellipsize { get; set; }
        public virtual void SetMaxLines(int maxLines) { }
        public virtual void SetSingleLine(bool singleLine) { }
        public virtual void SetTextColor(Color color) { }
    }

    public class EditText : TextView
    {
        public EditText(Context context) : base(context) { }
        public EditText(Context context, IAttributeSet attrs) : base(context, attrs) { }
    }

    public class Button : TextView
    {
        public Button(Context context) : base(context) { }
        public Button(Context context, IAttributeSet attrs) : base(context, attrs) { }
    }

    public abstract class CompoundButton : Button
    {
        protected CompoundButton(Context context) : base(context) { }
        protected CompoundButton(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public virtual bool Checked { get; set; }
    }

    public class RadioButton : CompoundButton
    {
        public RadioButton(Context context) : base(context) { }
        public RadioButton(Context context, IAttributeSet attrs) : base(context, attrs) { }
    }

    public class LinearLayout : ViewGroup
    {
        public LinearLayout(Context context) : base(context) { }
        public LinearLayout(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public virtual Orientation Orientation { get; set; }
        protected override void OnLayout(bool changed, int l, int t, int r, int b) { }
    }

    public class RadioGroup : LinearLayout
    {
        public RadioGroup(Context context) : base(context) { }
        public RadioGroup(Context context, IAttributeSet attrs) : base(context, attrs) { }

        /// <summary>The id of the checked button, -1 when none is.</summary>
        public virtual int CheckedRadioButtonId => Children.OfType<RadioButton>().FirstOrDefault(b => b.Checked)?.Id ?? -1;

        public event EventHandler<CheckedChangeEventArgs> CheckedChange;

        public class CheckedChangeEventArgs : EventArgs { }
    }

    public interface IListAdapter { }

    public class ArrayAdapter : Java.Lang.Object, IListAdapter
    {
        internal readonly IList Items;
        public ArrayAdapter(Context context, int resource, IList objects) { Items = objects; }
    }

    public abstract class AdapterView : ViewGroup
    {
        protected AdapterView(Context context) : base(context) { }
        protected AdapterView(Context context, IAttributeSet attrs) : base(context, attrs) { }

        internal ArrayAdapter Items;

        public event EventHandler<ItemClickEventArgs> ItemClick;

        public virtual Java.Lang.Object GetItemAtPosition(int position) => new Java.Lang.JavaString(Items.Items[position].ToString());

        /// <summary>The user taps item <paramref name="position"/>.</summary>
        internal void Tap(int position) => ItemClick?.Invoke(this, new ItemClickEventArgs(position));

        protected override void OnLayout(bool changed, int l, int t, int r, int b) { }

        public class ItemClickEventArgs : EventArgs
        {
            internal ItemClickEventArgs(int position) { Position = position; }
            public int Position { get; }
        }
    }

    public class ListView : AdapterView
    {
        public ListView(Context context) : base(context) { }
        public ListView(Context context, IAttributeSet attrs) : base(context, attrs) { }

        public virtual IListAdapter Adapter { get => Items; set => Items = (ArrayAdapter)value; }
    }
}

namespace Android.Text
{
    public interface ISpanned : Java.Lang.ICharSequence { }

    public static class Html
    {
        /// <summary>The text of HTML: line breaks and paragraphs become new lines, tags go, entities are decoded.</summary>
        public static ISpanned FromHtml(string source)
            => new Java.Lang.JavaString(System.Net.WebUtility.HtmlDecode(System.Text.RegularExpressions.Regex.Replace(
                System.Text.RegularExpressions.Regex.Replace(source ?? "", @"<br\s*/?>|</p>", "\n", System.Text.RegularExpressions.RegexOptions.IgnoreCase), "<[^>]*>", "")));
    }

    public sealed class TextUtils
    {
        public sealed class TruncateAt
        {
            public static TruncateAt End { get; } = new TruncateAt();
        }
    }
}
