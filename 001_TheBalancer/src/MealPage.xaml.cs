/*
 * Lists the meals of one category, loaded asynchronously from MealsController and kept in
 * Temp_MealsList so the search box can filter in memory without reloading. Tapping a meal opens
 * its detail page. The add button opens an empty meal editor after clearing the shared ingredient
 * list. When the page is opened from the food intake log, the add button is removed.
 */
using System;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using System.Collections.Generic;
using TheBalancer.Model;
using TheBalancer.Classes;
using TheBalancer.Controller;

namespace TheBalancer
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MealPage : ContentPage
    {
        #region Variables

        MealsController mealsController = new MealsController();

        String MealCategory;
        bool FromFoodIntakeLog;
        List<Meals> Temp_MealsList;
        #endregion

        #region Constructor
        public MealPage(string mealCategory, bool fromfoodintakelog = false)
        {
            InitializeComponent();

            NavigationPage.SetBackButtonTitle(this, "");
            // "Snack" is shown as "Snacks"; every other category is used as the title unchanged.
            this.Title = mealCategory == "Snack" ? mealCategory + "s" : mealCategory;
            FromFoodIntakeLog = fromfoodintakelog;
            MealCategory = mealCategory;

            if (FromFoodIntakeLog)
            {
                ToolbarItems.Remove(ToolBarAdd);
            }

            BindMealByCategoryList(MealCategory);
        }
        #endregion

        #region Methods

        /// <summary>
        /// Being async void, this returns to the constructor before the list is filled, so
        /// Temp_MealsList stays unset until the await completes.
        /// </summary>
        async void BindMealByCategoryList(string mealCategory)
        {
            Temp_MealsList = await mealsController.GetMealsByCategoryAsync(mealCategory);

            MealsList.ItemsSource = Temp_MealsList;
        }

        void SearchMeals_TextChanged(object sender, Xamarin.Forms.TextChangedEventArgs e)
        {
            if (String.IsNullOrEmpty(e.NewTextValue))
            {
                MealsList.ItemsSource = Temp_MealsList;
                return;
            }

            // Both sides are lowercased for a case-insensitive substring match, so typing "egg"
            // matches "Boiled Eggs".
            MealsList.ItemsSource = Temp_MealsList.Where(x=>x.Meal_Name.ToLower().Contains(e.NewTextValue.ToLower())).ToList();

        }

        void MealsList_Refreshing(object sender, EventArgs e)
        {
            BindMealByCategoryList(MealCategory);
            // The reload is not awaited, so the spinner is cleared right away, possibly before new
            // data arrives.
            MealsList.IsRefreshing = false;
        }


        void MealsList_ItemTapped(object sender, Xamarin.Forms.ItemTappedEventArgs e)
        {
            var item = e.Item as Meals;

            Navigation.PushAsync(new MealDetail(item));

            if (Device.RuntimePlatform == Device.iOS)
            {
                stackLayout1.Padding = new Thickness(0, 0, 0, 65);
            }
        }

        void AddMeal_Clicked(object sender, EventArgs e)
        {
            // Clearing the shared list keeps ingredients from earlier editing out of the new meal.
            AppLogic.Current_MealsIngredientsList.Clear();
            Navigation.PushAsync(new AddUserMeal(MealCategory, null));
        }
        #endregion
    }
}
