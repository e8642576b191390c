// Stand-in for Android.Media (Mono.Android): EXIF orientation (the device's images carry no orientation
// tag, so the default given is returned) and the default notification sound.
using System;

namespace Android.Media
{
    public enum Orientation { Undefined = 0, Normal = 1, Rotate180 = 3, Rotate90 = 6, Rotate270 = 8 }

    public enum RingtoneType { Notification = 2 }

    public class ExifInterface : Java.Lang.Object
    {
        public const string TagOrientation = "Orientation";
        public ExifInterface(string filename) { }
        public virtual int GetAttributeInt(string tag, int defaultValue) => defaultValue;
    }

    public class RingtoneManager : Java.Lang.Object
    {
        public static Android.Net.Uri GetDefaultUri(RingtoneType type) => Android.Net.Uri.Parse("content://settings/system/notification_sound");
    }
}
