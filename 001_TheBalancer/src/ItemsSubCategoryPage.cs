/*
 * Shows the subcategories of one item category in a list view, loaded asynchronously through
 * ItemsController. Each of the three constructors records which flow opened the page: the food
 * intake log, adding a meal, or adding a recipe. That mode decides where a tapped subcategory
 * leads. The meal and recipe flows go to ItemsList carrying their meal or recipe, and all others
 * go to ItemsPage. In any of these modes the add toolbar item is removed.
 */
using System;
using System.Collections.Generic;
using Xamarin.Forms;
using TheBalancer.Controller;
using TheBalancer.Model;

namespace TheBalancer
{
    public partial class ItemsSubCategoryPage : ContentPage
    {
        ItemsController itemsController = new ItemsController();
        Item_Categories ItemCategorty = new Item_Categories();
        
        /// <summary>
        /// Meal and Recipe start as new empty objects, so the search page gets an instance even
        /// when the page is not in the meal or recipe flow.
        /// </summary>
        Meals Meal = new Meals();
        Recipes Recipe = new Recipes();
        bool FromAddMeals;
        bool FromAddRecipes;
        bool FromFoodIntakeLog;
        List<Item_SubCategories> Temp_ItemSubCategoryList;

        /// <summary>
        /// With the default false, the add toolbar item stays and taps go to ItemsPage.
        /// </summary>
        public ItemsSubCategoryPage(Item_Categories item_Categories, bool fromfoodintakelog = false)
        {
            InitializeComponent();

            NavigationPage.SetBackButtonTitle(this, "");
            ItemCategorty = item_Categories;
            Title = item_Categories.Cat_Name;
            FromFoodIntakeLog = fromfoodintakelog;
            if (fromfoodintakelog)
            {
                ToolbarItems.Remove(ToolBarAdd);
            }
            bindGrid(item_Categories.Cat_Id);
        }

        public ItemsSubCategoryPage(Recipes RecipesObj, bool fromaddrecipes, Item_Categories item_Categories)
        {
            InitializeComponent();
            NavigationPage.SetBackButtonTitle(this, "");
            Recipe = RecipesObj;
            FromAddRecipes = fromaddrecipes;
            ItemCategorty = item_Categories;
            Title = "Subcategories";
            if (FromAddRecipes)
            {
                ToolbarItems.Remove(ToolBarAdd);
            }
            bindGrid(item_Categories.Cat_Id);
        }

        public ItemsSubCategoryPage(Meals MealsObj, bool fromaddmeals, Item_Categories item_Categories)
        {
            InitializeComponent();
            NavigationPage.SetBackButtonTitle(this, "");
            Meal = MealsObj;
            FromAddMeals = fromaddmeals;
            ItemCategorty = item_Categories;
            Title = "Subcategories";
            if (FromAddMeals)
            {
                ToolbarItems.Remove(ToolBarAdd);
            }
            bindGrid(item_Categories.Cat_Id);          
        }

        /// <summary>
        /// Because this is async void, the constructors and the refresh handler return before the
        /// list is filled.
        /// </summary>
        async void bindGrid(int CatId)
        {
            Temp_ItemSubCategoryList = await itemsController.GetItemsSubCategoriesAsync(CatId);
            ItemsSubCategoriesList.ItemsSource = Temp_ItemSubCategoryList;
        }

        private void ItemsSubCategoriesList_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            var selectedSubCategory = e.Item as Item_SubCategories;
            // Each constructor sets at most one of the flags, so only one branch applies; the meal
            // check comes first.
            if (FromAddMeals)
            {
                this.Navigation.PushAsync(new ItemsList(Meal, FromAddMeals, ItemCategorty, selectedSubCategory));
            }
            else if (FromAddRecipes)
            {
                this.Navigation.PushAsync(new ItemsList(Recipe, FromAddRecipes, ItemCategorty, selectedSubCategory));
            }
            else
            {
                this.Navigation.PushAsync(new ItemsPage(ItemCategorty, selectedSubCategory,FromFoodIntakeLog));
            }
			if (Device.RuntimePlatform == "iOS")
			{
				stackLayout1.Padding = new Thickness(0,0,0,65);
			}
        }

        private void ItemsSubCategoriesList_Refreshing(object sender, EventArgs e)
        {
            bindGrid(ItemCategorty.Cat_Id);
            // bindGrid is not awaited, so the refresh spinner is cleared before the reload
            // finishes.
            ItemsSubCategoriesList.IsRefreshing = false;
        }

        private void ToolbarItem_Clicked(object sender, EventArgs e)
        {
            this.Navigation.PushAsync(new AddUserItem(ItemCategorty, null, null));
        }

        private void searchItemsSubCategories_SearchButtonPressed(object sender, EventArgs e)
        {
            string SearchText = searchItemsSubCategories.Text;
            // Passes the whole mode state, so a search continues the same flow as a tap would.
            this.Navigation.PushAsync(new ItemsSearch(ItemCategorty, null, Meal, FromAddMeals, Recipe, FromAddRecipes, FromFoodIntakeLog, SearchText));
        }
    }
}
