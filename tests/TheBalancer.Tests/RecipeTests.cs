/*
 * Exercises the recipe screens through a Device from Home, passing whole command sequences to Do.
 * It checks the screen text Do returns and the recipe tables behind it. AddSoup builds an own
 * recipe from two ingredients of known per-gram values. Its per-serving totals are checked, and
 * the edit and delete tests start from it.
 */
using System.IO;
using Xunit;

namespace TheBalancer.Tests
{
    /// <summary>Recipes (jobs 7-13) on the device, from Home.</summary>
    public class RecipeTests
    {
        /// <summary>
        /// "Soup", 4 servings of 50 g: 160 g Pretzels (4.8 mg phe, 0.1 g protein, 3.8 kcal per g) and
        /// 40 g of a formula, Amino Acid Powder (category 14: 0.3 g protein equivalents, 3.6 kcal per g).
        /// Per serving: phe 160 × 4.8 / 4 = 192, P.E. 40 × 0.3 / 4 = 3, protein 160 × 0.1 / 4 = 4,
        /// kcal (608 + 144) / 4 = 188. Ends on the Soups list.
        /// </summary>
        static string AddSoup(Device device) => device.Do("tap Recipes", "tap plus_icon",
            "type txtRecipeName Soup", "pick pkrRecipeCategory Soups", "type txtServingSizeg 50", "type txtServingPerRecipe 4",
            "tap Add New", "row 1", "tap Snacks", "tap Popcorn & Pretzels", "tap Pretzels", "type txtAmount 160", "tap Save",
            "tap Add New", "row 1", "tap Metabolic Formula Products", "tap Amino Acid Powders", "tap Fennolin PKU Amino Acid Powder",
            "type txtAmount 40", "tap Save", "type txtDirection Stir.", "tap Save");

        [Fact]
        public void BrowsingOpensARecipeWithItsValuesPerGramOunceAndServing()
        {
            using var device = new Device();
            // The seeded pancakes have 4 servings of 91 g at 10.6 mg phe each, so the gram view
            // shows 10.6 / 91 = 0.12, printed 0.1 mg.
            var screen = device.Do("tap Recipes", "tap Breakfast", "tap Low Protein Pancakes");
            Assert.Contains("Low Protein Pancakes\nBreakfast\nServings: 4   Serving Size: 2 pancakes (91 g)\nPhe\n0.1 mg", screen);
            Assert.Contains("1 cup low protein baking mix", screen);
            Assert.Contains("Whisk the baking mix", screen);
            // Logging two servings from the details leaves the recipe's values as they were.
            device.Do("tap addlog_icon.png", "segment Serving", "type amountConsumed 2", "tap Save", "back");
            // Per ounce: 0.1165 mg × 28.3495 = 3.30.
            Assert.Contains("Phe\n3.3 mg", device.Do("segment Ounce"));
            Assert.Contains("Phe\n10.6 mg\nFormula P.E.\n0 g\nDietary Protein\n0.3 g\nCalories\n185 k cal", device.Do("segment Serving"));
        }

        [Fact]
        public void SearchFindsRecipesFromTheCategoriesAndWithinACategory()
        {
            using var device = new Device();
            var screen = device.Do("tap Recipes", "search smoothie");
            // Results are numbered rows giving the picture name, then the title; only one recipe
            // matches smoothie.
            Assert.Contains("#1 image: recipes_top_blur.jpg | Strawberry Formula Smoothie", screen);
            Assert.DoesNotContain("#2", screen);
            screen = device.Do("back", "tap Breakfast", "search pan");
            Assert.Contains("#1 image: recipes_top_blur.jpg | Low Protein Pancakes", screen);
            Assert.DoesNotContain("Smoothie", screen);
        }

        [Fact]
        public void TheStarMarksAFavouriteAndRemovingItAsksFirst()
        {
            using var device = new Device();
            // The pancakes start without the star, so a tap adds the favourite at once; removing
            // it asks first.
            Assert.Contains("image: fav_star_fill_icon", device.Do("tap Recipes", "tap Breakfast", "tap Low Protein Pancakes", "tap fav_star_icon"));
            Assert.Equal("true", device.Sql("select isfavorite from recipes where recipe_id = 1"));
            Assert.Contains("You are about to remove this recipe\nfrom your favorite recipes list", device.Do("tap fav_star_fill_icon"));
            Assert.Contains("image: fav_star_icon", device.Do("answer Continue"));
            Assert.Equal("false", device.Sql("select isfavorite from recipes where recipe_id = 1"));
        }

