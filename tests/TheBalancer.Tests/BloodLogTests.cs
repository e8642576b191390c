/*
 * Tests blood phe readings on the device, going Home, then Balancer, then Log Blood Level, and
 * checks both the printed log list and the rows in blood_log. The list shows each reading in mg/dl
 * and µmole/l at 60 to 1, so 6 mg/dl is 360 µmole/l. The tests cover the required value, one
 * reading per day, editing and deleting, and writes the database refuses through triggers. They
 * also run under zh-CN and en-GB cultures.
 */
using System;
using System.Globalization;
using System.Collections.Generic;
using Xunit;

namespace TheBalancer.Tests
{
    /// <summary>Jobs 36-39: blood phe readings, driven on the device from Home.</summary>
    public class BloodLogTests
    {
        /// <summary>
        /// Set once when the class loads; a day other than today lets a second reading exist
        /// without the one-per-day refusal.
        /// </summary>
        static readonly DateTime Yesterday = DateTime.Today.AddDays(-1);

        /// <summary>Home → Balancer → "Log Blood Level", the value in the given unit, Save.</summary>
        static Device Logged(string value, string unit = "mg / dl")
        {
            // The device is handed back undisposed; each caller's using statement disposes it.
            var device = new Device();
            device.Do("tap Balancer");
            device.Do("tap Log Blood Level");
            device.Do("type bloodLevelValue " + value);
            // Picks the unit segment; the default "mg / dl" stores the value as typed.
            device.Do("segment " + unit);
            device.Do("tap Save");
            return device;
        }

        [Fact]
        public void ReadingIsSavedWithItsUnitAndTimeButNotEmptyNorTwiceADay()
        {
            using var device = new Device();
            device.Do("tap Balancer");
            device.Do("tap Log Blood Level");
            // Saving with no value brings up an alert, which "answer OK" dismisses before the
            // value is typed.
            Assert.Contains("Blood Level is required", device.Do("tap Save"));
            device.Do("answer OK");
            device.Do("type bloodLevelValue 6");
            device.PickLogTime(Yesterday, "9 05 PM");
            // 6 mg/dl lists as 360 µmole/l (6 × 60), with a zero-padded hour, while the stored
            // date stays month first with an unpadded hour ("9:05 PM").
            Assert.Contains("#1 " + Yesterday.ToString("MM/dd/yyyy") + " 09:05 PM | 6 | 360 |", device.Do("tap Save"));
            Assert.Equal("6.0 mg " + Yesterday.ToString("MM/dd/yyyy") + " 9:05 PM", device.Stored("blood_log", "bloodlevel", "bloodlevelunit", "logfordate"));
            // A second save for the date already stored is refused.
            device.Do("back");
            Assert.Contains("Blood level entry already exist for this date.", device.Do("tap Save"));
        }

        [Fact]
        public void ViewLogsShowsAReadingInBothUnits()
        {
            using var device = Logged("360", "µmole / l");
            device.Do("back");
            device.Do("back");
            device.Do("tap Log Blood Level");
            // 360 µmole/l is 360 / 60 = 6 mg/dl.
            Assert.Contains(" | 6 | 360 |", device.Do("tap View Logs"));
            // The value is stored as entered, 360 not 6, and the unit column holds "mole".
            Assert.Equal("360.0 mole", device.Stored("blood_log", "bloodlevel", "bloodlevelunit"));
        }

        [Fact]
        public void EditingAReadingShowsTheNewValueButRefusesADayThatHasOne()
        {
            // Today's reading comes first; the next steps add one for yesterday.
            using var device = Logged("6");
            device.Do("back");
            device.PickLogTime(Yesterday, "9 05 PM");
            device.Do("tap Save");
            // The edit page opens with the stored 6 in the entry.
            Assert.Contains("entry \"\": 6", device.Do("row 1"));
            device.Do("type bloodLevelValue 7.5");
            // 7.5 mg/dl lists as 7.5 × 60 = 450.0 µmole/l.
            Assert.Contains(" | 7.5 | 450.0 |", device.Do("tap Save"));
            Assert.Equal("7.5 mg,6.0 mg", device.Stored("blood_log", "bloodlevel", "bloodlevelunit"));
            device.Do("row 2");
            // Moving the other reading onto today, which already has one, must be refused.
            device.PickLogTime(DateTime.Today, "9 05 AM");
            Assert.Contains("Blood level entry already exist for this date.", device.Do("tap Save"));
        }

