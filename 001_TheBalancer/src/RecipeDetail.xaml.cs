/*
 * Shows one recipe with its name, category, servings, directions, image and ingredients, plus four
 * nutrient totals in the unit picked on SegControl. The constructor fills the fixed labels through
 * bindDetails, then sets the unit, and that fills the nutrient labels. Sharing copies the current
 * label text into an HTML template, so the e-mail matches what the page shows. The favorite star
 * and the Edit and Delete menu write back through the controllers, and a failed favorite save sets
 * the in-memory flag back.
 */
namespace TheBalancer
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Reflection;

    using TheBalancer.Classes;
    using TheBalancer.Controller;
    using TheBalancer.Interfaces;
    using TheBalancer.Model;
    using TheBalancer.Services;

    using Xamarin.Forms;
    using Xamarin.Forms.Xaml;

    /// <summary>
    /// Initializes a new instance of the <see cref="RecipeDetail"/> class.
    /// </summary>
    /// <seealso cref="Xamarin.Forms.ContentPage" />
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class RecipeDetail : ContentPage
    {
        /// <summary>
        /// The recipe on show, set once in the constructor and read by every handler; the favorite
        /// toggle changes its Is_Favorite in place.
        /// </summary>
        Recipes SelectedRecipe;
        /// <summary>
        /// Each page gets its own controllers, which are used only for the lookups and saves below.
        /// </summary>
        RecipesController recipesController = new RecipesController();
        RecipeCategoriesController recipeCategoriesController = new RecipeCategoriesController();
        RecipesIngredientsController recipesIngredientsController = new RecipesIngredientsController();
        ItemsController itemsController = new ItemsController();

        public RecipeDetail(Recipes recipe)
        {
            this.InitializeComponent();
            // Gives the back button of pages pushed from here an empty title.
            NavigationPage.SetBackButtonTitle(this, "");
            this.SelectedRecipe = recipe;

            // Only recipes with User_ID above 0 offer Edit and Delete.
            this.MoreOptionsButton.IsVisible = recipe.User_ID > 0;

            this.bindDetails(recipe);
            // Setting the unit raises ValueChanged, which fills the four value boxes.
            this.SegControl.SelectedValue = "Gram or mL";
        }

        /// <summary>
        /// Fills every label except the four nutrient values, which depend on the chosen unit and
        /// are filled by OnButtonPressed.
        /// </summary>
        private void bindDetails(Recipes recipe)
        {
            this.lblRecipeName.Text = recipe.Recipe_Name;
            this.lblCategoryName.Text = this.recipeCategoriesController.GetRecipeCategoryName(recipe.Recipe_id);
            // Number_Of_Servings_Web is shown when it has text, otherwise the numeric count: with
            // an empty web value, 4 servings and a size of "1 cup" at 240 grams, this reads
            // "Servings: 4   Serving Size: 1 cup (240 g)".
            this.lblServing.Text = String.Format(
                "Servings: {0}   Serving Size: {1} ({2} g)",
                recipe.Number_Of_Servings_Web.IsNullOrEmpty() ? recipe.Number_Of_Servings.ToString() : recipe.Number_Of_Servings_Web,
                recipe.Serving_Size_Desc,
                recipe.Serving_Size_Grams);
            this.lblDirections.Text = recipe.Directions;

            // Is_Favorite is a string, and only the exact value "true" shows the filled star. Any
            // other value, null included, shows the empty star.
            this.starIconButton.Source = (recipe.Is_Favorite == "true") ? ImageSource.FromFile("fav_star_fill_icon") : ImageSource.FromFile("fav_star_icon");
            // As on MealDetail: built-in recipes (User_ID 0) use a bundled image and their free-text
            // ingredients; the user's own recipes keep a photo in the app's folder and their
            // ingredients only in recipes_ingredients.
            if (recipe.User_ID == 0)
            {
                // For built-in recipes the file name is used directly as an image name, and an
                // empty name falls back to the blurred header image.
                this.RecipeImage.Source = (!recipe.Image_Filename1.IsNullOrEmpty()) ? ImageSource.FromFile(recipe.Image_Filename1) : ImageSource.FromFile("recipes_top_blur.jpg");
                this.lblIngredients.Text = recipe.Ingredients;
            }
            else
            {
                // A user recipe's photo is looked up in the app folder, and its existence is
                // checked through the platform CameraInterface so that a missing file shows the
                // header image instead.
                var path = Path.Combine(AppLogic.GetFolderPath, recipe.Image_Filename1);
                var fileExist = DependencyService.Get<CameraInterface>().FileExist(path);
                this.RecipeImage.Source = fileExist ? ImageSource.FromFile(path) : ImageSource.FromFile("recipes_top_blur.jpg");

                string ingredients = "";
                // Result waits for the ingredient rows, so the label is complete before the
                // constructor returns.
                foreach (Recipes_Ingredients ingredient in this.recipesIngredientsController.GetRecipesIngredientsByRecipeIdAsync(recipe.Recipe_id).Result)
                {
                    // An ingredient row names either an item or a sub-recipe. The item name is
                    // used when the item is found, then the sub-recipe name, and the name is empty
                    // if neither is found.
                    Items item = this.itemsController.GetItemByItemId(ingredient.Itemid);
                    Recipes subRecipe = this.recipesController.GetRecipeByRecipeId(ingredient.Recipe_RecipeId);
                    // Amounts are rounded to two decimals, so an Amount_Gram of 12.3456 gives the
                    // line "12.35 g - " followed by the name.
                    ingredients += String.Format("{0} g", Math.Round(ingredient.Amount_Gram, 2)) + " - " + (item != null ? item.Item_Name : subRecipe?.Recipe_Name) + "\n";
                }
                this.lblIngredients.Text = ingredients;
            }
        }

        /// <summary>
        /// Recomputes all four nutrient labels for the whole recipe in the unit now selected.
        /// Enum.Parse ignores case, so "Ounce" becomes "ounce" and matches.
        /// </summary>
        public void OnButtonPressed(object sender, EventArgs e)
        {
            // "Gram or mL" maps to gram; "Ounce" and "Serving" parse by name.
            MeasurementUnit unit = (MeasurementUnit)Enum.Parse(typeof(MeasurementUnit), this.SegControl.SelectedValue.Equals("Gram or mL") ? "gram" : this.SegControl.SelectedValue.ToLower(), true);
            // The calculated values are printed as returned, with no rounding on this page.
            this.lblPhe.Text = String.Format("{0} mg", Calculations.Get_RecipePhe(this.SelectedRecipe, unit));
            this.lblFormulaPE.Text = String.Format("{0} g", Calculations.Get_RecipeFormulaPE(this.SelectedRecipe, unit));
            this.lblDietaryProtein.Text = String.Format("{0} g", Calculations.Get_RecipeDietaryProtein(this.SelectedRecipe, unit));
            this.lblCalories.Text = String.Format("{0} k cal", Calculations.Get_RecipeCalories(this.SelectedRecipe, unit));
        }

        void OnBackButton_Tapped(object sender, EventArgs e)
        {
            this.Navigation.PopAsync();
        }

        void OnLogButton_Tapped(object sender, EventArgs e)
        {
            // Opens the dietary log editor with this recipe, ready to be logged.
            this.Navigation.PushAsync(new DietaryLogEdit(this.SelectedRecipe));
        }

        /// <summary>
        /// Builds the body, picks one attachment and hands both to the platform e-mail service. Any
        /// exception on the way, including a missing template, is shown in a "Fail" alert.
        /// </summary>
        void OnShareButton_Tapped(object sender, EventArgs e)
        {
            try
            {
                string emailBody = this.createEmailBody();
                // No recipient is filled in.
                List<string> recipients = new List<string>();
                string imagePath;

                // Built-in recipes always attach the placeholder image, not their own picture.
                if (this.SelectedRecipe.User_ID == 0)
                {
                    imagePath = "recipes_top_blur.jpg";
                }
                else
                {
                    // Unlike bindDetails, this does not check whether the file exists. Only an
                    // empty file name falls back to the header image.
                    imagePath = this.SelectedRecipe.Image_Filename1.IsNullOrEmpty() ? "recipes_top_blur.jpg" : Path.Combine(AppLogic.GetFolderPath, this.SelectedRecipe.Image_Filename1);
                }

                // Records the owner of the shared recipe on App as shared state before the e-mail
                // service is called.
                App.SelectedRecipeMealUserId = this.SelectedRecipe.User_ID;
                IEmailService emailService = DependencyService.Get<IEmailService>();
                emailService.CreateEmail(recipients, null, "A recipe from Tornenia Fennolin Metabolic Balancer App", "", emailBody, new List<string>() { imagePath }, null);
            }
            catch (Exception ex)
            {
                this.DisplayAlert("Fail", ex.Message, "OK");
            }
        }

        /// <summary>
        /// Loads the embedded HTML template and replaces its placeholders. It reads the labels, so
        /// it only gives correct values after the constructor and OnButtonPressed have filled them.
        /// </summary>
        private string createEmailBody()
        {
            // The name must match the embedded resource exactly. If it does not, the stream is
            // null, the StreamReader constructor throws, and the share handler's catch shows the
            // error.
            Stream stream = typeof(App).GetTypeInfo().Assembly.GetManifestResourceStream("TheBalancer.EmailTemplates.RecipeTemplate.html");
            string text = "";
            using (var reader = new StreamReader(stream))
            {
                text = reader.ReadToEnd();
            }

            // The e-mail reuses the label text, so the values are those of the unit shown.
            text = text.Replace("{RecipeName}", this.SelectedRecipe.Recipe_Name);
            text = text.Replace("{CategoryName}", this.lblCategoryName.Text);
            text = text.Replace("{Serving}", this.lblServing.Text);
            text = text.Replace("{Unit}", this.SegControl.SelectedValue);
            text = text.Replace("{Phe}", this.lblPhe.Text);
            text = text.Replace("{PE}", this.lblFormulaPE.Text);
            text = text.Replace("{DietaryProtein}", this.lblDietaryProtein.Text);
            text = text.Replace("{Calories}", this.lblCalories.Text);
            // Line breaks become <br /> tags so that each ingredient keeps its own line in the
            // HTML mail.
            text = text.Replace("{Ingredients}", this.lblIngredients.Text.Replace("\n", "<br />"));
            text = text.Replace("{Directions}", this.lblDirections.Text.Replace("\n", "<br />"));
            return text;
        }

        /// <summary>
        /// Raises the <see cref="E:Favorite" /> event.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="EventArgs" /> instance containing the event data.</param>
        public async void OnStarButton_Tapped(object sender, System.EventArgs e)
        {
            // Removing a favorite needs confirmation, while adding one happens at once.
            if (this.SelectedRecipe.Is_Favorite == "true")
            {
                string action =
                    await AppLogic.DisplayActionSheet(
                        "You are about to remove this recipe\nfrom your favorite recipes list",
                        this,
                        "Continue");
                // Any choice other than "Continue", such as dismissing the sheet, leaves the flag
                // and the icon as they were.
                switch (action)
                {
                    case "Continue":
                        // The flag is changed in memory for the save, and set back if the save fails.
                        this.SelectedRecipe.Is_Favorite = "false";
                        try
                        {
                            await this.recipesController.SetRecipeAsFavoriteAsync(this.SelectedRecipe);
                            this.starIconButton.Source = ImageSource.FromFile("fav_star_icon");
                        }
                        catch (Exception ex)
                        {
                            this.SelectedRecipe.Is_Favorite = "true";
                            await this.DisplayAlert("Exception", "Unable to save \n" + ex.Message, "OK");
                        }

                        break;
                }
            }
            else
            {
                // The flag is set before saving because the save writes the whole recipe, and it
                // is set back if the save throws.
                this.SelectedRecipe.Is_Favorite = "true";
                try
                {
                    await this.recipesController.SetRecipeAsFavoriteAsync(this.SelectedRecipe);
                    this.starIconButton.Source = ImageSource.FromFile("fav_star_fill_icon");
                }
                catch (Exception ex)
                {
                    this.SelectedRecipe.Is_Favorite = "false";
                    await this.DisplayAlert("Exception", "Unable to save \n" + ex.Message, "OK");
                }
            }
        }

        /// <summary>
        /// Raises the <see cref="E:MoreOptionsAction" /> event.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="EventArgs" /> instance containing the event data.</param>
        public async void MoreOptionsButton_Tapped(object sender, System.EventArgs e)
        {
            // This menu is reachable only for recipes with User_ID above 0, because the
            // constructor hides the button otherwise.
            string action = await AppLogic.DisplayActionSheet("Actions", this, "Edit", "Delete");
            switch (action)
            {
                case "Edit":
                    // The page is pushed without animation, with a null first argument and this
                    // recipe to edit.
                    await this.Navigation.PushAsync(new AddUserRecipe(null, this.SelectedRecipe), false);
                    break;

                case "Delete":
                    string deleteAction =
                        await
                        AppLogic.DisplayActionSheet(
                            "Are you sure?\nDeleting this recipe will remove it from all their associated meals and logs as well. This cannot be undone.",
                            this,
                            "Continue");
                    switch (deleteAction)
                    {
                        case "Continue":
                            this.recipesController.DeleteRecipeByRecipeIdAsync(this.SelectedRecipe.Recipe_id);
                            // After the delete, a new category page is pushed rather than this
                            // page being popped.
                            await this.Navigation.PushAsync(new RecipeCategoryPage(), false);
                            break;
                    }

                    break;
            }
        }
    }
}
