#region Using Directives

using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using TheBalancer.Classes;
using TheBalancer.Model;
using TheBalancer.Controller;
using System.Text.RegularExpressions;

#endregion
namespace TheBalancer
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ItemsList : ContentPage
    {
        #region Initialization

        #region Initialize Member variables

        // Database controller object
        ItemsController itemsController = new ItemsController();

        /// <summary>
        /// Only replaced in the recipe constructor; other modes keep this empty instance.
        /// </summary>
        Recipes Recipe = new Recipes();
        Meals Meal = new Meals();
        // From Add Recipe check
        bool FromAddRecipe;
        /// <summary>
        /// Only one of these mode flags is set, by whichever constructor is used.
        /// </summary>
        bool FromAddMeal;
        bool FromLogFoodIntake;

        /// <summary>
        /// Set only by the recipe and meal constructors; null otherwise.
        /// </summary>
        Model.Item_Categories ItemCategory;
        Model.Item_SubCategories ItemSubCategory;
        #endregion

        /// <summary>
        /// Items List Page
        /// </summary>
        public ItemsList()
        {
            // UI Initialization
            this.InitializeComponent();

            // Binding item list
            BindItemList();
        }

        /// <summary>
        /// Items List Page
        /// </summary>
        public ItemsList(bool fromlogfoodintake)
        {
            // UI Initialization
            this.InitializeComponent();
            // Enables opening item details on tap.
            FromLogFoodIntake = fromlogfoodintake;
            // Binding item list
            BindItemList();
        }

        public ItemsList(Recipes RecipesObj, bool fromaddrecipe, Model.Item_Categories item_Categories, Model.Item_SubCategories item_SubCategories)
        {

            InitializeComponent();
            Recipe = RecipesObj;
            FromAddRecipe = fromaddrecipe;
            ItemCategory = item_Categories;
            ItemSubCategory = item_SubCategories;
            this.Title = "Product Selection";
            // Loads asynchronously: the constructor returns before items arrive, and Temp_ItemList
            // stays empty until then, so search text typed earlier finds nothing.
            BindItemList(ItemCategory.Cat_Id, item_SubCategories.Sub_Cat_Id);
        }

        public ItemsList(Meals MealsObj, bool fromaddmeal, Model.Item_Categories item_Categories, Model.Item_SubCategories item_SubCategories)
        {

            InitializeComponent();
            Meal = MealsObj;
            FromAddMeal = fromaddmeal;
            ItemCategory = item_Categories;
            ItemSubCategory = item_SubCategories;
            this.Title = "Product Selection";
            BindItemList(ItemCategory.Cat_Id, item_SubCategories.Sub_Cat_Id);
        }
        #endregion

        #region Database Based Member variables

        // Temp variable to store items from database
        List<Model.Items> Temp_ItemList = new List<Model.Items>();

        #endregion

        #region Item Binding

        /// <summary>
        /// Bind Items List from database
        /// </summary>
        async void BindItemList(int CatId, int subCatId)
        {
            // getting items from database
            Temp_ItemList = await itemsController.GetItemsAsync(CatId, subCatId);

            // Groups by ItemNameSort, the bucket key: any key that is not purely ASCII letters
            // (digits, accents, empty) falls into a single "#" group. Items are ordered by
            // Item_Name before grouping, so each group keeps that order.
            var grouped = from item in Temp_ItemList
                          orderby item.Item_Name
                          group item by (!Regex.IsMatch(item.ItemNameSort, @"^[a-zA-Z]+$") ? "#" : item.ItemNameSort) into itemGroup
                          select new Grouping<string, Model.Items>(itemGroup.Key, itemGroup);

            // adding items to list
            this.lstItemList.ItemsSource
                  = new ObservableCollection<Grouping<string, Model.Items>>(grouped);
            // A pull to refresh ends when the new items are there.
            lstItemList.IsRefreshing = false;

        }

        /// <summary>
        /// Blocks on .Result, so the page waits until every item is loaded before the list is
        /// bound. Used by the parameterless constructors and by pull to refresh.
        /// </summary>
        void BindItemList()
        {
            // getting items from database
            Temp_ItemList = itemsController.GetAllItems().Result;

            var grouped = from item in Temp_ItemList
                          orderby item.Item_Name
                          group item by (!Regex.IsMatch(item.ItemNameSort, @"^[a-zA-Z]+$") ? "#" : item.ItemNameSort) into itemGroup
                          select new Grouping<string, Model.Items>(itemGroup.Key, itemGroup);

            // adding items to list
            this.lstItemList.ItemsSource
                  = new ObservableCollection<Grouping<string, Model.Items>>(grouped);
            // A pull to refresh ends when the new items are there.
            lstItemList.IsRefreshing = false;

        }

        #endregion

        #region Event Handlers

        private void lstItemList_Refreshing(object sender, EventArgs e)
        {
            // Refresh reloads the category and subcategory the page was opened for, else every item.
            if (ItemCategory != null)
                BindItemList(ItemCategory.Cat_Id, ItemSubCategory.Sub_Cat_Id);
            else
                BindItemList();
        }

        private void txtSearchBar_TextChanged(object sender, TextChangedEventArgs e)
        {
            // if text changed is empty then show all item
            if (string.IsNullOrEmpty(e.NewTextValue))
            {
                // Rebuilds the full grouped list from the last loaded Temp_ItemList without
                // querying the database again. The result is a lazy query, not an
                // ObservableCollection.
                this.lstItemList.ItemsSource = from item in Temp_ItemList
                                               orderby item.Item_Name
                                               group item by (!Regex.IsMatch(item.ItemNameSort, @"^[a-zA-Z]+$") ? "#" : item.ItemNameSort) into itemGroup
                                               select new Grouping<string, Model.Items>(itemGroup.Key, itemGroup);

            }
            else
            {
                // Case-insensitive match on product or brand name; ToLower uses the current
                // culture. An item with a null Item_Name or Brand_Name throws here.
                this.lstItemList.ItemsSource = from item in Temp_ItemList where (item.Item_Name.ToLower().Contains(e.NewTextValue.ToLower()) || item.Brand_Name.ToLower().Contains(e.NewTextValue.ToLower()))
                                               orderby item.Item_Name
                                               group item by (!Regex.IsMatch(item.ItemNameSort, @"^[a-zA-Z]+$") ? "#" : item.ItemNameSort) into itemGroup
                                               select new Grouping<string, Model.Items>(itemGroup.Key, itemGroup);
            }
        }

        private void lstItemList_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            // Item is null if the tapped object is not a Model.Items.
            var Item = e.Item as Model.Items;
            // The mode flags are checked in this order; when none is set, a tap does nothing.
            if (FromLogFoodIntake)
            {
                // PushAsync is not awaited, so the padding below is applied while the detail page
                // is being pushed.
                Navigation.PushAsync(new ItemDetail(Item));
                //START - Fixed list empty issue
                if (Device.RuntimePlatform == Device.iOS)
                   stackLayout1.Padding = new Thickness(0, 0, 0, 65);
                //END - Fixed list empty issue
            }
            else if (FromAddRecipe == true)
            {


                // Pushed without animation; the ingredient page receives the recipe being built.
                Navigation.PushAsync(new AddUserRecipeIngredients(Item, Recipe, false, false), false);
            }
            else if (FromAddMeal == true)
            {

                // Pushed without animation; the ingredient page receives the meal being built.
                Navigation.PushAsync(new AddUserMealIngredients(Item, Meal, false, false), false);
            }
        }

        #endregion
    }
}
