using Android.App;
using Firebase.Iid;
using Android.Util;
using Firebase.Messaging;
using TheBalancer.Classes;

namespace TheBalancer.Droid
{
    [Service()]
    [IntentFilter(new[] { "com.google.firebase.INSTANCE_ID_EVENT" })]
    public class MyFirebaseIIDService : FirebaseInstanceIdService

    {

        const string TAG = "MyFirebaseIIDService";

        // Runs when the instance ID token is issued or rotated. The newest token replaces the
        // previous value in AppLogic.FCMToken.
        public override void OnTokenRefresh()

        {

            var refreshedToken = FirebaseInstanceId.Instance.Token;
            
            AppLogic.FCMToken = refreshedToken;
            // If you want to send messages to this application instance or

            // manage this apps subscriptions on the server side, send the

            // Instance ID token to your app server.

            Log.Debug(TAG, "Refreshed token: " + refreshedToken);

        }

    }
}
