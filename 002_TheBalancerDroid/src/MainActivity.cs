using System;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text;
using System.Threading.Tasks;
using Android;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Database;
using Android.Media;
using Android.Net;
using Android.Runtime;
using ImageCircle.Forms.Plugin.Droid;
using Plugin.Permissions;
using SQLite.Net.Interop;
using SQLite.Net.Platform.XamarinAndroid;
using TheBalancer.Classes;
using TheBalancer.Droid.Services;
using Android.OS;
using Android.Graphics;
using Android.Provider;
using Firebase.Messaging;

namespace TheBalancer.Droid
{
    /// <summary>
    /// The activity is portrait only and handles size and orientation changes itself, so those
    /// changes do not recreate it or rerun OnCreate.
    /// </summary>
    [Activity(Label = "TheBalancer", Icon = "@drawable/icon", Theme = "@style/MainTheme", MainLauncher = false,
        ConfigurationChanges = ConfigChanges.ScreenSize | ConfigChanges.Orientation | ConfigChanges.ScreenLayout, ScreenOrientation = ScreenOrientation.Portrait)]
    public class MainActivity : global::Xamarin.Forms.Platform.Android.FormsAppCompatActivity
    {
        /// <summary>
        /// Must equal the channel id used when building notifications on API 26 and later, or those
        /// notifications are not shown.
        /// </summary>
        internal static readonly string CHANNEL_ID = "BalancerChannel";

        internal static Context ActivityContext { get; private set; }
        public static Bitmap CurrentImage { get; set; }



        /// <summary>
        /// Set from a background task in OnCreate and cleared in OnDestroy, so it can be null
        /// before that task runs and after destruction.
        /// </summary>
        public static MainActivity PrimaryActivity
        {
            get
            {
                return _current;
            }
        }

        static MainActivity _current;

        protected override void OnCreate(Bundle bundle)
        {
            // These layouts must be set before base.OnCreate, which uses them to build the Forms
            // toolbar and tabs.
            TabLayoutResource = Resource.Layout.Tabbar;
            ToolbarResource = Resource.Layout.Toolbar;
            StrictMode.VmPolicy.Builder builder = new StrictMode.VmPolicy.Builder();
            StrictMode.SetVmPolicy(builder.Build());
            base.OnCreate(bundle);
            global::Xamarin.Forms.Forms.Init(this, bundle);

            // This task is not awaited, so the Forms app may load before _current is set.
            Task.Run(async () =>
            {
                _current = this;
                ImageCircleRenderer.Init();
            });

            CheckAppPermissions();

            Xamarin.Forms.Device.BeginInvokeOnMainThread(() =>
            {
                // Must be assigned before the pictures folder is read from it just below.
                ActivityContext = this;
                // Get the local path. Create the SQLite database file
                var dbFilePath = FileAccessHelper.GetLocalFilePath("fennolin.db3");
                AppLogic.GetFolderPath = ActivityContext.GetExternalFilesDir(Android.OS.Environment.DirectoryPictures).AbsolutePath;

                this.LoadApplication(new App(dbFilePath, new SQLitePlatformAndroidN()));

                // The file list is fetched once the app has the database path, where ftp_log is read.
                Task.Run(async () =>
                {
                    FTP_Server ftpserver = new FTP_Server();
                    await ftpserver.getFileList();
                });

            });

            CreateNotificationChannel();

            // Every install joins this topic so that topic-wide pushes reach it.
            FirebaseMessaging.Instance.SubscribeToTopic("androidgeneral");
        }

        /// <summary>
        /// If Play services are not usable, it asks the user to fix them and returns false in the
        /// meantime.
        /// </summary>
        private bool IsPlayServicesAvailable()
        {
            Android.Gms.Common.GoogleApiAvailability googleApiAvailability = Android.Gms.Common.GoogleApiAvailability.Instance;
            int resultCode = googleApiAvailability.IsGooglePlayServicesAvailable(this);
            if (resultCode != Android.Gms.Common.ConnectionResult.Success)
            {
                googleApiAvailability.MakeGooglePlayServicesAvailable(this);
                return false;
            }

            return true;
        }

