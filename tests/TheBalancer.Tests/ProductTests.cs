/*
 * Walks the product and favourite screens through a Device as a person would, checking each
 * screen's text and the items, brands and flags stored behind it. Numbered row commands open
 * entries by position, so they depend on the order of the seeded lists. Amounts are stored per
 * gram and scaled for the ounce and serving views. The own-product tests check this by typing
 * values and reading them back in each unit.
 */
using Xunit;

namespace TheBalancer.Tests
{
    /// <summary>Products and favourites (jobs 22-27), driven on the device as a person would.</summary>
    public class ProductTests
    {
        [Fact]
        public void BrowseProductsByCategoryAndSubCategoryAndFilterThem()
        {
            using var device = new Device();
            device.Do("tap Products");
            // Row 8 opens a category whose row 2 is Fresh Fruit; the next row 2 opens its product
            // list under letter headers.
            device.Do("row 8");
            Assert.Contains("#2 Fresh Fruit", device.Screen);
            string list = device.Do("row 2");
            Assert.Contains("-- B --", list);
            Assert.Contains("Generic | Banana, raw", list);
            // Typing in the search box filters the open list: ban keeps the banana as row 1 and
            // drops the apples.
            string banana = device.Do("type searchItems ban");
            Assert.Contains("#1 Generic | Banana, raw", banana);
            Assert.DoesNotContain("Apple", banana);
            Assert.Contains("No Result", device.Do("type searchItems zzzz"));
        }

        [Fact]
        public void SearchProductsFromTheCategoryPage()
        {
            using var device = new Device();
            device.Do("tap Products");
            string found = device.Do("search apple");
            Assert.Contains("== Products Search Result ==", found);
            Assert.Contains("#3 Sunny Orchard | Applesauce, unsweetened", found);
            Assert.DoesNotContain("No Result", found);
            Assert.Contains("No Result", device.Do("type searchItems zzzz"));
        }

        [Fact]
        public void ProductDetailsShowEachUnitAndSetFavouriteAndLog()
        {
            using var device = new Device();
            device.Do("tap Products");
            device.Do("row 8");
            device.Do("row 2");
            // Row 1 of Fresh Fruit is the apple, shown per gram, where the stored 0.06 mg phe
            // reads 0.1 mg.
            string gram = device.Do("row 1");
            Assert.Contains("Apple, raw, with skin", gram);
            Assert.Contains("0.1 mg", gram);
            Assert.Contains("0.5 k cal", gram);
            Assert.DoesNotContain("more_icon", gram);
            Assert.Contains("== Enter Log ==", device.Do("tap addlog_icon.png"));
            // Logging from the details leaves the product's values as they were.
            device.Do("type amountConsumed 100", "tap Save", "back");
            // Per ounce the calories read 14.7 kcal, about 0.52 kcal a gram × 28.3495.
            Assert.Contains("14.7 k cal", device.Do("segment Ounce"));
            Assert.Contains("8.3 mg", device.Do("segment Serving"));
            // The apple starts as a non-favourite, so the first tap adds it at once; the second
            // tap asks first.
            Assert.Contains("fav_star_fill_icon", device.Do("tap starIconButton"));
            Assert.Contains("You are about to remove this product", device.Do("tap starIconButton"));
            Assert.Contains("fav_star_icon", device.Do("answer Continue"));
            // The flag is back to false, and the per-gram phe still reads 0.06 after the log
            // entry.
            Assert.Equal("false 0.06", device.Sql("select isfavorite || ' ' || amountphe from items where name = 'Apple, raw, with skin'"));
        }

