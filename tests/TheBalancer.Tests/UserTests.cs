/*
 * Drives the user screens through a Device and checks the user table and logs behind them. AddUser
 * fills in the name and four targets from Home and returns the Users list, where rows are numbered
 * and the logged-in user is marked (Logged In). Some tests restart the app by making a new Device
 * on an earlier one's Folder, so stored users carry into the next start.
 */
using Xunit;

namespace TheBalancer.Tests
{
    /// <summary>Users (jobs 1-6) on the device: what the user sees, and the user table behind it.</summary>
    public class UserTests
    {
        /// <summary>From Home: Users → + → the name and the four targets typed → Save; returns the Users list.</summary>
        static string AddUser(Device device, string name, string protein, string pe, string kuvan, string calories)
        {
            device.Do("tap Users");
            device.Do("tap plus_icon");
            device.Do("type txtUsername " + name);
            device.Do("type txtProteinIntake " + protein);
            device.Do("type txtPEIntake " + pe);
            device.Do("type txtKuvanIntake " + kuvan);
            device.Do("type txtCalorieTarget " + calories);
            return device.Do("tap Save");
        }

        [Fact]
        public void WithOneUserTheStartUsesItAndWithSeveralItAsksUntilOneIsPicked()
        {
            // The first start creates only the default user; with one user, the second start goes
            // to Home without asking.
            var first = new Device();
            first.Do("quit");
            var second = new Device(folder: first.Folder);
            Assert.DoesNotContain("Select User:", second.Screen);
            AddUser(second, "Ann", "10", "40", "200", "2000");
            second.Do("quit");

            // Two users now exist, so this start opens Select User, and back leaves it open until
            // one is picked.
            using var device = new Device(folder: first.Folder);
            Assert.Contains("=== Select User: ===", device.Screen);
            Assert.Contains("=== Select User: ===", device.Do("back"));
            device.Do("answer Ann");
            Assert.Contains("#1 Ann | ● | (Logged In)", device.Do("tap Users"));
        }

        [Fact]
        public void AddingAUserNeedsANameAndStoresTheTargetsTyped()
        {
            using var device = new Device();
            device.Do("tap Users");
            device.Do("tap plus_icon");
            // An unnamed user is refused with an alert; OK and two backs return to Home.
            Assert.Contains("User name is required.", device.Do("tap Save"));
            device.Do("answer OK");
            device.Do("back");
            device.Do("back");

            var list = AddUser(device, "Ann", "12.5", "40", "200", "1800");
            Assert.Contains("#1 Ann |", list);
            // Adding a user doesn't switch to it: the default user stays logged in.
            Assert.Contains("#2 Fennolin User | ● | (Logged In)", list);
            // printf with %g prints each stored target without trailing zeros; the name is bound
            // as ?1.
            Assert.Equal("12.5 40 200 1800", device.Sql("select printf('%g %g %g %g', Protein, PE, Kuvan, CalorieTarget) from user where Name = ?1", "Ann"));
        }

        [Fact]
        public void AUserShowsNameAndTargetsAndTheLoggedInUserCanBeNeitherDeletedNorLoggedInAgain()
        {
            using var device = new Device();
            AddUser(device, "Ann", "12.6", "40", "200", "1800");
            var ann = device.Do("row 1");
            // The details round the protein target to whole grams, so 12.6 shows as 13.
            Assert.Contains("User Name:\nAnn\nPrescribed Dietary Protein Intake (g):\n13\nPrescribed P.E. Intake (g):\n40\nPrescribed Kuvan Intake (mg):\n200\nDaily Calorie Target (kcal):\n1800", ann);
            Assert.Contains("[ Log in as this user ]", ann);
            Assert.Contains("[ Delete user ]", ann);
            device.Do("back");
            // The logged-in user's details offer neither logging in again nor deleting.
            var current = device.Do("row 2");
            Assert.Contains("Fennolin User", current);
            Assert.DoesNotContain("Log in as this user", current);
            Assert.DoesNotContain("Delete user", current);
        }

        [Fact]
        public void EditingTheCurrentUserStoresTheValuesAndTheAppUsesTheEditedRecord()
        {
            using var device = new Device();
            device.Do("tap Users");
            // With only the default user, row 1 is the current user.
            device.Do("row 1");
            device.Do("tap Edit");
            device.Do("type txtUsername Bea");
            device.Do("type txtCalorieTarget 1800");
            Assert.Contains("User Name:\nBea\n", device.Do("tap Save"));
            Assert.Contains("Daily Calorie Target (kcal):\n1800", device.Screen);
            Assert.Equal(1800.0, device.Sql("select CalorieTarget from user where Name = ?1", "Bea"));

            device.Do("tap Home");
            device.Do("tap Balancer");
            // The balancer's log screen names the renamed user, so the edited record is in use.
            Assert.Contains("Log For Date:\nBea", device.Do("tap Log Kuvan Intake"));
        }

        [Fact]
        public void AfterLoggingInAsAnotherUserNewLogsAreThatUsers()
        {
            using var device = new Device();
            AddUser(device, "Ann", "10", "40", "200", "2000");
            device.Do("row 1");
            Assert.Contains("#1 Ann | ● | (Logged In)", device.Do("tap Log in as this user"));

            device.Do("tap Home");
            device.Do("tap Balancer");
            Assert.Contains("Ann", device.Do("tap Log Kuvan Intake"));
            device.Do("type tabletsConsumedValue 2");
            device.Do("tap Save");
            // The single tablet log row joins to Ann, so the new log was stored under her id.
            Assert.Equal("Ann", device.Sql("select Name from user join kuvan_log on userid = Id"));
        }

        [Fact]
        public void DeletingAUserAfterTheConfirmationRemovesThemAndTheirLogsOnly()
        {
            using var device = new Device();
            AddUser(device, "Ann", "10", "40", "200", "2000");
            // Each insert selects from user, so it adds one row per user: two dietary and two
            // tablet log rows, one of each per user.
            device.Sql("insert into dietary_log (logfordate, userid, itemid, cal) select ?1, Id, 1, ?2 from user", "03/14/2024 08:00 AM", 100);
            device.Sql("insert into kuvan_log (logfordate, userid, tabletsconsumed) select ?1, Id, ?2 from user", "03/14/2024 08:00 AM", 200);
            device.Do("row 1");
            Assert.Contains("Deleting this user will delete all their associated logs", device.Do("tap Delete user"));
            // Cancel leaves Ann's details open and both users stored.
            Assert.Contains("User Name:\nAnn", device.Do("answer Cancel"));
            Assert.Equal(2L, device.Sql("select count(*) from user"));

            device.Do("tap Delete user");
            var list = device.Do("answer Continue");
            Assert.Contains("#1 Fennolin User", list);
            Assert.DoesNotContain("Ann", list);
            Assert.Equal("Fennolin User", device.Sql("select group_concat(Name) from user"));
            // Only the default user's two log rows, with userid 1, remain; Ann's rows were removed
            // with her.
            Assert.Equal("1,1", device.Sql("select group_concat(userid) from (select userid from dietary_log union all select userid from kuvan_log)"));
        }
    }
}