        void CreateNotificationChannel()
        {
            if (Android.OS.Build.VERSION.SdkInt < BuildVersionCodes.O)
            {
                // Notification channels are new in API 26 (and not a part of the
                // support library). There is no need to create a notification
                // channel on older versions of Android.
                return;
            }

            var channel = new Android.App.NotificationChannel(CHANNEL_ID, "FCM Notifications", NotificationImportance.Default)
            {
                Description = "Firebase Cloud Messages appear in this channel"
            };

            var notificationManager = (Android.App.NotificationManager)GetSystemService(Android.Content.Context.NotificationService);
            notificationManager.CreateNotificationChannel(channel);
        }

        void CheckAppPermissions()
        {
            // Below API 23 these permissions are granted at install, so nothing is requested at
            // run time.
            if ((int)Android.OS.Build.VERSION.SdkInt < 23)
            {
                return;
            }


            if (PackageManager.CheckPermission(Manifest.Permission.Camera, PackageName) != Permission.Granted
                || PackageManager.CheckPermission(Manifest.Permission.WriteExternalStorage, PackageName) != Permission.Granted
                || PackageManager.CheckPermission(Manifest.Permission.ReadInputState, PackageName) != Permission.Granted
                || PackageManager.CheckPermission(Manifest.Permission.ReadExternalStorage, PackageName) != Permission.Granted
                )
            {
                //RequestPermissions takes an array of permissions, and a request code
                var permissions = new[] { Manifest.Permission.Camera, Manifest.Permission.WriteExternalStorage, Manifest.Permission.ReadInputState, Manifest.Permission.ReadExternalStorage };
                RequestPermissions(permissions, 1);
            }
        }

        protected override void OnDestroy()
        {
            if (_current == this)
            {
                _current = null;
            }
            base.OnDestroy();
        }

        //Get Permission Results
        public override void OnRequestPermissionsResult(int requestCode, string[] permissions, [GeneratedEnum] Android.Content.PM.Permission[] grantResults)
        {
            // Forwarded so that Plugin.Permissions requests made from shared code receive their
            // results.
            PermissionsImplementation.Current.OnRequestPermissionsResult(requestCode, permissions, grantResults);
        }


        /// <summary>
        /// Code 0 expects the photo to already be saved in the pictures folder as the ImageIdToSave
        /// value plus ".JPEG". Code 1 expects a content Uri in data.Data. Code 1000 is the mail app
        /// returning from a mail that EmailService started.
        /// </summary>
        protected override void OnActivityResult(int requestCode, [GeneratedEnum] Result resultCode, Intent data)
        {
            base.OnActivityResult(requestCode, resultCode, data);

            if (requestCode == 0)
            {

                if (resultCode == Result.Ok)
                {
                    // Decoding and rotation run off the UI thread, and the results go out through
                    // MessagingCenter.
                    Task.Run(() =>
                    {
                        if (App.ImageIdToSave != null)
                        {

                            Java.IO.File mediaStorageDir = ActivityContext.GetExternalFilesDir(Android.OS.Environment.DirectoryPictures);
                            var filePath = Path.Combine(mediaStorageDir.AbsolutePath, App.ImageIdToSave + "." + FileFormatEnum.JPEG.ToString());
                            if (File.Exists(filePath))
                            {



                                Android.Net.Uri contentUri = Android.Net.Uri.FromFile(new Java.IO.File(mediaStorageDir, App.ImageIdToSave + "." + FileFormatEnum.JPEG.ToString()));
                                Android.Media.ExifInterface ei = new Android.Media.ExifInterface(filePath);
                                int rotation = GetRotation(ei);
                                var ImageNameStr = App.ImageIdToSave + "." + FileFormatEnum.JPEG.ToString();
                                HandleBitmap(contentUri, rotation, ImageNameStr);

                            }


                        }
                    });
                }
            }
            else if (requestCode == 1)
            {
                if ((resultCode == Result.Ok) && (data.Data != null))
                {
                    Android.Net.Uri uri = data.Data;

                    var fullFileName = "";
                    if (App.ImageIdToSave != null)
                    {
                        fullFileName = App.ImageIdToSave + "." + FileFormatEnum.JPEG.ToString();

                        // ExifInterface takes a file path, so the content Uri is first resolved to
                        // one. A picture without one is taken as it is, unturned.
                        string imagePath = GetPathToImage(uri);
                        int rotation = imagePath == null ? 0 : GetRotation(new Android.Media.ExifInterface(imagePath));
                        HandleBitmap(uri, rotation, fullFileName);
                    }

                }
            }
            else if (requestCode == 1000)
            {
                // The mail app is done with the exported logs it was granted to read, so they are
                // not kept.
                var exported = Path.Combine(CacheDir.AbsolutePath, "NewDirectory");
                if (Directory.Exists(exported))
                    Directory.Delete(exported, true);
            }
        }

