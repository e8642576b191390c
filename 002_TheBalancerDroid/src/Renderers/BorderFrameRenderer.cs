/*
 * Draws a rounded outline on top of the standard Frame rendering for BorderFrame elements, using
 * the element's OutlineColor and CornerRadius.
 */
using Xamarin.Forms;
using TheBalancer.Controls;
using TheBalancer.Droid.Renderers;
using Xamarin.Forms.Platform.Android;
using Graphics = Android.Graphics;
using Color = Android.Graphics.Color;

[assembly: ExportRenderer(typeof(BorderFrame), typeof(BorderFrameRenderer))]
namespace TheBalancer.Droid.Renderers
{
    internal class BorderFrameRenderer : Xamarin.Forms.Platform.Android.FrameRenderer
    {
        public override void Draw(Graphics.Canvas canvas)
        {
            // The base frame is drawn first so the stroke lands on top of its background.
            base.Draw(canvas);

            using (Graphics.Paint paint = new Graphics.Paint())
            using (Graphics.RectF bounds = new Graphics.RectF(0, 0, canvas.Width, canvas.Height))
            {
                paint.SetStyle(Graphics.Paint.Style.Stroke);
                paint.Color = Element.OutlineColor.ToAndroid();
                paint.StrokeWidth = 5;
                // The 5-pixel stroke is centred on the canvas edge, so part of it is clipped. The
                // radii are twice CornerRadius, so a CornerRadius of 8 gives 16-pixel corners.
                canvas.DrawRoundRect(bounds, Element.CornerRadius * 2, Element.CornerRadius * 2, paint);
            
            }
         }

        protected override void OnElementChanged(ElementChangedEventArgs<Frame> e)
        {
            base.OnElementChanged(e);
        }
    }
}
