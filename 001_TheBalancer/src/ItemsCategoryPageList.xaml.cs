/*
 * Lists product categories and, when one is tapped, opens the subcategory page for it, passing
 * along the context this page was opened in: adding a meal, adding a recipe, or the food intake
 * log. Each constructor stores its context before calling bindGrid, which fills the list from the
 * items controller; pull-to-refresh calls bindGrid again. A search sends the keyword and the whole
 * context to the search page.
 */
using System;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using TheBalancer.Model;
using TheBalancer.Controller;

namespace TheBalancer
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ItemsCategoryPageList : ContentPage
    {
        Controller.ItemsController itemsController = new Controller.ItemsController();
        /// <summary>
        /// Meal and Recipe start as new empty objects, so the search call can pass both even when
        /// neither constructor that sets them was used.
        /// </summary>
        TheBalancer.Model.Meals Meal = new Model.Meals();

        TheBalancer.Model.Recipes Recipe = new Model.Recipes();
        /// <summary>
        /// Each constructor sets at most one of these flags; the others keep their default of
        /// false.
        /// </summary>
        bool FromAddMeals, FromAddRecipes, FromFoodIntakeLog;

        public ItemsCategoryPageList(bool fromfoodintakelog=false)
        {
            InitializeComponent();
            FromFoodIntakeLog = fromfoodintakelog;
            NavigationPage.SetBackButtonTitle(this, "");
            this.Title = "Product Selection";
            bindGrid();
        }

        public ItemsCategoryPageList(Recipes RecipesObj, bool fromaddrecipes)
        {
            InitializeComponent();
            Recipe = RecipesObj;
            FromAddRecipes = fromaddrecipes;
            NavigationPage.SetBackButtonTitle(this, "");
            this.Title = "Product Selection";
            bindGrid();
        }

        public ItemsCategoryPageList(Meals MealsObj, bool fromaddmeals)
        {
            InitializeComponent();
            Meal = MealsObj;
            FromAddMeals = fromaddmeals;
            NavigationPage.SetBackButtonTitle(this, "");
            this.Title = "Product Selection";
            bindGrid();
        }

        /// <summary>
        /// Being async void, it is not awaited, so the constructors return before the list is
        /// filled.
        /// </summary>
        async void bindGrid()
        {
            // Load the ListView from a method
            ItemsCategoriesList.ItemsSource = await itemsController.GetItemsCategoriesAsync();
            // A pull to refresh ends when the new list is there.
            ItemsCategoriesList.IsRefreshing = false;

        }

        void ItemsCategoriesList_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            TheBalancer.Model.Item_Categories categoryObj = e.Item as TheBalancer.Model.Item_Categories;

            // The meal context is checked before the recipe context, and any other case opens the
            // subcategory page with only the food intake log flag.
            if (FromAddMeals)
            {
                Navigation.PushAsync(new ItemsSubCategoryPage(Meal, FromAddMeals, categoryObj));
            }
            else if (FromAddRecipes)
            {
                Navigation.PushAsync(new ItemsSubCategoryPage(Recipe, FromAddRecipes, categoryObj));
            }
            else
            { Navigation.PushAsync(new ItemsSubCategoryPage(categoryObj, FromFoodIntakeLog)); }
        }
        void ItemsCategoriesList_Refreshing(object sender, EventArgs e)
        {
            bindGrid();
        }
        void searchItemsCategories_SearchButtonPressed(object sender, EventArgs e)
        {
            var keyword = searchItemsCategories.Text;
            // Both objects and all three flags go along, so a search keeps the same context as a
            // tapped category would.
            Navigation.PushAsync(new ItemsSearch(null, null, Meal, FromAddMeals, Recipe, FromAddRecipes, FromFoodIntakeLog, keyword));
        }
    }
}
