/*
 * A Xamarin.Forms page that loads items for an optional category and subcategory plus a starting
 * search text, and shows them sorted and grouped by a sort key. Typing filters the already loaded
 * list locally without fetching again. Tapping an item opens a detail or ingredient page,
 * depending on the flags passed in. The constructor stores the caller's context (flags plus the
 * recipe or meal being built) and then starts the asynchronous load that fills Temp_ItemList,
 * which both handlers later read.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text.RegularExpressions;
using TheBalancer.Classes;
using TheBalancer.Controller;
using TheBalancer.Model;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TheBalancer
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ItemsSearch : ContentPage
    {
        /// <summary>
        /// These flags choose the page pushed on tap. When more than one is true, FromFoodIntakeLog
        /// wins, then FromAddRecipe, then FromAddMeal.
        /// </summary>
        bool FromAddRecipe, FromAddMeal, FromFoodIntakeLog;
        Item_Categories ItemCategory;
        Item_SubCategories ItemSubCategory;
        ItemsController itemsController = new ItemsController();
        /// <summary>
        /// This holds the full result of the last load and is set only when the awaited call in
        /// BindItemList returns. Filtering always starts from it.
        /// </summary>
        System.Collections.Generic.List<Items> Temp_ItemList;
       
        Recipes Recipe = new Recipes();
        Meals Meal = new Meals();
        string SearchedValue = string.Empty;

        public ItemsSearch(Item_Categories item_Categories = null,Item_SubCategories item_SubCategories = null, Meals MealsObj = null, bool fromaddmeals = false, Recipes RecipesObj = null, bool fromaddrecipes = false, bool fromfoodintakelog = false, string searchedvalue = "")
        {
            InitializeComponent();

            ItemCategory = item_Categories;
            ItemSubCategory = item_SubCategories;
            Meal = MealsObj;
            FromAddMeal = fromaddmeals;
            Recipe = RecipesObj;
            FromAddRecipe = fromaddrecipes;
            FromFoodIntakeLog = fromfoodintakelog;
            SearchedValue = searchedvalue;
            NavigationPage.SetBackButtonTitle(this, "");
            // A missing category or subcategory is sent to the query as id 0.
            int catId = 0, subCatId = 0;
            catId = ItemCategory != null ? ItemCategory.Cat_Id : 0;
            subCatId = item_SubCategories != null ? item_SubCategories.Sub_Cat_Id : 0;
            // This call is not awaited, so the constructor returns before the list is filled. The
            // list view is populated when the fetch completes.
            BindItemList(catId, subCatId, SearchedValue);
        }

        /// <summary>
        /// This constructor loads nothing, and Temp_ItemList stays unset.
        /// </summary>
        public ItemsSearch()
        {
            InitializeComponent();
        }

        async void BindItemList(int CatId, int subCatId, string searchvalue)
        {
            // The group key is ItemNameSort when it is made only of ASCII letters, otherwise "#".
            // For example, "B" forms group "B" while "3" or "" falls into "#". Because OrderBy
            // runs first and GroupBy keeps source order, both the groups and the items inside each
            // group follow item-name order.
            Temp_ItemList = await itemsController.GetItemsWithSearchAsync(CatId, subCatId, searchvalue);
            /*   This order is very important, and can't be changed here !
             *   1. Sort Item by Item name
             *   2. Group Item by first character
             *   3. bind to list view*/

            var sorted = Temp_ItemList.OrderBy(items => items.Item_Name).GroupBy(items => (Regex.IsMatch(items.ItemNameSort, "^[a-zA-Z]+$")) ? items.ItemNameSort : "#").Select(itemGroup => new Grouping<string, Items>(itemGroup.Key, itemGroup));

            // Materialized so the "No Result" trigger can read ItemsSource.Count.
            lstItemList.ItemsSource = new ObservableCollection<Grouping<string, Items>>(sorted);
        }

        private void lstItemList_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            var item = e.Item as Items;

            if (FromFoodIntakeLog)
            {
                Navigation.PushAsync(new ItemDetail(item));
                // Only on iOS, and only on this path, the current page gets 65 units of bottom
                // padding after the push.
                if (Device.RuntimePlatform == Device.iOS)
                {
                    stackLayout1.Padding = new Thickness(0, 0, 0, 65);
                }
            }
            else if (FromAddRecipe)
            {
                // Passing false pushes the page without animation, and the recipe being built is
                // handed on.
                Navigation.PushAsync(new AddUserRecipeIngredients(item, Recipe), false);
            }
            else if (FromAddMeal)
            {
                Navigation.PushAsync(new AddUserMealIngredients(item, Meal), false);
            }
            else
            {
                Navigation.PushAsync(new ItemDetail(item));
            }
        }

        private void searchItems_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (!string.IsNullOrEmpty(e.NewTextValue))
            {
                // The match is case-insensitive on either name or brand. Searching "app" keeps an
                // item named "Apple" and one whose brand is "Happy".
                var filteredItemList = from items in Temp_ItemList where (items.Item_Name.ToLower().Contains(e.NewTextValue.ToLower()) || items.Brand_Name.ToLower().Contains(e.NewTextValue.ToLower())) select items;

                /*   This order is very important, and can't be changed here !
                 *   1. Sort Item by Item name
                 *   2. Group Item by first character
                 *   3. bind to list view*/

                var sorted = filteredItemList.OrderBy(items => items.Item_Name).GroupBy(items => (Regex.IsMatch(items.ItemNameSort, "^[a-zA-Z]+$")) ? items.ItemNameSort : "#").Select(itemGroup => new Grouping<string, Items>(itemGroup.Key, itemGroup));

                lstItemList.ItemsSource = new ObservableCollection<Grouping<string, Items>>(sorted);
            }
            else
            {
                // Empty text restores the whole cached list, regrouped the same way.
                var sorted = Temp_ItemList.OrderBy(items => items.Item_Name).GroupBy(items => (Regex.IsMatch(items.ItemNameSort, "^[a-zA-Z]+$")) ? items.ItemNameSort : "#").Select(itemGroup => new Grouping<string, Items>(itemGroup.Key, itemGroup));

                lstItemList.ItemsSource = new ObservableCollection<Grouping<string, Items>>(sorted);
            }
        }
    }
}
