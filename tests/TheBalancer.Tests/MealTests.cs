/*
 * Drives the meal screens through a Device with string commands such as tap, type, pick and
 * answer. Each command is sent on the screen the previous one left. Each test checks both the
 * returned screen text and the database rows it reads through Sql. AddOwnMeal builds a
 * one-ingredient meal that the edit and delete tests start from; the other tests use the seeded
 * Pancake Breakfast.
 */
using System.IO;
using Xunit;

namespace TheBalancer.Tests
{
    /// <summary>Meals (issue 10): browse and open, favourite, share, and own meals added, edited and deleted.</summary>
    public class MealTests
    {
        /// <summary>Opens the category's "+", names the meal and gives it 100 g of applesauce; returns the screen after Save.</summary>
        static string AddOwnMeal(Device device, string category, string name)
        {
            device.Do("tap Meals");
            device.Do("tap " + category);
            // Opening + from inside a category must preselect that category in the editor's
            // picker, or the helper fails here.
            Assert.Contains("picker \"Select Category\": " + category, device.Do("tap plus_icon"));
            device.Do("type txtMealName " + name);
            device.Do("tap Add New");
            device.Do("tap Products");
            device.Do("tap Fruits");
            device.Do("tap Canned & Dried Fruit");
            device.Do("tap Applesauce, unsweetened");
            device.Do("type txtAmount 100");
            // This first Save stores the ingredient and returns to the meal editor; the second
            // saves the meal, and callers check the screen it leaves.
            device.Do("tap Save");
            return device.Do("tap Save");
        }

        [Fact]
        public void BrowseACategoryFilterByNameAndOpenAMeal()
        {
            using var device = new Device();
            device.Do("tap Meals");
            Assert.Contains("Toast and Banana", device.Do("tap Breakfast"));
            Assert.DoesNotContain("Toast and Banana", device.Do("type searchMeals PANC"));
            // Seed: recipe 1 one serving (10.6 mg phe, 0.26 g protein, 185 kcal) + 76 g strawberries
            // (0.19 mg, 0.0067 g, 0.32 kcal a gram) + 250 g of formula (category 14: 0.06 g P.E., 0.62 kcal a gram).
            var meal = device.Do("tap Pancake Breakfast");
            // Totals add the three parts: phe 10.6 + 76 × 0.19 = 25.04, shown 25.0; P.E. 250 ×
            // 0.06 = 15.0; protein 0.26 + 76 × 0.0067 = 0.77, shown 0.8; kcal 185 + 24.32 + 155 =
            // 364.32.
            Assert.Contains("Phe\n25.0 mg\nFormula P.E.\n15.0 g\nDietary Protein\n0.8 g\nCalories\n364.3 k cal", meal);
            Assert.Contains("91 g - Low Protein Pancakes\n76 g - Strawberries, raw\n250 g - Northwind PKU Ready Drink, vanilla", meal);
        }

        [Fact]
        public void RemovingAFavouriteAsksFirstAndAddingDoesNot()
        {
            using var device = new Device();
            device.Do("tap Meals");
            device.Do("tap Breakfast");
            device.Do("tap Pancake Breakfast");
            // The seeded meal starts as a favourite, so the first star tap asks before removing
            // it, and Cancel keeps the filled star.
            Assert.Contains("You are about to remove this meal\nfrom your favorite meals list", device.Do("tap starIconButton"));
            Assert.Contains("fav_star_fill_icon", device.Do("answer Cancel"));
            device.Do("tap starIconButton");
            Assert.Contains("image: fav_star_icon", device.Do("answer Continue"));
            Assert.Equal("false", device.Sql("select isfavorite from meals where mealid = 1"));
            // Making it a favourite again sets the flag at once, without asking.
            Assert.Contains("fav_star_fill_icon", device.Do("tap starIconButton"));
            Assert.Equal("true", device.Sql("select isfavorite from meals where mealid = 1"));
        }

