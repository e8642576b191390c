/*
 * Shows a list of recipe categories loaded asynchronously from a controller, and navigates from it
 * to a category's recipes, to a keyword search, or to a new recipe form. Adding a recipe first
 * clears the shared ingredient list held in AppLogic.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using TheBalancer.Classes;
using TheBalancer.Model;
using TheBalancer.Controls;
using TheBalancer.Controller;

namespace TheBalancer
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class RecipeCategoryPage : ContentPage
    {
        RecipeCategoriesController recipeCategoriesController = new RecipeCategoriesController();

		public RecipeCategoryPage()
		{
            InitializeComponent();
            // An empty title hides the back button's text on pages pushed from here.
            NavigationPage.SetBackButtonTitle(this,"");
            // The load is not awaited, so the list fills after the constructor returns.
            BindRecipeCategoryList();
		}
		private async void BindRecipeCategoryList()
		{
			recipeCategoryList.ItemsSource = await recipeCategoriesController.GetAllDataAsync();
        }

		private void recipeCategoryList_Refreshing(object sender, EventArgs e)
		{
			BindRecipeCategoryList();
			// This runs right after the reload starts, not after it finishes, because
			// BindRecipeCategoryList returns without awaiting.
			recipeCategoryList.IsRefreshing = false;
		}
		async private void OnBackButton_Tapped(object sender, EventArgs e)
		{
			await Navigation.PopAsync();
       }

		async private void OnPlusButton_Tapped(object sender, EventArgs e)
		{
			// Clearing first keeps ingredients from an earlier recipe out of the new one.
			AppLogic.Current_RecipesIngredientsList.Clear();
			await Navigation.PushAsync(new AddUserRecipe(true));
		}

		private void recipeCategoryList_ItemTapped(object sender, ItemTappedEventArgs e)
		{
			// The as cast yields null for any item that is not a Recipe_Categories, and that null
			// is passed on to RecipePage.
			Recipe_Categories Item_Selected = e.Item as Recipe_Categories;

			Navigation.PushAsync(new RecipePage(Item_Selected, false));
		}

		private void searchRecipeCategory_SearchButtonPressed(object sender, EventArgs e)
		{
			var keyword = searchRecipeCategory.Text;
			Navigation.PushAsync(new RecipeSearch(null, null, false, null, false, false, keyword));
		}
        
	}
}
