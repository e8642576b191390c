/*
 * Offers four ways to log food for one meal type and opens the page that matches the tapped
 * option, passing the meal type only to the meals page.
 */
using System;
using TheBalancer;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TheBalancer
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LogFoodIntakePage : ContentPage
    {
        private string MEAL_TYPE;
        public LogFoodIntakePage(string mealType)
        {
            InitializeComponent();
            NavigationPage.SetBackButtonTitle(this, "");
            MEAL_TYPE = mealType;
            // Only "Snack" gets a plural, so "Snack" gives "Log Snacks" while "Lunch" gives "Log
            // Lunch".
            Title = (MEAL_TYPE == "Snack") ? "Log " + MEAL_TYPE + "s" : "Log " + MEAL_TYPE;
            string[] arrLogFoodIntakeList = { "Products", "Recipes", "Meals", "Favorites" };

            LogBreakfastList.ItemsSource = arrLogFoodIntakeList;
        }

        private void LogBreakfastList_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            if (e.Item.ToString().Equals("Favorites"))
            {
                Navigation.PushAsync(new FavoritesPage());
            }
            else if (e.Item.ToString().Equals("Meals"))
            {
                Navigation.PushAsync(new MealPage(MEAL_TYPE, true));
            }
            else if (e.Item.ToString().Equals("Recipes"))
            {
                Navigation.PushAsync(new RecipeCategoryPageList(true));
            }
            else
            { 
                Navigation.PushAsync(new ItemsCategoryPageList(true));
            }
            // This runs after every tap, so on iOS the bottom padding stays at 65 once any option
            // has been opened.
            if (Device.RuntimePlatform == "iOS")
            {
                stackLayout1.Padding = new Thickness(0, 0, 0, 65);
            }
        }        

    }
}
