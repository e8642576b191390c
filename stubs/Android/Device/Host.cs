// Part of the Android device stand-in (see README): what the device keeps and shows beyond the
// Xamarin.Forms pages. The Android API stand-in (Api/) and the text screen (Device/, Forms/)
// meet here.
using System;
using System.Collections.Generic;
using System.IO;

namespace AndroidDevice
{
    /// <summary>Something the device shows on top of the current page (a dialog, a list dialog).</summary>
    public interface IShown
    {
        /// <summary>The lines the screen prints for it.</summary>
        string Render();
        /// <summary>The user taps the button or item with this text; false when it has none.</summary>
        bool Answer(string text);
    }

    /// <summary>A request an activity started for a result (camera, gallery chooser), waiting for the user.</summary>
    public class PendingResult
    {
        public object Intent;            // the Android.Content.Intent it started
        public Action<int, object> Deliver; // (resultCode, data Intent or null): calls the activity's OnActivityResult
        public Action<string> Return;       // the user gives back this image file (the photo taken, the picture picked)
    }

    public static class Host
    {
        /// <summary>The device's folder: the setting BALANCER_DEVICE, else ./device.</summary>
        public static string Root => Path.GetFullPath(Environment.GetEnvironmentVariable("BALANCER_DEVICE") ?? "device");
        public static string PersonalFolder => Dir("personal");
        /// <summary>The app's cache folder, private to it as its personal folder is.</summary>
        public static string CacheFolder => Dir("cache");
        public static string ExternalStorage => Dir("sdcard");
        public static string Outbox => Dir("outbox");
        /// <summary>Where the app's package files are: Assets/ and Properties/AndroidManifest.xml.</summary>
        public static string PackageFolder => AppContext.BaseDirectory;

        static string Dir(string name)
        {
            var d = Path.Combine(Root, name);
            Directory.CreateDirectory(d);
            return d;
        }

        /// <summary>Dialogs and other overlays, newest last; the screen shows the last one.</summary>
        public static readonly List<IShown> Overlays = new List<IShown>();
        public static void Show(IShown shown) { lock (Overlays) Overlays.Add(shown); }
        public static void Dismiss(IShown shown) { lock (Overlays) Overlays.Remove(shown); }

        /// <summary>A line the device reports (an opened address, a sent mail, a notification).</summary>
        public static Action<string> Report = Console.WriteLine;

        /// <summary>Runs an action on the device's UI thread (set by the screen).</summary>
        public static Action<Action> Post = a => a();

        public static PendingResult Pending;

        /// <summary>The system notifications posted, oldest first; Answer(any text) is a tap on one.</summary>
        public static readonly List<IShown> Notifications = new List<IShown>();
    }
}
