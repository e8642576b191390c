/*
 * Reads the installed package's version name and version code once, at construction, and returns
 * them to shared code through the IAppVersionAndBuild dependency registration.
 */
using Android.Content;
using Android.Content.PM;
using TheBalancer.Interfaces;

[assembly: Xamarin.Forms.Dependency(typeof(TheBalancer.Droid.Classes.VersionAndBuild_Android))]
namespace TheBalancer.Droid.Classes
{
    class VersionAndBuild_Android : IAppVersionAndBuild
    {
        PackageInfo _appInfo;
        public VersionAndBuild_Android()
        {
            Context context = Android.App.Application.Context;
            // Flags value 0 asks for the basic PackageInfo, which already carries both version
            // fields.
            _appInfo = context.PackageManager.GetPackageInfo(context.PackageName, 0);
        }

        public string GetVersionNumber()
        {
            return _appInfo.VersionName;
        }

        public string GetBuildNumber()
        {
            // VersionCode is an integer, returned as its decimal text.
            return _appInfo.VersionCode.ToString();
        }
    }
}
