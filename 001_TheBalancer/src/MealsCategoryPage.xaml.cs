/*
 * Menu page that lets the user pick a meal category or start a new meal by pushing the matching
 * page onto the navigation stack. Adding a meal first empties the shared ingredient list held in
 * AppLogic.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using TheBalancer.Model;
using TheBalancer.Classes;
namespace TheBalancer
{	
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MealsCategoryPage : ContentPage
    {	
		
        public MealsCategoryPage ()
        {
            InitializeComponent();
            // An empty title here sets the back button text shown on pages pushed from this one.
            NavigationPage.SetBackButtonTitle(this, "");

               }
        async void OnBackButton_Tapped(object sender, EventArgs e)
        {
            await Navigation.PopAsync();
        }
        async void OnPlusButton_Tapped(object sender, EventArgs e)
        {
            // Cleared first so AddUserMeal starts with no ingredients left over from an earlier
            // meal.
            AppLogic.Current_MealsIngredientsList.Clear();
            await Navigation.PushAsync(new AddUserMeal());
        }
        async void OnBreakfastMeal_Tapped(object sender, EventArgs e)
        {
            // The four category handlers differ only in the name passed to MealPage; all pass
            // false.
            await Navigation.PushAsync(new MealPage("Breakfast", false));
        }
        async void OnLunchMeal_Tapped(object sender, EventArgs e)
        {
            await Navigation.PushAsync(new MealPage("Lunch", false));
        }
        async void OnDinnerMeal_Tapped(object sender, EventArgs e)
        {
            await Navigation.PushAsync(new MealPage("Dinner", false));
        }
        async void OnSnackMeal_Tapped(object sender, EventArgs e)
        {
            await Navigation.PushAsync(new MealPage("Snack", false));
        }

    }
}
