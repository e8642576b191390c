/*
 * Loads the recipes for a category and an initial search text through RecipesController, removes
 * the recipe currently being edited, and shows the result in a list. Typing in the search box
 * filters that cached list by name without querying again. Tapping a recipe opens a page chosen by
 * the flags the constructor received: meal ingredient entry, recipe ingredient entry, or recipe
 * detail.
 */
using System;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using TheBalancer.Controller;
using TheBalancer.Model;
namespace TheBalancer
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class RecipeSearch : ContentPage
    {
        private RecipesController recipesController = new RecipesController();
        private TheBalancer.Model.Meals Meal = new TheBalancer.Model.Meals();
        private TheBalancer.Model.Recipes Recipe = new TheBalancer.Model.Recipes();
        private bool FromAddMeals;
        private bool FromAddRecipes;
        private bool FromFoodIntakeLog;
        private Recipe_Categories RecipeCategory;
        private string SearchedValue = string.Empty;
        /// <summary>
        /// Holds the list from the last load, minus the current recipe; the search box filters this
        /// list rather than the controller.
        /// </summary>
        private System.Collections.Generic.List<Recipes> Temp_AllRecipeList;
        public RecipeSearch()
        {
            InitializeComponent();
        }

        public RecipeSearch(Recipe_Categories Recipe_Category, TheBalancer.Model.Meals MealsObj = null, bool fromaddmeals = false, TheBalancer.Model.Recipes RecipesObj = null, bool fromaddrecipes = false, bool fromfoodintakelog = false, string searchedvalue = "")
        {
            InitializeComponent();
            RecipeCategory = Recipe_Category;
            // Meal and Recipe are replaced by the arguments, so they are null when the caller
            // passes none.
            Meal = MealsObj;
            FromAddMeals = fromaddmeals;
            Recipe = RecipesObj;
            FromAddRecipes = fromaddrecipes;
            FromFoodIntakeLog = fromfoodintakelog;
            SearchedValue = searchedvalue;
            NavigationPage.SetBackButtonTitle(this, "");
            // Category id 0 is sent when no category is given.
            int categoryid = 0;
            if (RecipeCategory != null)
                categoryid = RecipeCategory.Cat_Id;
            BindAllRecipeList(categoryid, SearchedValue);
        }
        /// <summary>
        /// Being async void, this returns to the constructor at the first await, and the list is
        /// filled in only once the query completes.
        /// </summary>
        private async void BindAllRecipeList(int RecipeCategoryID, string searchvalue)
        {
            Temp_AllRecipeList = await recipesController.GetRecipesWithSearchAsync(RecipeCategoryID, searchvalue);
            // With no current recipe the id is 0, so any recipe whose id is 0 is also dropped. For
            // example, when editing recipe 12, recipe 12 is not offered.
            int CurrentRecipeId = Recipe != null ? Recipe.Recipe_id : 0;
            this.Temp_AllRecipeList = this.Temp_AllRecipeList.Where(o => o.Recipe_id != CurrentRecipeId).ToList();
            lstRecipesList.ItemsSource = Temp_AllRecipeList;
        }
        private void lstRecipesList_ItemTapped(object sender, ItemTappedEventArgs e)
        {

            TheBalancer.Model.Recipes recipes = e.Item as TheBalancer.Model.Recipes;
            // FromAddMeals is tested first, so it wins if both flags are set.
            if (FromAddMeals == true)
            {
                Navigation.PushAsync(new AddUserMealIngredients(recipes, Meal, true, false), false);
                // On iOS the bottom padding is set to 0 before the meal page opens and to 65
                // before the detail page opens.
                if (Device.RuntimePlatform == Device.iOS)
                {
                    //iphone
                    StackLayout1.Padding = new Thickness(0, 0, 0, 0);
                }
            }
            else if (FromAddRecipes)
                Navigation.PushAsync(new AddUserRecipeIngredients(recipes, Recipe, true, false), false);
            else
            {
                Navigation.PushAsync(new RecipeDetail(recipes));
                if (Device.RuntimePlatform == Device.iOS)
                {
                    //iphone
                    StackLayout1.Padding = new Thickness(0, 0, 0, 65);
                }
            }
        }

        private void searchRecipes_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Clearing the text restores the full cached list.
            if (string.IsNullOrEmpty(e.NewTextValue))
            {
                this.lstRecipesList.ItemsSource = Temp_AllRecipeList;
            }
            else
            {
                int CurrentRecipeId = Recipe != null ? Recipe.Recipe_id : 0;
                // Both sides are lowercased, so "pas" matches "Pasta Salad".
                this.lstRecipesList.ItemsSource = Temp_AllRecipeList.Where(x => x.Recipe_Name.ToLower().Contains(e.NewTextValue.ToLower()) && x.Recipe_id != CurrentRecipeId).ToList();
            }
        }
    }
}
