/*
 * Runs the app against the fixture's FTP server. It checks the update offer shown at start, what a
 * download adds or replaces in the product lists, and how failed downloads and refused database
 * writes are reported. A Device built with an earlier device's Folder starts the app again on the
 * same data; that is how these tests see the last download remembered between starts. Prompted
 * waits for the offer, which comes from a check running alongside start-up. Breads reads the bread
 * category to see which products are present.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Threading;
using Xunit;

namespace TheBalancer.Tests
{
    public class FtpUpdatesTest
    {
        [Fact]
        public void AtStartProductUpdatesAreOfferedAndDownloadAddsAndUpdatesOnlyNewerFiles()
        {
            using var ftp = new FtpServerFixture();
            using var device = new Device(ftp.Settings);

            // Declining leaves the products as they were, so the next start offers the same files
            // again.
            Prompted(device).Do("answer Not now");
            Assert.DoesNotContain("Bagel", Breads(device));
            device.Do("quit");

            // Passing the same Folder restarts the app on the data kept by the first device.
            var again = Prompted(new Device(ftp.Settings, device.Folder));
            Assert.Contains("'Low Protein White Bread' updated.", again.Do("answer Download"));
            Assert.Contains("'Low Protein Bagel, plain' added.", again.Screen);
            again.Do("answer OK");
            Assert.Contains("LoPro Kitchen | Low Protein Bagel, plain", Breads(again));
            // The updated bread now shows the serving size from the downloaded file.
            Assert.Contains("Serving Size: 1 slice (35 g)", again.Do("tap Low Protein White Bread"));
            again.Do("quit");

            // The copy's name is stamped a day after now, which makes it later than the last
            // download, so only it is offered at the next start; its content is the file holding
            // the bagel, so the bagel is updated and the white bread is left alone.
            var newer = DateTime.Now.AddDays(1).ToString("MM-dd-yyyy hh_mm tt", CultureInfo.InvariantCulture);
            File.Copy(Path.Combine(ftp.Folder, "Item_06-01-2024 09_15 PM.csv"), Path.Combine(ftp.Folder, "Item_" + newer + ".csv"));
            var third = Prompted(new Device(ftp.Settings, device.Folder));
            Assert.DoesNotContain("White Bread", third.Do("answer Download"));
            Assert.Contains("'Low Protein Bagel, plain' updated.", third.Screen);
            third.Do("quit");
        }

        [Fact]
        public void AFileThatCanNoLongerBeDownloadedIsReportedAndTheAppGoesOn()
        {
            using var ftp = new FtpServerFixture();
            using var device = new Device(ftp.Settings);
            Prompted(device);
            // The maker takes the file off the server between the offer and the tap.
            File.Delete(Path.Combine(ftp.Folder, "Item_05-01-2024 10_30 AM.csv"));
            var result = device.Do("answer Download");
            // The server answers the request for the missing file with FTP error 550, which the
            // app shows after its own message.
            Assert.Contains("Unable to update \nThe remote server returned an error: (550)", result);
            Assert.DoesNotContain("White Bread", result);
            // After OK the app carries on to its welcome page.
            Assert.Contains("Welcome to the Metabolic Balancer App", device.Do("answer OK"));
        }

        [Fact]
        public void AnUpdateTheDatabaseRefusesIsReportedAndItsFileNotLoggedAsDone()
        {
            using var ftp = new FtpServerFixture();
            using var device = new Device(ftp.Settings);
            Prompted(device);
            // The database is made to refuse updates of items, and the test expects that refusal
            // to surface as a disk I/O error.
            device.Refuse("update", "items");
            var result = device.Do("answer Download");
            Assert.Contains("Unable to update \n", result);
            Assert.Contains("disk I/O error", result);
            Assert.DoesNotContain("White Bread' updated", result);
            // A file whose update failed is not recorded in ftp_log.
            Assert.DoesNotContain("Item_05-01-2024 10_30 AM.csv", device.Stored("ftp_log", "filename"));
        }

        [Fact]
        public void OnADayFirstPhoneAFileNewerThanTheLastDownloadIsOffered()
        {
            using var ftp = new FtpServerFixture();
            var settings = new Dictionary<string, string>(ftp.Settings) { ["BALANCER_CULTURE"] = "en-GB" };
            using var device = new Device(settings);
            Prompted(device).Do("answer Download");
            device.Do("quit");

            // Month 01, day 13, of next year: read day-first, 13 would be no month, and the year
            // places the file after the first download.
            File.Copy(Path.Combine(ftp.Folder, "Item_06-01-2024 09_15 PM.csv"), Path.Combine(ftp.Folder, $"Item_01-13-{DateTime.Today.Year + 1} 10_00 AM.csv"));
            var again = Prompted(new Device(settings, device.Folder));
            Assert.Contains("'Low Protein Bagel, plain' updated.", again.Do("answer Download"));
            Assert.DoesNotContain("White Bread", again.Screen);
            again.Do("quit");
        }

        /// <summary>The update check runs beside the start, so its prompt may come a little after the first screen.</summary>
        static Device Prompted(Device device)
        {
            // Up to 50 checks 200 ms apart, about ten seconds in all; each screen command
            // refreshes device.Screen.
            for (var tries = 0; !device.Screen.Contains("=== Product Updates ===") && tries < 50; tries++)
            {
                Thread.Sleep(200);
                device.Do("screen");
            }
            // The test fails here if the offer never came.
            Assert.Contains("Product updates are available from Fennolin. Do you want to download?", device.Screen);
            return device;
        }

        static string Breads(Device device)
        {
            device.Do("tap Products");
            device.Do("tap Low Protein Foods");
            return device.Do("tap Low Protein Breads");
        }
    }
}
