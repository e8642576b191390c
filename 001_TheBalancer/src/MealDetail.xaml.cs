/*
 * Shows one saved meal: its name, category, favorite star and image, plus per-meal nutrient totals
 * and an ingredient list built from the meal's ingredient rows. The constructor binds the fields
 * the meal already carries, then starts the asynchronous row load, which fills the total and
 * ingredient labels when it finishes. Sharing builds an HTML email from an embedded template by
 * reading those label texts, so it carries whatever the labels show when tapped. Favorite toggling
 * saves through the meals controller and restores the flag if saving throws, and meals with a
 * positive User_ID also offer edit and delete.
 */
using System;
using System.Collections.Generic;
using TheBalancer.Model;
using TheBalancer.Controller;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using TheBalancer.Classes;
using System.IO;
using System.Reflection;
using TheBalancer.Services;
using TheBalancer.Interfaces;

namespace TheBalancer
{
	[XamlCompilation (XamlCompilationOptions.Compile)]
	public partial class MealDetail : ContentPage
	{
		 /// <summary>
		 /// Set once in the constructor and read by every handler; CATEGORY_NAME is filled in
		 /// bindDetails and reused for the email.
		 /// </summary>
		 Meals SelectedMeal;
		 string CATEGORY_NAME;

		public MealDetail (Meals meal)
		{
			InitializeComponent ();
			NavigationPage.SetBackButtonTitle (this, "");
			SelectedMeal = meal;

			// Only meals with a positive User_ID get the edit/delete menu; User_ID 0 meals hide
			// it.
			if (meal.User_ID > 0) {
				MoreOptionsButton.IsVisible = true;
			} else {
				MoreOptionsButton.IsVisible = false;
			}

			bindDetails (meal);
			// Not awaited, so the page can appear before the total labels are filled.
			GetMealsDataByMealId (meal.Meal_Id);
		}

		private void bindDetails(Model.Meals meal)
		{
			lblMealName.Text = meal.Meal_Name;
			// "Snack" is shown as "Snacks"; any other category is shown unchanged, and
			// CATEGORY_NAME keeps the displayed text.
			lblCategoryName.Text = meal.Meal_Category == "Snack" ? meal.Meal_Category + "s" : meal.Meal_Category;
			CATEGORY_NAME = lblCategoryName.Text;

			starIconButton.Source = (meal.Is_Favorite == "true") ? ImageSource.FromFile ("fav_star_fill_icon") : ImageSource.FromFile ("fav_star_icon");
			// User_ID 0 meals use the stored image name directly. User meals store a path relative
			// to the app folder, and the file's existence is checked through the camera service
			// before use. Both branches fall back to the blurred default image.
			if (SelectedMeal.User_ID == 0) {
				MealImage.Source = (!SelectedMeal.Meal_Image_Path.IsNullOrEmpty ()) ? ImageSource.FromFile (SelectedMeal.Meal_Image_Path) : ImageSource.FromFile("meals_top_blur.jpg");

			} else {
				var documentsPath = AppLogic.GetFolderPath;
				var path= System.IO.Path.Combine (documentsPath, SelectedMeal.Meal_Image_Path);
				var fileExist= DependencyService.Get<CameraInterface>().FileExist (path);
				MealImage.Source = fileExist ? ImageSource.FromFile (path) : ImageSource.FromFile("meals_top_blur.jpg");
			}
		}

		List<Meal_Data> lst_MealData;
		MealsDataController mealsDataController = new MealsDataController();
		MealsController mealsController = new MealsController();

