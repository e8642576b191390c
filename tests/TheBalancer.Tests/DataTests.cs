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
        DietaryLogController dietary = new DietaryLogController();

        static string UseCopyOfBundledDatabase()
        {
            string path = Path.Combine(Path.GetTempPath(), "balancer-" + Guid.NewGuid() + ".db3");
            File.Copy(Path.Combine(AppContext.BaseDirectory, "fennolin.db3"), path);
            typeof(App).GetProperty("dbPath").SetValue(null, path);
            return path;
        }

        static User AddCurrentUser(string name)
        {
            var user = new User { Name = name, CalorieTarget = 2000, PE_Intake = 40, Protein_Intake = 10, Kuvan_Intake = 200 };
            new UserController().AddNewUserAsync(user);
            App.CurrentUser = user;
            return App.CurrentUser;
        }

        Task Log(string date, int itemId, decimal cal, decimal pe, decimal phe) =>
            dietary.AddDietaryLogAsync(new Dietary_Log { LogDate = date, UserId = App.CurrentUser.Id, ItemId = itemId, AmountConsumed_inGram = 100, Cal = cal, Protein = 1.5m, FormulaPE = pe, Phe = phe });

        [Fact]
        public async Task DayTotalsSumEachDayOfTheCurrentUser()
        {
            UseCopyOfBundledDatabase();
            AddCurrentUser("Ann");
            await Log("03/14/2024 08:00 AM", 2, 100, 10, 50);
            await Log("03/14/2024 07:30 PM", 1, 250.5m, 5, 25);
            await Log("03/15/2024 09:00 AM", 1, 40, 0, 10);

            var days = await dietary.GetAllDietaryLogsAsync();
            Assert.Equal(new[] { "03/15/2024", "03/14/2024" }, days.Select(d => d.LogDate));
            var day = (await dietary.GetDietaryLogByDateAsync("03/14/2024")).Single();
            Assert.Equal((350.5m, 3m, 15m, 75m), (day.Cal, day.Protein, day.FormulaPE, day.Phe));
            Assert.Equal(2, (await dietary.GetDietaryLogDetailByDateAsync("03/14/2024")).Count);
            Assert.Null((await dietary.GetDietaryLogByDateAsync("03/16/2024 10:00 AM")).Single().LogDate);
        }

        [Fact]
        public async Task RangeDeletesRemoveEachLogKindInTheRangeOnly()
        {
            UseCopyOfBundledDatabase();
            int other = AddCurrentUser("Bob").Id;
            await Log("03/14/2024 08:00 AM", 1, 100, 0, 10);
            var user = AddCurrentUser("Cid");
            var blood = new BloodLogController();
            var kuvan = new KuvanLogController();
            var rating = new RatingController();
            foreach (string date in new[] { "03/14/2024 08:00 AM", "03/20/2024 08:00 AM", "04/01/2024 08:00 AM" })
            {
                await Log(date, 1, 100, 0, 10);
                await blood.AddBloodLogAsync(user.Id, 5, "mg", date);
                await kuvan.AddKuvanLogAsync(user.Id, 100, date);
                rating.AddNewLogAsync(new Rating { User_Id = user.Id, LogDate = date, Wellness = 50 });
            }

            dietary.DeleteDietaryLog("03/14/2024", "03/20/2024", true);
            blood.DeleteBloodLog("03/14/2024", "03/20/2024", true);
            kuvan.DeleteKuvanLog("03/14/2024", "03/20/2024", true);
            rating.DeleteWellnessLogs("03/14/2024", "03/20/2024", true);

            Assert.Equal("04/01/2024", (await dietary.GetAllDietaryLogsAsync()).Single().LogDate);
            Assert.Equal("04/01/2024 08:00 AM", (await blood.GetAllBloodLogAsync()).Single().Log_For_Date);
            Assert.Equal("04/01/2024", (await kuvan.GetAllKuvanLogAsync()).Single().Log_For_Date);
            Assert.Equal("04/01/2024", (await rating.GetAllLogsAsync()).Single().LogDate);
            Assert.Contains("\"Bob\",03/14/2024", dietary.ExportLogSummary("03/01/2024", "03/31/2024", false));

            dietary.DeleteLogsByUserID(user.Id);
            Assert.Empty((await blood.GetAllBloodLogAsync()).Concat<object>(await kuvan.GetAllKuvanLogAsync()).Concat(await rating.GetAllLogsAsync()).Concat(await dietary.GetAllDietaryLogsAsync()));
        }

        [Fact]
        public async Task CsvExportsListEachLogAndEachDay()
        {
            UseCopyOfBundledDatabase();
            AddCurrentUser("Dee");
            await Log("03/14/2024 08:00 AM", 2, 100, 10, 50);
            await Log("03/14/2024 07:30 PM", 1, 250.4m, 5, 25);
            await Log("05/01/2024 07:30 PM", 1, 1, 1, 1);

            Assert.Equal("User,Date,Time,Food,Amount (g),Calories,Protein (g),P.E. (g),Phe (mg) \n" +
                "\"Dee\",03/14/2024, 08:00 AM,\"Banana, raw\",100.0,100,1.5,10.0,50.0 \n" +
                "\"Dee\",03/14/2024, 07:30 PM,\"Apple, raw, with skin\",100.0,250,1.5,5.0,25.0 \n",
                dietary.ExportLogDetail("03/01/2024", "03/31/2024", true));
            Assert.Equal("User,Date,Calories,Protein (g),P.E. (g),Phe (mg) \n\"Dee\",03/14/2024,350,3.0,15.0,75.0 \n",
                dietary.ExportLogSummary("03/01/2024", "03/31/2024", true));
        }

        [Fact]
        public async Task GraphGivesDailyIntakeAsPercentOfTheTargetInDateOrder()
        {
            UseCopyOfBundledDatabase();
            AddCurrentUser("Eve");
            await Log("03/15/2024 08:00 AM", 1, 1500, 10, 0);
            await Log("03/14/2024 08:00 AM", 1, 500, 30, 0);
            await Log("03/14/2024 09:00 PM", 1, 500, 0, 0);

            var calories = dietary.Graph("03/01/2024", "03/31/2024", "cal");
            Assert.Equal(new[] { new DateTime(2024, 3, 14), new DateTime(2024, 3, 15) }, calories.Select(g => g.LogDate));
            Assert.Equal(new[] { 50m, 75m }, calories.Select(g => g.Val));
            Assert.Equal(new[] { 75m, 25m }, dietary.Graph("03/01/2024", "03/31/2024", "formula_pe").Select(g => g.Val));
            Assert.Null(dietary.Graph("not a date", "03/31/2024", "cal"));
        }

        [Fact]
        public async Task ItemsStoreTheirBrandName()
        {
            UseCopyOfBundledDatabase();
            AddCurrentUser("Fay");
            var items = new ItemsController();
            var item = new Items { Item_Name = "Low protein bread", Item_CatId = 1, Item_Sub_CatId = 1, Brand_Id = items.GetItemBrandId("Fennolin") };
            items.AddNewItemsAsync(item);

            Assert.Equal("Fennolin", items.GetItemByItemId(item.Item_Id).Brand_Name);
            Assert.Null(items.GetItemByItemId(0));
        }

        [Fact]
        public async Task UpgradeBringsAnOlderDatabaseUpToTheModels()
        {
            string path = UseCopyOfBundledDatabase();
            Device.SqlAt(path, "drop table dietary_log; alter table items drop column brandname; alter table items drop column serving_size_description;" +
                " alter table recipes drop column number_of_servings_web; alter table meal_ingredients drop column unit;");

            new UpdatesController().UpgradeDatabaseIfNecessary();

            Assert.Equal(4L, Device.SqlAt(path, "select (select count(*) from pragma_table_info('items') where name in ('brandname', 'serving_size_description'))" +
                " + (select count(*) from pragma_table_info('recipes') where name = 'number_of_servings_web') + (select count(*) from pragma_table_info('meal_ingredients') where name = 'unit')"));
            Assert.Equal("Generic", new ItemsController().GetItemByItemId(1).Brand_Name);
            AddCurrentUser("Gus");
            await Log("03/14/2024 08:00 AM", 1, 100, 0, 10);
            Assert.Single(await dietary.GetAllDietaryLogsAsync());
        }
    }
}
