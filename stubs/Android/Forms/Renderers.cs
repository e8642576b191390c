// Stand-in for the renderer classes of Xamarin.Forms.Platform.Android (and ExportRendererAttribute): the
// base classes 002's renderers derive from. Nothing draws on this device, so no renderer is made: the
// device's screen reads the Forms elements themselves.
using System;
using System.ComponentModel;
using Android.Content.Res;
using Android.Graphics.Drawables;
using Android.Widget;

namespace Xamarin.Forms
{
    [AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
    public sealed class ExportRendererAttribute : HandlerAttribute
    {
        public ExportRendererAttribute(Type handler, Type target) : base(handler, target) { }
    }
}

namespace Xamarin.Forms.Platform.Android
{
    public interface IVisualElementRenderer : IDisposable
    {
        VisualElement Element { get; }
        global::Android.Views.View View { get; }
        void UpdateLayout();
    }

    public class ElementChangedEventArgs<TElement> : EventArgs where TElement : Element
    {
        public TElement OldElement { get; }
        public TElement NewElement { get; }
    }

    public abstract class VisualElementRenderer<TElement> : global::Android.Views.ViewGroup, IVisualElementRenderer where TElement : VisualElement
    {
        protected VisualElementRenderer() : base(Forms.Context) { }

        public TElement Element { get; }
        VisualElement IVisualElementRenderer.Element => Element;
        public global::Android.Views.View View => this;
        protected bool AutoPackage { get; set; } = true;

        protected virtual void OnElementChanged(ElementChangedEventArgs<TElement> e) { }
        protected virtual void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e) { }
        public void UpdateLayout() { }
        protected override void OnLayout(bool changed, int l, int t, int r, int b) { }
    }

    public abstract class ViewRenderer<TView, TNativeView> : VisualElementRenderer<TView> where TView : View where TNativeView : global::Android.Views.View
    {
        public TNativeView Control { get; private set; }

        protected void SetNativeControl(TNativeView control)
        {
            Control = control;
            AddView(control);
        }
    }

    public class EntryRenderer : ViewRenderer<Entry, EditText> { }
    public class EditorRenderer : ViewRenderer<Editor, EditText> { }
    public class PickerRenderer : ViewRenderer<Picker, EditText> { }
    public class DatePickerRenderer : ViewRenderer<DatePicker, EditText> { }
    public class LabelRenderer : ViewRenderer<Label, TextView> { }
    public class FrameRenderer : VisualElementRenderer<Frame> { }

    public static class Platform
    {
        static readonly BindableProperty RendererProperty = BindableProperty.CreateAttached("Renderer", typeof(IVisualElementRenderer), typeof(Platform), null);

        public static IVisualElementRenderer GetRenderer(VisualElement bindable) => (IVisualElementRenderer)bindable.GetValue(RendererProperty);
        public static void SetRenderer(VisualElement bindable, IVisualElementRenderer value) => bindable.SetValue(RendererProperty, value);
        public static IVisualElementRenderer CreateRenderer(VisualElement element) => throw new NotSupportedException("nothing draws on this device");
    }

    public static class ColorExtensions
    {
        public static global::Android.Graphics.Color ToAndroid(this Color self) =>
            new global::Android.Graphics.Color((int)(self.A * 255) << 24 | (int)(self.R * 255) << 16 | (int)(self.G * 255) << 8 | (int)(self.B * 255));
    }

    public static class ResourceManager
    {
        public static Drawable GetDrawable(this Resources resource, string name) => new Drawable();
    }

    public static class ViewExtensions
    {
        public static void RemoveFromParent(this global::Android.Views.View view) => (view.Parent as global::Android.Views.ViewGroup)?.RemoveView(view);
    }
}