        [Fact]
        public void SharingARecipeMailsItWithItsPicture()
        {
            using var device = new Device();
            // The mail names its one attachment, the recipe's picture, which is also saved as a
            // non-empty file in the first outbox message.
            Assert.Contains("mail: A recipe from Tornenia Fennolin Metabolic Balancer App (1 attachments: recipes_top_blur.jpg)",
                device.Do("tap Recipes", "tap Breakfast", "tap Low Protein Pancakes", "tap share_icon.png"));
            Assert.Contains("Low Protein Pancakes", device.Do("outbox"));
            Assert.True(new FileInfo(Path.Combine(device.Folder, "outbox", "mail-001", "recipes_top_blur.jpg")).Length > 0);
        }

        [Fact]
        public void AnOwnRecipeGetsItsValuesPerServingFromItsIngredients()
        {
            using var device = new Device();
            // An unnamed recipe is refused with an alert; OK and two backs return to Home for
            // AddSoup.
            Assert.Contains("Recipe name is required", device.Do("tap Recipes", "tap plus_icon", "tap Save"));
            device.Do("answer OK", "back", "back");
            Assert.Contains("| Soup", AddSoup(device));
            var screen = device.Do("tap Soup", "segment Serving");
            Assert.Contains("Soup\nSoups\n", screen);
            Assert.Contains("Phe\n192 mg\nFormula P.E.\n3 g\nDietary Protein\n4 g\nCalories\n188 k cal", screen);
            Assert.Contains("160 g - Pretzels\n40 g - Fennolin PKU Amino Acid Powder", screen);
        }

        [Fact]
        public void EditingAnOwnRecipeSavesItsNewServingsAndIngredients()
        {
            using var device = new Device();
            AddSoup(device);
            // 2 servings, and one serving (248 g) of Garden Vegetable Soup as a sub-recipe: 61.4 mg phe, 52 kcal.
            var screen = device.Do("tap Soup", "tap MoreOptionsButton", "answer Edit", "type txtServingPerRecipe 2",
                "tap Add New", "row 2", "tap Soups", "tap Garden Vegetable Soup", "type txtAmount 248", "tap Save", "type txtDirection", "tap Save");
            // Typing nothing clears the directions, so Save is refused after the new ingredient
            // until they are filled in again.
            Assert.Contains("Please enter directions", screen);
            screen = device.Do("answer OK", "type txtDirection Stir.", "tap Save", "segment Serving");
            Assert.Contains("Servings: 2", screen);
            // Over two servings: phe (768 + 61.4) / 2 = 414.7; P.E. 12 / 2 = 6; kcal (608 + 144 +
            // 52) / 2 = 402.
            Assert.Contains("Phe\n414.7 mg\nFormula P.E.\n6 g", screen);
            Assert.Contains("Calories\n402 k cal", screen);
            // The sub-recipe joins the two earlier ingredients, three rows in all, rather than
            // replacing them.
            Assert.Equal(3L, device.Sql("select count(*) from recipes_ingredients where recipe_id = (select recipe_id from recipes where title = 'Soup')"));
        }

        [Fact]
        public void DeletingAnOwnRecipeRemovesItFromItsCategory()
        {
            using var device = new Device();
            AddSoup(device);
            Assert.Contains("Deleting this recipe will remove it", device.Do("tap Soup", "tap MoreOptionsButton", "answer Delete"));
            // The bar and the trailing newline make the check match only a row titled exactly
            // Soup, not Soups or other soup titles.
            Assert.DoesNotContain("| Soup\n", device.Do("answer Continue", "tap Soups"));
            // No recipe with a positive user_id is left after the delete.
            Assert.Equal(0L, device.Sql("select count(*) from recipes where user_id > 0"));
        }
    }
}
