/*
 * Checks an FTP folder for product update CSV files and imports them into the local item database
 * when the user agrees. getFileList lists the folder and keeps the names that are newer than the
 * last logged import, or all names when nothing is logged yet. If any remain, it waits on
 * ShowAlert. On acceptance, each file is fetched with downloadFile, and its second line is split
 * with SplitCSV and cleaned with RemoveSpecialChars. The item is then updated or added through
 * ItemsController, and each success is written to the FTP log so later checks skip that file.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Net;
using System.Text;
using System.Threading.Tasks;

using TheBalancer.Droid.Services;
using System.Linq;
using Xamarin.Forms;

namespace TheBalancer.Droid.Services
{
    public partial class FTP_Server
    {
        /// <summary>
        /// Address and login are read from environment variables when the instance is created.
        /// Built-in values are used when a variable is unset.
        /// </summary>
        private string FTP_ADDRESS = Environment.GetEnvironmentVariable("FTP_ADDRESS") ?? "ftp://ftp.fennolin.example/updates/";
        private string FTP_USER_NAME = Environment.GetEnvironmentVariable("FTP_USER_NAME") ?? "<FTP_USER_NAME>";
        private string FTP_PASSWORD = Environment.GetEnvironmentVariable("FTP_PASSWORD") ?? "<FTP_PASSWORD>";

        private TheBalancer.Controller.FtpLogController ftpLogController = new TheBalancer.Controller.FtpLogController();
        private TheBalancer.Controller.ItemsController ItemsController = new TheBalancer.Controller.ItemsController();

        /// <summary>
        /// Returns false only when the listing request fails. It returns true when nothing is new
        /// and also after the user answers the dialog. The await lasts until ShowAlert's task
        /// completes, which happens after an accepted import finishes or when the user declines.
        /// </summary>
        public async Task<bool> getFileList()
        {
            List<string> lstFiles = new List<string>();

            try
            {
                FtpWebRequest ftp_request = WebRequest.Create(FTP_ADDRESS) as FtpWebRequest;

                // ListDirectory returns one entry name per line, and the reader loop below
                // collects these names.
                ftp_request.Method = WebRequestMethods.Ftp.ListDirectory;
                ftp_request.Credentials = new NetworkCredential(FTP_USER_NAME, FTP_PASSWORD);
                ftp_request.UsePassive = true;
                ftp_request.UseBinary = true;
                ftp_request.KeepAlive = false;

                // GetResponse is synchronous, so the calling thread is blocked until the listing
                // arrives.
                FtpWebResponse response = ftp_request.GetResponse() as FtpWebResponse;

                Stream stream = response.GetResponseStream();
                StreamReader stream_reader = new StreamReader(stream);
                while (!stream_reader.EndOfStream)
                {
                    lstFiles.Add(stream_reader.ReadLine());
                }

                stream_reader.Close();
                stream.Close();
                response.Close();
            }
            catch(Exception ignored)
            {
                return false;
            }

            if(lstFiles.Count > 0)
            {
                List<string> lstUpdatedRecords = new List<string>();
                // A null or empty value means nothing has been imported, so every listed name
                // counts as new.
                string last_udpated_date = ftpLogController.GetLastUpdatedFtpLogAsync();
                foreach(string file_name in lstFiles)
                {
                    if (string.IsNullOrEmpty(last_udpated_date))
                    {
                        lstUpdatedRecords.Add(file_name);
                    }
                    else if (file_name.Contains("Item") || file_name.Contains(".csv")) 
                    {
                        // The name is reduced to its timestamp by removing Item_ and .csv and
                        // turning underscores back into colons, so hh_mm becomes hh:mm. Any listed
                        // name containing Item or .csv must parse as a date here, because a
                        // FormatException at this point is not caught.
                        DateTime dtFileDate = Convert.ToDateTime(file_name.Replace("Item_", "").Replace(".csv", "").Replace("_", ":"), CultureInfo.InvariantCulture);
                        DateTime dtLastUpdateDate = Convert.ToDateTime(last_udpated_date, CultureInfo.InvariantCulture);
                        // Only files stamped strictly later than the last logged import are
                        // offered.
                        if(dtFileDate > dtLastUpdateDate)
                        {
                            lstUpdatedRecords.Add(file_name);
                        }
                    }
                }
                if(lstUpdatedRecords.Count > 0)
                {
                    await ShowAlert("Product Updates", "Product updates are available from Fennolin. Do you want to download?", lstUpdatedRecords, "Download", "Not now");
                }
            }
            return true;
        }

        /// <summary>
        /// Runs two requests. A size query comes first, with KeepAlive on; then a separate download
        /// request copies the stream in 1024-byte chunks into memory and returns the bytes.
        /// </summary>
        public byte[] downloadFile(string filename)
        {
            byte[] returnbyte = new byte[0];
            try
            {
                FtpWebRequest ftp_size_request = WebRequest.Create(FTP_ADDRESS + "/" + filename) as FtpWebRequest;

                ftp_size_request.Method = WebRequestMethods.Ftp.GetFileSize;
                ftp_size_request.Credentials = new NetworkCredential(FTP_USER_NAME, FTP_PASSWORD);
                ftp_size_request.UsePassive = true;
                ftp_size_request.UseBinary = true;
                ftp_size_request.KeepAlive = true;

                WebResponse size_response = ftp_size_request.GetResponse();
                int fileSize = (int)size_response.ContentLength;
                size_response.Close();

                FtpWebRequest request = WebRequest.Create(FTP_ADDRESS + "/" + filename) as FtpWebRequest;

                request.Method = WebRequestMethods.Ftp.DownloadFile;
                request.Credentials = new NetworkCredential(FTP_USER_NAME, FTP_PASSWORD);
                request.UsePassive = true;
                request.UseBinary = true;
                request.KeepAlive = false;

                FtpWebResponse response = request.GetResponse() as FtpWebResponse;

                Stream stream = response.GetResponseStream();

                MemoryStream memory_stream = new MemoryStream();
                byte[] buffer = new byte[1024];
                while (true)
                {
                    // Read may return fewer bytes than requested, so only that many are written. A
                    // return of 0 marks the end of the stream.
                    int bytes = stream.Read(buffer, 0, buffer.Length);
                    if (bytes == 0)
                        break;
                    memory_stream.Write(buffer, 0, bytes);
                }
                returnbyte = memory_stream.ToArray();

                stream.Close();
                memory_stream.Close();
                response.Close();
            }
            catch(Exception)
            {
                // The caller shows the failure: an empty array would pass for the file's content.
                throw;
            }
            
            return returnbyte;
        }

        /// <summary>
        /// Returns a task that completes with 1 after an accepted import has run and its summary
        /// dialog is queued, or with 0 when the user declines. TrySetResult keeps a second
        /// completion from throwing.
        /// </summary>
        private Task<int> ShowAlert(string title, string message, List<string> lstFiles, string dialogPositiveBtnLabel, string dialogNegativeBtnLabel)
        {
            var taskSource = new TaskCompletionSource<int>();
            var alert = new Android.App.AlertDialog.Builder(MainActivity.ActivityContext);
            alert.SetTitle(title);
            alert.SetMessage(message);
            alert.SetPositiveButton(dialogPositiveBtnLabel, (senderAlert, args) =>
            {
                // The downloads and the database work run off the UI thread; the result is shown on it.
                Task.Run(async () =>
                {
                    string result = null;
                    try
                    {
                        foreach (string filename in lstFiles)
                        {
                            byte[] fileResults = downloadFile(filename);
                            // Only the line at index 1, the one after the header, is read, so each
                            // file carries one item. The fields used are: 0 category, 1
                            // subcategory, 2 brand, 3 name, 4 to 7 decimal amounts, and 8 to 10
                            // text. A short line throws IndexOutOfRangeException, and the catch
                            // below handles it.
                            string[] itemInformation = SplitCSV(Encoding.UTF8.GetString(fileResults).Split('\n')[1]);
                            string itemName = RemoveSpecialChars(itemInformation[3]);
                    
                            // The lookup by cleaned name decides the path: a found item is updated
                            // in place, and otherwise a new one is added.
                            TheBalancer.Model.Items item = ItemsController.GetItemByNameAsync(itemName);

                            int category_id = ItemsController.GetItemCategoryId(RemoveSpecialChars(itemInformation[0]));
                            // The subcategory lookup needs the category id, so the category must
                            // be resolved first.
                            int sub_category_id = ItemsController.GetItemSubCategoryId(category_id, RemoveSpecialChars(itemInformation[1]));
                            int brand_id = ItemsController.GetItemBrandId(RemoveSpecialChars(itemInformation[2]));
                            // The import time, not the file's own stamp, is logged, and this is
                            // the value getFileList later compares against. It uses invariant
                            // culture in the hh:mm form that Convert.ToDateTime parses there.
                            string crateDatetime = DateTime.Now.ToString("MM-dd-yyyy hh:mm tt", CultureInfo.InvariantCulture);

                            if (item != null)
                            {
                                item.Item_CatId = category_id;
                                item.Item_Sub_CatId = sub_category_id;
                                item.Brand_Id = brand_id;
                                item.Item_Name = itemName;
                                item.Amount_Phe = decimal.Parse(itemInformation[4]);
                                item.Cal_Amount = decimal.Parse(itemInformation[5]);
                                item.Protein_Amount = decimal.Parse(itemInformation[6]);
                                item.Serving_Amount = decimal.Parse(itemInformation[7]);
                                item.Serving_Size_Desc = RemoveSpecialChars(itemInformation[8]);
                                item.Serving_Size_Description = RemoveSpecialChars(itemInformation[9]);
                                item.Is_Favorite = RemoveSpecialChars(itemInformation[10]);
                                var returnItem = ItemsController.UpdateItemAsync(item);
                                await returnItem;
                                if (returnItem.Exception == null)
                                {
                                    // Each success adds a line to the summary, and the file is
                                    // logged only after its item was saved.
                                    result = result + "'" + item.Item_Name + "' updated. \n";
                                    await ftpLogController.AddFtpLogAsync(filename, crateDatetime);
                                }

                            }
                            else
                            {
                                var returnItem = ItemsController.AddItemAsync(category_id, sub_category_id, brand_id, itemName, decimal.Parse(itemInformation[4]), decimal.Parse(itemInformation[5]), decimal.Parse(itemInformation[6]), decimal.Parse(itemInformation[7]), RemoveSpecialChars(itemInformation[8]), RemoveSpecialChars(itemInformation[9]), RemoveSpecialChars(itemInformation[10]));
                                await returnItem;
                                if (returnItem.Exception == null)
                                {
                                    result = result + "'" + itemName + "' added. \n";
                                    await ftpLogController.AddFtpLogAsync(filename, crateDatetime);
                                }
                            }

                        }
                    }
                    catch (Exception ex)
                    {
                        // A failed download or update ends the import and is shown after what was done.
                        result = result + "Unable to update \n" + ex.Message;
                    }

                    // The summary lists every item saved before any failure. It is shown through
                    // BeginInvokeOnMainThread because this code runs on a pool thread.
                    var itemAlert = new Android.App.AlertDialog.Builder(MainActivity.ActivityContext);
                    itemAlert.SetTitle("Product Updates");
                    itemAlert.SetMessage(result);
                    itemAlert.SetPositiveButton("OK", (item, ev) =>
                    {
                            //Do Nothing
                        });
                    Xamarin.Forms.Device.BeginInvokeOnMainThread(() =>
                    {
                        itemAlert.Create().Show();
                    });
                    // The task is completed after the summary is queued, so getFileList resumes
                    // only after the whole import.
                    taskSource.TrySetResult(1);
                });
            });
            alert.SetNegativeButton(dialogNegativeBtnLabel, (senderAlert, args) =>
            {
                taskSource.TrySetResult(0);
            });
            Xamarin.Forms.Device.BeginInvokeOnMainThread(() =>
            {
                alert.Create().Show();
            });
            return taskSource.Task;
        }

        /// <summary>
        /// Removes every double quote from the field, for example "Cheese, cheddar" in quotes
        /// becomes Cheese, cheddar. A null argument throws at Contains.
        /// </summary>
        public string RemoveSpecialChars(string str)
        {
            string[] chars = new string[] { "\"" };

            for (int ix = 0; ix < chars.Length; ix++)
            {
                if (str.Contains(chars[ix]))
                    str = str.Replace(chars[ix], "");
            }
            return str;
        }

        // A field keeps its quotes (RemoveSpecialChars strips them); commas inside quotes do not split.
        private string[] SplitCSV(string line)
        {
            // The lookahead splits only at commas followed by an even number of quotes up to the
            // end of the line. For example, the line a,"b,c",d gives a, "b,c" and d. The trailing
            // \r is trimmed first so files with CRLF line endings parse the same way.
            return System.Text.RegularExpressions.Regex.Split(line.TrimEnd('\r'), ",(?=(?:[^\"]*\"[^\"]*\")*[^\"]*$)");
        }
    }
}
