// Stand-in for the renderers of Xamarin.Forms.Platform.Android (and ExportRendererAttribute): the base
// classes 002's renderers derive from, the plain renderers the platform exports, and Platform, which makes
// an element's renderer (the one exported for its type, else a plain one) and hands it the element, so
// the renderer's OnElementChanged runs. Nothing is drawn or laid out: the device's screen reads the Forms
// elements themselves, and makes the renderers of the elements it shows (see Device/Screen.cs).
using System;
using System.ComponentModel;
using Android.Content.Res;
using Android.Graphics.Drawables;
using Android.Widget;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Platform.Android;

[assembly: ExportRenderer(typeof(Entry), typeof(EntryRenderer))]
[assembly: ExportRenderer(typeof(Editor), typeof(EditorRenderer))]
[assembly: ExportRenderer(typeof(Picker), typeof(PickerRenderer))]
[assembly: ExportRenderer(typeof(DatePicker), typeof(DatePickerRenderer))]
[assembly: ExportRenderer(typeof(Label), typeof(LabelRenderer))]
[assembly: ExportRenderer(typeof(Frame), typeof(FrameRenderer))]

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
    public interface IVisualElementRenderer : IRegisterable, IDisposable
    {
        VisualElement Element { get; }
        global::Android.Views.View View { get; }
        void SetElement(VisualElement element);
        void UpdateLayout();
    }

    public class ElementChangedEventArgs<TElement> : EventArgs where TElement : Element
    {
        public ElementChangedEventArgs(TElement oldElement, TElement newElement)
        {
            OldElement = oldElement;
            NewElement = newElement;
        }

        public TElement OldElement { get; }
        public TElement NewElement { get; }
    }

    public abstract class VisualElementRenderer<TElement> : global::Android.Views.ViewGroup, IVisualElementRenderer where TElement : VisualElement
    {
        protected VisualElementRenderer() : base(Forms.Context) { }

        public TElement Element { get; private set; }
        VisualElement IVisualElementRenderer.Element => Element;
        public global::Android.Views.View View => this;
        /// <summary>Whether the platform makes the renderers of the element's children; the device's screen makes them for every element it shows.</summary>
        protected bool AutoPackage { get; set; } = true;

        public void SetElement(VisualElement element)
        {
            var oldElement = Element;
            if (oldElement != null) oldElement.PropertyChanged -= OnElementPropertyChanged;
            Element = (TElement)element;
            element.PropertyChanged += OnElementPropertyChanged;
            OnElementChanged(new ElementChangedEventArgs<TElement>(oldElement, Element));
        }

        protected virtual void OnElementChanged(ElementChangedEventArgs<TElement> e) { }
        protected virtual void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e) { }
        public void UpdateLayout() { }
        protected override void OnLayout(bool changed, int l, int t, int r, int b) { }
    }

    public abstract class ViewRenderer<TView, TNativeView> : VisualElementRenderer<TView> where TView : View where TNativeView : global::Android.Views.View
    {
        public TNativeView Control { get; private set; }

        /// <summary>The native view a plain renderer shows its element in; none unless the renderer makes one.</summary>
        protected virtual TNativeView CreateNativeControl() => null;

        /// <summary>A plain renderer makes its native control here, before the app's renderer uses Control.</summary>
        protected override void OnElementChanged(ElementChangedEventArgs<TView> e)
        {
            base.OnElementChanged(e);
            if (Control == null && CreateNativeControl() is TNativeView control) SetNativeControl(control);
        }

        protected void SetNativeControl(TNativeView control)
        {
            Control = control;
            AddView(control);
        }
    }

    public class EntryRenderer : ViewRenderer<Entry, EditText>
    {
        protected override EditText CreateNativeControl() => new EditText(Context);
    }

    public class EditorRenderer : ViewRenderer<Editor, EditText>
    {
        protected override EditText CreateNativeControl() => new EditText(Context);
    }

    public class PickerRenderer : ViewRenderer<Picker, EditText>
    {
        protected override EditText CreateNativeControl() => new EditText(Context);
    }

    public class DatePickerRenderer : ViewRenderer<DatePicker, EditText>
    {
        protected override EditText CreateNativeControl() => new EditText(Context);
    }

    public class LabelRenderer : ViewRenderer<Label, TextView>
    {
        protected override TextView CreateNativeControl() => new TextView(Context);
    }

    public class FrameRenderer : VisualElementRenderer<Frame> { }

    /// <summary>The renderer of an element whose type has none of its own.</summary>
    public class DefaultRenderer : VisualElementRenderer<VisualElement> { }

    public static class Platform
    {
        static readonly BindableProperty RendererProperty = BindableProperty.CreateAttached("Renderer", typeof(IVisualElementRenderer), typeof(Platform), null);

        public static IVisualElementRenderer GetRenderer(VisualElement bindable) => (IVisualElementRenderer)bindable.GetValue(RendererProperty);
        public static void SetRenderer(VisualElement bindable, IVisualElementRenderer value) => bindable.SetValue(RendererProperty, value);

        /// <summary>Makes the renderer exported for the element's type, else a plain one, and hands it the element.</summary>
        public static IVisualElementRenderer CreateRenderer(VisualElement element)
        {
            var renderer = Registrar.Registered.GetHandlerForObject<IVisualElementRenderer>(element) ?? new DefaultRenderer();
            renderer.SetElement(element);
            return renderer;
        }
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
