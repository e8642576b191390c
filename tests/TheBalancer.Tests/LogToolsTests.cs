/*
 * Checks the three tools under the Balancer page's share icon: exporting logs to a mail with CSV
 * attachments, graphing days against the user's targets, and deleting chosen kinds of log over a
 * range. Log enters one value on a log page, optionally in another unit and at a picked time, then
 * returns to the Balancer page so a test can log several values in a row. Exported files are read
 * from the outbox inside the device folder, where each mail gets its own numbered folder.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Xunit;

namespace TheBalancer.Tests
{
    /// <summary>Jobs 44-46: export, graph and delete logs, from Home → Balancer → the share icon's "Actions" sheet.</summary>
    public class LogToolsTests
    {
        // The same day of two past years, both within the date-time picker's years.
        static readonly DateTime Earlier = new DateTime(DateTime.Today.Year - 2, 3, 14), Later = Earlier.AddYears(1);

        /// <summary>On the Balancer page: opens a log page, types the value (in the unit given), picks the time (now when null), saves and comes back.</summary>
        static void Log(Device device, string page, string field, string value, DateTime? at = null, string unit = null)
        {
            device.Do("tap " + page);
            device.Do($"type {field} {value}");
            if (unit != null) device.Do("segment " + unit);
            if (at != null) device.PickLogTime(at.Value, "8 00 AM");
            device.Do("tap Save");
            // Two backs: first from the saved list to the log page, then to the Balancer page.
            device.Do("back");
            device.Do("back");
        }

        [Fact]
        public void ExportMailsTheFiveCsvFilesWithTheLogsOfTheRangeOneRowADay()
        {
            using var device = new Device();
            device.Do("tap Balancer");
            foreach (var day in new[] { Earlier, Later })
            {
                Log(device, "Log Blood Level", "bloodLevelValue", "6", day);
                Log(device, "Log Kuvan Intake", "tabletsConsumedValue", "2", day);
            }
            device.Do("tap share_icon.png");
            device.Do("answer Export Logs");
            // The export covers all users, and the end of the range is left as the page sets it.
            device.Do("switch SwitchExportForAllUsers on");
            device.Do("tap lblFromDate");
            // The start date is typed month-first as the first day of the earlier year, so both
            // logged days fall within the range.
            device.Do("date 01/01/" + Earlier.Year);
            Assert.Contains("mail: Metabolic Balancer for PKU Export (5 attachments", device.Do("tap OK"));

            var mail = Path.Combine(device.Folder, "outbox", "mail-001");
            // The mail folder holds six files, while the message counts five attachments.
            Assert.Equal(6, Directory.GetFiles(mail).Length);
            // The logs go to the mail app from the app's private storage, and are not kept once it is done.
            Assert.Empty(Directory.GetFiles(device.Folder, "*.csv", SearchOption.AllDirectories).Where(f => !f.StartsWith(Path.Combine(device.Folder, "outbox"))));
            var blood = File.ReadAllLines(Path.Combine(mail, "MB_BloodLogs.csv"));
            // After the header, rows come newest day first; blood is written as 6 and as 360, the
            // µmol/l figure, and the tablet file as 200 mg and 2 tablets.
            Assert.Equal(new[] { $"\"Fennolin User\",{Later:MM/dd/yyyy}, 8:00 AM,6,360 ", $"\"Fennolin User\",{Earlier:MM/dd/yyyy}, 8:00 AM,6,360 " }, blood.Skip(1));
            var kuvan = File.ReadAllLines(Path.Combine(mail, "MB_PharmaLogs.csv"));
            Assert.Equal(new[] { $"\"Fennolin User\",{Later:MM/dd/yyyy}, 8:00 AM,200,2 ", $"\"Fennolin User\",{Earlier:MM/dd/yyyy}, 8:00 AM,200,2 " }, kuvan.Skip(1));
        }

        [Fact]
        public void GraphShowsTheDaysAsPercentagesOfTheTargetsOnceTheyAreSet()
        {
            using var device = new Device();
            device.Do("tap Balancer");
            device.Do("tap share_icon.png");
            device.Do("answer Graph Logs");
            var graph = device.Do("tap Ok");
            // Without targets for the user, the page warns and draws no tablet plot.
            Assert.Contains("One or more plots cannot be drawn because the prescribed values for this user are not set up.", graph);
            Assert.DoesNotContain("Kuvan:", graph);
            device.Do("answer OK");

            device.Do("tap Home");
            device.Do("tap Users");
            device.Do("row 1");
            device.Do("tap Edit");
            // Sets the user's targets; the 400 mg tablet target is what the 75.0 below is a
            // percentage of.
            foreach (var target in new[] { "txtProteinIntake 10", "txtPEIntake 40", "txtKuvanIntake 400", "txtCalorieTarget 2000" })
                device.Do("type " + target);
            device.Do("tap Save");
            device.Do("tap Home");
            device.Do("tap Balancer");
            Log(device, "Log Kuvan Intake", "tabletsConsumedValue", "3");
            // Logged in µmol/l, so the app converts the value before comparing it with the target.
            Log(device, "Log Blood Level", "bloodLevelValue", "360", unit: "µmole / l");
            device.Do("tap share_icon.png");
            device.Do("answer Graph Logs");
            graph = device.Do("tap Ok");
            // 300 mg of a 400 mg target; 360 µmole/l is 6 mg/dl, of 6.
            Assert.Matches(@"Kuvan: [\d/]+ 12:00:00\WAM = 75\.0", graph);
            Assert.Matches(@"Blood Level: [\d/]+ 12:00:00\WAM = 100[;.]", graph);
            // No food was logged, so the calories series is empty.
            Assert.Contains("Calories: ; ", graph);
            Assert.DoesNotContain("prescribed values", graph);
        }

        [Fact]
        public void DeleteRemovesTheChosenKindsOfLogsOfTheRangeOnlyOnContinue()
        {
            using var device = new Device();
            device.Do("tap Balancer");
            Log(device, "Log Blood Level", "bloodLevelValue", "6");
            Log(device, "Log Kuvan Intake", "tabletsConsumedValue", "2");
            device.Do("tap share_icon.png");
            device.Do("answer Delete Logs");
            device.Do("switch SwitchBloodLogs on");
            Assert.Contains("You are about to delete a range of", device.Do("tap Go"));
            // Cancel deletes nothing.
            device.Do("answer Cancel");
            Assert.Equal("6.0", device.Stored("blood_log", "bloodlevel"));
            device.Do("tap Go");
            // Continue deletes and returns to the Balancer page; only blood logs were switched on,
            // so the tablet entry remains.
            Assert.Contains("== Balancer ==", device.Do("answer Continue"));
            Assert.Equal("", device.Stored("blood_log", "bloodlevel"));
            Assert.Equal("200.0", device.Stored("kuvan_log", "tabletsconsumed"));
        }

        [Fact]
        public void ADeleteTheDatabaseRefusesKeepsThePageAndTheLogs()
        {
            using var device = new Device();
            device.Do("tap Balancer");
            Log(device, "Log Kuvan Intake", "tabletsConsumedValue", "2");
            device.Refuse("delete", "kuvan_log");
            device.Do("tap share_icon.png", "answer Delete Logs", "switch SwitchPharmaLogs on", "tap Go");
            // The refused delete keeps the Delete page open and leaves the entry in place.
            Assert.Contains("== Delete ==", device.Do("answer Continue"));
            Assert.Equal("200.0", device.Stored("kuvan_log", "tabletsconsumed"));
        }

        [Fact]
        public void ADayFirstPhoneExportsTheLogsOfTheRange()
        {
            using var device = new Device(new Dictionary<string, string> { ["BALANCER_CULTURE"] = "en-GB" });
            device.Do("tap Balancer");
            Log(device, "Log Blood Level", "bloodLevelValue", "6", Earlier);
            device.Do("tap share_icon.png");
            device.Do("answer Export Logs");
            device.Do("tap lblFromDate");
            device.Do("date 01/01/" + Earlier.Year);
            device.Do("tap lblToDate");
            // Range dates are typed month-first even on a day-first phone, and March 14 lies
            // between them.
            device.Do("date 03/20/" + Earlier.Year);
            device.Do("tap OK");
            var blood = File.ReadAllLines(Path.Combine(device.Folder, "outbox", "mail-001", "MB_BloodLogs.csv"));
            // The exported date stays month-first.
            Assert.Equal(new[] { $"\"Fennolin User\",{Earlier:MM/dd/yyyy}, 8:00 AM,6,360 " }, blood.Skip(1));
        }
    }
}
