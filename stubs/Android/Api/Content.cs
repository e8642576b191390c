// Stand-in for Android.Net.Uri, Android.Content.ContentResolver, Android.Database.ICursor,
// Android.Provider.MediaStore and Android.Support.V4.Content.FileProvider (Mono.Android, Android.Support):
// addresses of files and content, and the media store the gallery picks from.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Android.Content;
using Android.Database;
using Android.OS;

namespace Android.Net
{
    public class Uri : Java.Lang.Object, IParcelable
    {
        readonly string text;
        Uri(string text) { this.text = text; }
        public static Uri FromFile(Java.IO.File file) => new Uri("file://" + file.AbsolutePath);
        public static Uri Parse(string uriString) => new Uri(uriString);
        public override string ToString() => text;
    }
}

namespace Android.Database
{
    public interface ICursor : IDisposable
    {
        bool MoveToFirst();
        int GetColumnIndexOrThrow(string columnName);
        string GetString(int columnIndex);
    }

    /// <summary>Rows of named text columns.</summary>
    internal class RowsCursor : Java.Lang.Object, ICursor
    {
        readonly string[] columns;
        readonly List<string[]> rows;
        int position = -1;
        public RowsCursor(string[] columns, List<string[]> rows) { this.columns = columns; this.rows = rows; }
        public bool MoveToFirst() { position = 0; return rows.Count > 0; }
        public int GetColumnIndexOrThrow(string columnName)
        {
            int i = Array.IndexOf(columns, columnName);
            if (i < 0) throw new ArgumentException("column '" + columnName + "' does not exist");
            return i;
        }
        public string GetString(int columnIndex) => rows[position][columnIndex];
    }
}

namespace Android.OS
{
    public interface IParcelable { }

    public class ParcelFileDescriptor : Java.Lang.Object
    {
        internal ParcelFileDescriptor(long statSize) { StatSize = statSize; }
        public long StatSize { get; }
        /// <summary>
        /// Close does nothing here because no file is held open, whereas Android's closes the
        /// underlying file descriptor.
        /// </summary>
        public void Close() { }
    }
}

namespace Android.Content
{
    public class ContentResolver : Java.Lang.Object
    {
        /// <summary>The file each content address stands for.</summary>
        static readonly Dictionary<string, string> files = new Dictionary<string, string>();

        internal static Android.Net.Uri Add(string uri, string file)
        {
            lock (files) files[uri] = file;
            return Android.Net.Uri.Parse(uri);
        }

        const string Downloads = "content://com.android.providers.downloads.documents/document/";

        /// <summary>The document the picker hands back for a picture: the downloads provider's for one in the Download folder, else the media store's.</summary>
        internal static Android.Net.Uri Document(string file)
            => file.StartsWith(Path.Combine(AndroidDevice.Host.ExternalStorage, "Download") + Path.DirectorySeparatorChar)
                ? Add(Downloads + "raw%3A" + System.Uri.EscapeDataString(file), file)
                : Android.Provider.MediaStore.Images.Media.Add(file);

        internal static string FileOf(Android.Net.Uri uri)
        {
            var s = uri.ToString();
            if (s.StartsWith("file://")) return s.Substring("file://".Length);
            lock (files) return files[s];
        }

        public ICursor Query(Android.Net.Uri uri, string[] projection, string selection, string[] selectionArgs, string sortOrder)
        {
            // Only media store images and picked documents answer here. The projection and sort
            // order are ignored, and any selection that is not null is taken as a filter by id,
            // using its first argument whatever the selection text says, whereas Android hands the
            // selection to the provider as a SQL condition.
            if (uri.ToString() == Android.Provider.MediaStore.Images.Media.ExternalContentUri.ToString())
                return Android.Provider.MediaStore.Images.Media.Query(selection == null ? null : selectionArgs[0]);
            // A picked document: its id is "image:<media id>" in the media store, "raw:<path>" in the downloads provider.
            var file = FileOf(uri);
            var id = uri.ToString().StartsWith(Downloads) ? "raw:" + file : "image:" + Android.Provider.MediaStore.Images.Media.IdOf(file);
            return new RowsCursor(new[] { "document_id" }, new List<string[]> { new[] { id } });
        }

        /// <summary>
        /// The mode is ignored and no file is opened: the descriptor only carries the file's
        /// length, whereas Android opens the file in the mode asked for.
        /// </summary>
        public ParcelFileDescriptor OpenFileDescriptor(Android.Net.Uri uri, string mode) => new ParcelFileDescriptor(new FileInfo(FileOf(uri)).Length);
    }
}

namespace Android.Provider
{
    public static class MediaStore
    {
        public const string ActionImageCapture = "android.media.action.IMAGE_CAPTURE";
        public const string ExtraOutput = "output";

        public static class Images
        {
            public static class Media
            {
                public static class InterfaceConsts
                {
                    public const string Id = "_id";
                    public const string Data = "_data";
                }

                public static Android.Net.Uri ExternalContentUri { get; } = Android.Net.Uri.Parse("content://media/external/images/media");

                /// <summary>The images on the device, their media id being their place here plus one.</summary>
                static readonly List<string> images = new List<string>();

                /// <summary>The image becomes known to the media store; returns the document the gallery hands back.</summary>
                internal static Android.Net.Uri Add(string file)
                {
                    lock (images)
                    {
                        if (!images.Contains(file)) images.Add(file);
                        return ContentResolver.Add("content://com.android.providers.media.documents/document/image%3A" + (images.IndexOf(file) + 1), file);
                    }
                }

                internal static int IdOf(string file) { lock (images) return images.IndexOf(file) + 1; }

                internal static ICursor Query(string id)
                {
                    lock (images)
                        return new RowsCursor(new[] { InterfaceConsts.Id, InterfaceConsts.Data },
                            images.Select((f, i) => new[] { (i + 1).ToString(), f }).Where(r => id == null || r[0] == id).ToList());
                }

                public static Android.Graphics.Bitmap GetBitmap(ContentResolver cr, Android.Net.Uri url)
                    => Android.Graphics.Bitmap.Decode(ContentResolver.FileOf(url));
            }
        }
    }
}

namespace Android.Support.V4.Content
{
    public class FileProvider : Java.Lang.Object
    {
        /// <summary>
        /// Any file is accepted and its address holds only the file name, whereas Android maps the
        /// path through the provider's configured roots and throws IllegalArgumentException for a
        /// file outside them.
        /// </summary>
        public static Android.Net.Uri GetUriForFile(Context context, string authority, Java.IO.File file)
            => ContentResolver.Add("content://" + authority + "/" + Path.GetFileName(file.AbsolutePath), file.AbsolutePath);
    }
}
