/*
 * Paints a horizontal two-color gradient behind the children of a GradientColorStack on Android.
 * OnElementChanged copies the start and end colors from the newly attached element into private
 * properties. DispatchDraw reads them on every draw, filling the canvas before the child views are
 * drawn.
 */
using System;
using Android.Content;
using Android.Graphics;
using TheBalancer.Controls;
using TheBalancer.Droid.Renderers;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

[assembly: ExportRenderer(typeof(GradientColorStack), typeof(GradientColorStackRenderer))]
namespace TheBalancer.Droid.Renderers
{
    public class GradientColorStackRenderer : VisualElementRenderer<StackLayout>
    {
        private Xamarin.Forms.Color StartColor { get; set; }
        private Xamarin.Forms.Color EndColor { get; set; }

        protected override void DispatchDraw(Canvas canvas)
        {
            // The gradient runs from x = 0 to the view's Width at a fixed y, so the color changes
            // only from left to right.
            var gradient = new LinearGradient(0, 0, Width, 0, StartColor.ToAndroid(), EndColor.ToAndroid(), Shader.TileMode.Mirror);

            var paint = new Paint
            {
                Dither = true,
            };

            paint.SetShader(gradient);

            canvas.DrawPaint(paint);

            // This runs after DrawPaint so the children are drawn on top of the gradient and are
            // not covered by it.
            base.DispatchDraw(canvas);
        }

        protected override void OnElementChanged(ElementChangedEventArgs<StackLayout> e)
        {
            base.OnElementChanged(e);

            // Colors are read only on a first attach, when there is no old element and a new one
            // is set.
            if (e.OldElement != null || this.Element == null)
            {
                return;
            }

            try
            {
                var element = e.NewElement as GradientColorStack;
                StartColor = element.StartColor;
                EndColor = element.EndColor;
            }
            catch (Exception e2)
            {

            }
        }
    }
}
