// Stand-in for the Android packages 002 uses beside Mono.Android: Google Play services (the device has
// them), Firebase messaging and instance id (pushes come from the device's screen), Plugin.Permissions,
// ImageCircle's Android part and the BottomNavigationBar view.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Views;
using Android.Widget;

namespace Android.App
{
    public class Service : Context { }
}

namespace Android.Gms.Common
{
    public class ConnectionResult : Java.Lang.Object
    {
        public const int Success = 0;
    }

    public class GoogleApiAvailability : Java.Lang.Object
    {
        public static GoogleApiAvailability Instance { get; } = new GoogleApiAvailability();
        public virtual int IsGooglePlayServicesAvailable(Context context) => ConnectionResult.Success;
        public virtual void MakeGooglePlayServicesAvailable(Activity activity) { }
    }
}

namespace Firebase.Messaging
{
    public class RemoteMessage : Java.Lang.Object
    {
        internal RemoteMessage(IDictionary<string, string> data) { Data = data; }
        public IDictionary<string, string> Data { get; }
    }

    public class FirebaseMessagingService : Service
    {
        public virtual void OnMessageReceived(RemoteMessage message) { }
    }

    public class FirebaseMessaging : Java.Lang.Object
    {
        public static FirebaseMessaging Instance { get; } = new FirebaseMessaging();
        public void SubscribeToTopic(string topic) { }
    }
}

namespace Firebase.Iid
{
    public class FirebaseInstanceIdService : Service
    {
        public virtual void OnTokenRefresh() { }
    }

    public class FirebaseInstanceId : Java.Lang.Object
    {
        public static FirebaseInstanceId Instance { get; } = new FirebaseInstanceId();
        public string Token { get; internal set; } = Guid.NewGuid().ToString("N");
    }
}

namespace AndroidDevice
{
    public static class Push
    {
        /// <summary>A push message with this data arrives: the app's messaging service gets it on a worker thread, as Firebase hands it over.</summary>
        public static Task Arrive(IDictionary<string, string> data)
        {
            var instance = Service<Firebase.Messaging.FirebaseMessagingService>("com.google.firebase.MESSAGING_EVENT");
            return Task.Run(() => instance.OnMessageReceived(new Firebase.Messaging.RemoteMessage(data)));
        }

        /// <summary>Firebase issues a new token: it is reported, and the app's instance-id service hears of it on a worker thread.</summary>
        public static Task NewToken()
        {
            Firebase.Iid.FirebaseInstanceId.Instance.Token = Guid.NewGuid().ToString("N");
            Host.Report("token: " + Firebase.Iid.FirebaseInstanceId.Instance.Token);
            var instance = Service<Firebase.Iid.FirebaseInstanceIdService>("com.google.firebase.INSTANCE_ID_EVENT");
            return Task.Run(() => instance.OnTokenRefresh());
        }

        /// <summary>The app's service of this kind that registers for the event.</summary>
        static T Service<T>(string action) => (T)Activator.CreateInstance(AppDomain.CurrentDomain.GetAssemblies().SelectMany(a => a.GetTypes())
            .First(t => t.IsSubclassOf(typeof(T)) && t.GetCustomAttributes<IntentFilterAttribute>().Any(f => f.Actions.Contains(action))), true);
    }
}

namespace Plugin.Permissions
{
    public class PermissionsImplementation
    {
        public static PermissionsImplementation Current { get; } = new PermissionsImplementation();
        /// <summary>Hands the answer to the plug-in's pending requests; the shared code makes none.</summary>
        public void OnRequestPermissionsResult(int requestCode, string[] permissions, Permission[] grantResults) { }
    }
}

namespace ImageCircle.Forms.Plugin.Droid
{
    public class ImageCircleRenderer
    {
        public static void Init() { }
    }
}

namespace BottomNavigationBar
{
    public class BottomBarTab
    {
        public BottomBarTab(Drawable icon, string title) { }
    }

    /// <summary>The bottom tab bar: a tap on a tab tells the listener which tab was selected, or reselected.</summary>
    public class BottomBar : LinearLayout
    {
        Listeners.IOnTabClickListener listener;
        int currentTab;

        public BottomBar(Context context) : base(context) { ItemContainer = new LinearLayout(context); AddView(ItemContainer); }
        public ViewGroup ItemContainer { get; }
        public void NoTabletGoodness() { }
        public void UseFixedMode() { }
        public void SetActiveTabColor(Color activeTabColor) { }
        public void SetItems(params BottomBarTab[] bottomBarTabs) { }
        public void SetOnTabClickListener(Listeners.IOnTabClickListener listener) { this.listener = listener; }

        /// <summary>The user taps the tab at this position.</summary>
        internal void Tap(int position)
        {
            if (position == currentTab) { listener?.OnTabReSelected(position); return; }
            currentTab = position;
            listener?.OnTabSelected(position);
        }
    }
}

namespace BottomNavigationBar.Listeners
{
    public interface IOnTabClickListener
    {
        void OnTabSelected(int position);
        void OnTabReSelected(int position);
    }
}
