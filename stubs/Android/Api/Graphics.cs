// Stand-in for Android.Graphics and Android.Graphics.Drawables (Mono.Android): bitmaps hold the image
// file's bytes as they are (a compress writes them unchanged); the drawing types only take their values,
// as nothing is drawn on this device.
using System;
using System.IO;
using Android.Content.Res;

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
        internal readonly byte[] Bytes;
        internal Bitmap(byte[] bytes) { Bytes = bytes; }

        public int Width => Size().w;
        public int Height => Size().h;

        /// <summary>The size written in a PNG or JPEG header.</summary>
        (int w, int h) Size()
        {
            var b = Bytes;
            if (b.Length > 24 && b[0] == 0x89 && b[1] == 'P')
                return (b[16] << 24 | b[17] << 16 | b[18] << 8 | b[19], b[20] << 24 | b[21] << 16 | b[22] << 8 | b[23]);
            for (int i = 2; i + 9 < b.Length && b[i] == 0xFF; i += 2 + (b[i + 2] << 8 | b[i + 3]))
                if (b[i + 1] >= 0xC0 && b[i + 1] <= 0xC3)
                    return (b[i + 7] << 8 | b[i + 8], b[i + 5] << 8 | b[i + 6]);
            return (0, 0);
        }

        public static Bitmap CreateBitmap(Bitmap source, int x, int y, int width, int height, Matrix m, bool filter) => new Bitmap(source.Bytes);

        public bool Compress(CompressFormat format, int quality, Stream stream)
        {
            stream.Write(Bytes, 0, Bytes.Length);
            return true;
        }

        public sealed class CompressFormat
        {
            public static CompressFormat Jpeg { get; } = new CompressFormat();
            public static CompressFormat Png { get; } = new CompressFormat();
        }
    }

    public static class BitmapFactory
    {
        /// <summary>The drawable's file from the package's Resources/drawable.</summary>
        public static Bitmap DecodeResource(Resources res, int id)
            => new Bitmap(File.ReadAllBytes(AndroidDevice.AppResources.File("drawable", AndroidDevice.AppResources.Name("Drawable", id))));
    }

    public class Matrix : Java.Lang.Object
    {
        public bool PreRotate(float degrees) => true;
    }

    public class Canvas : Java.Lang.Object
    {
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
