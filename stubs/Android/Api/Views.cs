// Stand-in for Android.Views (Mono.Android): views in a tree with ids, sizes from measure and layout, and
// the layout inflater that builds the views a layout file of the package names.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Util;
using AndroidDevice;

namespace Android.Util
{
    /// <summary>The attributes a layout file gives a view.</summary>
    public interface IAttributeSet { }
}

namespace Android.Views
{
    public enum ViewStates { Visible = 0, Gone = 8 }

    public enum MeasureSpecMode { AtMost = int.MinValue, Exactly = 0x40000000 }

    public interface IViewParent { }

    public class View : Java.Lang.Object
    {
        public View(Context context) { Context = context; }
        public View(Context context, IAttributeSet attrs) : this(context) { }

        public Context Context { get; }
        public virtual int Id { get; set; } = -1;
        public IViewParent Parent { get; internal set; }
        public virtual bool Enabled { get; set; } = true;
        public virtual Drawable Background { get; set; }
        public virtual ViewGroup.LayoutParams LayoutParameters { get; set; }
        public virtual ViewStates Visibility { get; set; }
        public int Width { get; private set; }
        public int Height { get; private set; }
        public int MeasuredHeight { get; private set; }

        public event EventHandler<LayoutChangeEventArgs> LayoutChange;

        public View FindViewById(int id)
        {
            if (Id == id) return this;
            return (this as ViewGroup)?.Children.Select(c => c.FindViewById(id)).FirstOrDefault(v => v != null);
        }

        /// <summary>
        /// Nothing is drawn in this stub, unlike Android, which draws the view's background and
        /// content.
        /// </summary>
        public virtual void Draw(Canvas canvas) { }
        protected virtual void DispatchDraw(Canvas canvas) { }
        public virtual void SetBackgroundColor(Color color) { }
        public virtual void SetBackgroundResource(int resid) { }
        public virtual void SetPadding(int left, int top, int right, int bottom) { }

        /// <summary>The view takes the size its parent's spec allows.</summary>
        public void Measure(int widthMeasureSpec, int heightMeasureSpec) { MeasuredHeight = heightMeasureSpec & 0x3FFFFFFF; }

        /// <summary>
        /// This stub raises LayoutChange only when the size changes and never calls OnLayout.
        /// Android notifies its listeners when any of the four bounds change, position included,
        /// and calls OnLayout.
        /// </summary>
        public void Layout(int l, int t, int r, int b)
        {
            bool changed = Width != r - l || Height != b - t;
            Width = r - l;
            Height = b - t;
            if (changed) LayoutChange?.Invoke(this, new LayoutChangeEventArgs());
        }

        public class LayoutChangeEventArgs : EventArgs { }

        public static class MeasureSpec
        {
            public static int MakeMeasureSpec(int size, MeasureSpecMode mode) => size & 0x3FFFFFFF | (int)mode;
        }
    }

    public abstract class ViewGroup : View, IViewParent
    {
        internal readonly List<View> Children = new List<View>();

        protected ViewGroup(Context context) : base(context) { }
        protected ViewGroup(Context context, IAttributeSet attrs) : base(context, attrs) { }

        /// <summary>
        /// A child that already has a parent is added again in this stub, unlike Android, which
        /// throws IllegalStateException.
        /// </summary>
        public virtual void AddView(View child) { Children.Add(child); child.Parent = this; }
        public virtual void RemoveView(View view) { Children.Remove(view); view.Parent = null; }
        public virtual void RemoveAllViews() { foreach (var c in Children.ToList()) RemoveView(c); }
        public virtual View GetChildAt(int index) => index >= 0 && index < Children.Count ? Children[index] : null;
        public virtual int IndexOfChild(View child) => Children.IndexOf(child);

        protected abstract void OnLayout(bool changed, int l, int t, int r, int b);

        public class LayoutParams : Java.Lang.Object { }

        public class MarginLayoutParams : LayoutParams
        {
            public MarginLayoutParams(LayoutParams source) { }
            public virtual void SetMargins(int left, int top, int right, int bottom) { }
        }
    }

    public class LayoutInflater : Java.Lang.Object
    {
        static readonly XNamespace android = "http://schemas.android.com/apk/res/android";
        readonly Context context;
        LayoutInflater(Context context) { this.context = context; }

        public static LayoutInflater FromContext(Context context) => new LayoutInflater(context);

        /// <summary>Builds the views of Resources/layout/&lt;name&gt;.xml; with a root, they are added to it.</summary>
        public virtual View Inflate(int resource, ViewGroup root)
        {
            var view = Create(XDocument.Load(AppResources.File("layout", AppResources.Name("Layout", resource))).Root);
            if (root == null) return view;
            root.AddView(view);
            return root;
        }

        View Create(XElement element)
        {
            var name = element.Name.LocalName;
            var type = name.Contains('.')
                ? AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(name)).First(t => t != null)
                : typeof(View).Assembly.GetType("Android.Widget." + name) ?? typeof(View).Assembly.GetType("Android.Views." + name, true);
            var view = (View)Activator.CreateInstance(type, context, null);
            var id = (string)element.Attribute(android + "id");
            if (id != null) view.Id = AppResources.Id("Id", id.Substring(id.IndexOf('/') + 1));
            var text = (string)element.Attribute(android + "text");
            if (text != null) ((Android.Widget.TextView)view).Text = text;
            foreach (var child in element.Elements())
                ((ViewGroup)view).AddView(Create(child));
            return view;
        }
    }
}
