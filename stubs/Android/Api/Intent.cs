// Stand-in for Android.Content.Intent and its companions (Mono.Android): what is asked of another
// activity or app, with its action, type, data and extras.
using System;
using System.Collections.Generic;
using Android.Content.PM;
using Android.OS;

namespace Android.Content
{
    [Flags]
    public enum ActivityFlags { GrantReadUriPermission = 0x1, SingleTop = 0x20000000 }

    public class ComponentName : Java.Lang.Object { }

    public class DialogClickEventArgs : EventArgs { }

    public class Intent : Java.Lang.Object
    {
        public const string ActionGetContent = "android.intent.action.GET_CONTENT";
        public const string ActionSendMultiple = "android.intent.action.SEND_MULTIPLE";
        public const string ActionView = "android.intent.action.VIEW";
        internal const string ActionChooser = "android.intent.action.CHOOSER";
        public const string ExtraCc = "android.intent.extra.CC";
        public const string ExtraEmail = "android.intent.extra.EMAIL";
        public const string ExtraStream = "android.intent.extra.STREAM";
        public const string ExtraSubject = "android.intent.extra.SUBJECT";
        public const string ExtraText = "android.intent.extra.TEXT";

        internal string Action;
        internal Type Component;
        internal ActivityFlags Flags;
        internal readonly Dictionary<string, object> Extras = new Dictionary<string, object>();

        public Intent() { }
        /// <summary>
        /// The context is ignored in this stub, and the component is kept as a Type rather than a
        /// ComponentName built from package and class.
        /// </summary>
        public Intent(Context packageContext, Type type) { Component = type; }
        public Intent(string action) { Action = action; }
        public Intent(string action, Android.Net.Uri uri) { Action = action; Data = uri; }

        public virtual Android.Net.Uri Data { get; set; }

        public static Intent CreateChooser(Intent target, string title)
        {
            var chooser = new Intent(ActionChooser);
            chooser.Extras["android.intent.extra.INTENT"] = target;
            chooser.Extras["android.intent.extra.TITLE"] = title;
            return chooser;
        }

        /// <summary>The device has a camera app and a mail app.</summary>
        public virtual ComponentName ResolveActivity(PackageManager pm)
            => Component != null || Action == Android.Provider.MediaStore.ActionImageCapture || Action == ActionSendMultiple ? new ComponentName() : null;

        public virtual Intent AddFlags(ActivityFlags flags) { Flags |= flags; return this; }
        public virtual Intent PutExtra(string name, Java.Lang.ICharSequence value) { Extras[name] = value; return this; }
        public virtual Intent PutExtra(string name, IParcelable value) { Extras[name] = value; return this; }
        public virtual Intent PutExtra(string name, string value) { Extras[name] = value; return this; }
        public virtual Intent PutExtra(string name, string[] value) { Extras[name] = value; return this; }
        public virtual Intent PutParcelableArrayListExtra(string name, IList<IParcelable> value) { Extras[name] = value; return this; }
        public virtual Intent SetAction(string action) { Action = action; return this; }
        /// <summary>
        /// The type is ignored in this stub, unlike Android, where SetType sets the intent's MIME
        /// type and clears its data.
        /// </summary>
        public virtual Intent SetType(string type) => this;
        public virtual string GetStringExtra(string name) => Extras.TryGetValue(name, out var v) ? v as string : null;
    }
}
