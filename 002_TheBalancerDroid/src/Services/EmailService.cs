/*
 * Sends mail on Android by building an ACTION_SEND_MULTIPLE intent with recipients, subject, an
 * HTML-derived body and a list of attachment URIs, then starting it from the current activity.
 * CanSendEmail resolves a probe intent against the package manager, and CreateEmail checks it
 * first; when no app can take the intent, an alert dialog is shown instead. Attachments are
 * matched by name. Known CSV names are written from csvData into a cache subfolder and shared
 * through a FileProvider. Other names are either file paths or drawable images, which getImage
 * writes out as files on external storage. The assembly attribute registers the class with the
 * Xamarin.Forms DependencyService.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TheBalancer.Services;
using Android.Content;
using Xamarin.Forms;
using Android;
using Android.Net;
using Android.Text;
using Android.Graphics;
using System.IO;
using Android.OS;
using Android.Support.V4.Content;
using TheBalancer.Controller;
using Path = System.IO.Path;

[assembly: Dependency(typeof(TheBalancer.Droid.Services.EmailService))]
namespace TheBalancer.Droid.Services
{
    public class EmailService : IEmailService
    {
        public bool CanSendEmail
        {
            get
            {
                // A new probe intent is built on every read. The message/rfc822 type limits the
                // match to apps that handle mail.
                var email = new Intent(Intent.ActionSendMultiple);
                email.SetType("message/rfc822");
                return CanSend(email);
            }
        }

        private bool CanSend(Intent emailIntent)
        {
            var pm = global::Xamarin.Forms.Forms.Context.PackageManager;
            // ResolveActivity returns null when no installed activity matches the intent, so false
            // means no mail app is available.
            return (emailIntent.ResolveActivity(pm) != null);
        }

        public void CreateEmail(List<string> emailAddresses, List<string> ccs, string subject, string body, string htmlBody, IEnumerable<string> attachments, Dictionary<string, string> csvData = null)
        {
            if (CanSendEmail)
            {
                Intent email = new Intent(Intent.ActionSendMultiple);                
                email.SetType("text/html");

                // A null or empty list adds no extra, so the intent then carries no To or Cc
                // addresses.
                if((emailAddresses?.Count ?? 0) > 0)
                {
                    email.PutExtra(Intent.ExtraEmail, emailAddresses.ToArray());
                }
                if((ccs?.Count ?? 0) > 0)
                {
                    email.PutExtra(Intent.ExtraCc, ccs.ToArray());
                }

                // Html.FromHtml turns the HTML markup into styled text, and that styled text is
                // what goes into ExtraText as the body.
                var html = Android.Text.Html.FromHtml(htmlBody);

                email.PutExtra(Intent.ExtraSubject, subject);
                email.PutExtra(Intent.ExtraText, html);

                // URIs are collected as IParcelable so the list can be passed to
                // PutParcelableArrayListExtra.
                List<IParcelable> uris = new List<IParcelable>();

                if (attachments != null)
                {
                    foreach (var attachment in attachments)
                    {
                        if(attachment.Equals("Item.csv"))
                        {
                            // The stamp uses underscores instead of a colon between hours and
                            // minutes, so it can be part of a file name. The Replace below turns
                            // the name Item.csv into Item_<stamp>.csv.
                            string filename = DateTime.Now.ToString("MM-dd-yyyy hh_mm tt");
                            var root = global::Xamarin.Forms.Forms.Context.CacheDir.ToString();
                            var path = Path.Combine(root, "NewDirectory");
                            if (!Directory.Exists(path))
                            {
                                Directory.CreateDirectory(path);
                            }
                            var csvPath = Path.Combine(path, "Item.csv");
                            csvPath = csvPath.Replace("Item", "Item_" + filename);
                            // Removes the file because we will overwrite it. Not sure if this is even necessary
                            if (File.Exists(csvPath))
                            {
                                File.Delete(csvPath);
                            }

                            // csvData must be non-null and hold the key ItemCSV, or the indexer
                            // throws before any intent is started.
                            File.WriteAllText(csvPath, csvData["ItemCSV"]);
                            Android.Net.Uri uri = FileProvider.GetUriForFile(global::Xamarin.Forms.Forms.Context, "com.fennolin.MetabolicBalancer.fileprovider", new Java.IO.File(csvPath));
                            uris.Add(uri);
                        }
                        else if (attachment.Equals("MB_DietaryLogDetail.csv"))
                        {
                            var root = global::Xamarin.Forms.Forms.Context.CacheDir.ToString();
                            var path = Path.Combine(root, "NewDirectory");
                            if (!Directory.Exists(path))
                            {
                                Directory.CreateDirectory(path);
                            }
                            var csvPath = Path.Combine(path, "MB_DietaryLogDetail.csv");
                            // Removes the file because we will overwrite it. Not sure if this is even necessary
                            if (File.Exists(csvPath))
                            {
                                File.Delete(csvPath);
                            }

                            File.WriteAllText(csvPath, csvData["MB_DietaryLogDetail"]);
                            Android.Net.Uri uri = FileProvider.GetUriForFile(global::Xamarin.Forms.Forms.Context, "com.fennolin.MetabolicBalancer.fileprovider", new Java.IO.File(csvPath));
                            uris.Add(uri);
                        }
                        else if (attachment.Equals("MB_DietaryLogSummary.csv"))
                        {
                            var root = global::Xamarin.Forms.Forms.Context.CacheDir.ToString();
                            var path = Path.Combine(root, "NewDirectory");
                            if (!Directory.Exists(path))
                            {
                                Directory.CreateDirectory(path);
                            }
                            var csvPath = Path.Combine(path, "MB_DietaryLogSummary.csv");
                            // Removes the file because we will overwrite it. Not sure if this is even necessary
                            if (File.Exists(csvPath))
                            {
                                File.Delete(csvPath);
                            }

                            File.WriteAllText(csvPath, csvData["MB_DietaryLogSummary"]);
                            Android.Net.Uri uri = FileProvider.GetUriForFile(global::Xamarin.Forms.Forms.Context, "com.fennolin.MetabolicBalancer.fileprovider", new Java.IO.File(csvPath));
                            uris.Add(uri);
                        }
                        else if (attachment.Equals("MB_WellnessLogs.csv"))
                        {
                            var root = global::Xamarin.Forms.Forms.Context.CacheDir.ToString();
                            var path = Path.Combine(root, "NewDirectory");
                            if (!Directory.Exists(path))
                            {
                                Directory.CreateDirectory(path);
                            }
                            var csvPath = Path.Combine(path, "MB_WellnessLogs.csv");
                            // Removes the file because we will overwrite it. Not sure if this is even necessary
                            if (File.Exists(csvPath))
                            {
                                File.Delete(csvPath);
                            }

                            File.WriteAllText(csvPath, csvData["MB_WellnessLogs"]);
                            Android.Net.Uri uri = FileProvider.GetUriForFile(global::Xamarin.Forms.Forms.Context, "com.fennolin.MetabolicBalancer.fileprovider", new Java.IO.File(csvPath));
                            uris.Add(uri);
                        }
                        else if (attachment.Equals("MB_BloodLogs.csv"))
                        {
                            var root = global::Xamarin.Forms.Forms.Context.CacheDir.ToString();
                            var path = Path.Combine(root, "NewDirectory");
                            if (!Directory.Exists(path))
                            {
                                Directory.CreateDirectory(path);
                            }
                            var csvPath = Path.Combine(path, "MB_BloodLogs.csv");
                            // Removes the file because we will overwrite it. Not sure if this is even necessary
                            if (File.Exists(csvPath))
                            {
                                File.Delete(csvPath);
                            }

                            File.WriteAllText(csvPath, csvData["MB_BloodLogs"]);
                            Android.Net.Uri uri = FileProvider.GetUriForFile(global::Xamarin.Forms.Forms.Context, "com.fennolin.MetabolicBalancer.fileprovider", new Java.IO.File(csvPath));
                            uris.Add(uri);
                        }
                        else if (attachment.Equals("MB_PharmaLogs.csv"))
                        {
                            var root = global::Xamarin.Forms.Forms.Context.CacheDir.ToString();
                            var path = Path.Combine(root, "NewDirectory");
                            if (!Directory.Exists(path))
                            {
                                Directory.CreateDirectory(path);
                            }
                            var csvPath = Path.Combine(path, "MB_PharmaLogs.csv");
                            // Removes the file because we will overwrite it. Not sure if this is even necessary
                            if (File.Exists(csvPath))
                            {
                                File.Delete(csvPath);
                            }

                            File.WriteAllText(csvPath, csvData["MB_PharmaLogs"]);
                            Android.Net.Uri uri = FileProvider.GetUriForFile(global::Xamarin.Forms.Forms.Context, "com.fennolin.MetabolicBalancer.fileprovider", new Java.IO.File(csvPath));
                            uris.Add(uri);
                        }
                        else if(App.SelectedRecipeMealUserId > 0)
                        {
                            if (attachment.Equals("recipes_top_blur.jpg") || attachment.Equals("meals_top_blur.jpg"))
                            {
                                uris.Add(getImage(attachment));
                            }
                            else
                            {
                                Java.IO.File file = new Java.IO.File(attachment);
                                file.SetReadable(true, false);
                                Android.Net.Uri uri = Android.Net.Uri.FromFile(file);
                                uris.Add(uri);
                            }
                        }
                        else
                        {
                            uris.Add(getImage(attachment));
                        }
                    }
                }

                // Each SetType replaces the previous type, so the intent is sent with
                // message/rfc822, the last one set.
                email.SetType("text/plain");
                email.PutParcelableArrayListExtra(Intent.ExtraStream, uris);
                email.AddFlags(ActivityFlags.GrantReadUriPermission);
                email.SetType("message/rfc822");

                var activity = (Android.App.Activity)global::Xamarin.Forms.Forms.Context;
                // The request code 1000 identifies this request if the activity handles the
                // result.
                activity.StartActivityForResult(email, 1000);
            }
            else
            {
                // The alert is built on MainActivity.ActivityContext and shown through
                // BeginInvokeOnMainThread, because dialogs must be shown on the UI thread.
                var emailAlert = new Android.App.AlertDialog.Builder(MainActivity.ActivityContext);
                emailAlert.SetTitle("Mail not supported");
                emailAlert.SetMessage("Can't send mail from this device");
                emailAlert.SetPositiveButton("OK", (item, ev) =>
                {
                //Do Nothing
            });
                Xamarin.Forms.Device.BeginInvokeOnMainThread(() =>
                {
                    emailAlert.Create().Show();
                });
            }
        }

        /// <summary>
        /// Turns a drawable name into a shareable file. The extension is stripped to get the field
        /// name in Resource.Drawable, and the constant id is read by reflection and decoded into a
        /// bitmap. For example, meals_top_blur.jpg becomes the field meals_top_blur, and the bitmap
        /// is saved under the original name in NewDirectory/Images. A name with no matching field
        /// makes GetField return null, so GetValue throws.
        /// </summary>
        private Android.Net.Uri getImage(string image)
        {
                string name = image.Replace(".jpg", "").Replace(".png", "");
                int id = (int)typeof(Resource.Drawable).GetField(name).GetValue(null);
                var bitmap = BitmapFactory.DecodeResource(global::Xamarin.Forms.Forms.Context.Resources, id);

               var sd = Android.OS.Environment.ExternalStorageDirectory;
                string folderPath = Path.Combine(sd.ToString(), "NewDirectory/Images");

                if (!Directory.Exists(folderPath))
                    Directory.CreateDirectory(folderPath);

                string uriPath = Path.Combine(folderPath, image);
                FileStream fileStream = new FileStream(uriPath, FileMode.Create);
                // The bitmap is always written as PNG, whatever extension the name has.
                // FileMode.Create above replaces any file already at that path.
                bitmap.Compress(Bitmap.CompressFormat.Png, 100, fileStream);
                fileStream.Close();

                if (!File.Exists(uriPath))
                    File.Copy(image, uriPath);

                Java.IO.File file = new Java.IO.File(uriPath);
                file.SetReadable(true, false);

                return Android.Net.Uri.FromFile(file);
        }
    }
}
