// Stand-in for Android.Content.Context (Mono.Android): what every activity, service and the application
// reach of the device — its folders, assets, package, content, system services and activities.
using System;
using System.IO;
using Android.Content.PM;
using Android.Content.Res;
using AndroidDevice;

namespace Android.Content
{
    public abstract class Context : Java.Lang.Object
    {
        public const string LayoutInflaterService = "layout_inflater";
        public const string NotificationService = "notification";

        public virtual Context ApplicationContext => Android.App.Application.Context;
        public virtual AssetManager Assets { get; } = new AssetManager();
        public virtual ContentResolver ContentResolver { get; } = new ContentResolver();
        public virtual PackageManager PackageManager { get; } = new PackageManager();
        public virtual string PackageName => PackageManager.Manifest.Root.Attribute("package").Value;
        public virtual Resources Resources => Resources.System;
        public virtual Java.IO.File CacheDir => new Java.IO.File(Host.CacheFolder);

        /// <summary>The app's own folder on external storage: sdcard/Android/data/&lt;package&gt;/files/&lt;type&gt;.</summary>
        public virtual Java.IO.File GetExternalFilesDir(string type)
        {
            var dir = Path.Combine(Host.ExternalStorage, "Android", "data", PackageName, "files", type ?? "");
            Directory.CreateDirectory(dir);
            return new Java.IO.File(dir);
        }

        public virtual Java.Lang.Object GetSystemService(string name)
        {
            switch (name)
            {
                case LayoutInflaterService: return Android.Views.LayoutInflater.FromContext(this);
                case NotificationService: return Android.App.NotificationManager.FromContext(this);
                // Only these two services exist here and every other name gives null, whereas
                // Android returns a service for each name it defines.
                default: return null;
            }
        }

        public void StartActivity(Type type) => StartActivity(new Intent(this, type));

        public virtual void StartActivity(Intent intent) => Activities.Start(intent, null, 0);
    }
}
