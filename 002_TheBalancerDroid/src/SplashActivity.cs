/*
 * Starts the app as the launcher activity, shown with the splash theme. It opens MainActivity at
 * once.
 */
using Android.App;
using Android.Content.PM;
using Android.Content;
using Android.Runtime;
using Android.OS;
using Android.Views;
using TheBalancer.Controls;

using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using BottomNavigationBar.Listeners;
using Android.Graphics;
using Android.Net;

using Android.Graphics.Drawables;
using Plugin.Permissions;
using TheBalancer.Services;
using TheBalancer.Droid.Services;
using Android.Content;
using Android.Gms.Common;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Firebase;
using Firebase.Iid;
using Firebase.Messaging;
using Android.Graphics;
using Xamarin.Forms;
using TheBalancer.Model;
using TheBalancer.Controller;
using TheBalancer.Droid.Renderers;
using ImageCircle.Forms.Plugin.Droid;
using Android;
using Android.Support.V4.Content;
using Xamarin.Forms.Platform.Android.AppLinks;

namespace TheBalancer.Droid
{
    /// <summary>
    /// NoHistory keeps this activity off the back stack, so pressing back in MainActivity does not
    /// return to the splash screen.
    /// </summary>
    [Activity(MainLauncher = true, NoHistory = true, ScreenOrientation = ScreenOrientation.Portrait, Theme = "@style/Theme.Splash")]
    public class SplashActivity : Activity
    {
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            StartActivity(typeof(MainActivity));
        }

        /// <summary>
        /// The empty override means the back button does nothing while the splash is showing.
        /// </summary>
        public override void OnBackPressed() { }
    }
}
