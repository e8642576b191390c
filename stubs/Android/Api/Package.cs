// Stand-in for Android.Content.PM, Android.Content.Res, Android.Manifest and the manifest attributes of
// Mono.Android: the installed package (its manifest, assets, resources and granted permissions).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using AndroidDevice;

namespace Android
{
    public class Manifest
    {
        public static class Permission
        {
            public const string Camera = "android.permission.CAMERA";
            public const string ReadExternalStorage = "android.permission.READ_EXTERNAL_STORAGE";
            public const string ReadInputState = "android.permission.READ_INPUT_STATE";
            public const string WriteExternalStorage = "android.permission.WRITE_EXTERNAL_STORAGE";
        }
    }
}

namespace Android.Content.PM
{
    public enum Permission { Granted = 0, Denied = -1 }

    [Flags]
    public enum PackageInfoFlags { }

    [Flags]
    public enum ConfigChanges { Orientation = 0x80, ScreenLayout = 0x100, ScreenSize = 0x400 }

    public enum ScreenOrientation { Portrait = 1 }

    public class PackageInfo : Java.Lang.Object
    {
        public string VersionName { get; internal set; }
        public int VersionCode { get; internal set; }
    }

    public class PackageManager : Java.Lang.Object
    {
        internal static readonly XNamespace AndroidNs = "http://schemas.android.com/apk/res/android";
        /// <summary>The permissions the user has granted the app, kept with the device as Android keeps them.</summary>
        static string GrantsFile => Path.Combine(Host.Root, "permissions");
        static readonly object grants = new object();

        static string[] Granted() => File.Exists(GrantsFile) ? File.ReadAllLines(GrantsFile) : new string[0];
        internal static void Grant(IEnumerable<string> permissions) { lock (grants) File.WriteAllLines(GrantsFile, Granted().Union(permissions)); }
        internal static void Revoke(string permission) { lock (grants) File.WriteAllLines(GrantsFile, Granted().Where(p => p != permission)); }

        internal static XDocument Manifest => XDocument.Load(Path.Combine(Host.PackageFolder, "Properties", "AndroidManifest.xml"));

        /// <summary>
        /// Both arguments are ignored in this stub, which always reads the one package's manifest,
        /// unlike Android, which throws NameNotFoundException for a package that is not installed.
        /// </summary>
        public PackageInfo GetPackageInfo(string packageName, PackageInfoFlags flags)
        {
            var root = Manifest.Root;
            return new PackageInfo { VersionName = (string)root.Attribute(AndroidNs + "versionName"), VersionCode = (int?)root.Attribute(AndroidNs + "versionCode") ?? 0 };
        }

        /// <summary>
        /// The package name is ignored in this stub, unlike Android, which checks the grant for
        /// that package.
        /// </summary>
        public Permission CheckPermission(string permName, string pkgName)
        {
            lock (grants) return Granted().Contains(permName) ? Permission.Granted : Permission.Denied;
        }
    }
}

namespace Android.Content.Res
{
    public class AssetManager : Java.Lang.Object
    {
        public Stream Open(string fileName) => File.OpenRead(Path.Combine(Host.PackageFolder, "Assets", fileName));
    }

    public class Resources : Java.Lang.Object
    {
        public static Resources System { get; } = new Resources();
        public virtual Android.Util.DisplayMetrics DisplayMetrics { get; } = new Android.Util.DisplayMetrics();
    }
}

namespace Android.Util
{
    public class DisplayMetrics : Java.Lang.Object
    {
        /// <summary>The density of the phone that Forms.Init sets up (Forms/Forms.cs).</summary>
        public float Density => AndroidDevice.PhoneInfo.Density;
    }

    public static class Log
    {
        /// <summary>
        /// The message goes to standard error in this stub and 0 is returned, unlike Android, which
        /// writes to the log buffer and returns the number of bytes written.
        /// </summary>
        public static int Debug(string tag, string msg) { Console.Error.WriteLine(tag + ": " + msg); return 0; }
    }
}

namespace Android.App
{
    [AttributeUsage(AttributeTargets.Class)]
    public class ActivityAttribute : Attribute
    {
        public bool MainLauncher { get; set; }
        public bool NoHistory { get; set; }
        public Android.Content.PM.ConfigChanges ConfigurationChanges { get; set; }
        public Android.Content.PM.ScreenOrientation ScreenOrientation { get; set; }
        public string Icon { get; set; }
        public string Label { get; set; }
        public string Theme { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class ServiceAttribute : Attribute { }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class IntentFilterAttribute : Attribute
    {
        public IntentFilterAttribute(string[] actions) { Actions = actions; }
        public string[] Actions { get; }
    }
}

namespace Android.Runtime
{
    [AttributeUsage(AttributeTargets.Parameter | AttributeTargets.ReturnValue | AttributeTargets.Property)]
    public class GeneratedEnumAttribute : Attribute { }

    /// <summary>Names the app's generated Resource class.</summary>
    [AttributeUsage(AttributeTargets.Assembly)]
    public class ResourceDesignerAttribute : Attribute
    {
        public ResourceDesignerAttribute(string fullName) { FullName = fullName; }
        public string FullName { get; }
        public bool IsApplication { get; set; }
    }

    public static class ResourceIdManager
    {
        public static void UpdateIdValues() { }
    }
}

namespace Android.OS
{
    public enum BuildVersionCodes { O = 26, P = 28 }

    public static class Build
    {
        public static class VERSION
        {
            /// <summary>
            /// A fixed API level in this stub, unlike Android, which reports the device's own
            /// level.
            /// </summary>
            public static BuildVersionCodes SdkInt => BuildVersionCodes.P;
        }
    }

    public static class Environment
    {
        public static string DirectoryPictures => "Pictures";
        public static Java.IO.File ExternalStorageDirectory => new Java.IO.File(Host.ExternalStorage);
    }

    public sealed class StrictMode
    {
        /// <summary>
        /// The policy is ignored in this stub, unlike Android, which applies it to the process.
        /// </summary>
        public static void SetVmPolicy(VmPolicy policy) { }

        public sealed class VmPolicy
        {
            public sealed class Builder
            {
                public VmPolicy Build() => new VmPolicy();
            }
        }
    }
}