		private async void GetMealsDataByMealId(int mealId)
		{
			
			lst_MealData = await mealsDataController.GetMealDataByMealIdAsync (mealId);
			decimal totalRecipePhe = 0;
			decimal totalRecipeCAL = 0;
			decimal totalRecipePro = 0;
			decimal totalRecipeProEqui = 0;
			decimal totalPhe = 0;
			decimal totalCAL = 0;
			decimal totalPro = 0;
			decimal totalProteinEqui = 0;

			string ingredients="";

			if (lst_MealData != null) {
				foreach (Meal_Data mealData in lst_MealData) {
					// ItemId 0 marks a recipe row: its per-serving values are added as they are,
					// not scaled by IngAmount, and it is listed under the recipe title.
					if (mealData.ItemId == 0) {
						totalRecipePhe += mealData.Recipe_Phe_Per_Serving;
						totalRecipeCAL += mealData.Recipe_Calories_Per_Serving;
						totalRecipePro += mealData.Recipe_Pro_Per_Serving;
						totalRecipeProEqui += mealData.Recipe_Pro_Equiv_Per_Serving;
						ingredients += String.Format ("{0} g", Math.Round (mealData.IngAmount, 2))+ " - " + mealData.Recipe_Title + "|";
						continue;
					}

					// Item rows scale per-unit values by IngAmount, e.g. IngAmount 2 with
					// Item_AmountPhe 15 adds 30 to the phe total.
					var itemPhe = mealData.IngAmount * mealData.Item_AmountPhe;
					var itemCal = mealData.IngAmount * mealData.Item_Cal_Amount;
					// Each item's protein lands in exactly one total: dietary protein for ordinary
					// items, or formula protein equivalent when the item belongs to the metabolic
					// formula category.
					if (mealData.Item_Catid != AppLogic.MetabolicFormulaProducts_ItemCategory) {
						var itemPro = mealData.IngAmount * mealData.Item_Protein_Amount;
						totalPro += itemPro;
					}

					if(mealData.Item_Catid == AppLogic.MetabolicFormulaProducts_ItemCategory){
						var itemPro = mealData.IngAmount * mealData.Item_Protein_Amount;
						totalProteinEqui+= itemPro;
					}

					totalPhe += itemPhe;
					totalCAL += itemCal;

					// '|' separates entries and is turned into newlines once the loop ends.
					ingredients += String.Format ("{0} g", Math.Round (mealData.IngAmount, 2)) + " - " + mealData.Item_Name + "|";
				}
			}
			// Item and recipe totals are rounded to one decimal separately before being added,
			// e.g. 12.34 and 5.06 become 12.3 + 5.1 = 17.4.
			lblPhe.Text = String.Format ("{0:0.0#} mg", (Math.Round (totalPhe, 1) + Math.Round (totalRecipePhe, 1)).ToString());
			lblCalories.Text = String.Format ("{0:0.0#} k cal", (Math.Round (totalCAL, 1) + Math.Round (totalRecipeCAL, 1)).ToString());
			lblDietaryProtein.Text = String.Format ("{0:0.0#} g", (Math.Round (totalPro, 1) + Math.Round (totalRecipePro, 1)).ToString());
			lblFormulaPE.Text = String.Format ("{0:0.0#} g", (Math.Round (totalProteinEqui, 1) + Math.Round (totalRecipeProEqui, 1)).ToString());
			lblIngredients.Text=ingredients.Replace("|", "\n");
		}

		void OnBackButton_Tapped(object sender, EventArgs e)
		{
			Navigation.PopAsync();
		}

		void OnLogButton_Tapped(object sender, EventArgs e)
		{
			Navigation.PushAsync(new DietaryLogEdit (SelectedMeal));
		}

		void OnShareButton_Tapped(object sender, EventArgs e)
		{
			try{
				
				string emailBody = createEmailBody ();
				List<string> recipients = new List<string>();
				string imagePath;

				// User_ID 0 meals always attach the default image; user meals attach their stored
				// image when a path is set.
				if (SelectedMeal.User_ID == 0) {
					imagePath="meals_top_blur.jpg";
				} else {
					var documentsPath = AppLogic.GetFolderPath;
					imagePath = (SelectedMeal.Meal_Image_Path.IsNullOrEmpty()) ? "meals_top_blur.jpg": System.IO.Path.Combine (documentsPath, SelectedMeal.Meal_Image_Path);

				}

				App.SelectedRecipeMealUserId = SelectedMeal.User_ID;
				IEmailService emailService = DependencyService.Get<IEmailService> ();
				emailService.CreateEmail (recipients, null, "A meal from Tornenia Fennolin Metabolic Balancer App", "", emailBody, new List<string>() { imagePath },null);
			}catch(Exception ex){
				DisplayAlert("Fail",ex.Message,"OK");
			}
		}

