/*
 * Receives Firebase data messages, reads title, body, sound, badge and url from the data payload,
 * and shows them either as an in-app dialog when the app is in the foreground or as a system
 * notification that opens MainActivity. Foreground state comes from this process's memory state,
 * and a failed check counts as background. If reading the message or checking that state throws,
 * the message falls back to a notification marked as coming from a closed app, which also stores
 * it in AppLogic for the Forms side to read.
 */
using System;
using Android.App;
using Android.Content;
using Android.Media;
using Firebase.Messaging;
using TheBalancer.Classes;
using Android.Util;
using Android.Graphics;
using Android.OS;
using Android.Support.V4.App;

namespace TheBalancer.Droid
{
    [Service]
    [IntentFilter(new[] { "com.google.firebase.MESSAGING_EVENT" })]
    class FirebaseNotificationService : FirebaseMessagingService {

        const string TAG = "FirebaseNotificationService";

        public override void OnMessageReceived(RemoteMessage message)

        {
            // Starting every field empty means that an exception thrown before the payload is read
            // still hands non-null strings to the fallback call.
            string Title = string.Empty;
            string Body = string.Empty;
            string Sound = string.Empty;
            string Badge = string.Empty;
            string CampaignUrl = string.Empty;
            try
            {
                // A key the message lacks (title, body, sound, badge or url) leaves its field empty.
                if (message.Data.Count > 0)
                {
                    Log.Debug(TAG, "Message data payload: " + message.Data);
                    Title = message.Data.TryGetValue("title", out var title) ? title : Title;
                    Body = message.Data.TryGetValue("body", out var body) ? body : Body;
                    Sound = message.Data.TryGetValue("sound", out var sound) ? sound : Sound;
                    Badge = message.Data.TryGetValue("badge", out var badge) ? badge : Badge;
                    CampaignUrl = message.Data.TryGetValue("url", out var url) ? url : CampaignUrl;
                }

                bool AppIsActive = !isApplicationInTheBackground();

              

                // The dialog path builds views, so SendNotification is posted to the main thread.
                // It runs there later, outside this try, and AppIsActive is fixed before it is
                // posted.
                Xamarin.Forms.Device.BeginInvokeOnMainThread(() =>
                {
                    SendNotification(Title, Body, Sound, ParseBadge(Badge), CampaignUrl, AppIsActive, false);
                });


            }catch(Exception)
            {
                // AppIsActive false forces the notification path, and AppWasClosed true makes it
                // record the message in AppLogic.NotificationDataClosed.
                SendNotification(Title, Body, Sound, ParseBadge(Badge), CampaignUrl, false, true);
            }
        }

        // TryParse leaves count at 0 on failure, so "3" gives 3 while "", "x" or a number beyond
        // int range gives 0.
        private static int ParseBadge(string badge)
        {
            int.TryParse(badge, out int count);
            return count;
        }

		// Fills a RunningAppProcessInfo for this process. Any importance other than Foreground,
		// visible included, counts as background, and an exception also returns true.
		private bool isApplicationInTheBackground() 
		{
			try
			{

				Android.App.ActivityManager.RunningAppProcessInfo myProcess = new Android.App.ActivityManager.RunningAppProcessInfo();
				Android.App.ActivityManager.GetMyMemoryState(myProcess) ;
				return myProcess.Importance != Android.App.Importance.Foreground;
			}
			catch(Exception) {
				return true;
			}
        }

