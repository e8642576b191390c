/*
 * Shows a pull-to-refresh list of recipes, either every recipe or one category's, and sends a
 * tapped recipe to one of three pages depending on how the page was opened. Each constructor sets
 * the context fields that the load, tap and search handlers later read. Loading runs in
 * fire-and-forget async methods that fetch through the recipes controller, drop the current
 * recipe, and assign the list's ItemsSource when the data arrives.
 */
using System;
using System.Collections.Generic;
using TheBalancer;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using TheBalancer.Controller;
using TheBalancer.Model;
using System.Linq;

namespace TheBalancer
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AllRecipePage : ContentPage
    {

        /// <summary>
        /// Each constructor sets at most one of these flags, and they choose where a tap goes, with
        /// FromAddMeals checked first.
        /// </summary>
        bool FromAddMeals = false;
        bool FromAddRecipes = false;
        RecipesController recipesController = new RecipesController();
        /// <summary>
        /// Meal and Recipe start as new objects, so the default constructor still has values to
        /// hand to the search page.
        /// </summary>
        Meals Meal = new Meals();
        Recipes Recipe = new Recipes();
        /// <summary>
        /// This stays null only with the default constructor, and the refresh handler uses that to
        /// choose between all recipes and one category.
        /// </summary>
        Recipe_Categories RecipeCategory;

        public AllRecipePage()
        {
            InitializeComponent();
            NavigationPage.SetBackButtonTitle(this, "");
            BindAllRecipeList();

        }

        public AllRecipePage(Meals MealsObj, Boolean fromaddmeals, Recipe_Categories Recipe_Category)
        {
            InitializeComponent();
            Meal = MealsObj;
            FromAddMeals = fromaddmeals;
            RecipeCategory = Recipe_Category;
            NavigationPage.SetBackButtonTitle(this, "");

            if (fromaddmeals)
            {
                Title = "Recipe Selection";
            }

            // Recipe_Category must not be null, since its Cat_Id is read straight away.
            BindAllRecipeList(RecipeCategory.Cat_Id);

        }

        public AllRecipePage(Recipes RecipesObj, Boolean fromaddrecipes, Recipe_Categories Recipe_Category)
        {
            InitializeComponent();
            Recipe = RecipesObj;
            FromAddRecipes = fromaddrecipes;
            RecipeCategory = Recipe_Category;

            NavigationPage.SetBackButtonTitle(this, "");
            if (fromaddrecipes)
            {
                Title = "Recipe Selection";
            }
            BindAllRecipeList(RecipeCategory.Cat_Id);

        }

        async void BindAllRecipeList()
        {
            List<Recipes> Temp_AllRecipeList = null;
            // The current recipe is left out of its own list, and a null Recipe falls back to id
            // 0, so only a recipe with id 0 would then be dropped.
            var CurrentRecipeId = Recipe != null ? Recipe.Recipe_id : 0;
            Temp_AllRecipeList = await recipesController.GetRecipesAsync();
            Temp_AllRecipeList = Temp_AllRecipeList.Where(o => !(o.Recipe_id == CurrentRecipeId)).ToList();
            AllRecipesList.ItemsSource = Temp_AllRecipeList;
        }

        async void BindAllRecipeList(int RecipeCategoryID)
        {
            List<Recipes> Temp_AllRecipeList = null;
            var CurrentRecipeId = Recipe != null ? Recipe.Recipe_id : 0;
            Temp_AllRecipeList = await recipesController.GetRecipesByCategoryIdAsync(RecipeCategoryID);
            // This is the same exclusion applied to one category, so with Recipe_id 7 and category
            // results 3, 7 and 9, the list shows 3 and 9.
            Temp_AllRecipeList = Temp_AllRecipeList.Where(o => !(o.Recipe_id == CurrentRecipeId)).ToList();
            AllRecipesList.ItemsSource = Temp_AllRecipeList;
        }

        /// <summary>
        /// A refresh reloads the category this page was opened with (every recipe when it has
        /// none), and clears the spinner without waiting for the load to finish.
        /// </summary>
        void AllRecipesList_Refreshing(object sender, EventArgs e)
        {
            if (RecipeCategory != null)
                BindAllRecipeList(RecipeCategory.Cat_Id);
            else
                BindAllRecipeList();
            AllRecipesList.IsRefreshing = false;
        }
        void AllRecipesList_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            // The item becomes null if the tapped row is not a Recipes, and that null is passed on
            // as it is.
            Recipes recipes = e.Item as Recipes;

            if (FromAddMeals)
            {
                // Selection flows push without animation, and since the push is not awaited, the
                // padding change below runs at once.
                Navigation.PushAsync(new AddUserMealIngredients(recipes, Meal, true), false);
                if (Device.RuntimePlatform == "iOS")
                {
                    // On iOS this resets the bottom padding, which opening a recipe detail sets to
                    // 65.
                    stackLayout1.Padding = new Thickness(0, 0, 0, 0);
                }
            }
            else if (FromAddRecipes)
            {
                Navigation.PushAsync(new AddUserRecipeIngredients(recipes, Recipe, true), false);
            }
            else
            {
                Navigation.PushAsync(new RecipeDetail(recipes));
                if (Device.RuntimePlatform == "iOS")
                {
                    stackLayout1.Padding = new Thickness(0, 0, 0, 65);
                }
            }
        }

        private void searchRecipes_SearchButtonPressed(object sender, EventArgs e)
        {
            // The search page gets the whole context and the current search text, including a
            // RecipeCategory that is null when this page was opened with no arguments.
            Navigation.PushAsync(new RecipeSearch(RecipeCategory, Meal, FromAddMeals, Recipe, FromAddRecipes, false, searchRecipes.Text));
        }

        
    }
}
