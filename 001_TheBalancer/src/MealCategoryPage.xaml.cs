/*
 * Shows the meals of one category in a searchable list. The constructor loads them through
 * MealsController into Temp_MealCategoryList, and the search box filters that cached list instead
 * of querying again. Pull-to-refresh reloads the cache, a tap opens the meal's detail page and the
 * add button opens the page for a new user meal.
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
    public partial class MealCategoryPage : ContentPage
    {
        MealsController mealsController;
        string MEAL_CATEGORY;
        System.Collections.Generic.List<Meals> Temp_MealCategoryList;
        public MealCategoryPage(string mealCategory)
        {
            mealsController = new MealsController();

            InitializeComponent();
            NavigationPage.SetBackButtonTitle(this, "");

            // Only "Snack" is made plural for the title, giving "Snacks"; other categories show as
            // passed, e.g. "Breakfast".
            Title = mealCategory == "Snack" ? mealCategory + "s" : mealCategory;
            MEAL_CATEGORY = mealCategory;

            // This call is not awaited, so the list fills after the constructor has returned.
            BindMealByCategoryList(MEAL_CATEGORY);
        }

        async void BindMealByCategoryList(string mealCategory)
        {
            Temp_MealCategoryList = await mealsController.GetMealsByCategoryAsync(mealCategory);
            MealsCategoryList.ItemsSource = Temp_MealCategoryList;
        }

        void SearchMealByCategory_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (string.IsNullOrEmpty(e.NewTextValue))
            {
                // Clearing the search box restores the whole cached list.
                MealsCategoryList.ItemsSource = Temp_MealCategoryList;
            }
            else
            {
                // This is a case-insensitive substring match on the cached list; for example,
                // "egg" matches "Scrambled Eggs".
                MealsCategoryList.ItemsSource = Temp_MealCategoryList.Where(x => x.Meal_Name.ToLower().Contains(e.NewTextValue.ToLower())).ToList();
            }
        }

        void MealsCategoryList_Refreshing(object sender, EventArgs e)
        {
            BindMealByCategoryList(MEAL_CATEGORY);
            // The indicator is cleared at once, because the reload above is not awaited and may
            // still be running.
            MealsCategoryList.IsRefreshing = false;
        }

        void MealsCategoryList_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            var selectedMeal = e.Item as Meals;
            Navigation.PushAsync(new MealDetail(selectedMeal));
        }
        
        void AddMeal_Clicked(object sender, EventArgs e)
        {
            Navigation.PushAsync(new AddUserMeal());
        }
    }
}