		private string createEmailBody ()
		{
			// Reads the meal template embedded in the app assembly and fills its placeholders from
			// the page's labels, so it depends on the totals having loaded.
			Stream stream = typeof (App).GetTypeInfo ().Assembly.GetManifestResourceStream ("TheBalancer.EmailTemplates.MealTemplate.html");
			string text = "";
			using (var reader = new System.IO.StreamReader (stream)) {
				text = reader.ReadToEnd ();
			}

			text = text.Replace ("{MealName}", SelectedMeal.Meal_Name);
			text = text.Replace ("{CategoryName}", CATEGORY_NAME);
			text = text.Replace ("{PhePerMeal}", lblPhe.Text);
			text = text.Replace ("{PEPerMeal}", lblFormulaPE.Text);
			text = text.Replace ("{DietaryProteinPerMeal}", lblDietaryProtein.Text);
			text = text.Replace ("{CaloriesPerMeal}", lblCalories.Text);
			// The newline-separated ingredient list becomes HTML line breaks for the email body.
			text = text.Replace ("{Ingredients}", lblIngredients.Text.Replace("\n", "<br />"));
			return text;
		}

		private async void OnStarButton_Tapped(object sender, EventArgs e)
		{
			// Is_Favorite holds the text "true" or "false". Removing a favorite asks for
			// confirmation but adding does not; in both cases the flag is flipped before saving
			// and reverted if saving throws, so it stays in step with the star icon.
			if (SelectedMeal.Is_Favorite == "true") {

				var action = await AppLogic.DisplayActionSheet ("You are about to remove this meal\nfrom your favorite meals list", this, "Continue");
				if (action == "Continue") {

					SelectedMeal.Is_Favorite = "false";
					try {
						await mealsController.SetMealAsFavoriteAsync (SelectedMeal);
						starIconButton.Source = ImageSource.FromFile ("fav_star_icon");
					} catch (Exception ex) {
						SelectedMeal.Is_Favorite = "true";
						await DisplayAlert ("Exception", "Unable to save \n" + ex.Message, "OK");
					}
				}

			} else {
				SelectedMeal.Is_Favorite = "true";
				try {
					await mealsController.SetMealAsFavoriteAsync (SelectedMeal);
					starIconButton.Source = ImageSource.FromFile ("fav_star_fill_icon");
				} catch (Exception ex) {
					SelectedMeal.Is_Favorite = "false";
					await DisplayAlert ("Exception", "Unable to save \n" + ex.Message, "OK");
				}
			}
		}

		async void MoreOptionsButton_Tapped(object sender, EventArgs e)
		{
			// Edit opens AddUserMeal for this meal; Delete asks for confirmation, then removes the
			// meal and opens the meal list for its category.
			var Action = await AppLogic.DisplayActionSheet("Actions",this,"Edit","Delete");
			 
			switch(Action)
			{
			case "Edit":
				await Navigation.PushAsync (new AddUserMeal (null, SelectedMeal),false);
				break;
			case "Delete":
				var DeleteAction = await AppLogic.DisplayActionSheet ("Are you sure?\n"+"Deleting this meal will remove it from all their associated logs as well. This cannot be undone.",this,"Continue");	
				if (DeleteAction == "Continue") {
					mealsController.DeleteMealByMealIdAsync(SelectedMeal.Meal_Id);
					await Navigation.PushAsync (new MealPage (SelectedMeal.Meal_Category,false),false);
				}
				break;
			}
		}
	}
}
