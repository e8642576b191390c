/*
 * Shows the recipe categories in a list and sends a tap or a search to the next page, depending on
 * which constructor opened it. Each constructor sets at most one mode flag and, in add modes, the
 * meal or recipe being built, then starts loading the categories from the controller. A tapped
 * category goes to AllRecipePage with the carried meal or recipe in add modes, or to RecipePage
 * otherwise. A search passes all of this state to RecipeSearch.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using TheBalancer.Model;
using TheBalancer.Controller;
namespace TheBalancer
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class RecipeCategoryPageList : ContentPage
	{

        RecipeCategoriesController recipeCategoriesController =new RecipeCategoriesController();
        /// <summary>
        /// Starts as an empty object, so the search handler always has a meal and a recipe to pass,
        /// even when the page was opened without one.
        /// </summary>
        Meals Meal  = new Meals();
        Recipes Recipe = new Recipes();
        bool FromAddMeals;
        bool FromAddRecipes;
        bool FromFoodIntakeLog;
        public RecipeCategoryPageList(bool fromfoodintakelog=false)
        {
            InitializeComponent();
            NavigationPage.SetBackButtonTitle(this, "");
            FromFoodIntakeLog = fromfoodintakelog;
            BindRecipeCategoryList();
            if (FromFoodIntakeLog)
            {
                Title = "Recipe Selection";
            }
        }

        public RecipeCategoryPageList(Recipes RecipesObj,bool fromaddrecipes)
        {
            InitializeComponent();
            Recipe = RecipesObj;
            FromAddRecipes = fromaddrecipes;
            NavigationPage.SetBackButtonTitle(this, "");
            if (fromaddrecipes)
            {
                Title = "Recipe Selection";
            }
            BindRecipeCategoryList();
        }

        public RecipeCategoryPageList(Meals MealsObj, bool fromaddmeals)
        {
            InitializeComponent();
            Meal = MealsObj;
            FromAddMeals = fromaddmeals;
            NavigationPage.SetBackButtonTitle(this, "");
            if (fromaddmeals)
            {
                Title = "Recipe Selection";
            }
            BindRecipeCategoryList();
        }

        /// <summary>
        /// Because this is async void, the constructors and the refresh handler do not wait for it.
        /// The list fills when the controller's task completes, and any exception from it is not
        /// caught here.
        /// </summary>
        async void BindRecipeCategoryList()
        {
            recipeCategoryList.ItemsSource = await recipeCategoriesController.GetAllDataAsync();
        }


        void recipeCategoryList_Refreshing(object sender, EventArgs e)
        {
            BindRecipeCategoryList();
            // This is cleared right after the load starts, so the spinner stops before the new
            // data arrives.
            recipeCategoryList.IsRefreshing = false;
        }

        void recipeCategoryList_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            // Here as yields null if the item is not a Recipe_Categories, and that null is passed
            // on unchanged.
            Recipe_Categories recipeCategoriesObj = e.Item as Recipe_Categories;
            // Add-meal mode is checked first, but only one constructor sets each flag, so the
            // order never matters.
            if (FromAddMeals)
            {
                Navigation.PushAsync(new AllRecipePage(Meal, FromAddMeals, recipeCategoriesObj));
            }
            else if (FromAddRecipes)
            {
                Navigation.PushAsync(new AllRecipePage(Recipe, FromAddRecipes, recipeCategoriesObj));
            }
            else
            {
                Navigation.PushAsync(new RecipePage(recipeCategoriesObj, FromFoodIntakeLog));
            }
        }

        void searchRecipeCategory_SearchButtonPressed(object sender, EventArgs e)
        {
           
            string Searchtext = searchRecipeCategory.Text;
            // The first argument is null, and the search text is passed exactly as typed, even
            // when it is empty.
            Navigation.PushAsync(new RecipeSearch(null, Meal, FromAddMeals, Recipe, FromAddRecipes, FromFoodIntakeLog, Searchtext));
         
        }
    }
}
