// Stand-in for Android.Graphics and Android.Graphics.Drawables (Mono.Android): bitmaps, their factory and
// matrix hand on to SkiaSharp, which decodes, turns and encodes the pictures; the drawing types only take
// their values, as nothing is drawn on this device.
using System;
using System.IO;
using Android.Content.Res;
using SkiaSharp;

namespace Android.Graphics
{
    public struct Color
    {
        readonly int argb;
        public Color(int argb) { this.argb = argb; }
        public static Color Rgb(int red, int green, int blue) => new Color(unchecked((int)0xFF000000) | red << 16 | green << 8 | blue);
        public static Color LightGray => new Color(unchecked((int)0xFFD3D3D3));
        public override string ToString() => "#" + argb.ToString("X8");
    }

    public class Bitmap : Java.Lang.Object
    {
        readonly SKBitmap picture;
        Bitmap(SKBitmap picture) { this.picture = picture; }

        /// <summary>The decoded image file, or null when it is no image (as Android's decoders answer).</summary>
        internal static Bitmap Decode(string file) => SKBitmap.Decode(file) is { } picture ? new Bitmap(picture) : null;

        public int Width => picture.Width;
        public int Height => picture.Height;

        /// <summary>The source's region drawn through the matrix, on a bitmap as large as the region's transformed bounds.</summary>
        public static Bitmap CreateBitmap(Bitmap source, int x, int y, int width, int height, Matrix m, bool filter)
        {
            var bounds = m.Value.MapRect(SKRect.Create(width, height));
            var result = new SKBitmap((int)Math.Round(bounds.Width), (int)Math.Round(bounds.Height));
            using (var canvas = new SKCanvas(result))
            {
                canvas.Clear();
                canvas.Translate(-bounds.Left, -bounds.Top);
                canvas.Concat(m.Value);
                canvas.DrawBitmap(source.picture, SKRect.Create(x, y, width, height), SKRect.Create(width, height),
                    new SKSamplingOptions(filter ? SKFilterMode.Linear : SKFilterMode.Nearest), null);
            }
            return new Bitmap(result);
        }

        public bool Compress(CompressFormat format, int quality, Stream stream) => picture.Encode(stream, format.Format, quality);

        public sealed class CompressFormat
        {
            internal readonly SKEncodedImageFormat Format;
            CompressFormat(SKEncodedImageFormat format) { Format = format; }
            public static CompressFormat Jpeg { get; } = new CompressFormat(SKEncodedImageFormat.Jpeg);
            public static CompressFormat Png { get; } = new CompressFormat(SKEncodedImageFormat.Png);
        }
    }

    /// <summary>
    /// DecodeResource ignores the Resources it is given and decodes the file at its stored size,
    /// whereas Android looks the id up in those resources and by default scales a drawable to the
    /// screen density.
    /// </summary>
    public static class BitmapFactory
    {
        /// <summary>The drawable's file from the package's Resources/drawable, decoded.</summary>
        public static Bitmap DecodeResource(Resources res, int id)
            => Bitmap.Decode(AndroidDevice.AppResources.File("drawable", AndroidDevice.AppResources.Name("Drawable", id)));
    }

    public class Matrix : Java.Lang.Object
    {
        internal SKMatrix Value = SKMatrix.Identity;

        public bool PreRotate(float degrees)
        {
            Value = Value.PreConcat(SKMatrix.CreateRotationDegrees(degrees));
            return true;
        }
    }

    public class Canvas : Java.Lang.Object
    {
        /// <summary>
        /// Width and Height stay at zero, whereas Android's canvas reports the size of the bitmap
        /// or view it draws on.
        /// </summary>
        public virtual int Width => 0;
        public virtual int Height => 0;
        public virtual void DrawPaint(Paint paint) { }
        public virtual void DrawRoundRect(RectF rect, float rx, float ry, Paint paint) { }
    }

    public class Paint : Java.Lang.Object
    {
        public virtual bool Dither { get; set; }
        public virtual Color Color { get; set; }
        public virtual float StrokeWidth { get; set; }
        public virtual Shader SetShader(Shader shader) => shader;
        public virtual void SetStyle(Style style) { }

        public sealed class Style
        {
            public static Style Stroke { get; } = new Style();
        }
    }

    public class RectF : Java.Lang.Object
    {
        public RectF(float left, float top, float right, float bottom) { }
    }

    public class Shader : Java.Lang.Object
    {
        public sealed class TileMode
        {
            public static TileMode Mirror { get; } = new TileMode();
        }
    }

    public class LinearGradient : Shader
    {
        public LinearGradient(float x0, float y0, float x1, float y1, Color color0, Color color1, TileMode tile) { }
    }
}

namespace Android.Graphics.Drawables
{
    public class Drawable : Java.Lang.Object { }

    public class GradientDrawable : Drawable
    {
        public virtual void SetCornerRadius(float radius) { }
        public virtual void SetStroke(int width, Color color) { }
    }
}