        [Fact]
        public void AddAnOwnProductPerOunceWithANewBrand()
        {
            using var device = new Device();
            device.Do("tap Products");
            device.Do("tap plus_icon");
            Assert.Contains("Product name is required", device.Do("tap Save"));
            device.Do("answer OK");
            device.Do("type txtItemName Test Crackers");
            device.Do("pick pkrItemCategory Snacks");
            device.Do("pick pkrItemSubCategory Chips & Crisps");
            // Add New Brand... opens a prompt, and the name typed there is saved as a brand.
            device.Do("pick pkrItemBrand Add New Brand...");
            device.Do("type [1] Crunchy Co");
            device.Do("tap Save");
            // Per ounce with no serving amount: stored per gram.
            foreach (string field in new[] { "txtpheAmount 100", "txtProteinAmount 2", "txtCaloriesAmount 50", "txtServingAmount 0" })
                device.Do("type " + field);
            device.Do("segment Ounce");
            device.Do("tap Save");
            // Multiplying the stored per-gram columns back by 28.3495 and printing them with %g
            // must give the typed 100 2 50.
            Assert.Equal("100 2 50", device.Sql("select printf('%g %g %g', amountphe * 28.3495, protein_amount * 28.3495, cal_amount * 28.3495) from items where name = 'Test Crackers'"));
            // Row 11 opens the category, row 1 its subcategory listing the product, and row 2 the
            // product's details.
            device.Do("row 11");
            Assert.Contains("Crunchy Co | Test Crackers", device.Do("row 1"));
            // In grams: 100 / 28.3495 = 3.53 mg phe; 2 / 28.3495 = 0.07 g protein, shown 0.1; 50 /
            // 28.3495 = 1.76 kcal, shown 1.8.
            Assert.Contains("3.5 mg", device.Do("row 2"));
            Assert.Contains("0.1 g", device.Screen);
            Assert.Contains("1.8 k cal", device.Screen);
            string ounce = device.Do("segment Ounce");
            Assert.Contains("100.0 mg", ounce);
            Assert.Contains("2.0 g", ounce);
            Assert.Contains("50.0 k cal", ounce);
            // Three backs return to the category page, whose search lists the product under its
            // new brand.
            device.Do("back");
            device.Do("back");
            device.Do("back");
            Assert.Contains("Crunchy Co | Test Crackers", device.Do("search crackers"));
            Assert.Equal(1L, device.Sql("select count(*) from item_brands where brandname = 'Crunchy Co'"));
        }

        [Fact]
        public void EditAnOwnProductFromItsDetails()
        {
            using var device = new Device();
            device.Do("tap Products");
            device.Do("tap plus_icon");
            // No unit is picked, so these amounts are per gram, with a 10 g serving.
            foreach (string field in new[] { "txtItemName Rice Cakes", "txtpheAmount 2", "txtProteinAmount 0.1", "txtCaloriesAmount 4", "txtServingAmount 10" })
                device.Do("type " + field);
            device.Do("pick pkrItemCategory Snacks");
            device.Do("pick pkrItemSubCategory Popcorn & Pretzels");
            device.Do("tap Save");
            device.Do("search rice cakes");
            device.Do("row 1");
            device.Do("tap more_icon");
            Assert.Contains("Edit Product", device.Do("answer Edit"));
            device.Do("type txtItemName Rice Cakes Lite");
            device.Do("type txtpheAmount 1.5");
            string details = device.Do("tap Save");
            Assert.Contains("Rice Cakes Lite", details);
            Assert.Contains("1.5 mg", details);
            // The serving view gives 1.5 mg a gram × 10 g = 15.0 mg.
            Assert.Contains("15.0 mg", device.Do("segment Serving"));
        }

        [Fact]
        public void FavouritesAreGroupedSearchableAndOpenTheirDetails()
        {
            using var device = new Device();
            string list = device.Do("tap Favorites");
            // Favourites form one list, grouped as products, then recipes, then meals, and
            // numbered straight through, so rows 1, 4 and 6 below open one of each.
            Assert.Matches("(?s)-- Products --.*#1 Generic \\| Banana, raw.*-- Recipes --.*#4 Fresh Fruit Salad.*-- Meals --.*#6 Pancake Breakfast", list);
            Assert.Contains("Product Details", device.Do("row 1"));
            device.Do("back");
            Assert.Contains("Fresh Fruit Salad", device.Do("row 4"));
            device.Do("back");
            Assert.Contains("Pancake Breakfast", device.Do("row 6"));
            device.Do("back");
            // The filter renumbers its matches from 1 and drops names without the fragment.
            string bread = device.Do("type SearchFavorites bread");
            Assert.Contains("#1 LoPro Kitchen | Low Protein White Bread", bread);
            Assert.DoesNotContain("Banana", bread);
            Assert.Contains("No Result", device.Do("type SearchFavorites zzzz"));
        }
    }
}
