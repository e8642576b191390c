/*
 * Drives the tablet intake log from the Balancer page: a new entry, the list of days, a day's
 * entries, an entry's edit page and its delete. Logged starts a fresh device, saves a number of
 * tablets at the current time and leaves the device on the list of days. There, row 1 opens the
 * newest day, and row 1 on that page opens its first entry. Tablets are shown and stored as
 * milligrams at 100 mg each. Stored reads back database rows, and Refuse makes the database fail a
 * kind of statement so the error paths can be checked.
 */
using System;
using System.Globalization;
using System.Collections.Generic;
using Xunit;

namespace TheBalancer.Tests
{
    /// <summary>Jobs 40-43: Kuvan tablets taken, driven on the device from Home.</summary>
    public class KuvanTests
    {
        static readonly DateTime Yesterday = DateTime.Today.AddDays(-1);

        /// <summary>Home → Balancer → "Log Kuvan Intake", the tablets, Save.</summary>
        static Device Logged(string tablets)
        {
            var device = new Device();
            device.Do("tap Balancer");
            device.Do("tap Log Kuvan Intake");
            device.Do("type tabletsConsumedValue " + tablets);
            device.Do("tap Save");
            return device;
        }

        [Fact]
        public void TabletsAreSavedAsMgAtTheChosenTimeButNotEmpty()
        {
            using var device = new Device();
            device.Do("tap Balancer");
            device.Do("tap Log Kuvan Intake");
            // A save with no tablets is refused with a prompt.
            Assert.Contains("Tablet consumed quantity is required", device.Do("tap Save"));
            device.Do("answer OK");
            device.Do("type tabletsConsumedValue 2");
            device.PickLogTime(Yesterday, "8 00 AM");
            // 2 tablets × 100 mg = 200 mg in the day's row.
            Assert.Contains("#1 " + Yesterday.ToString("MM/dd/yyyy") + " | 200 |", device.Do("tap Save"));
            // Stored joins the two columns with a space: the mg as a real number, then the picked
            // time without a leading zero on the hour.
            Assert.Equal("200.0 " + Yesterday.ToString("MM/dd/yyyy") + " 8:00 AM", device.Stored("kuvan_log", "tabletsconsumed", "logfordate"));
        }

        [Fact]
        public void LogsSumTheMgPerDayAndADayShowsItsEntriesAndTotals()
        {
            using var device = Logged("2");
            // Back returns from the list to the log page, where a second amount is saved for the
            // same day.
            device.Do("back");
            device.Do("type tabletsConsumedValue 1.5");
            // 200 + 1.5 × 100 = 350 mg for today.
            Assert.Contains(" | 350 |", device.Do("tap Save"));
            var day = device.Do("row 1");
            // The day's totals: 350 mg, then 3.5 tablets.
            Assert.Contains("350\n3.5\n", day);
            Assert.Contains("2.0 tablets amt, 200 mg kuvan", day);
            Assert.Contains("1.5 tablets amt, 150 mg kuvan", day);
        }

        [Fact]
        public void EditingAnEntryChangesItAndTheDayTotals()
        {
            using var device = Logged("2");
            device.Do("row 1");
            // The edit page shows the entry's 2 tablets.
            Assert.Contains("entry \"\": 2", device.Do("row 1"));
            device.Do("type tabletsConsumedValue 3");
            var day = device.Do("tap Save");
            Assert.Contains("300\n3.0\n", day);
            Assert.Contains("3.0 tablets amt, 300 mg kuvan", day);
            // 3 tablets are stored as 300 mg.
            Assert.Equal("300.0", device.Stored("kuvan_log", "tabletsconsumed"));
        }

        [Fact]
        public void DeletingAnEntryAfterTheConfirmationRemovesIt()
        {
            using var device = Logged("2");
            device.Do("row 1");
            device.Do("row 1");
            Assert.Contains("You are about to remove this log item.", device.Do("tap Delete Log Item"));
            Assert.DoesNotContain("mg kuvan", device.Do("answer Continue"));
            // No log row remains.
            Assert.Equal("", device.Stored("kuvan_log", "logid"));
        }

        [Fact]
        public void ASaveOrDeleteTheDatabaseRefusesKeepsThePageAndSaysSo()
        {
            using var device = new Device();
            device.Do("tap Balancer", "tap Log Kuvan Intake", "type tabletsConsumedValue 2");
            device.Refuse("insert", "kuvan_log");
            // A refused insert shows the database error, and after OK the new log page stays open.
            Assert.Matches("Unable to save \n.*disk I/O error", device.Do("tap Save"));
            Assert.Contains("== New Log ==", device.Do("answer OK"));
            // The insert refusal is dropped by name so the next Save goes through; the update and
            // delete refusals added below stay in place.
            device.Sql("drop trigger refuse_insert");
            device.Do("tap Save", "row 1", "row 1", "type tabletsConsumedValue 3");
            device.Refuse("update", "kuvan_log");
            Assert.Matches("Unable to save \n.*disk I/O error", device.Do("tap Save"));
            device.Do("answer OK");
            device.Refuse("delete", "kuvan_log");
            device.Do("tap Delete Log Item");
            Assert.Matches("Unable to delete \n.*disk I/O error", device.Do("answer Continue"));
            Assert.Contains("== Edit Log ==", device.Do("answer OK"));
            // The refused update left the first 200 mg in place.
            Assert.Equal("200.0", device.Stored("kuvan_log", "tabletsconsumed"));
        }

        [Fact]
        public void ADayFirstPhoneOpensTheDayAndTheEntryOfADayAboveTwelve()
        {
            // The 14th of March is a day above twelve, which would be an invalid month if day and
            // month were swapped.
            var march14 = new DateTime(DateTime.Today.Year - 1, 3, 14);
            using var device = new Device(new Dictionary<string, string> { ["BALANCER_CULTURE"] = "en-GB" });
            device.Do("tap Balancer");
            device.Do("tap Log Kuvan Intake");
            device.Do("type tabletsConsumedValue 2");
            device.PickLogTime(march14, "8 00 AM");
            var shown = march14.ToString("MM/dd/yyyy", CultureInfo.InvariantCulture);
            Assert.Contains("#1 " + shown + " | 200 |", device.Do("tap Save"));
            var day = device.Do("row 1");
            Assert.Contains("== " + shown + " ==", day);
            // Rows use the culture's lower-case am.
            Assert.Contains("08:00 am | Kuvan tablets (100mg) | 2.0 tablets amt, 200 mg kuvan", day);
            var edit = device.Do("row 1");
            Assert.Contains("entry \"\": 2", edit);
            Assert.Contains(shown + " 08:00 am", edit);
        }
    }
}
