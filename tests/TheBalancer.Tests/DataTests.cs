/*
 * Tests the controllers directly, outside the device, each on a fresh copy of the bundled
 * database. UseCopyOfBundledDatabase points App's static dbPath at the copy by reflection, and
 * AddCurrentUser sets App.CurrentUser, which the log helpers then read. One test seeds dietary,
 * Kuvan and wellness logs over three dates and deletes a range. The other strips a table and
 * columns from the copy, runs the upgrade and checks they are back. Device.SqlAt reads the copy's
 * file directly where no controller shows the result.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using TheBalancer;
using TheBalancer.Controller;
using TheBalancer.Model;
using Xunit;

namespace TheBalancer.Tests
{
    /// <summary>
    /// The data layer on a copy of the bundled database. The app keeps its connection and user in
    /// statics, so these tests run one at a time, each on its own copy.
    /// </summary>
    [Collection("Data")]
    public class DataTests
    {
        /// <summary>
        /// xUnit makes a new class instance for each test, so each test gets its own controller.
        /// </summary>
        DietaryLogController dietary = new DietaryLogController();

        static string UseCopyOfBundledDatabase()
        {
            // A Guid in the name gives each test its own file in the temp folder.
            string path = Path.Combine(Path.GetTempPath(), "balancer-" + Guid.NewGuid() + ".db3");
            File.Copy(Path.Combine(AppContext.BaseDirectory, "fennolin.db3"), path);
            // dbPath is static, so the target passed is null.
            typeof(App).GetProperty("dbPath").SetValue(null, path);
            return path;
        }

        static User AddCurrentUser(string name)
        {
            // The targets are fixed values; the tests read only the user's Id.
            var user = new User { Name = name, CalorieTarget = 2000, PE_Intake = 40, Protein_Intake = 10, Kuvan_Intake = 200 };
            new UserController().AddNewUserAsync(user);
            App.CurrentUser = user;
            return App.CurrentUser;
        }

        /// <summary>
        /// Each dietary log is for item 1 and the current user, read when called, so logs follow
        /// the user AddCurrentUser set last.
        /// </summary>
        Task Log(string date) => dietary.AddDietaryLogAsync(new Dietary_Log { LogDate = date, UserId = App.CurrentUser.Id, ItemId = 1 });

        /// <summary>The kinds of log whose date-range delete no device test takes (LogToolsTests deletes blood logs).</summary>
        [Fact]
        public async Task RangeDeletesRemoveEachLogKindInTheRangeOnly()
        {
            string path = UseCopyOfBundledDatabase();
            // Bob's log on 03/14 falls in the range but belongs to another user; the last
            // assertion checks it survives.
            int other = AddCurrentUser("Bob").Id;
            await Log("03/14/2024 08:00 AM");
            var user = AddCurrentUser("Cid");
            var kuvan = new KuvanLogController();
            var rating = new RatingController();
            foreach (string date in new[] { "03/14/2024 08:00 AM", "03/20/2024 08:00 AM", "04/01/2024 08:00 AM" })
            {
                await Log(date);
                await kuvan.AddKuvanLogAsync(user.Id, 100, date);
                rating.AddNewLogAsync(new Rating { User_Id = user.Id, LogDate = date, Wellness = 50 });
            }

            // Both ends count: the 03/14 and 03/20 logs go and 04/01 stays, checked by date text
            // without the time part.
            dietary.DeleteDietaryLog("03/14/2024", "03/20/2024", true);
            kuvan.DeleteKuvanLog("03/14/2024", "03/20/2024", true);
            rating.DeleteWellnessLogs("03/14/2024", "03/20/2024", true);

            Assert.Equal("04/01/2024", (await dietary.GetAllDietaryLogsAsync()).Single().LogDate);
            Assert.Equal("04/01/2024", (await kuvan.GetAllKuvanLogAsync()).Single().Log_For_Date);
            Assert.Equal("04/01/2024", (await rating.GetAllLogsAsync()).Single().LogDate);
            Assert.Equal(1L, Device.SqlAt(path, "select count(*) from dietary_log where userid = ?1", other));
        }

        [Fact]
        public async Task UpgradeBringsAnOlderDatabaseUpToTheModels()
        {
            string path = UseCopyOfBundledDatabase();
            // Drops dietary_log and four columns, two from items and one each from recipes and
            // meal_ingredients.
            Device.SqlAt(path, "drop table dietary_log; alter table items drop column brandname; alter table items drop column serving_size_description;" +
                " alter table recipes drop column number_of_servings_web; alter table meal_ingredients drop column unit;");

            new UpdatesController().UpgradeDatabaseIfNecessary();

            // 4 = 2 items columns + 1 recipes column + 1 meal_ingredients column, so every dropped
            // column is back.
            Assert.Equal(4L, Device.SqlAt(path, "select (select count(*) from pragma_table_info('items') where name in ('brandname', 'serving_size_description'))" +
                " + (select count(*) from pragma_table_info('recipes') where name = 'number_of_servings_web') + (select count(*) from pragma_table_info('meal_ingredients') where name = 'unit')"));
            // After the upgrade, item 1's brand reads "Generic".
            Assert.Equal("Generic", new ItemsController().GetItemByItemId(1).Brand_Name);
            AddCurrentUser("Gus");
            await Log("03/14/2024 08:00 AM");
            // A log can be written and read again, so dietary_log was recreated.
            Assert.Single(await dietary.GetAllDietaryLogsAsync());
        }
    }
}
