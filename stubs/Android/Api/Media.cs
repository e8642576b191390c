// Stand-in for Android.Media (Mono.Android): the EXIF orientation of an image file, read by SkiaSharp
// (a picture without the tag reads as 1, normal), and the default notification sound.
using System;
using SkiaSharp;

namespace Android.Media
{
    public enum Orientation { Normal = 1, Rotate180 = 3, Rotate90 = 6, Rotate270 = 8 }

    public enum RingtoneType { Notification = 2 }

    public class ExifInterface : Java.Lang.Object
    {
        public const string TagOrientation = "Orientation";
        readonly SKEncodedOrigin? origin;

        public ExifInterface(string filename)
        {
            using (var codec = SKCodec.Create(filename))
                origin = codec?.EncodedOrigin;
        }

        /// <summary>The orientation as its EXIF number (SkiaSharp's origins are numbered so); the default for a
        /// file that is no image.</summary>
        public virtual int GetAttributeInt(string tag, int defaultValue) => tag == TagOrientation && origin != null ? (int)origin : defaultValue;
    }

    public class RingtoneManager : Java.Lang.Object
    {
        public static Android.Net.Uri GetDefaultUri(RingtoneType type) => Android.Net.Uri.Parse("content://settings/system/notification_sound");
    }
}
