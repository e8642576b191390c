// Stand-in for Android's activity manager and the apps an intent reaches (camera, gallery, mail app,
// browser): which activities run, and what happens to an intent an activity starts.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Provider;

namespace AndroidDevice
{
    public static class Activities
    {
        static readonly List<Activity> stack = new List<Activity>();

        /// <summary>The activity in front, or null when none runs.</summary>
        public static Activity Top { get { lock (stack) return stack.LastOrDefault(); } }

        /// <summary>The home key put the app's activities behind the launcher; starting one brings them to the front.</summary>
        public static bool InBackground;

        /// <summary>Starts an activity as the launcher icon does.</summary>
        public static Activity Launch(Type activity) => Start(new Intent(Application.Context, activity), null, 0);

        internal static Activity Start(Intent intent, Activity caller, int requestCode)
        {
            if (intent.Component != null)
                return Open(intent);
            if (intent.Action == Intent.ActionChooser)
                intent = (Intent)intent.Extras["android.intent.extra.INTENT"];
            switch (intent.Action)
            {
                case MediaStore.ActionImageCapture:
                    // The app's manifest names the camera permission, so Android lets it start the camera only while that is granted.
                    if (caller.PackageManager.CheckPermission(Android.Manifest.Permission.Camera, caller.PackageName) != Android.Content.PM.Permission.Granted)
                        throw new Java.Lang.SecurityException("Permission Denial: starting Intent { act=" + intent.Action + " } with revoked permission " + Android.Manifest.Permission.Camera);
                    var output = ContentResolver.FileOf((Android.Net.Uri)intent.Extras[MediaStore.ExtraOutput]);
                    Wait(caller, requestCode, intent, file => { File.Copy(file, output, true); return null; });
                    break;
                case Intent.ActionGetContent:
                    Wait(caller, requestCode, intent, file => new Intent { Data = ContentResolver.Document(Path.GetFullPath(file)) });
                    break;
                case Intent.ActionSendMultiple:
                    MailApp.Send(intent);
                    // The mail app is done: the caller gets its result (mail apps give none).
                    if (caller != null) Host.Post(() => caller.OnActivityResult(requestCode, Result.Canceled, null));
                    break;
                case Intent.ActionView:
                    Host.Report("opened: " + intent.Data);
                    break;
                default:
                    throw new InvalidOperationException("No Activity found to handle " + intent.Action);
            }
            return null;
        }

        /// <summary>The camera or the gallery waits for the user; the answer goes back to the caller's OnActivityResult.</summary>
        static void Wait(Activity caller, int requestCode, Intent intent, Func<string, Intent> take)
        {
            var pending = new PendingResult { Intent = intent };
            pending.Deliver = (code, data) =>
            {
                Host.Pending = null;
                Host.Post(() => caller.OnActivityResult(requestCode, (Result)code, (Intent)data));
            };
            pending.Return = file => pending.Deliver((int)Result.Ok, take(file));
            Host.Pending = pending;
        }

        static Activity Open(Intent intent)
        {
            InBackground = false;
            var top = Top;
            if (top != null && top.GetType() == intent.Component && intent.Flags.HasFlag(ActivityFlags.SingleTop))
            {
                top.OnNewIntent(intent);
                return top;
            }
            var activity = (Activity)Activator.CreateInstance(intent.Component);
            lock (stack) stack.Add(activity);
            activity.OnCreate(null);
            if (top != null && top.GetType().GetCustomAttribute<ActivityAttribute>()?.NoHistory == true)
                Finish(top);
            return activity;
        }

        internal static void Finish(Activity activity)
        {
            lock (stack) stack.Remove(activity);
            activity.OnDestroy();
            // Its last activity gone, the app's process ends: a service started later finds no Forms until Forms.Init runs again.
            if (Top == null) Xamarin.Forms.Device.PlatformServices = null;
        }
    }
}