        [Fact]
        public void DeletingAReadingAfterTheConfirmationRemovesIt()
        {
            using var device = Logged("6");
            device.Do("row 1");
            Assert.Contains("You are about to remove this log item.", device.Do("tap Delete Log Item"));
            // group_concat over no rows gives NULL, which Stored turns into "", so the table is
            // empty after Continue.
            Assert.DoesNotContain("#1", device.Do("answer Continue"));
            Assert.Equal("", device.Stored("blood_log", "logid"));
        }

        [Fact]
        public void ASaveOrDeleteTheDatabaseRefusesKeepsThePageAndSaysSo()
        {
            using var device = new Device();
            device.Do("tap Balancer", "tap Log Blood Level", "type bloodLevelValue 6");
            // Each refusal is a trigger that aborts the write with "disk I/O error", the text the
            // alert is expected to show.
            device.Refuse("insert", "blood_log");
            Assert.Matches("Unable to save \n.*disk I/O error", device.Do("tap Save"));
            // After the failed insert, OK leaves the user on the New Log page with the entry still
            // open.
            Assert.Contains("== New Log ==", device.Do("answer OK"));
            // Removing the insert trigger lets the next save through, so an update and a delete
            // can be refused afterwards.
            device.Sql("drop trigger refuse_insert");
            device.Do("tap Save", "row 1", "type bloodLevelValue 7");
            device.Refuse("update", "blood_log");
            Assert.Matches("Unable to save \n.*disk I/O error", device.Do("tap Save"));
            device.Do("answer OK");
            device.Refuse("delete", "blood_log");
            device.Do("tap Delete Log Item");
            Assert.Matches("Unable to delete \n.*disk I/O error", device.Do("answer Continue"));
            // After a refused delete the Edit Log page stays open.
            Assert.Contains("== Edit Log ==", device.Do("answer OK"));
            // Still 6.0: neither the refused update to 7 nor the refused delete reached the table.
            Assert.Equal("6.0", device.Stored("blood_log", "bloodlevel"));
        }

        [Fact]
        public void OnAPhoneInChineseTheDateTimePickerOffersTheDays()
        {
            // Chinese month names such as "一月" (January) are shorter than three letters.
            using var device = new Device(new Dictionary<string, string> { ["BALANCER_CULTURE"] = "zh-CN" });
            device.Do("tap Balancer", "tap Log Blood Level");
            Assert.Contains("8:30 AM", device.PickLogTime(DateTime.Today, "8 30 AM"));
        }

        [Fact]
        public void ADayFirstPhoneListsAndOpensAReadingOfADayAboveTwelve()
        {
            // Last year, so the date is in the past; 14 cannot be a month, so reading the
            // month-first text "03/14/…" day first would fail.
            var march14 = new DateTime(DateTime.Today.Year - 1, 3, 14);
            using var device = new Device(new Dictionary<string, string> { ["BALANCER_CULTURE"] = "en-GB" });
            device.Do("tap Balancer");
            device.Do("tap Log Blood Level");
            device.Do("type bloodLevelValue 6");
            device.PickLogTime(march14, "9 05 PM");
            // The stored text is month first; en-GB writes "pm".
            var shown = march14.ToString("MM/dd/yyyy", CultureInfo.InvariantCulture) + " 09:05 pm";
            Assert.Contains("#1 " + shown + " | 6 | 360 |", device.Do("tap Save"));
            var edit = device.Do("row 1");
            Assert.Contains("entry \"\": 6", edit);
            Assert.Contains(shown, edit);
        }
    }
}
