/*
 * Builds meals and recipes on the device by picking an ingredient from a category, a search or the
 * favourites, and attaches photos through the gallery or camera prompts. Photo writes a small JPEG
 * into the device's folder, which the gallery and camera commands then hand to the app. One test
 * checks the saved copy under the emulated external storage. The photo tests look for the image
 * line on the edit page to tell whether a picture was accepted or refused.
 */
using System.IO;
using System.Linq;
using SkiaSharp;
using Xunit;

namespace TheBalancer.Tests
{
    /// <summary>Building own meals and recipes (issue 11): choosing an ingredient and its amount, attaching a photo.</summary>
    public class IngredientAndPhotoTests
    {
        /// <summary>A JPEG made at run time, 40 by 20 pixels, with an EXIF segment whose orientation 6 asks for a
        /// turn of 90 degrees.</summary>
        static string Photo(Device device)
        {
            using var bitmap = new SKBitmap(40, 20);
            bitmap.Erase(SKColors.Teal);
            // The JPEG is encoded at quality 90; the bitmap is 40 wide and 20 high before any
            // turn.
            var jpeg = bitmap.Encode(SKEncodedImageFormat.Jpeg, 90).ToArray();
            byte[] exif = { 0xFF, 0xE1, 0, 34, (byte)'E', (byte)'x', (byte)'i', (byte)'f', 0, 0, (byte)'M', (byte)'M', 0, 42, 0, 0, 0, 8,
                0, 1, 0x01, 0x12, 0, 3, 0, 0, 0, 1, 0, 6, 0, 0, 0, 0, 0, 0 };
            var file = Path.Combine(device.Folder, "photo.jpg");
            // The EXIF segment goes right after the JPEG's two-byte start marker, ahead of the
            // rest of the file, where readers look for it.
            File.WriteAllBytes(file, jpeg[..2].Concat(exif).Concat(jpeg[2..]).ToArray());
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
            // Saving with no amount is refused with a prompt that OK dismisses.
            Assert.Contains("Ingredient Amount Required", device.Do("tap Save"));
            device.Do("answer OK");
            device.Do("segment Ounce");
            device.Do("type txtAmount 2");
            var meal = device.Do("tap Save");
            Assert.Contains("Add Meal", meal);
            // The meal lists the ingredient as its amount with two decimals, then the unit and the
            // name.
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
            // Choosing an existing photo opens the gallery, which the next gallery command answers
            // with a file.
            Assert.Contains("the gallery is open", device.Do("answer Choose Existing"));
            var photo = Photo(device);
            Assert.Contains("image: (image)", device.Do("gallery " + photo));
            device.Do("type txtMealName Photo Snack");
            device.Do("tap Add New");
            device.Do("tap Favorites");
            device.Do("tap Banana, raw");
            device.Do("type txtAmount 50");
            device.Do("tap Save");
            // This is where the app keeps the meal's picture, under the emulated external storage
            // inside the device folder.
            var picture = Path.Combine(device.Folder, "sdcard", "Android", "data", "com.fennolin.MetabolicBalancer", "files", "Pictures", "meal_9.JPG");
            Assert.Contains("image: " + picture + " | Photo Snack", device.Do("tap Save"));
            using var saved = SKCodec.Create(picture);
            Assert.Equal(SKEncodedImageFormat.Jpeg, saved.EncodedFormat);
            // 20 by 40: the saved picture was turned as the orientation asked, so width and height
            // are swapped from the 40 by 20 source.
            Assert.Equal((20, 40), (saved.Info.Width, saved.Info.Height));
            // The app writes its own JPEG rather than keeping the chosen file's bytes.
            Assert.NotEqual(File.ReadAllBytes(photo), File.ReadAllBytes(picture));
        }

        [Fact]
        public void ATooLargePhotoForARecipeIsRefusedAndAnotherIsShown()
        {
            using var device = new Device();
            device.Do("tap Recipes");
            device.Do("tap plus_icon");
            device.Do("tap Photo");
            Assert.Contains("the camera is open", device.Do("answer Take Photo"));
            var large = Path.Combine(device.Folder, "large.jpg");
            // 7 × 1024 × 1024 = 7,340,032 zero bytes, which the app refuses with the message
            // below.
            File.WriteAllBytes(large, new byte[7 * 1024 * 1024]);
            Assert.Contains("Image file is too large. Try another one.", device.Do("camera " + large));
            // No image is set after the refusal.
            Assert.DoesNotContain("image: (image)", device.Do("answer OK"));
            device.Do("tap Photo");
            device.Do("answer Take Photo");
            Assert.Contains("image: (image)", device.Do("camera " + Photo(device)));
        }

        [Fact]
        public void ChooseAPhotoForARecipeFromTheDownloads()
        {
            using var device = new Device();
            device.Do("tap Recipes");
            device.Do("tap plus_icon");
            device.Do("tap Photo");
            device.Do("answer Choose Existing");
            // The file is moved into the emulated Download folder before the gallery picks it.
            var photo = Path.Combine(Directory.CreateDirectory(Path.Combine(device.Folder, "sdcard", "Download")).FullName, "photo.jpg");
            File.Move(Photo(device), photo);
            Assert.Contains("image: (image)", device.Do("gallery " + photo));
        }
    }
}
