// Stand-in for Android.App notifications (Notification, NotificationManager, NotificationChannel,
// PendingIntent, ActivityManager's process state) and Android.Support.V4.App.NotificationCompat: a posted
// notification is reported and kept in the device's notification list until the user taps it, which
// sends its PendingIntent's intent to the app.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Graphics;
using AndroidDevice;

namespace Android.App
{
    public enum NotificationImportance { Default = 3 }

    public enum Importance { Foreground = 100, Background = 400 }

    [Flags]
    public enum PendingIntentFlags { UpdateCurrent = 0x08000000, CancelCurrent = 0x10000000, OneShot = 0x40000000 }

    /// <summary>
    /// As on Android, asking again for a pending intent with the same request code, the same kind of intent
    /// and flags gives the one made before, with its old extras, unless UpdateCurrent puts the new extras in
    /// it or CancelCurrent makes a new one; a one-shot one is gone once sent.
    /// </summary>
    public class PendingIntent : Java.Lang.Object
    {
        static readonly List<PendingIntent> live = new List<PendingIntent>();
        Context context;
        Intent intent;
        int requestCode;
        PendingIntentFlags flags;

        public static PendingIntent GetActivity(Context context, int requestCode, Intent intent, PendingIntentFlags flags)
        {
            var kept = flags & ~(PendingIntentFlags.UpdateCurrent | PendingIntentFlags.CancelCurrent);
            lock (live)
            {
                var made = live.FirstOrDefault(p => p.requestCode == requestCode && p.flags == kept && p.intent.Component == intent.Component && p.intent.Action == intent.Action);
                if (made != null && !flags.HasFlag(PendingIntentFlags.CancelCurrent))
                {
                    if (flags.HasFlag(PendingIntentFlags.UpdateCurrent))
                    {
                        made.intent.Extras.Clear();
                        foreach (var extra in intent.Extras) made.intent.Extras[extra.Key] = extra.Value;
                    }
                    return made;
                }
                live.Remove(made);
                made = new PendingIntent { context = context, intent = intent, requestCode = requestCode, flags = kept };
                live.Add(made);
                return made;
            }
        }

        /// <summary>Starts the activity of its intent; a cancelled one does nothing.</summary>
        internal void Send()
        {
            lock (live)
            {
                if (!live.Contains(this)) return;
                if (flags.HasFlag(PendingIntentFlags.OneShot)) live.Remove(this);
            }
            context.StartActivity(intent);
        }
    }

    public class NotificationChannel : Java.Lang.Object
    {
        public NotificationChannel(string id, string name, NotificationImportance importance) { }
        public string Description { get; set; }
    }

    public class Notification : Java.Lang.Object
    {
        internal string Title, Text;
        internal PendingIntent ContentIntent;
        internal bool AutoCancel;

        public class Builder : Java.Lang.Object
        {
            readonly Notification n = new Notification();
            public Builder(Context context, string channelId) { }

            public virtual Notification Build() => n;
            public virtual Builder SetAutoCancel(bool autoCancel) { n.AutoCancel = autoCancel; return this; }
            public virtual Builder SetChannelId(string channelId) => this;
            public virtual Builder SetContentIntent(PendingIntent intent) { n.ContentIntent = intent; return this; }
            public virtual Builder SetContentText(string text) { n.Text = text; return this; }
            public virtual Builder SetContentTitle(string title) { n.Title = title; return this; }
            public virtual Builder SetLargeIcon(Bitmap b) => this;
            public virtual Builder SetSmallIcon(int icon) => this;
            public virtual Builder SetSound(Android.Net.Uri sound) => this;
        }
    }

    public class NotificationManager : Java.Lang.Object
    {
        static readonly NotificationManager manager = new NotificationManager();
        public static NotificationManager FromContext(Context context) => manager;

        public virtual void CreateNotificationChannel(NotificationChannel channel) { }

        /// <summary>A notification with the same id replaces the one before it.</summary>
        public virtual void Notify(int id, Notification notification)
        {
            lock (Host.Notifications)
            {
                Host.Notifications.RemoveAll(s => ((Posted)s).Id == id);
                Host.Notifications.Add(new Posted { Id = id, N = notification });
            }
            Host.Report("notification: " + notification.Title + ": " + notification.Text);
        }

        class Posted : IShown
        {
            public int Id;
            public Notification N;
            public string Render() => N.Title + ": " + N.Text;

            /// <summary>A tap (any text) opens it: its intent starts the activity it names.</summary>
            public bool Answer(string text)
            {
                if (N.AutoCancel) lock (Host.Notifications) Host.Notifications.Remove(this);
                N.ContentIntent?.Send();
                return true;
            }
        }
    }

    public class ActivityManager : Java.Lang.Object
    {
        /// <summary>The app is in the foreground while one of its activities runs.</summary>
        public static void GetMyMemoryState(RunningAppProcessInfo outState)
            => outState.Importance = Activities.Top != null && !Activities.InBackground ? Importance.Foreground : Importance.Background;

        public class RunningAppProcessInfo : Java.Lang.Object
        {
            public Importance Importance { get; set; }
        }
    }
}

namespace Android.Support.V4.App
{
    public class NotificationCompat : Java.Lang.Object
    {
        public class Builder : Java.Lang.Object
        {
            readonly Android.App.Notification.Builder b;
            public Builder(Context context) { b = new Android.App.Notification.Builder(context, null); }

            public virtual Android.App.Notification Build() => b.Build();
            public virtual Builder SetAutoCancel(bool autoCancel) { b.SetAutoCancel(autoCancel); return this; }
            public virtual Builder SetContentIntent(Android.App.PendingIntent intent) { b.SetContentIntent(intent); return this; }
            public virtual Builder SetContentText(string text) { b.SetContentText(text); return this; }
            public virtual Builder SetContentTitle(string title) { b.SetContentTitle(title); return this; }
            public virtual Builder SetLargeIcon(Bitmap icon) => this;
            public virtual Builder SetSmallIcon(int icon) => this;
            public virtual Builder SetSound(Android.Net.Uri sound) => this;
        }
    }
}