        [Fact]
        public void ShareAMealByEmail()
        {
            using var device = new Device();
            device.Do("tap Meals");
            device.Do("tap Breakfast");
            device.Do("tap Pancake Breakfast");
            Assert.Contains("mail: A meal from", device.Do("tap share_icon.png"));
            // mail-001 is the first message in the outbox under the device's folder; it holds the
            // body text and the attached picture.
            var mail = Path.Combine(device.Folder, "outbox", "mail-001");
            var text = File.ReadAllText(Path.Combine(mail, "message.txt"));
            Assert.Contains("Pancake Breakfast", text);
            Assert.Contains("25.0 mg", text);
            Assert.Contains("250 g - Northwind PKU Ready Drink, vanilla", text);
            Assert.True(File.Exists(Path.Combine(mail, "meals_top_blur.jpg")));
        }

        [Fact]
        public void AddAnOwnMealFromTheMealsPage()
        {
            using var device = new Device();
            device.Do("tap Meals");
            device.Do("tap plus_icon");
            // An unnamed meal is refused with an alert, which OK dismisses before the form is used
            // again.
            Assert.Contains("Meal name is required", device.Do("tap Save"));
            device.Do("answer OK");
            device.Do("tap Photo");
            device.Do("answer Cancel");
            device.Do("type txtMealName My Lunch");
            device.Do("pick pkrMealCategory Lunch");
            device.Do("tap Add New");
            device.Do("tap Products");
            device.Do("search raisins");
            device.Do("tap Raisins");
            device.Do("type txtAmount 40");
            // The ingredient is found by search and listed with two decimals, as 40.00 g.
            Assert.Contains("40.00 g - Raisins", device.Do("tap Save"));
            var lunch = device.Do("tap Save");
            Assert.Contains("== Lunch ==", lunch);
            Assert.Contains("My Lunch", lunch);
            // A meal of one 40 g ingredient gets 40 g a serving, stored under user_id 1.
            Assert.Equal(40.0, device.Sql("select grams_per_serving from meals where name = 'My Lunch' and category = 'Lunch' and user_id = 1"));
            // The photo cancelled leaves the meal without a picture.
            Assert.Equal("", device.Sql("select image_path from meals where name = 'My Lunch'"));
            // Exactly one ingredient row joins to the meal, so neither Save stored it twice.
            Assert.Equal(1L, device.Sql("select count(*) from meal_ingredients mi join meals m on m.mealid = mi.mealid where m.name = 'My Lunch'"));
        }

        [Fact]
        public void EditAnOwnMeal()
        {
            using var device = new Device();
            AddOwnMeal(device, "Dinner", "My Dinner");
            device.Do("tap My Dinner");
            device.Do("tap MoreOptionsButton");
            // Edit from the more-options menu opens the editor filled with the stored ingredient.
            Assert.Contains("100.00 g - Applesauce, unsweetened", device.Do("answer Edit"));
            device.Do("type txtMealName My Late Dinner");
            Assert.Contains("My Late Dinner", device.Do("tap Save"));
            // After the rename, one meal of that name stays in Dinner, still with a single
            // ingredient row.
            Assert.Equal(1L, device.Sql("select count(*) from meals where name = 'My Late Dinner' and category = 'Dinner'"));
            Assert.Equal(1L, device.Sql("select count(*) from meal_ingredients mi join meals m on m.mealid = mi.mealid where m.name = 'My Late Dinner'"));
        }

        [Fact]
        public void DeleteAnOwnMeal()
        {
            using var device = new Device();
            Assert.Contains("Own Lunch", AddOwnMeal(device, "Lunch", "Own Lunch"));
            device.Do("tap Own Lunch");
            device.Do("tap MoreOptionsButton");
            // Delete asks first; only Continue removes the meal.
            Assert.Contains("Deleting this meal will remove it", device.Do("answer Delete"));
            Assert.DoesNotContain("Own Lunch", device.Do("answer Continue"));
            Assert.Equal(0L, device.Sql("select count(*) from meals where user_id > 0"));
            Assert.Equal(0L, device.Sql("select count(*) from meal_ingredients where mealid > 8"));
        }
    }
}
