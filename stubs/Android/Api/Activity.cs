// Stand-in for Android.App.Activity, Android.App.Application and Android.OS.Bundle (Mono.Android): an
// activity's life on the device (created, given intents and results, finished) and the app's context.
using System;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;

namespace Android.OS
{
    public class Bundle : Java.Lang.Object { }
}

namespace Android.App
{
    public enum Result { Canceled = 0, Ok = -1 }

    public class Application : Context
    {
        public static Context Context { get; } = new Application();
    }

    public class Activity : Context
    {
        protected internal virtual void OnCreate(Bundle savedInstanceState) { }
        protected internal virtual void OnDestroy() { }
        protected internal virtual void OnNewIntent(Intent intent) { }
        protected internal virtual void OnActivityResult(int requestCode, [GeneratedEnum] Result resultCode, Intent data) { }
        public virtual void OnRequestPermissionsResult(int requestCode, string[] permissions, [GeneratedEnum] Permission[] grantResults) { }
        public virtual void OnBackPressed() => AndroidDevice.Activities.Finish(this);

        public virtual void StartActivityForResult(Intent intent, int requestCode) => AndroidDevice.Activities.Start(intent, this, requestCode);

        /// <summary>The user allows what is asked; the answer comes back on the UI thread.</summary>
        public void RequestPermissions(string[] permissions, int requestCode)
        {
            // Every permission asked for is granted here with no prompt, whereas Android shows a
            // system dialog where the user may deny it, and a denied entry comes back as Denied.
            PackageManager.Grant(permissions);
            AndroidDevice.Host.Post(() => OnRequestPermissionsResult(requestCode, permissions, Array.ConvertAll(permissions, p => Permission.Granted)));
        }

        public Android.Database.ICursor ManagedQuery(Android.Net.Uri uri, string[] projection, string selection, string[] selectionArgs, string sortOrder)
            => ContentResolver.Query(uri, projection, selection, selectionArgs, sortOrder);
    }
}

namespace Android.Support.V7.App
{
    public class AppCompatActivity : Android.App.Activity { }
}
