/*
 * Starts the system camera or an image picker from the app's main activity and answers file
 * queries for the shared Xamarin.Forms code, which reaches this class through the
 * DependencyService registration below. LaunchCamera builds a target file under the app-specific
 * Pictures directory, keeps it in cameraFile, and hands a FileProvider URI for it to the camera
 * app as the output. LaunchGallery asks any app that handles image content for a pick. Both return
 * at once, and the result arrives later through the activity's result callback, with request code
 * 0 for the camera and 1 for the gallery. SaveImage writes the image MainActivity currently holds.
 */
using Android;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Media;
using Android.OS;
using Android.Provider;
using Android.Support.V4.Content;
using Android.Util;
using Android.Widget;
using TheBalancer;
using TheBalancer.Classes;
using TheBalancer.Interfaces;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Java.IO;
using Java.Lang;
using File = Java.IO.File;
using Uri = Android.Net.Uri;



[assembly: Dependency(typeof(TheBalancer.Droid.Classes.CameraAndroid))]
    namespace TheBalancer.Droid.Classes
{
    public class CameraAndroid : CameraInterface
    {
        /// <summary>
        /// Public, and overwritten by each LaunchCamera call before the intent is sent.
        /// </summary>
        public File cameraFile;

       public void LaunchCamera(FileFormatEnum fileType, string imageId)
       {
            // Nothing happens when no installed app answers the capture intent, because
            // ResolveActivity then returns null.
            Intent takePictureIntent = new Intent(MediaStore.ActionImageCapture);

            if (takePictureIntent.ResolveActivity(MainActivity.ActivityContext.PackageManager) != null)
            {
                try
                {
                    File dir = MainActivity.ActivityContext.GetExternalFilesDir(Android.OS.Environment.DirectoryPictures);
                    // The name is the id, a dot and the enum member's name as written, so the
                    // extension keeps the member's own casing.
                    cameraFile = new File(dir, imageId + "." + fileType.ToString());

                    if (cameraFile != null)
                    {
                        // A File built from dir and an empty child resolves to dir itself, which
                        // Mkdirs creates together with any missing parents.
                        using (var mediaStorageDir = new File(dir, ""))
                        {
                            if (!mediaStorageDir.Exists())
                            {
                                if (!mediaStorageDir.Mkdirs())
                                {
                                    throw new System.IO.IOException("Couldn't create directory, have you added the WRITE_EXTERNAL_STORAGE permission?");
                                }
                            }
                        }
                    }
                }
                catch (System.IO.IOException ex)
                {
                    // A directory failure is only written to the console, and the intent is still
                    // built and sent.
                    System.Console.WriteLine(ex);
                }

                // FileProvider turns the file into a content URI that the camera app may write to;
                // the authority string has to match the provider declared in the app manifest.
                var photoURI = FileProvider.GetUriForFile(MainActivity.ActivityContext,
                                                          "com.fennolin.MetabolicBalancer.fileprovider",
                                                          cameraFile);
                // ExtraOutput makes the camera write the full-size picture to that URI rather than
                // returning a thumbnail.
                takePictureIntent.PutExtra(MediaStore.ExtraOutput, photoURI);
                ((Activity)MainActivity.ActivityContext).StartActivityForResult(takePictureIntent, 0);
            }
        }

        public void LaunchGallery(FileFormatEnum fileType,string imageId)
        {
            Intent gallery_intent = new Intent();
            // Any image MIME type is accepted, and the chooser lists every app that handles
            // ActionGetContent for it.
            gallery_intent.SetType("image/*");
            if (imageId != null)
            {
                // The file name extra is attached only when an id is given, using the same
                // id-dot-enum-name form as the camera file.
                gallery_intent.PutExtra("fileName", imageId + "." + fileType.ToString());
            }
            gallery_intent.SetAction(Intent.ActionGetContent);
            ((Activity)MainActivity.ActivityContext).StartActivityForResult(Intent.CreateChooser(gallery_intent, "Select photo"), 1);
        }

        public void SaveImage(FileFormatEnum imageType, string imageId = null)
        {
            // Does nothing when MainActivity holds no current image; only the image and the id are
            // passed on, not imageType.
            if (MainActivity.CurrentImage != null)
            {
                MainActivity.SavePictureToDisk(MainActivity.CurrentImage, imageId);
            }
        }

        public bool FileExist(string filepath)
        {
            return System.IO.File.Exists(filepath) ? true : false;
        }

    }
}