        // Any exception is caught and dropped, so a dialog or notification that fails to build
        // shows nothing.
        void SendNotification(string title, string body, string sound, int badge, string campaignurl, bool AppIsActive, bool AppWasClosed)
        {
            try
            {
                bool IsEmpty = campaignurl.IsNullOrEmpty();

                if (AppIsActive)
                {
                    // A dialog needs an activity context, and this one is
                    // MainActivity.ActivityContext, which MainActivity sets on the main thread
                    // before loading the Forms app.
                    var alertDialog = new AlertDialog.Builder(MainActivity.ActivityContext);

                    alertDialog.SetTitle(title);

                    alertDialog.SetMessage(body);
                    // An empty or null url leaves only Dismiss, because there is no page with more
                    // detail to open.
                    if (!IsEmpty)
                        alertDialog.SetPositiveButton("More", (senderAlert, args) =>
                    {
                        // More pushes NotificationPage onto the current Forms main page's
                        // navigation stack.
                        Xamarin.Forms.Application.Current.MainPage.Navigation.PushAsync(new NotificationPage(title, body, campaignurl));
                    });
                    // The handler is empty because pressing the button closes the dialog by
                    // itself.
                    alertDialog.SetNegativeButton("Dismiss", (senderAlert, args) =>
                    {

                    });

                    alertDialog.Create().Show();

                }
                else       //external intent, open when app isn't in focus
                {
                    Intent intent = new Intent(this, typeof(MainActivity));
                    // MainActivity.OnNewIntent opens NotificationPage only when "calledfrom" is
                    // non-empty, and it reads these same extra keys, "campignurl" included.
                    intent.PutExtra("calledfrom", AppWasClosed ? "notificationClosed" : "notificationBackground");
                    intent.PutExtra("title", title);
                    intent.PutExtra("body", body);
                    intent.PutExtra("campignurl", campaignurl);
                    // SingleTop delivers the tap to a MainActivity already on top through
                    // OnNewIntent instead of creating a new instance.
                    intent.AddFlags(ActivityFlags.SingleTop);


                    // These AppLogic values are set when the notification is posted, not when it
                    // is tapped.
                    AppLogic.ApplicationCalledFrom = AppWasClosed ? "Closed" : "Background";
                    if (AppWasClosed)
                    {
                        AppLogic.NotificationDataClosed = new string[] { title, body, campaignurl };
                    }


                    // Below API 26 the support builder needs no channel. From O on,
                    // Notification.Builder uses CHANNEL_ID, which
                    // MainActivity.CreateNotificationChannel registers.
                    if (Android.OS.Build.VERSION.SdkInt < BuildVersionCodes.O)
                    {
                        // With request code 0 and UpdateCurrent, a newer notification overwrites
                        // the extras of the pending one. OneShot lets it fire only once.
                        var pendingIntent = PendingIntent.GetActivity(this, 0, intent, PendingIntentFlags.OneShot | PendingIntentFlags.UpdateCurrent);
                        var notificationBuilder = new NotificationCompat.Builder(this)
                                .SetSmallIcon(Resource.Drawable.ic_stat_FennolinLogo)
                                .SetLargeIcon(BitmapFactory.DecodeResource(this.ApplicationContext.Resources, Resource.Drawable.ic_stat_FennolinLogo))
                                .SetContentTitle(title)
                                .SetContentText(body)
                                .SetContentIntent(pendingIntent)
                                .SetSound(RingtoneManager.GetDefaultUri(RingtoneType.Notification))
                                .SetAutoCancel(true);
                        // Id 0 is reused, so each notification replaces the previous one and only
                        // the latest stays shown.
                        Android.App.NotificationManager.FromContext(this).Notify(0, notificationBuilder.Build());
                    }
                    else
                    {
                        var pendingIntent = PendingIntent.GetActivity(this, 0, intent, PendingIntentFlags.OneShot | PendingIntentFlags.UpdateCurrent);
                        // The channel id is given both to the constructor and to SetChannelId.
                        var notificationBuilder = new Notification.Builder(this, MainActivity.CHANNEL_ID)
                                .SetSmallIcon(Resource.Drawable.ic_stat_FennolinLogo)
                                .SetLargeIcon(BitmapFactory.DecodeResource(this.ApplicationContext.Resources, Resource.Drawable.ic_stat_FennolinLogo))
                                .SetContentTitle(title)
                                .SetContentText(body)
                                .SetContentIntent(pendingIntent)
                                .SetSound(RingtoneManager.GetDefaultUri(RingtoneType.Notification))
                                .SetAutoCancel(true).SetChannelId(MainActivity.CHANNEL_ID);
                        // Same id 0 as the pre-O path, so the newest message replaces the last.
                        Android.App.NotificationManager.FromContext(this).Notify(0, notificationBuilder.Build());
                    }
                }
            }
            catch (Exception)
            { }
        }
    }
}
