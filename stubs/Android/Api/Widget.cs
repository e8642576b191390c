// Stand-in for Android.Widget (Mono.Android): text views, buttons, radio groups and lists with their
// adapters; they keep their text and state, a radio group raises CheckedChange when a button in it is
// checked, and a list raises ItemClick when its item is tapped.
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
    public enum Orientation { Horizontal = 0 }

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

        /// <summary>A button checked in a group tells the group.</summary>
        public override bool Checked
        {
            get => base.Checked;
            set
            {
                bool was = base.Checked;
                base.Checked = value;
                if (value && !was) (Parent as RadioGroup)?.ChildChecked(this);
            }
        }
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

        static int lastId;
        int checkedId = -1;

        /// <summary>The id of the checked button, -1 when none is.</summary>
        public virtual int CheckedRadioButtonId => checkedId;

        public event EventHandler<CheckedChangeEventArgs> CheckedChange;

        /// <summary>
        /// As on Android, a button added checked becomes the group's choice under the id it has then
        /// (-1 for a button without one), and a button added without an id gets one.
        /// </summary>
        public override void AddView(View child)
        {
            if (child is RadioButton button && button.Checked) ChildChecked(button);
            base.AddView(child);
            if (child is RadioButton && child.Id == -1) child.Id = ++lastId;
        }

        /// <summary>The button checked before is unchecked, and the change is raised.</summary>
        internal void ChildChecked(RadioButton button)
        {
            if (checkedId != -1 && checkedId != button.Id && FindViewById(checkedId) is RadioButton before) before.Checked = false;
            checkedId = button.Id;
            CheckedChange?.Invoke(this, new CheckedChangeEventArgs());
        }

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