        /// <summary>
        /// Takes the text after the last colon of the first column as a MediaStore id, e.g.
        /// "image:42" gives "42". That id is used to look up the file path in the Data column.
        /// Returns null when the second query yields no cursor or no row.
        /// </summary>
        private string GetPathToImage(Android.Net.Uri uri)
        {
            string mediaId = "";

            using (var cursor = ContentResolver.Query(uri, null, null, null, null))
            {
                cursor.MoveToFirst();
                String document_id = cursor.GetString(0);
                mediaId = document_id.Substring(document_id.LastIndexOf(":") + 1);
            }

            String CursorData = null;

            var whereId = MediaStore.Images.Media.InterfaceConsts.Id + " =? ";
            using (var cs = ContentResolver.Query(MediaStore.Images.Media.ExternalContentUri, null, whereId, new string[] { mediaId }, null))
            {
                if (cs != null)
                {
                    int column_index = cs.GetColumnIndexOrThrow(MediaStore.Images.Media.InterfaceConsts.Data);
                    // A picture the media store's images do not hold (from the downloads or a cloud
                    // provider) finds no row.
                    if (cs.MoveToFirst())
                        CursorData = cs.GetString(column_index);
                }
                else
                    return CursorData;
            }

            return CursorData;
        }

        /// <summary>
        /// Maps EXIF orientation to clockwise degrees (Rotate90 to 90, Rotate180 to 180, Rotate270
        /// to 270). A missing tag, flipped or transposed values, and read errors all give 0.
        /// </summary>
        public int GetRotation(Android.Media.ExifInterface exif)
        {
            int rotation = 0;
            try
            {
                var orientation = (Orientation)exif.GetAttributeInt(Android.Media.ExifInterface.TagOrientation, (int)Orientation.Normal);

                switch (orientation)
                {
                    case Orientation.Rotate90:
                        rotation = 90;
                        break;
                    case Orientation.Rotate180:
                        rotation = 180;
                        break;
                    case Orientation.Rotate270:
                        rotation = 270;
                        break;
                    default:
                        rotation = 0;
                        break;
                }
                return rotation;
            }
            catch(Exception e)
            {
                Console.WriteLine(e);
                return rotation;
            }
        }
        public async Task HandleBitmap(Android.Net.Uri uri, int orientation, string imageId)
        {
            Bitmap bitmap;
            Bitmap rotatedBitmap;
            try
            {
                var fileDescriptor = ContentResolver.OpenFileDescriptor(uri, "r");
                long statSize = fileDescriptor.StatSize;
                fileDescriptor.Close();
                // Integer division truncates, so a 6.9 MB file gives 6 and passes. 7,340,032 bytes
                // gives 7 and is refused.
                if (statSize / 1024 / 1024 > 6)
                {
                    // The message starts with "Failed to allocate" so the catch reports it as too
                    // large. Any other exception whose message contains that phrase takes the same
                    // path.
                    throw new Exception("Failed to allocate Image file is too large. Try another one.");

                }

                bitmap = MediaStore.Images.Media.GetBitmap(this.ContentResolver, uri);

                
                if (bitmap != null)
                {
                    Android.Graphics.Matrix matrix = new Android.Graphics.Matrix();
                    if (orientation != 0)
                        matrix.PreRotate(orientation);
                    // The filter smooths pixels while rotating. With an identity matrix, the
                    // source is copied unrotated.
                    rotatedBitmap = Bitmap.CreateBitmap(bitmap, 0, 0, bitmap.Width, bitmap.Height, matrix, true);
                    MemoryStream stream = new MemoryStream();
                    // Quality is 50 of 100. The bytes sent out are this compressed copy, while
                    // CurrentImage keeps the rotated bitmap itself.
                    rotatedBitmap.Compress(Bitmap.CompressFormat.Jpeg, 50, stream);
                    var dataStream = stream.ToArray();
                    // CurrentImage is set only when a name is given, and SavePictureToDisk clears
                    // it afterwards.
                    if (imageId != null && imageId != "")
                    {
                        CurrentImage = rotatedBitmap;
                    }
                    Xamarin.Forms.MessagingCenter.Send<byte[]>(dataStream, "ImageSelected");


                }
                else
                {
                    // A file that does not decode to a picture gives no bitmap.
                    Xamarin.Forms.MessagingCenter.Send<string>("Unable to load the image", "BigImageSize");
                }
            }
            catch (Exception e)
            {
                // Any other exception is told with its own message.
                if (e.Message.Contains("Failed to allocate"))
                {
                    Xamarin.Forms.MessagingCenter.Send<string>("Image file is too large. Try another one.", "BigImageSize");
                }
                else
                {
                    Xamarin.Forms.MessagingCenter.Send<string>("Unable to load the image \n" + e.Message, "BigImageSize");
                }
            }
        }

