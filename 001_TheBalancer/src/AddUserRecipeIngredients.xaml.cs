/*
 * Lets the user enter an amount and unit for one ingredient, either a food item or another recipe,
 * for the recipe being built. The constructor used decides which of the two sources is set,
 * prefills the name and recipe title, and turns off the third unit segment when the source has no
 * serving size. On save the amount is converted to grams and the resulting ingredient row is
 * appended to the shared list in AppLogic. Navigation then returns toward the AddUserRecipe page,
 * which reads that list.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using TheBalancer.Classes;
using TheBalancer.Controller;
using TheBalancer.Model;

namespace TheBalancer
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class AddUserRecipeIngredients : ContentPage
	{
		/// <summary>
		/// Only one of item and RecipeToAdd is set, depending on the constructor, and the save
		/// handler uses that to decide which id to store.
		/// </summary>
		Items item = null;
		Recipes RecipeToAdd = null;
		Recipes Recipe = null;
		bool AddIngredientAsRecipe = false;
		bool FromFavoriteScreen = false;
		RecipesIngredientsController recipeingredientcontroller = new RecipesIngredientsController();
		ItemsController itemscontroller = new ItemsController ();
		public AddUserRecipeIngredients ()
		{
			InitializeComponent ();

			NavigationPage.SetBackButtonTitle (this, "");
			// Gram or mL is the default unit until the user picks another segment.
			SegControl.SelectedValue = "Gram or mL";
		}
		public AddUserRecipeIngredients (Items itemobj, Recipes RecipeObj, bool addingredientasrecipe = false, bool fromfavoritescreen = false)
		{
			InitializeComponent ();
			item = itemobj;
			Recipe = RecipeObj;
			NavigationPage.SetBackButtonTitle (this, "");
			AddIngredientAsRecipe = addingredientasrecipe;
			FromFavoriteScreen = fromfavoritescreen;
			SegControl.SelectedValue = "Gram or mL";
			//recipe
			if (!AppLogic.Current_RecipeName.IsNullOrEmpty()) {
				lblUserRecipeName.Text = AppLogic.Current_RecipeName;
			}
			//item
			if (item != null && item.Item_Id > 0 && !item.Item_Name.IsNullOrEmpty()) {
				txtIngredientName.Text = item.Item_Name;
			}
			// A zero serving amount would turn any serving-based entry into zero grams, so that
			// segment is disabled.
			if (item != null && item.Serving_Amount == 0) {
				SegControl.Children [2].IsEnabled = false;
			}
		}
		/// <summary>
		/// Used when the ingredient is itself a recipe, and its gram serving size drives serving
		/// conversion.
		/// </summary>
		public AddUserRecipeIngredients (Recipes recipeobjtoadd, Recipes RecipeObj, bool addingredientasrecipe, bool fromfavoritescreen = false)
		{
			InitializeComponent ();

			NavigationPage.SetBackButtonTitle (this, "");

			RecipeToAdd = recipeobjtoadd;
			Recipe = RecipeObj;
			AddIngredientAsRecipe = addingredientasrecipe;
			FromFavoriteScreen = fromfavoritescreen;
			SegControl.SelectedValue = "Gram or mL";
			//recipe
			if (!AppLogic.Current_RecipeName.IsNullOrEmpty()) {
				lblUserRecipeName.Text = AppLogic.Current_RecipeName;
			}
			//recipe to add
			if (RecipeToAdd != null && RecipeToAdd.Recipe_id > 0) {
				txtIngredientName.Text = RecipeToAdd.Recipe_Name;
			}
			if (RecipeToAdd != null && RecipeToAdd.Serving_Size_Grams == 0) {
				SegControl.Children [2].IsEnabled = false;
			}
		}
		void OnSaveButton_Tapped (Object sender, EventArgs e)
		{
			try {
				// Empty or zero amounts are rejected before anything is built.
				if (txtAmount.Text.IsNullOrEmpty() || txtAmount.Text.ToDecimal() == 0) {
					DisplayAlert ("", "Ingredient Amount Required", "OK");
					return;
				}

				var itemamount = txtAmount.Text.ToDecimal();

				var item_id = item != null ? item.Item_Id : 0;
				var recipe_id = RecipeToAdd != null ? RecipeToAdd.Recipe_id : 0;
				// The Gram or mL label becomes gram, and other labels are parsed
				// case-insensitively as enum names; unknown text throws and is reported by the
				// catch below.
				var unititem = (MeasurementUnit)System.Enum.Parse (typeof(MeasurementUnit), SegControl.SelectedValue.Equals ("Gram or mL") ? "gram" : SegControl.SelectedValue.ToLower (), true);
				// Unit keeps the label as shown and Amount the typed value, while Amount_Gram
				// below holds the value in grams.
				var recipe_Ingredient = new Recipes_Ingredients {
					Recipe_Id = Recipe != null ? Recipe.Recipe_id : 0,
					Itemid = item_id,
					Recipe_RecipeId = recipe_id,
					Amount = itemamount,
					Unit = SegControl.SelectedValue
				};

				if (unititem == MeasurementUnit.gram) {
					recipe_Ingredient.Amount_Gram = itemamount;
				} else if (unititem == MeasurementUnit.ounce) {
					recipe_Ingredient.Amount_Gram = Math.Round (itemamount * Calculations.ounceToGram, Calculations.roundTo);
				} else if (unititem == MeasurementUnit.serving) {
					if (item != null) {
						// For example, 2 servings of an item with Serving_Amount 30 gives
						// Amount_Gram 60.
						recipe_Ingredient.Amount_Gram = Math.Round (itemamount * item.Serving_Amount, Calculations.roundTo);
					} else {
						recipe_Ingredient.Amount_Gram = Math.Round (itemamount * RecipeToAdd.Serving_Size_Grams, Calculations.roundTo);
					}
				}

				//adds the ingredient to the list in app logic before going back to AddUserRecipe
				AppLogic.Current_RecipesIngredientsList.Add (recipe_Ingredient);
				AppLogic.PopUntilDestination (Navigation, typeof(AddUserRecipe));//pop AddUserRecipe pages as well

				Navigation.PopAsync (false);
			} catch (Exception ex) {
				DisplayAlert ("Exception", "Unable to save \n" + ex.Message, "OK");
			}
		}
	}
}
