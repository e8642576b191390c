/*
 * A Xamarin.Forms page for creating or editing a user's meal, with a name, a category picker, a
 * photo and an ingredient list. The ingredients live in the shared
 * AppLogic.Current_MealsIngredientsList. The edit path fills it from the database, and
 * OnAppearing, pull-to-refresh and removals redraw the list view from it. Photos are picked
 * through the platform CameraInterface, and the picked bytes come back on the "ImageSelected"
 * MessagingCenter message. Saving checks the inputs, builds a Meals model, hands it and its
 * ingredients to the controllers, stores the photo if one was picked, then pushes a meal page.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using TheBalancer.Classes;
using TheBalancer.Interfaces;
using ImageCircle.Forms.Plugin.Abstractions;
using Plugin.Media;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using System.IO;
using TheBalancer.Controller;
using TheBalancer.Model;

namespace TheBalancer
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class AddUserMeal : ContentPage
	{
		MealsController mealcontroller;
        MealsIngredientsController mealsingredientscontoller;
        RecipesController recipecontroller;
        ItemsController itemscontoller;
		/// <summary>
		/// Null when creating a meal; set to the meal being edited, and reloaded from the database
		/// after an edit is saved.
		/// </summary>
		Model.Meals Meal;
		string Meal_Category;
		/// <summary>
		/// Set when the user picks a photo option, so that saving renames and stores the image;
		/// cleared after the image is saved.
		/// </summary>
		bool MealImageChanged;
		List<string> Temp_MealCategoryList;

        /// <summary>
        /// Used for `new AddUserMeal()`, which C# prefers over the optional-parameter overload. It
        /// leaves Meal null and sets no default image.
        /// </summary>
        public AddUserMeal()
        {
            mealcontroller = new MealsController();
            mealsingredientscontoller = new MealsIngredientsController();
            recipecontroller = new RecipesController();
            itemscontoller = new ItemsController();

            Temp_MealCategoryList = new List<string>();

            InitializeComponent();
            NavigationPage.SetBackButtonTitle(this, "");
            BindMealCategoryPickerList();

            // The image bytes arrive from platform code, so the preview is updated on the main
            // thread; the factory builds a new MemoryStream over the same array each time it is
            // called.
            MessagingCenter.Subscribe<byte[]>(this, "ImageSelected", (args) =>
            {
                Device.BeginInvokeOnMainThread(() =>
                {
                    MealImageview1.Source = ImageSource.FromStream(() => { return new MemoryStream(args); });
                });
            });

            // Any text sent under "BigImageSize" is shown to the user as an alert.
            MessagingCenter.Subscribe<string>(this, "BigImageSize", (args) =>
            {
                DisplayAlert("", args, "OK");
            });
        }
        public AddUserMeal(string mealCategory=null, Model.Meals EditMeals = null)
		{
			mealcontroller = new MealsController();
            mealsingredientscontoller = new MealsIngredientsController();
            recipecontroller = new RecipesController();
            itemscontoller = new ItemsController();

            Temp_MealCategoryList = new List<string>();

			InitializeComponent();
            NavigationPage.SetBackButtonTitle(this, "");

            MessagingCenter.Subscribe<byte[]> (this, "ImageSelected", (args) => {
                Device.BeginInvokeOnMainThread(() =>
                {
                    MealImageview1.Source = ImageSource.FromStream(() => { return new MemoryStream(args); });
                });
            });

            MessagingCenter.Subscribe<string>(this, "BigImageSize", (args) =>
            {
                DisplayAlert("", args, "OK");
            });

            Meal = EditMeals;
            Meal_Category = mealCategory;
            // Picker items must be filled before SelectedItem is set, so that the category can be
            // matched against them.
            BindMealCategoryPickerList();

            if (Meal_Category!=null)
            {
                pkrMealCategory.SelectedItem = Meal_Category;
            }

            // A null meal or a User_ID of 0 gets the bundled placeholder image. Otherwise the
            // stored relative image path is resolved under the app folder, and the placeholder is
            // used if the file is gone.
            if (Meal == null || Meal.User_ID==0)
            {
                MealImageview1.Source = ImageSource.FromFile("meals_top_blur.jpg");
            }
            else
            {
                var folder = AppLogic.GetFolderPath;
                var fileName = System.IO.Path.Combine(folder, Meal.Meal_Image_Path);

                if (DependencyService.Get<CameraInterface>().FileExist(fileName)==true)
                    MealImageview1.Source = ImageSource.FromFile(fileName);
                else
                    MealImageview1.Source = ImageSource.FromFile("meals_top_blur.jpg");

            }

            // In edit mode, bindDetails sets the picker from the meal's own category, replacing
            // any category passed in. The meal's ingredients are then loaded into the shared list.
            if (EditMeals != null)
            {
                lblHeading.Text = "Edit Meal";
                bindDetails();
                BindMealsIngredientsList(Meal.Meal_Id);
			}
		}

		void bindDetails()
		{
			txtMealName.Text = Meal.Meal_Name;
			pkrMealCategory.SelectedItem = Meal.Meal_Category;
        }

        /// <summary>
        /// Appends to the picker's items; each constructor calls it once on a fresh picker.
        /// </summary>
        void BindMealCategoryPickerList()
        {
            Temp_MealCategoryList = mealcontroller.GetMealCategoryList();

            foreach (string MC in Temp_MealCategoryList)
            {
                pkrMealCategory.Items.Add(MC);
            }
        }

        /// <summary>
        /// Blocks on the async query with .Result, then replaces the shared list with the database
        /// rows before building one display row per ingredient.
        /// </summary>
        void BindMealsIngredientsList(int mealid)
        {
            AppLogic.Current_MealsIngredientsList = mealsingredientscontoller.GetMealsIngredientsByMealIdAsync(mealid).Result;

            var List = AppLogic.Current_MealsIngredientsList;

            List<TempMeals_Ingredients> template = new List<TempMeals_Ingredients>();

            foreach (Model.Meals_Ingredients MI in List)
            {
                string ingredientName =string.Empty;
                string ingredient_name = string.Empty;

                // If both ids are set, the recipe name wins because it is read second; if neither
                // lookup finds a row, the name stays empty.
                if (MI.Item_Id > 0)
                {
                    Items itemModel = itemscontoller.GetItemByItemId(MI.Item_Id);
                    if(itemModel!=null)
                        ingredient_name = itemModel.Item_Name;

                }

                if (MI.Recipe_Id > 0)
                {
                    Recipes recipeModel = recipecontroller.GetRecipeByRecipeId(MI.Recipe_Id);
                    if (recipeModel != null)
                        ingredient_name = recipeModel.Recipe_Name;

                }

                // "Gram or mL" maps to gram, and any other unit is lowercased and parsed
                // case-insensitively. A unit that is not a MeasurementUnit name makes Enum.Parse
                // throw.
                MeasurementUnit measurementUnit = (MeasurementUnit)Enum.Parse(typeof(MeasurementUnit), 
                    MI.Unit.Equals("Gram or mL") ? "gram" : MI.Unit.ToLower(), true);

                // For example, Amount 150 in grams for an item named Rice gives "150 g - Rice".
                // Servings are labelled with "g" as well, and any other enum value leaves the
                // label empty.
                if (measurementUnit == MeasurementUnit.gram)
                {
                    ingredientName = string.Format("{0} g - {1}", MI.Amount, ingredient_name);
                }
                else if (measurementUnit == MeasurementUnit.ounce)
                {
                    ingredientName = string.Format("{0} oz - {1}", MI.Amount, ingredient_name);
                }
                else if (measurementUnit == MeasurementUnit.serving)
                {
                    ingredientName = string.Format("{0} g - {1}", MI.Amount, ingredient_name);
                }

                template.Add(new TempMeals_Ingredients()
                {
                    Id = MI.Ing_Id,
                    Meal_Id = MI.Meal_Id,
                    Recipeid = MI.Recipe_Id,
                    Itemid = MI.Item_Id,
                    IngredientName = ingredientName,
                    Amount=MI.Amount,
                    Amount_Gram=MI.Amount_Gram,
                    Unit=MI.Unit,
                    Serving_Size_Desc=MI.Serving_Size_Desc
                    
                });
            }
            MealsIngredientsList.ItemsSource = template;
        }

        /// <summary>
        /// Like BindMealsIngredientsList, but it reads the shared list without querying the
        /// database. It works on a ToList copy, so the shared list is left as it is.
        /// </summary>
        void BindMealsIngredientsListFromCache()
        {
            var List = AppLogic.Current_MealsIngredientsList.ToList();

            List<TempMeals_Ingredients> template = new List<TempMeals_Ingredients>();

            foreach (Model.Meals_Ingredients MI in List)
            {
                string ingredientName = string.Empty;
                string ingredient_name = string.Empty;

                if (MI.Item_Id > 0)
                {
                    Items itemModel = itemscontoller.GetItemByItemId(MI.Item_Id);
                    if (itemModel != null)
                        ingredient_name = itemModel.Item_Name;

                }

                if (MI.Recipe_Id > 0)
                {
                    Recipes recipeModel = recipecontroller.GetRecipeByRecipeId(MI.Recipe_Id);
                    if (recipeModel != null)
                        ingredient_name = recipeModel.Recipe_Name;

                }

                MeasurementUnit measurementUnit = (MeasurementUnit)Enum.Parse(typeof(MeasurementUnit), 
                    MI.Unit.Equals("Gram or mL") ? "gram" : MI.Unit.ToLower(), true);
                if (measurementUnit == MeasurementUnit.gram)
                {
                    // The amount is rounded to two places and shown with at least two decimals:
                    // 12.3456 becomes "12.35 g - …" and 5 becomes "5.00 g - …".
                    ingredientName = string.Format("{0:0.00#} g - {1}", Math.Round(MI.Amount,2), ingredient_name);
                }
                else if (measurementUnit == MeasurementUnit.ounce)
                {
                    ingredientName = string.Format("{0:0.00#} oz - {1}", Math.Round(MI.Amount,2), ingredient_name);
                }
                else if (measurementUnit == MeasurementUnit.serving)
                {
                    ingredientName = string.Format("{0:0.00#} g - {1}", Math.Round(MI.Amount, 2), ingredient_name);
                }

                template.Add(new TempMeals_Ingredients()
                {
                    Id = MI.Ing_Id,
                    Meal_Id = MI.Meal_Id,
                    Recipeid = MI.Recipe_Id,
                    Itemid = MI.Item_Id,
                    IngredientName = ingredientName,
                    Amount=MI.Amount,
                    Amount_Gram=MI.Amount_Gram,
                    Unit=MI.Unit,
                    Serving_Size_Desc=MI.Serving_Size_Desc
                });
            }
            MealsIngredientsList.ItemsSource = template;
        }

        /// <summary>
        /// Redraws from the shared list every time the page becomes visible, including on return
        /// from the ingredient pages, so changes made to that list elsewhere appear here.
        /// </summary>
        protected override void OnAppearing()
        {
            base.OnAppearing();
            BindMealsIngredientsListFromCache();
        }
        async void OnBackButton_Tapped(object sender, EventArgs e)
		{
            await Navigation.PopAsync();
        }

        /// <summary>
        /// The camera check covers both options, so "Choose Existing" is also unavailable without a
        /// camera.
        /// </summary>
        async void OnTakePhotoButton_Tapped(object sender, EventArgs e)
		{
			if(!CrossMedia.Current.IsCameraAvailable || !CrossMedia.Current.IsTakePhotoSupported)
			{
				await DisplayAlert("No Camera", "No camera avaialble.", "OK");
				return;
			}

			// A new meal uses "meal_0"; an existing one uses its id, for example "meal_12".
			var MealImageName = string.Format("meal_{0}", Meal != null ? Meal.Meal_Id : 0);

            var ans = await AppLogic.DisplayActionSheet("Add Photo", this, new[] { "Choose Existing", "Take Photo" });

            switch (ans)
            {
                case "Choose Existing":
                    // The flag is set when an option is chosen, before the platform picker reports
                    // a result.
                    MealImageChanged = true;
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        string setIamgePath = SetImageFileName(MealImageName);
                        DependencyService.Get<CameraInterface>().LaunchGallery(FileFormatEnum.JPEG, setIamgePath);
                    });
                    break;
                case "Take Photo":
                    MealImageChanged = true;
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        string setIamgePath = SetImageFileName(MealImageName);
                        DependencyService.Get<CameraInterface>().LaunchCamera(FileFormatEnum.JPEG, setIamgePath);
                    });
                    break;
            }
        }

        /// <summary>
        /// On Android the name is always stored in App.ImageIdToSave, falling back to
        /// App.DefaultImageId when null. On other platforms a null name stores nothing and returns
        /// null. Callers on this page always pass a name.
        /// </summary>
        private string SetImageFileName(string fileName = null)
        {
            if (Device.RuntimePlatform == "Android")
            {
                if (fileName != null)
                {
                    App.ImageIdToSave = fileName;
                }
                else
                {
                    App.ImageIdToSave = App.DefaultImageId;
                }
                return App.ImageIdToSave;
            }
            else
            {

                if (fileName != null)
                {
                    App.ImageIdToSave = fileName;
                    return fileName;
                }
                else
                {
                    return null;
                }
            }
        }


        /// <summary>
        /// The checks run in order, and only the first failure is reported before returning.
        /// </summary>
        void OnSaveButton_Tapped(object sender,EventArgs e)
		{
			try
			{
				if(string.IsNullOrEmpty(txtMealName.Text))
				{
					DisplayAlert("", "Meal name is required", "OK");
					return;
				}

				if(pkrMealCategory.SelectedItem == null)
				{
					DisplayAlert("", "Please select a category", "OK");
					return;
				}

                if (AppLogic.Current_MealsIngredientsList.Count==0)
                {
                    DisplayAlert("", "Please add at least one ingredient", "OK");
                    return;
                }

                var mealname = txtMealName.Text.Trim();
				var selectedmealcategory = pkrMealCategory.SelectedItem.ToString();
				// Grams per serving is the sum of every ingredient's gram amount. For example, 100
				// g and 50 g give 150, with servings per recipe fixed at 1.
				var mealgramperserving = AppLogic.Current_MealsIngredientsList.Sum(o => o.Amount_Gram);
                var mealservingsperrecipe = 1.0M;

                // A Meal_Id of 0 marks a new meal. An edited meal keeps its id and image path, and
                // every saved meal is flagged as a favorite with the string "true".
                Model.Meals newmeal = new Model.Meals()
				{
					Meal_Id = Meal != null ? Meal.Meal_Id : 0,
                    Meal_Name= mealname,
                    Meal_Category = selectedmealcategory,
                    Meal_Grams_Per_Serving = mealgramperserving,
                    Meal_Servings_Per_Recipe = mealservingsperrecipe,
                    Meal_Image_Path=Meal!=null ? Meal.Meal_Image_Path : "",
                    User_ID = App.CurrentUser.Id,
                    Is_Favorite="true"
                };

                // Neither controller call is awaited; the ingredient call receives newmeal.Meal_Id
                // as it stands after AddNewMealsAsync returns.
                mealcontroller.AddNewMealsAsync(newmeal);
                mealsingredientscontoller.ManageMealsIngredientsByMealIdAsync(newmeal.Meal_Id);

                //Save the Meal Image
                if (MealImageChanged)
				{
					// The stored image name comes from the meal id, for example id 7 gives
					// "meal_7.JPG". It is written to the meal row before CameraInterface saves the
					// file under that name.
					var imagename = string.Format("meal_{0}.JPG", newmeal.Meal_Id);
                    mealcontroller.UpdateMealImageNameByMealId(imagename, newmeal.Meal_Id);
					MealImageChanged = false;
                    DependencyService.Get<CameraInterface>().SaveImage(FileFormatEnum.JPEG, imagename);
				}

                // A new meal leads to the meal list for its category. An edited meal is read back
                // from the database so that MealDetail shows the saved values.
                if (Meal == null)
                {
                    Navigation.PushAsync(new MealPage(selectedmealcategory, false));
                }
                else
                {
                    Meal=mealcontroller.GetMealByMealId(Meal.Meal_Id);
                    Navigation.PushAsync(new MealDetail(Meal));
                }


            }
			catch(Exception ex)
			{
				DisplayAlert("Exception", "Unable to save \n" + ex.Message, "OK");
			}
		}

		void OnAddMealIngredients_Tapped(object sender, EventArgs e)
		{
			// For a new meal the name comes from the text box as typed, which may still be empty.
			AppLogic.Current_MealName = Meal!=null ? Meal.Meal_Name: txtMealName.Text;
			// The second argument turns off the push animation.
			Navigation.PushAsync(new IngredientsType(Meal, true), false);
		}

		void MealsIngredientsList_Refreshing(object sender, EventArgs e)
		{
            // An existing meal reloads from the database, replacing the shared list and any
            // in-memory ingredient changes. The else branch runs only when Meal is null. The
            // spinner is stopped in both cases.
            if(Meal != null)
            {
                BindMealsIngredientsList(Meal.Meal_Id);
            }
            else if (Meal==null || Meal.Meal_Id == 0)
			{
				BindMealsIngredientsListFromCache();
			}
			MealsIngredientsList.IsRefreshing = false;
		}

		/// <summary>
		/// Runs only when "Continue" is picked. The row's item and recipe ids are read from hidden
		/// labels beside the tapped image.
		/// </summary>
		async void OnRemoveMealIngredients_Tapped(object sender, EventArgs e)
		{
            var ans = await AppLogic.DisplayActionSheet("Are you sure?\nYou are about to delete this item", this, new[] { "Continue"});

            switch (ans)
            {
                case "Continue":
                    var temp = (sender as CircleImage).Parent;
                    var itemIdLabel = temp.FindByName<Label>("lblItemID");
                    var recipeIdLabel = temp.FindByName<Label>("lblRecipeID");

                    // int.Parse throws if either label's text is not a number.
                    int itemid = int.Parse(itemIdLabel.Text);
                    int recipeid = int.Parse(recipeIdLabel.Text);

                    // Only the first entry with a matching item or recipe id is removed, so
                    // duplicates of the same ingredient stay in the list.
                    if (itemid > 0)
                    {
                        var temprecord = AppLogic.Current_MealsIngredientsList.FirstOrDefault(o => o.Item_Id == itemid);
                        AppLogic.Current_MealsIngredientsList.Remove(temprecord);
                    }

                    if (recipeid > 0)
                    {
                        var temprecord = AppLogic.Current_MealsIngredientsList.FirstOrDefault(o => o.Recipe_Id == recipeid);
                        AppLogic.Current_MealsIngredientsList.Remove(temprecord);
                    }

                    // Redraws from the shared list. Nothing is written to the database until the
                    // meal is saved.
                    BindMealsIngredientsListFromCache();
                    break;
            }
		}

	}
}
