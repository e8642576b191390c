/*
 * Shows the recipes of one category in a list, which is filled asynchronously from
 * RecipesController using the category's id. Tapping an item opens its detail page, the toolbar
 * button opens a form for adding a recipe, and the search bar opens a search page that carries the
 * category and the food-log flag. When the page is opened from the food intake log, the add button
 * is removed.
 */
using System;
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using TheBalancer.Model;
using TheBalancer.Classes;
using TheBalancer.Controller;

namespace TheBalancer
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class RecipePage : ContentPage
    {
        Recipe_Categories RecipeCategory;
        bool FromFoodIntakeLog;
        RecipesController recipesController = new RecipesController();
        public RecipePage(Recipe_Categories Recipe_Category,bool fromfoodintakelog = false)
        {
            InitializeComponent();

            Xamarin.Forms.NavigationPage.SetBackButtonTitle(this, "");
            Title = Recipe_Category.Cat_Name;
            RecipeCategory = Recipe_Category;
            FromFoodIntakeLog = fromfoodintakelog;
            if (FromFoodIntakeLog)
            {
                ToolbarItems.Remove(AddRecipeButton);
            }
            BindRecipeList(RecipeCategory.Cat_Id);
            
        }

        /// <summary>
        /// Callers do not await this, so the constructor and the refresh handler return before
        /// ItemsSource is set.
        /// </summary>
        async void BindRecipeList(int RecipeCategoryID)
        {
            RecipesList.ItemsSource = await recipesController.GetRecipesByCategoryIdAsync(RecipeCategoryID);
        }

        void RecipesList_Refreshing(object sender, EventArgs e)
        {
            BindRecipeList(RecipeCategory.Cat_Id);
            // This is cleared at once, not after the reload finishes, because BindRecipeList is
            // not awaited.
            RecipesList.IsRefreshing = false;
        }

        void RecipesList_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            Recipes recipes = e.Item as Recipes;
            Navigation.PushAsync(new RecipeDetail(recipes));

			if (Device.RuntimePlatform == Device.iOS)            
                stackLayout1.Padding = new Thickness(0, 0, 0, 65);   
        }

        void AddRecipeButton_Clicked(object sender, EventArgs e)
        {
            // This list is shared through AppLogic, so it is cleared to start the new recipe with
            // no ingredients left from an earlier edit.
            AppLogic.Current_RecipesIngredientsList.Clear();
            Navigation.PushAsync(new AddUserRecipe(RecipeCategory));

        }

        void searchRecipes_SearchButtonPressed(object sender, EventArgs e)
        {
            string query = searchRecipes.Text;

            Navigation.PushAsync(new RecipeSearch(RecipeCategory, null, false, null, false, FromFoodIntakeLog, query));
        }

    }
}
