/*
 * Shows a list of item categories loaded through an ItemsController and opens other pages from it.
 * Loading runs once from the constructor and again on each pull to refresh, while taps, the plus
 * button and search each push a new page onto the navigation stack.
 */
using System;
using TheBalancer.Controller;
using TheBalancer.Model;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TheBalancer
{	
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class ItemsCategoryPage : ContentPage
	{
        ItemsController itemsController = new ItemsController();
		public ItemsCategoryPage ()
		{
			InitializeComponent();
            NavigationPage.SetBackButtonTitle(this, "");
			// The constructor does not wait for this load, so the page can appear before the list
			// is filled.
			bindGrid();
		}


        /// <summary>
        /// Each call replaces the whole ItemsSource with a freshly fetched list.
        /// </summary>
        async private void bindGrid()
        {          
            ItemsCategoriesList.ItemsSource = await itemsController.GetItemsCategoriesAsync();
            // A pull to refresh ends when the new list is there.
            ItemsCategoriesList.IsRefreshing = false;
        }

        async private void OnBackButton_Tapped(object sender, EventArgs e)
        {
            await Navigation.PopAsync();
        }

        private void ItemsCategoriesList_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            Item_Categories selectedValue = e.Item as Item_Categories;
            // The tapped row is cast with "as", so any item that is not an Item_Categories reaches
            // the next page as null.
            Navigation.PushAsync(new ItemsSubCategoryPage(selectedValue, false));
        }

        private void ItemsCategoriesList_Refreshing(object sender, EventArgs e)
        {
            bindGrid();
        }

        private void OnPlusButton_Tapped(object sender, EventArgs e)
        {
            Navigation.PushAsync(new AddUserItem(null, null, null));
        }

        private void searchItemsCategories_SearchButtonPressed(object sender, EventArgs e)
        {
            string str = searchItemsCategories.Text;
            // The search box text travels as the last argument, while every other argument is null
            // or false.
            Navigation.PushAsync(new ItemsSearch(null, null, null, false, null, false, false, str));
        }

    }
}
