/*
 * Runs the form that creates a user recipe or edits an existing one. It fills the category picker
 * and, when editing, loads the recipe's fields and ingredients. It lets the user attach a photo,
 * and on save it totals phe, protein, protein equivalents and calories from the ingredients before
 * storing the recipe. The ingredient list lives in the shared
 * AppLogic.Current_RecipesIngredientsList: the bind methods fill it or read it, the remove handler
 * takes entries out, and save reads it. Photos come back as "ImageSelected" messages and are
 * written under a name built from the recipe id only after the recipe is saved, then save moves on
 * to a recipe list or the recipe's detail page.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Plugin.Media;

using TheBalancer.Classes;
using TheBalancer.Controller;
using TheBalancer.Interfaces;
using TheBalancer.Model;

namespace TheBalancer
{
	[XamlCompilation (XamlCompilationOptions.Compile)]
	public partial class AddUserRecipe : ContentPage
	{
		RecipesController recipecontroller = new RecipesController ();
		RecipeCategoriesController recipecategorycontroller = new RecipeCategoriesController ();
		RecipeCategoriesMappingController recipecategorymappingcontroller = new RecipeCategoriesMappingController ();
		RecipesIngredientsController recipesingredientscontoller = new RecipesIngredientsController ();
		ItemsController itemscontoller = new ItemsController ();

		/// <summary>
		/// The recipe being edited, null for a new one; it decides the save id, the image name and
		/// where save navigates.
		/// </summary>
		Recipes Recipe;
		/// <summary>
		/// Category the page was opened from; when set, save returns to that category's recipe
		/// list.
		/// </summary>
		Recipe_Categories RecipeCategory;
		/// <summary>
		/// Set when the user picks a photo option; it tells the save handler to store the image
		/// under the final recipe name.
		/// </summary>
		bool RecipeImageChanged = false;
		/// <summary>
		/// True when the page was opened from a category screen without a chosen category; save
		/// then opens the list of the category picked here.
		/// </summary>
		bool FromRecipeCategoryWithoutCategory;
		/// <summary>
		/// Holds the category lookup task; its Result is read at once, so the picker is filled
		/// synchronously.
		/// </summary>
		System.Threading.Tasks.Task<List<Recipe_Categories>> Temp_RecipeCategoryList;

		/// <summary>
		/// Constructor for a new recipe with no category preselected.
		/// </summary>
		public AddUserRecipe (bool fromrecipecategorywithoutcategory = false)
		{
			InitializeComponent ();

			FromRecipeCategoryWithoutCategory = fromrecipecategorywithoutcategory;

			NavigationPage.SetBackButtonTitle (this, "");

			// Gallery or camera results arrive as JPEG bytes and are shown from a fresh
			// MemoryStream, updated on the main thread where the image control must be changed.
			MessagingCenter.Subscribe<byte[]> (this, "ImageSelected", (args) => {
				Device.BeginInvokeOnMainThread (() => {
					RecipeImageview1.Source = ImageSource.FromStream (() => new MemoryStream (args));
				});
			});

			// Any text sent under this message key is shown as-is in an alert.
			MessagingCenter.Subscribe<string> (this, "BigImageSize", (args) => {
				DisplayAlert ("", args, "OK");
			});

			BindRecipeCategoryPickerList ();

			// Recipes owned by a user (User_ID other than 0) show their saved photo if that file
			// exists in the app folder; anything else gets the default blurred banner.
			if (Recipe == null || Recipe.User_ID == 0) {
				RecipeImageview1.Source = ImageSource.FromFile ("recipes_top_blur.jpg");
			} else {
				var fpath = AppLogic.GetFolderPath;
				var fimgname = Path.Combine (fpath, Recipe.Image_Filename1);
				bool isexist = DependencyService.Get<CameraInterface> (DependencyFetchTarget.GlobalInstance).FileExist (fimgname);
				RecipeImageview1.Source = isexist ? ImageSource.FromFile (fimgname) : ImageSource.FromFile ("recipes_top_blur.jpg");
			}
		}

		/// <summary>
		/// Constructor for adding into a known category or, when EditRecipe is given, editing that
		/// recipe.
		/// </summary>
		public AddUserRecipe (Recipe_Categories Recipe_Category = null, Recipes EditRecipe = null)
		{
			InitializeComponent ();

			NavigationPage.SetBackButtonTitle (this, "");

			MessagingCenter.Subscribe<byte[]> (this, "ImageSelected", (args) => {
				Device.BeginInvokeOnMainThread (() => {
					RecipeImageview1.Source = ImageSource.FromStream (() => new MemoryStream (args));
				});
			});

			MessagingCenter.Subscribe<string> (this, "BigImageSize", (args) => {
				DisplayAlert ("", args, "OK");
			});


			// Both fields are set before the picker, image and edit code below, which read them.
			Recipe = EditRecipe;
			RecipeCategory = Recipe_Category;

			BindRecipeCategoryPickerList ();

			if (Recipe_Category != null) {
				// Picker items are category names, so the preselection is made by name.
				pkrRecipeCategory.SelectedItem = Recipe_Category.Cat_Name;
			}

			if (Recipe == null || Recipe.User_ID == 0) {
				RecipeImageview1.Source = ImageSource.FromFile ("recipes_top_blur.jpg");
			} else {
				var fpath = AppLogic.GetFolderPath;
				var fimgname = Path.Combine (fpath, Recipe.Image_Filename1);
				bool isexist = DependencyService.Get<CameraInterface> (DependencyFetchTarget.GlobalInstance).FileExist (fimgname);
				RecipeImageview1.Source = isexist ? ImageSource.FromFile (fimgname) : ImageSource.FromFile ("recipes_top_blur.jpg");
			}

			// load data
			if (EditRecipe != null) {
				// In edit mode the form and the ingredient list come from the stored recipe, and
				// the shared ingredient cache is replaced with its ingredients.
				lblHeading.Text = "Edit Recipe";
				bindDetails ();
				BindRecipesIngredientsList (Recipe.Recipe_id);
			}
		}

		private void bindDetails ()
		{
			// The category name is looked up from the recipe id and replaces any category the
			// constructor preselected.
			pkrRecipeCategory.SelectedItem = recipecategorycontroller.GetRecipeCategoryName (Recipe.Recipe_id);
			txtRecipeName.Text = Recipe.Recipe_Name;
			txtDirection.Text = Recipe.Directions;
			// Numbers are shown as text and parsed back from these boxes on save.
			txtServingSizeg.Text = Recipe.Serving_Size_Grams.ToString ();
			txtServingPerRecipe.Text = Recipe.Number_Of_Servings.ToString ();
			txtServingSizeDesc.Text = Recipe.Serving_Size_Desc;
		}

		private void BindRecipeCategoryPickerList ()
		{
			// Blocks on the task's Result, then appends each category name to the picker.
			Temp_RecipeCategoryList = recipecategorycontroller.GetAllRecipeCategories ();
			foreach (var item in Temp_RecipeCategoryList.Result) {
				pkrRecipeCategory.Items.Add (item.Cat_Name);
			}
		}

		private void BindRecipesIngredientsList (int recipeid)
		{
			// Replaces the shared cache with the stored ingredients, so later removals and the
			// save work on this list.
			AppLogic.Current_RecipesIngredientsList = recipesingredientscontoller.GetRecipesIngredientsByRecipeIdAsync (recipeid).Result;
			List<Model.Recipes_Ingredients> recipes_ingredients = AppLogic.Current_RecipesIngredientsList;

			List<TempRecipes_Ingredients> items = new List<TempRecipes_Ingredients> ();
			foreach (var item in recipes_ingredients) {
				var ingredientname = string.Empty;
				var itemname = string.Empty;

				// An ingredient is either a plain item or another recipe; when both ids are
				// positive the recipe name wins, since it is read second.
				if (item.Itemid > 0) {
					Items items_item = itemscontoller.GetItemByItemId (item.Itemid);

					if (items_item != null) {
						itemname = items_item.Item_Name;
					}
				}
                
				if (item.Recipe_RecipeId > 0) {
					Recipes item_recipe = recipecontroller.GetRecipeByRecipeId (item.Recipe_RecipeId);

					if (item_recipe != null) {
						itemname = item_recipe.Recipe_Name;
					}
				}

				// "Gram or mL" maps to gram; other units are lowercased and parsed ignoring case,
				// so "Ounce" becomes MeasurementUnit.ounce, and text matching no member makes
				// Enum.Parse throw ArgumentException.
				MeasurementUnit units = (MeasurementUnit)Enum.Parse (typeof(MeasurementUnit), item.Unit.Equals ("Gram or mL") ? "gram" : item.Unit.ToLower (), true);

				// Serving amounts are labelled "g" like grams, and any other unit leaves the label
				// empty; 2.5 ounces of Rice shows as "2.5 oz - Rice".
				if (units == MeasurementUnit.gram) {
					ingredientname = string.Format ("{0} g - {1}", item.Amount, itemname);
				} else if (units == MeasurementUnit.ounce) {
					ingredientname = string.Format ("{0} oz - {1}", item.Amount, itemname);
				} else if (units == MeasurementUnit.serving) {
					ingredientname = string.Format ("{0} g - {1}", item.Amount, itemname);
				} 

				// Each row keeps both ids so the remove handler can find the matching cache entry
				// again.
				items.Add (new TempRecipes_Ingredients () {
					Id = item.Id,
					Recipe_Id = item.Recipe_Id,
					Itemid = item.Itemid,
					Recipe_RecipeId = item.Recipe_RecipeId,
					IngredientName = ingredientname,
					Amount = item.Amount,
					Amount_Gram = item.Amount_Gram,
					Unit = item.Unit
				});
			}

			RecipesIngredientsList.ItemsSource = items;
		}

		/// <summary>
		/// Builds the same rows as BindRecipesIngredientsList from the cache without reloading from
		/// storage, with amounts rounded; it shows entries added on other pages and removals made
		/// here.
		/// </summary>
		private void BindRecipesIngredientsListFromCache ()
		{
			// Iterates a copy of the shared list.
			List<Model.Recipes_Ingredients> recipes_ingredients = AppLogic.Current_RecipesIngredientsList.ToList ();

			List<TempRecipes_Ingredients> items = new List<TempRecipes_Ingredients> ();
			foreach (var item in recipes_ingredients) {
				var ingredientname = string.Empty;
				var itemname = string.Empty;

				if (item.Itemid > 0) {
					Items items_item = itemscontoller.GetItemByItemId (item.Itemid);

					if (items_item != null) {
						itemname = items_item.Item_Name;
					}
				}

				if (item.Recipe_RecipeId > 0) {
					Recipes item_recipe = recipecontroller.GetRecipeByRecipeId (item.Recipe_RecipeId);

					if (item_recipe != null) {
						itemname = item_recipe.Recipe_Name;
					}
				}

				MeasurementUnit units = (MeasurementUnit)Enum.Parse (typeof(MeasurementUnit), item.Unit.Equals ("Gram or mL") ? "gram" : item.Unit.ToLower (), true);

				if (units == MeasurementUnit.gram) {
					// The amount is rounded to two places and printed with at least two decimals:
					// 2.5 shows as "2.50 g" and 1.2345 as "1.23 g".
					ingredientname = string.Format ("{0:0.00#} g - {1}", Math.Round (item.Amount, 2), itemname);
				} else if (units == MeasurementUnit.ounce) {
					ingredientname = string.Format ("{0:0.00#} oz - {1}", Math.Round (item.Amount, 2), itemname);
				} else if (units == MeasurementUnit.serving) {
					ingredientname = string.Format ("{0:0.00#} g - {1}", Math.Round (item.Amount, 2), itemname);
				}

				items.Add (new TempRecipes_Ingredients () {
					Id = item.Id,
					Recipe_Id = item.Recipe_Id,
					Itemid = item.Itemid,
					Recipe_RecipeId = item.Recipe_RecipeId,
					IngredientName = ingredientname,
					Amount = item.Amount,
					Amount_Gram = item.Amount_Gram,
					Unit = item.Unit
				});
			}

			RecipesIngredientsList.ItemsSource = items;
		}

		protected override void OnAppearing ()
		{
			base.OnAppearing ();

			// refresh the ingredient list when returning to this page
			BindRecipesIngredientsListFromCache ();
		}

		protected override void OnParentSet ()
		{
			base.OnParentSet ();
			// Once closed (taken off the navigation stack), the page stops taking the photo messages.
			if (Parent == null) {
				MessagingCenter.Unsubscribe<byte[]> (this, "ImageSelected");
				MessagingCenter.Unsubscribe<string> (this, "BigImageSize");
			}
		}

		async void OnBackButton_Tapped (object sender, EventArgs e)
		{
			await Navigation.PopAsync ();
		}

		async void OnTakePhotoButton_Tapped (object sender, EventArgs e)
		{ 
			if (!CrossMedia.Current.IsCameraAvailable || !CrossMedia.Current.IsTakePhotoSupported) {
				await DisplayAlert ("No Camera", "No camera avaialble.", "OK");
			} else {
				// Temporary image name from the recipe id: a new recipe uses "recipe_0", recipe 12
				// uses "recipe_12".
				string RecipeImageName = string.Format ("recipe_{0}", Recipe != null ? Recipe.Recipe_id : 0);

				string action = await AppLogic.DisplayActionSheet ("Add Photo", this, new string[] { "Choose Existing", "Take Photo" });

				switch (action) {
				case "Choose Existing":
					// The flag is set as soon as this option is chosen, before the gallery opens.
					RecipeImageChanged = true;
					Device.BeginInvokeOnMainThread (() => {
						string imageidtosave = SetImageFileName (RecipeImageName);

						// Access photo gallery
						DependencyService.Get<CameraInterface> (DependencyFetchTarget.GlobalInstance).LaunchGallery (FileFormatEnum.JPEG, imageidtosave);
					});
					break;
				case "Take Photo":
					RecipeImageChanged = true;
					Device.BeginInvokeOnMainThread (() => {
						string imageidtosave = SetImageFileName (RecipeImageName);

						// Take a new photo 
						DependencyService.Get<CameraInterface> (DependencyFetchTarget.GlobalInstance).LaunchCamera (FileFormatEnum.JPEG, imageidtosave);
					});
					break;
				}
			}
		}

		/// <summary>
		/// Stores the chosen name in App.ImageIdToSave for the platform camera code. On Android a
		/// null name falls back to App.DefaultImageId and the stored value is returned; elsewhere a
		/// null name leaves the stored value unchanged and returns null.
		/// </summary>
		private string SetImageFileName (string fileName = null)
		{
			if (Device.RuntimePlatform == Device.Android) {
				if (fileName != null) {
					App.ImageIdToSave = fileName;
				} else {
					App.ImageIdToSave = App.DefaultImageId;
				}
				return App.ImageIdToSave;
			} else {
				if (fileName != null) {
					App.ImageIdToSave = fileName;
					return fileName;
				} else {
					return null;
				}
			}
		}

		void OnSaveButton_Tapped (object sender, EventArgs e)
		{  
			try {

                #region "Validation"
				// Checks run in this order, and the first one that fails shows an alert and
				// returns without saving anything.
				if (txtRecipeName.Text.IsNullOrEmpty ()) {
					DisplayAlert ("", "Recipe name is required", "OK");
					return;
				}

				if (pkrRecipeCategory.SelectedItem == null) {
					DisplayAlert ("", "Please select a category", "OK");
					return;
				}

				if (txtServingSizeg.Text.IsNullOrEmpty () || !txtServingSizeg.Text.IsNumeric ()) {
					DisplayAlert ("", "Serving size amount is required", "OK");
					return;
				}

				if (txtServingPerRecipe.Text.IsNullOrEmpty () || !txtServingPerRecipe.Text.IsNumeric ()) {
					DisplayAlert ("", "Serving per recipe amount is required", "OK");
					return;
				}

				// Reads the shared cache, so ingredients added on other pages count here.
				if (AppLogic.Current_RecipesIngredientsList.Count == 0) {
					DisplayAlert ("", "Please add at least one ingredient", "OK");
					return;
				}

				if (txtDirection.Text.IsNullOrEmpty ()) {
					DisplayAlert ("", "Please enter directions", "OK");
					return;
				}

				#endregion

				var recipe_name = txtRecipeName.Text.Trim ();
				var recipe_category_id = 0;

				// The picker holds names, so the category id is looked up by name; if nothing is
				// found the id stays 0.
				var recipe_category = recipecategorycontroller.GetRecipesCategoryByNameAsync (pkrRecipeCategory.SelectedItem.ToString ());
				if (recipe_category != null) {
					recipe_category_id = recipe_category.Cat_Id;
				}

				// Zero servings makes the per-serving divisions below throw DivideByZeroException,
				// which the catch block reports as "Unable to save".
				var number_of_servings = txtServingPerRecipe.Text.ToInt ();

				decimal phe_per_recipe = 0;
				decimal phe_per_serving = 0;
				decimal pro_per_recipe = 0;
				decimal pro_per_serving = 0;
				int pro_equ_per_serving = 0;
				int pro_equ_per_recipe = 0;
				decimal cal_per_recipe = 0;
				decimal cal_per_serving = 0;

				foreach (var item in AppLogic.Current_RecipesIngredientsList) {
					var ingredientItem = itemscontoller.GetItemByItemId (item.Itemid);
					var ingredientRecipe = recipecontroller.GetRecipeByRecipeId (item.Recipe_RecipeId);
					if (ingredientItem != null) {
						// Item values are per gram: Amount_Phe 0.5 with 100 g adds 50 to the
						// recipe's phe.
						phe_per_recipe += ingredientItem.Amount_Phe * item.Amount_Gram;
						// Items in the metabolic formula category add to protein equivalents
						// instead of protein; calories and phe count for every item.
						if (ingredientItem.Item_CatId != AppLogic.MetabolicFormulaProducts_ItemCategory) {
							pro_per_recipe += (ingredientItem.Protein_Amount * item.Amount_Gram);
						}
						if (ingredientItem.Item_CatId == AppLogic.MetabolicFormulaProducts_ItemCategory) {
							// Protein equivalents are kept as whole numbers: the decimal product is
							// cut to an int by a numeric cast.
							pro_equ_per_recipe += (int)(ingredientItem.Protein_Amount * item.Amount_Gram);
						}
						cal_per_recipe += (ingredientItem.Cal_Amount * item.Amount_Gram);
					} else
					if (ingredientRecipe != null) {
						// A sub-recipe's per-serving values are scaled per gram: Phe_Per_Serving
						// 40 over Serving_Size_Grams 200 is 0.2 per gram, so 50 g adds 10.
						phe_per_recipe += ingredientRecipe.Phe_Per_Serving / ingredientRecipe.Serving_Size_Grams * item.Amount_Gram;
						pro_per_recipe += ingredientRecipe.Pro_Per_Serving / ingredientRecipe.Serving_Size_Grams * item.Amount_Gram;
						pro_equ_per_recipe += (int)(ingredientRecipe.Pro_Equivalents_Per_Serving / ingredientRecipe.Serving_Size_Grams * item.Amount_Gram);
						cal_per_recipe += (ingredientRecipe.Calories_Per_Serving / ingredientRecipe.Serving_Size_Grams * item.Amount_Gram);
					}
				}

				// The per-serving figures are the whole-recipe totals built in the loop above,
				// divided by number_of_servings.
				phe_per_serving = phe_per_recipe / number_of_servings;
				pro_per_serving = pro_per_recipe / number_of_servings;
				// Integer division truncates: 7 equivalents over 2 servings gives 3.
				pro_equ_per_serving = pro_equ_per_recipe / number_of_servings;
				cal_per_serving = cal_per_recipe / number_of_servings;

				var serving_desc = txtServingSizeDesc.Text.IsNullOrEmpty () ? string.Empty : txtServingSizeDesc.Text.Trim ();
				// Recipe_id 0 marks a new recipe; editing keeps the existing id and image
				// filename, and the recipe is owned by the current user.
				var recipe = new Recipes () {
					Recipe_id = Recipe != null ? Recipe.Recipe_id : 0,
					Recipe_Name = recipe_name,
					Directions = txtDirection.Text,
					Serving_Size_Grams = txtServingSizeg.Text.ToDecimal (),
					Serving_Size_Desc = serving_desc,
					Number_Of_Servings = number_of_servings,
					Number_Of_Servings_Web = "",
					Phe_Per_Recipe = phe_per_recipe,
					Phe_Per_Serving = phe_per_serving,
					Leu_Per_Recipe = 0,
					Leu_Per_Serving = 0,
					Pro_Per_Recipe = pro_per_recipe,
					Pro_Per_Serving = pro_per_serving,
					Pro_Equivalents_Per_Serving = pro_equ_per_serving,
					Pro_Equivalents_Per_Recipe = pro_equ_per_recipe,
					Calories_Per_Recipe = cal_per_recipe,
					Calories_Per_Serving = cal_per_serving,
					Image_Filename1 = Recipe != null ? Recipe.Image_Filename1 : "",
					Image_Filename2 = "",
					Language = "English",
					Submitter_Name = "",
					Submitter_Email_Address = "",
					Submittedon = DateTime.Now.ToString (),
					Is_Favorite = "true",
					User_ID = App.CurrentUser.Id
				};
				// The mapping and ingredient calls below read recipe.Recipe_id from this same
				// object after this call.
				recipecontroller.AddNewRecipesAsync (recipe);

				recipecategorymappingcontroller.SetRecipeCategoriesMappingAsync (recipe.Recipe_id, recipe_category_id);
				recipesingredientscontoller.ManageRecipesIngredientsByRecipeIdAsync (recipe.Recipe_id);


				// save recipe image if image changed
				if (RecipeImageChanged) {
					// Final image name from the saved recipe id, so recipe 12 gets
					// "recipe_12.JPG"; the name is stored on the recipe before SaveImage writes
					// the file, and clearing the flag keeps a second save from repeating this.
					string Image_Filename1 = string.Format ("recipe_{0}.JPG", recipe.Recipe_id);
					// update image to recipe
					recipecontroller.UpdateRecipeImageNameByRecipeId (Image_Filename1, recipe.Recipe_id);
					RecipeImageChanged = false;

					DependencyService.Get<CameraInterface> (DependencyFetchTarget.GlobalInstance).SaveImage (FileFormatEnum.JPEG, Image_Filename1);
				}

				// From a category, save returns to that category's list; from a category screen
				// without one, it opens the list of the category picked here; otherwise it shows
				// the recipe's detail page.
				if (RecipeCategory != null) {
					Navigation.PushAsync (new RecipePage (RecipeCategory, false));
				} else if (FromRecipeCategoryWithoutCategory) {
					RecipeCategory = recipecategorycontroller.GetRecipesCategoryByCatId (recipe_category_id);
					Navigation.PushAsync (new RecipePage (RecipeCategory, false));
				} else {
					if (Recipe == null) {
						Recipe = recipe;
					}
					// Reloaded so the detail page gets the stored values, including the image name
					// set above.
					Recipe = recipecontroller.GetRecipeByRecipeId (Recipe.Recipe_id);
					Navigation.PushAsync (new RecipeDetail (Recipe));
				}
			} catch (Exception ex) {
				// Any exception during save, from parsing, division or storage, is shown in an
				// alert instead of propagating.
				DisplayAlert ("Exception", "Unable to save \n" + ex.Message, "OK");
			}
		}

		void OnAddRecipeIngredients_Tapped (object sender, EventArgs e)
		{
			// The ingredient pages read the recipe name from AppLogic; for an unsaved recipe the
			// text box value is used.
			AppLogic.Current_RecipeName = Recipe != null ? Recipe.Recipe_Name : txtRecipeName.Text;
			Navigation.PushAsync (new IngredientsType (Recipe), false);
		}

		void RecipesIngredientsList_Refreshing (object sender, EventArgs e)
		{
			// A saved recipe reloads its ingredients from storage, replacing the cache; a new one
			// redraws from the cache.
			if (Recipe != null) {
				BindRecipesIngredientsList (Recipe.Recipe_id);
			} else if (Recipe == null || Recipe.Recipe_id == 0) {
				BindRecipesIngredientsListFromCache ();
			}
			RecipesIngredientsList.IsRefreshing = false;
		}

		async void OnRemoveRecipeIngredients_Tapped (object sender, EventArgs e)
		{
			string action = await AppLogic.DisplayActionSheet ("Are you sure?\nYou are about to delete this item", this, new string[] { "Continue" });
			switch (action) {
			case "Continue":
				// The tapped icon's parent row holds hidden labels with the item id and sub-recipe
				// id; int.Parse throws if either label is not a number.
				Element parentel = (sender as ImageCircle.Forms.Plugin.Abstractions.CircleImage).Parent;
				var itemId = int.Parse (parentel.FindByName<Label> ("lblItemID").Text); 
				var recipe_recipeId = int.Parse (parentel.FindByName<Label> ("lblRecipeRecipeID").Text);

				if (itemId > 0) {
					// Only the first matching entry is removed; if none matches, Remove gets null
					// and the list is unchanged.
					var itemIngredient = AppLogic.Current_RecipesIngredientsList.FirstOrDefault (o => o.Itemid == itemId);
					AppLogic.Current_RecipesIngredientsList.Remove (itemIngredient);
				} 

				if (recipe_recipeId > 0) {
					var recipeIngredient = AppLogic.Current_RecipesIngredientsList.FirstOrDefault (o => o.Recipe_RecipeId == recipe_recipeId);
					AppLogic.Current_RecipesIngredientsList.Remove (recipeIngredient);
				}

				// Redraws the rows from the updated cache.
				BindRecipesIngredientsListFromCache ();
				break;
			};
		}
	}
}
