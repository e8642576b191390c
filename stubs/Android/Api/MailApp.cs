// Stand-in for the device's mail app: a mail the app hands over (ACTION_SEND_MULTIPLE with recipients,
// subject, text and attached files) is written to the device's outbox as a folder with message.txt and
// the attachments, and reported. Being another app, it reads a file of the app's private folders only
// through a content address the mail grants it to read, and reports an attachment it can't read.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Android.Content;
using Android.OS;

namespace AndroidDevice
{
    internal static class MailApp
    {
        public static void Send(Intent mail)
        {
            string Extra(string name) => mail.Extras.TryGetValue(name, out var v) ? v is string[] a ? string.Join(", ", a) : v?.ToString() : "";
            var uris = mail.Extras.TryGetValue(Intent.ExtraStream, out var s) ? ((IList<IParcelable>)s).Cast<Android.Net.Uri>().ToList() : new List<Android.Net.Uri>();
            var readable = uris.Where(u => u.ToString().StartsWith("file://") ? !Private(ContentResolver.FileOf(u)) : mail.Flags.HasFlag(ActivityFlags.GrantReadUriPermission)).ToList();
            foreach (var uri in uris.Except(readable)) Host.Report("mail: can't attach " + uri + ": permission denied");
            var files = readable.Select(ContentResolver.FileOf).ToList();
            var folder = Path.Combine(Host.Outbox, "mail-" + (Directory.GetDirectories(Host.Outbox).Length + 1).ToString("000"));
            Directory.CreateDirectory(folder);
            foreach (var file in files)
                File.Copy(file, Path.Combine(folder, Path.GetFileName(file)), true);
            var names = files.Select(Path.GetFileName).ToList();
            File.WriteAllText(Path.Combine(folder, "message.txt"),
                "To: " + Extra(Intent.ExtraEmail) + "\nCc: " + Extra(Intent.ExtraCc) + "\nSubject: " + Extra(Intent.ExtraSubject) +
                "\nAttachments: " + string.Join(", ", names) + "\n\n" + Extra(Intent.ExtraText) + "\n");
            Host.Report("mail: " + Extra(Intent.ExtraSubject) + " (" + names.Count + " attachments: " + string.Join(", ", names) + ") -> " + folder);
        }

        static bool Private(string file) => new[] { Host.PersonalFolder, Host.CacheFolder }.Any(d => file.StartsWith(d + Path.DirectorySeparatorChar));
    }
}
