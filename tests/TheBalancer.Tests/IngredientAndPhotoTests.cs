using System.IO;
using Xunit;

namespace TheBalancer.Tests
{
    /// <summary>Building own meals and recipes (issue 11): choosing an ingredient and its amount, attaching a photo.</summary>
    public class IngredientAndPhotoTests
    {
        /// <summary>An image file made at run time: the header of a JPEG, padded to the given size.</summary>
        static string Image(Device device, int size)
        {
            var file = Path.Combine(device.Folder, "image-" + size + ".jpg");
            var bytes = new byte[size];
            new byte[] { 0xFF, 0xD8, 0xFF, 0xD9 }.CopyTo(bytes, 0);
            File.WriteAllBytes(file, bytes);
            return file;
        }

        [Fact]
        public void AddAProductToAMealByCategoryAndRemoveIt()
        {
            using var device = new Device();
            device.Do("tap Meals");
            device.Do("tap plus_icon");
            device.Do("tap Add New");
            device.Do("tap Products");
            device.Do("tap Fruits");
            device.Do("tap Canned & Dried Fruit");
            device.Do("tap Applesauce, unsweetened");
            Assert.Contains("Ingredient Amount Required", device.Do("tap Save"));
            device.Do("answer OK");
            device.Do("segment Ounce");
            device.Do("type txtAmount 2");
            var meal = device.Do("tap Save");
            Assert.Contains("Add Meal", meal);
            Assert.Contains("2.00 oz - Applesauce, unsweetened", meal);
            Assert.Contains("You are about to delete this item", device.Do("tap delete"));
            Assert.DoesNotContain("Applesauce", device.Do("answer Continue"));
        }

        [Fact]
        public void AddASearchedRecipeToARecipeInServings()
        {
            using var device = new Device();
            device.Do("tap Recipes");
            device.Do("tap plus_icon");
            device.Do("tap Add New");
            device.Do("tap Recipes");
            device.Do("search pancake");
            Assert.Contains("Low Protein Pancakes", device.Do("tap Low Protein Pancakes"));
            device.Do("segment Serving");
            device.Do("type txtAmount 2");
            var recipe = device.Do("tap Save");
            Assert.Contains("Add Recipe", recipe);
            Assert.Contains("2.00 g - Low Protein Pancakes", recipe);
        }

        [Fact]
        public void ChooseAnExistingPhotoForAMealAndSaveIt()
        {
            using var device = new Device();
            device.Do("tap Meals");
            device.Do("tap Snacks");
            device.Do("tap plus_icon");
            device.Do("tap Photo");
            Assert.Contains("the gallery is open", device.Do("answer Choose Existing"));
            Assert.Contains("image: (image)", device.Do("gallery " + Image(device, 100)));
            device.Do("type txtMealName Photo Snack");
            device.Do("tap Add New");
            device.Do("tap Favorites");
            device.Do("tap Banana, raw");
            device.Do("type txtAmount 50");
            device.Do("tap Save");
            var picture = Path.Combine(device.Folder, "sdcard", "Android", "data", "com.fennolin.MetabolicBalancer", "files", "Pictures", "meal_9.JPG");
            Assert.Contains("image: " + picture + " | Photo Snack", device.Do("tap Save"));
            Assert.Equal(100, new FileInfo(picture).Length);
        }

        [Fact]
        public void ATooLargePhotoForARecipeIsRefusedAndAnotherIsShown()
        {
            using var device = new Device();
            device.Do("tap Recipes");
            device.Do("tap plus_icon");
            device.Do("tap Photo");
            Assert.Contains("the camera is open", device.Do("answer Take Photo"));
            Assert.Contains("Image file is too large. Try another one.", device.Do("camera " + Image(device, 7 * 1024 * 1024)));
            Assert.DoesNotContain("image: (image)", device.Do("answer OK"));
            device.Do("tap Photo");
            device.Do("answer Take Photo");
            Assert.Contains("image: (image)", device.Do("camera " + Image(device, 100)));
        }
    }
}
