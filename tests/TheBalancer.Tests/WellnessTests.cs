/*
 * Rates wellness from the Balancer screen through a Device and checks the rating table. The rate
 * command sets a row's stars, and the wellness value shown moves from 50 with them. Today is read
 * from the clock once, in the MM/dd/yyyy form the logs list shows.
 */
using System;
using Xunit;

namespace TheBalancer.Tests
{
    /// <summary>Jobs 32-35: wellness ratings, driven on the device from Home.</summary>
    public class WellnessTests
    {
        static readonly string Today = DateTime.Now.ToString("MM/dd/yyyy");

        /// <summary>Home → Balancer → "How do you feel today?", the morning energy bar at 5 stars, Save.</summary>
        static Device RatedToday()
        {
            // Callers take the returned Device and dispose of it.
            var device = new Device();
            device.Do("tap Balancer");
            device.Do("tap How do you feel today?");
            device.Do("rate 2 5");
            device.Do("tap Save");
            return device;
        }

        [Fact]
        public void RatingSavesTheStarsAndTheWellnessTheyGiveAndRefusesASecondRatingThatDay()
        {
            using var device = new Device();
            device.Do("tap Balancer");
            // A new rating starts at 50; five stars on row 2 raise it to 54, and one star on row
            // 13 brings it back to 50.
            Assert.Contains("Wellness Value\n50\n", device.Do("tap How do you feel today?"));
            Assert.Contains("Wellness Value\n54\n", device.Do("rate 2 5"));
            Assert.Contains("Wellness Value\n50\n", device.Do("rate 13 1"));
            Assert.Contains("#1 " + Today + " | 50 |", device.Do("tap Save"));
            // Stars are stored one lower than shown: 5 on row 2 is stored as 4, and 1 on row 13 as
            // 0.
            Assert.Equal("4 0 50", device.Sql("select energyLevel_m || ' ' || patience_n || ' ' || wellness from rating"));
            device.Do("back");
            // A second rating for the same date is refused.
            Assert.Contains("A Wellness entry already exists for this date. Please select another date.", device.Do("tap Save"));
        }

        [Fact]
        public void ViewLogsListsOneRowPerRatedDay()
        {
            using var device = RatedToday();
            device.Do("back");
            device.Do("back");
            device.Do("tap How do you feel today?");
            device.Do("tap lblLogDate");
            // Yesterday's rating is left at 50, and its different date lets it be saved.
            device.Do("date " + DateTime.Now.AddDays(-1).ToString("MM/dd/yyyy"));
            device.Do("tap Save");
            device.Do("back");
            var logs = device.Do("tap View Logs");
            Assert.Contains(" " + DateTime.Now.AddDays(-1).ToString("MM/dd/yyyy") + " | 50 |", logs);
            Assert.Contains(" " + Today + " | 54 |", logs);
        }

        [Fact]
        public void EditingARatingChangesItsStarsInPlace()
        {
            using var device = RatedToday();
            Assert.Contains("[2] rating: 5 of 5", device.Do("row 1"));
            device.Do("rate 2 1");
            Assert.Contains("#1 " + Today + " | 45 |", device.Do("tap Save"));
            // There is still one row: the edit kept the rating, storing 1 star as 0 with a
            // wellness of 45.
            Assert.Equal("1 0 45", device.Sql("select count(*) || ' ' || energyLevel_m || ' ' || wellness from rating"));
        }

        [Fact]
        public void DeletingARatingAfterTheConfirmationRemovesIt()
        {
            using var device = RatedToday();
            device.Do("row 1");
            Assert.Contains("Are you sue?", device.Do("tap Delete Log Item"));
            Assert.DoesNotContain("#1", device.Do("answer Continue"));
            Assert.Equal(0L, device.Sql("select count(*) from rating"));
        }
    }
}