        // Save a picture into the external storage
        // "Pictures" is the name of subdirectory
        //This JPEG of the source Bitmap will go directly to a file instead of an intermediary buffer.
        
        public static void SavePictureToDisk(Bitmap source, string imageName)
        {
            // Replaces any file with the same name. On success it clears CurrentImage and
            // App.ImageIdToSave for the next image. Errors are only logged.
            try
            {
                Java.IO.File mediaStorageDir = ActivityContext.GetExternalFilesDir(Android.OS.Environment.DirectoryPictures);
                var filePath = Path.Combine(mediaStorageDir.AbsolutePath, imageName);
                if (File.Exists(filePath))
                    File.Delete(filePath);
                // CreateNew throws if the file already exists, which is why it is deleted first.
                using (var fileStream = new System.IO.FileStream(filePath, FileMode.CreateNew))
                {
                    source.Compress(Bitmap.CompressFormat.Jpeg, 50, fileStream);

                    fileStream.Close();
                }
                CurrentImage = null;
                App.ImageIdToSave = string.Empty;
                Console.WriteLine("Saved photo");

            }
            catch (Exception ex)
            {

                Console.WriteLine(ex.ToString());
            }
        }

        protected override void OnNewIntent(Intent intent)
        {
            // Only intents built by the notification service carry "calledfrom". All others go
            // straight to the base handler.
            if (!String.IsNullOrEmpty(intent.GetStringExtra("calledfrom")))
            {
                var title = intent.GetStringExtra("title");
                var body = intent.GetStringExtra("body");
                var campignurl = intent.GetStringExtra("campignurl");
                Xamarin.Forms.Application.Current.MainPage.Navigation.PushAsync(new NotificationPage(title, body, campignurl));
            }

            base.OnNewIntent(intent);
        }
    }
}
