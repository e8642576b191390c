/*
 * Shows one sub-category's items as a list grouped under letter headings, with a search box,
 * pull-to-refresh and taps that open an item's detail page. The constructor stores the category
 * and sub-category and starts bindGrid, which loads the items asynchronously into Temp_ItemsList.
 * The search handler filters that cached list instead of fetching again. Refreshing calls bindGrid
 * again. When the constructor flag is set, the add toolbar button is removed.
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
    public partial class ItemsPage : ContentPage
    {
        Item_Categories ItemCategory;
        Item_SubCategories ItemSubCategory;
        private ItemsController itemsController = new ItemsController();
        bool FromLogFoodIntake;
        /// <summary>
        /// Unfiltered result of the last load; searching filters this list, so clearing the search
        /// text restores every loaded item.
        /// </summary>
        System.Collections.Generic.List<Items> Temp_ItemsList;

        public ItemsPage(Item_Categories item_Categories, Item_SubCategories item_SubCategories, bool fromlogfoodintake = false)
        {
            InitializeComponent();

            NavigationPage.SetBackButtonTitle(this, "");

            ItemCategory = item_Categories;
            ItemSubCategory = item_SubCategories;
            FromLogFoodIntake = fromlogfoodintake;

            this.Title = item_SubCategories.Sub_Cat_Name;

            if (FromLogFoodIntake)
            {
                // With the flag set, the page offers no way to add a new item.
                this.ToolbarItems.Remove(ToolBarAdd);
            }

            bindGrid(ItemCategory.Cat_Id, item_SubCategories.Sub_Cat_Id);
        }

        private async void bindGrid(int CatId, int subCatId)
        {
            Temp_ItemsList = await itemsController.GetItemsAsync(CatId, subCatId);

            // Sorted by Item_Name, then grouped by ItemNameSort. A key made only of ASCII letters
            // becomes its own group, such as "B"; any other key, such as "9", goes into "#".
            ItemsList.ItemsSource = new ObservableCollection<Grouping<string, Items>>(Temp_ItemsList
                .OrderBy(items => items.Item_Name)
                .GroupBy(items => Regex.IsMatch((items.ItemNameSort), @"^[a-zA-Z]+$") ? items.ItemNameSort : "#")
                .Select(itemGroup => new Grouping<string, Items>(itemGroup.Key, itemGroup)));
            // A pull to refresh ends when the new items are there.
            ItemsList.IsRefreshing = false;
        }

        void searchItems_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (String.IsNullOrEmpty(e.NewTextValue))
            {
                ItemsList.ItemsSource = new ObservableCollection<Grouping<string, Items>>(Temp_ItemsList
                                    .OrderBy(items => items.Item_Name)
                .GroupBy(items => Regex.IsMatch((items.ItemNameSort), @"^[a-zA-Z]+$") ? items.ItemNameSort : "#")
                .Select(itemGroup => new Grouping<string, Items>(itemGroup.Key, itemGroup)));
            }
            else
            {
                // Lower-casing both sides makes the match ignore case, so "app" finds "Apple" in
                // either the item name or the brand name.
                ItemsList.ItemsSource = new ObservableCollection<Grouping<string, Items>>(Temp_ItemsList
                                    .Where(items => (items.Item_Name.ToLower().Contains(e.NewTextValue.ToLower()) || items.Brand_Name.ToLower().Contains(e.NewTextValue.ToLower())))
                                    .OrderBy(items => items.Item_Name)
                .GroupBy(items => Regex.IsMatch((items.ItemNameSort), @"^[a-zA-Z]+$") ? items.ItemNameSort : "#")
                .Select(itemGroup => new Grouping<string, Items>(itemGroup.Key, itemGroup)));
            }
        }

        void ItemsList_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            var item = e.Item as Items;
            this.Navigation.PushAsync(new ItemDetail(item));
            // On iOS only, the list layout gets 65 units of bottom padding after the detail page
            // is pushed.
            if (Device.RuntimePlatform == "iOS")
                this.stackLayout1.Padding = new Thickness(0, 0, 0, 65);
        }

        void ItemsList_Refreshing(object sender, System.EventArgs e)
        {
            // Reloads from the controller; bindGrid ends the refresh indicator when the new items
            // are bound.
            bindGrid(ItemCategory.Cat_Id, ItemSubCategory.Sub_Cat_Id);
        }

        void ToolbarItemAdd_Clicked(object sender, System.EventArgs e)
        {
            Navigation.PushAsync(new AddUserItem(ItemCategory, ItemSubCategory, null));
        }
    }
}
