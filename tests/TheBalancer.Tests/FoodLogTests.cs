/*
 * Drives the food intake pages through Device commands and checks both the text each step returns
 * and rows read back from the database. OnFoodIntake opens the page. OpenFavorite walks from a
 * meal slot into a favourite's details. Log chains those with a unit, an amount and an optional
 * picked time, then saves and goes back, so it can be called repeatedly on one device. The sums
 * expected in each test follow from the per-unit figures of the favourites described on Log. Dates
 * are formatted with the invariant culture because the screens show them month-first.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using Xunit;

namespace TheBalancer.Tests
{
    /// <summary>Food intake, jobs 28-31: Home → Balancer → Your Food Intake.</summary>
    public class FoodLogTests
    {
        /// <summary>
        /// Read once when the class is first used; tests that pick a log time use it for an entry
        /// on the day before today.
        /// </summary>
        static readonly DateTime Yesterday = DateTime.Today.AddDays(-1);

        /// <summary>
        /// Returns a fresh device already on the food intake page; the caller owns it and disposes
        /// it through using.
        /// </summary>
        static Device OnFoodIntake()
        {
            var device = new Device();
            device.Do("tap Balancer");
            device.Do("tap Your Food Intake");
            return device;
        }

        /// <summary>From the food intake page: Log slot → Favorites → row → the log icon on its details.</summary>
        static void OpenFavorite(Device device, string slot, int row)
        {
            device.Do("tap Log " + slot);
            // The first row command chooses the source list and the second chooses the favourite
            // within it, so the row argument counts within the Favorites list.
            device.Do("row 4");
            device.Do("row " + row);
            device.Do("tap addlog_icon.png");
        }

        /// <summary>Logs favourite row 1 (Banana, raw: per gram 0.89 cal, 0.0109 g protein, 0.49 mg phe), or 5
        /// (Strawberry Formula Smoothie: per 242 g serving 167 cal, 1.17 g protein, 5 g P.E., 45.7 mg phe), at
        /// now or on a day at 8:30 AM; returns the day's detail and leaves the app on the food intake page.</summary>
        static string Log(Device device, int row, string amount, string unit, DateTime? day = null)
        {
            OpenFavorite(device, "Snack", row);
            device.Do("segment " + unit);
            device.Do("type amountConsumed " + amount);
            // Without a day the entry keeps the time the page starts with; with one, the picker is
            // set to 8:30 AM on that day.
            if (day != null) device.PickLogTime(day.Value, "8 30 AM");
            var detail = device.Do("tap Save");
            // Going back from the saved day leaves the food intake page ready for the next Log
            // call.
            device.Do("back");
            return detail;
        }

        [Fact]
        public void LoggingARecipeForAPickedDayScalesItsValuesAndAMealLogsEachComponent()
        {
            using var device = OnFoodIntake();
            OpenFavorite(device, "Lunch", 5);
            // Saving before any amount is typed is refused with a prompt; OK dismisses it and the
            // details page stays open.
            Assert.Contains("Consumed amount is required", device.Do("tap Save"));
            device.Do("answer OK");
            device.Do("segment Serving");
            // Two servings of the smoothie: 2 × 242 g = 484 g, 2 × 167 = 334 cal, 2 × 1.17 = 2.34
            // → 2.3 g protein, 2 × 45.7 = 91.4 mg phe.
            device.Do("type amountConsumed 2");
            device.PickLogTime(Yesterday, "8 30 AM");
            var day = device.Do("tap Save");
            Assert.Contains("== " + Yesterday.ToString("MM/dd/yyyy", CultureInfo.InvariantCulture) + " ==", day);
            // Two servings: formula P.E. is the per-serving 5 g times 2.
            Assert.Contains("#1 08:30 AM | Strawberry Formula Smoothie | 484.0 g amt, 334 cal, 2.3 g pro, 10.0 g P.E., 91.4 mg phe", day);

            device.Do("back");
            // Favourite row 6 is a meal, and it is saved with no amount typed, unlike the recipe
            // above.
            OpenFavorite(device, "Breakfast", 6);
            day = device.Do("tap Save");
            // One row per component, a product at its amount in the meal; the day adds up to the meal as shown.
            Assert.Contains("Strawberries, raw | 76.0 g amt, 24 cal, 0.5 g pro, 0.0 g P.E., 14.4 mg phe", day);
            // The day's totals for the meal's rows, in the order cal, protein, P.E., phe: 364,
            // 0.8, 15.0 and 25.0.
            Assert.Contains("364\n0.8\n15.0\n25.0\n1.7\n", day);
            // Stored gives one recipeid itemid pair per row, with rows split by commas: the
            // smoothie's recipe row first, then the meal's rows, and each row sets only one of the
            // two ids.
            Assert.Equal("7 0,1 0,0 3,0 57", device.Stored("dietary_log", "recipeid", "itemid"));
        }

        [Fact]
        public void TheLogsShowEachDaysTotalsAndADaysRows()
        {
            using var device = OnFoodIntake();
            // Yesterday's banana must show as its own day, separate from today's entries.
            Log(device, 1, "100", "Gram or mL", Yesterday);
            Log(device, 1, "100", "Gram or mL");
            Log(device, 5, "1", "Serving");
            var days = device.Do("tap log_icon.png");
            // Today: 89 + 167 cal, 1.1 + 1.2 g protein, 0 + 5 g P.E., 49 + 45.7 mg phe.
            Assert.Contains("#1 " + DateTime.Today.ToString("MM/dd", CultureInfo.InvariantCulture) + " | 256 | 2.3 | 5.0 | 94.7", days);
            Assert.Contains("#2 " + Yesterday.ToString("MM/dd", CultureInfo.InvariantCulture) + " | 89 | 1.1 | 0.0 | 49.0", days);
            // Row 1 of the log list is today, the newest day.
            var day = device.Do("row 1");
            Assert.Contains("256\n2.3\n5.0\n94.7\n6.3\n", day);
            Assert.Contains("Banana, raw | 100.0 g amt, 89 cal, 1.1 g pro, 0.0 g P.E., 49.0 mg phe", day);
            Assert.Contains("Strawberry Formula Smoothie | 242.0 g amt, 167 cal, 1.2 g pro, 5.0 g P.E., 45.7 mg phe", day);
        }

        [Fact]
        public void EditingAnEntrysAmountUpdatesItAndTheDaysTotals()
        {
            using var device = OnFoodIntake();
            Log(device, 1, "50", "Gram or mL");
            device.Do("tap log_icon.png");
            device.Do("row 1");
            // The first row opens today and the second opens the entry; its edit page shows the
            // stored 50 with two decimals.
            Assert.Contains("entry \"\": 50.00", device.Do("row 1"));
            device.Do("type amountConsumed 20");
            var day = device.Do("tap Save");
            // 20 g of banana: 20 × 0.89 = 17.8 → 18 cal, 20 × 0.0109 = 0.218 → 0.2 g protein, 20 ×
            // 0.49 = 9.8 mg phe.
            Assert.Contains("18\n0.2\n0.0\n9.8\n0.7\n", day);
            Assert.Contains("Banana, raw | 20.0 g amt, 18 cal, 0.2 g pro, 0.0 g P.E., 9.8 mg phe", day);
            // The stored amount is the new 20 g, not the 50 it replaced.
            Assert.Equal("20.0", device.Stored("dietary_log", "amount_consumed"));
        }

        [Fact]
        public void DeletingEntriesReturnsToTheDayAlsoWhenItWasItsOnlyEntry()
        {
            using var device = OnFoodIntake();
            Log(device, 1, "100", "Gram or mL");
            Log(device, 5, "1", "Serving");
            device.Do("tap log_icon.png");
            device.Do("row 1");
            // Row 1 of the day is the banana, which was logged first.
            device.Do("row 1");
            Assert.Contains("You are about to delete this log item.", device.Do("tap Delete Log Item"));
            var day = device.Do("answer Continue");
            // Only the smoothie's one serving remains in the totals.
            Assert.Contains("167\n1.2\n5.0\n45.7\n3.0\n", day);
            Assert.DoesNotContain("Banana", day);
            device.Do("row 1");
            device.Do("tap Delete Log Item");
            day = device.Do("answer Continue");
            // Once the last entry is gone, the page shown is still the day, with zero totals and
            // an empty list.
            Assert.Contains("0\n0.0\n0.0\n0.0\n0.0\nlist:\ntabs:", day);
            // Back on the log list, there is no longer a row for today.
            Assert.DoesNotContain("#1", device.Do("back"));
            Assert.Equal("", device.Stored("dietary_log", "logid"));
        }

        [Fact]
        public void SavingAMealsEntryAgainAfterBackKeepsItsValues()
        {
            using var device = new Device();
            // Do takes several commands in turn; here the Pancake Breakfast meal is logged from
            // the Meals pages rather than from the food intake page.
            device.Do("tap Meals", "tap Breakfast", "tap Pancake Breakfast", "tap addlog_icon.png", "tap Save");
            // Logged from the meal, not the food intake page, an entry's edit page stays under the day it saved: back returns to it.
            foreach (var row in new[] { "row 1", "row 2" })
                device.Do(row, "tap Save", "back", "tap Save");
            // Re-saving each of the two rows after going back leaves the amounts and values as
            // first logged.
            Assert.Contains("Low Protein Pancakes | 91.0 g amt, 185 cal, 0.3 g pro, 0.0 g P.E., 10.6 mg phe", device.Screen);
            Assert.Contains("Strawberries, raw | 76.0 g amt, 24 cal, 0.5 g pro, 0.0 g P.E., 14.4 mg phe", device.Screen);
        }

        [Fact]
        public void ADayFirstPhoneShowsTheDayAndEditsAnEntryOfADayAboveTwelve()
        {
            // The 14th of March is a day above twelve, so it could not be read as a month if day
            // and month were swapped.
            var march14 = new DateTime(DateTime.Today.Year - 1, 3, 14);
            // This environment setting makes the app run with the day-first British culture.
            using var device = new Device(new Dictionary<string, string> { ["BALANCER_CULTURE"] = "en-GB" });
            device.Do("tap Balancer");
            device.Do("tap Your Food Intake");
            OpenFavorite(device, "Snack", 1);
            device.Do("type amountConsumed 50");
            device.PickLogTime(march14, "8 30 AM");
            var shown = march14.ToString("MM/dd/yyyy", CultureInfo.InvariantCulture);
            var day = device.Do("tap Save");
            Assert.Contains("== " + shown + " ==", day);
            // Times appear in that culture's lower-case am, while dates stay month-first.
            Assert.Contains("08:30 am | Banana, raw | 50.0 g amt", day);
            var edit = device.Do("row 1");
            Assert.Contains("entry \"\": 50.00", edit);
            Assert.Contains(shown + " 08:30 am", edit);
        }
    }
}
