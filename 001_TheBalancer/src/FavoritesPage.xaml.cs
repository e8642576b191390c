/*
 * Shows the user's favorite products, recipes and meals in one grouped, searchable list, and opens
 * a matching page when an entry is tapped. Each constructor creates the three controllers and can
 * store the meal or recipe being built, along with a flag saying so. It then calls bindGrids,
 * which loads favorites from the controllers into FavoritesList and binds them grouped by kind.
 * The flags steer what bindGrids loads and where a tap leads: when picking for a meal or recipe,
 * products and recipes go to ingredient pages instead of detail pages. Search and refresh both
 * start from FavoritesList, and search never reloads data.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using TheBalancer.Controller;
using TheBalancer.Model;
using TheBalancer.Classes;
using Button = Xamarin.Forms.Button;
using Label = Xamarin.Forms.Label;
using System.Collections.ObjectModel;

namespace TheBalancer
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FavoritesPage : ContentPage
    {
        private RecipesController recipesController;
        private MealsController mealsController;
        private ItemsController itemsController;
        /// <summary>
        /// Meal and Recipe are the target of an ingredient pick when the page is opened from a meal
        /// or recipe. Otherwise they hold fresh empty objects.
        /// </summary>
        private Meals Meal;
        private Recipes Recipe;
        /// <summary>
        /// At most one of these flags is set, by the constructor used. With both false the page
        /// acts as a plain favorites browser.
        /// </summary>
        private bool FromAddMeals;
        private bool FromAddRecipes;
        /// <summary>
        /// Holds the last loaded favorites. bindGrids replaces it whole and the search handler
        /// reads it.
        /// </summary>
        private List<Favorites> FavoritesList;

        /// <summary>
        /// Opens as a plain browser: both flags stay false, so meals are listed and taps open
        /// detail pages.
        /// </summary>
        public FavoritesPage()
        {
            recipesController = new RecipesController();
            mealsController = new MealsController();
            itemsController = new ItemsController();
            Meal = new Meals();
            Recipe = new Recipes();
            FavoritesList = new List<Favorites>();

            InitializeComponent();
            bindGrids();
        }

        public FavoritesPage(Meals MealsObj, bool fromaddmeals)
        {
            recipesController = new RecipesController();
            mealsController = new MealsController();
            itemsController = new ItemsController();
            Meal = new Meals();
            Recipe = new Recipes();
            FavoritesList = new List<Favorites>();

            InitializeComponent();
            // Assigned before bindGrids runs, because bindGrids reads the flags and the recipe id
            // as soon as it starts.
            Meal = MealsObj;
            FromAddMeals = fromaddmeals;
            bindGrids();
        }

        public FavoritesPage(Recipes RecipesObj, bool fromaddrecipes)
        {
            recipesController = new RecipesController();
            mealsController = new MealsController();
            itemsController = new ItemsController();
            Meal = new Meals();
            Recipe = new Recipes();
            FavoritesList = new List<Favorites>();

            InitializeComponent();
            // If RecipesObj is null, bindGrids uses id 0 when deciding which recipe to leave out.
            Recipe = RecipesObj;
            FromAddRecipes = fromaddrecipes;
            bindGrids();
        }

        async void bindGrids()
        {
            // bindGrids is async void and is also run from refresh, so each run fills a list of its
            // own and shows it when done: a refresh started while another run awaits adds no
            // duplicate entries.
            var favorites = new List<Favorites>();
            List<Items> ItemsList = await itemsController.GetFavoriteItemsAsync();
            foreach (Items Item in ItemsList)
            {
                favorites.Add(new Favorites { FavoriteGroupOrder = 1, FavoriteGroup = "Products", FavoriteName = Item.Item_Name, BrandName = Item.Brand_Name, Item = Item });
            }

            List<Recipes> Recipes = await recipesController.GetFavoriteRecipesAsync();
            // The recipe being edited is left out of its own pick list. For example, editing
            // recipe 7 hides recipe 7 and keeps every other favorite recipe.
            int CurrentRecipeId = Recipe != null ? Recipe.Recipe_id : 0;
            foreach (Recipes Recipe in Recipes.Where(o => o.Recipe_id != CurrentRecipeId))
            {
                favorites.Add(new Favorites { FavoriteGroupOrder = 2, FavoriteGroup = "Recipes", FavoriteName = Recipe.Recipe_Name, BrandName = "", Recipe = Recipe });
            }

            // Meals are listed only while browsing, not when picking ingredients for a meal or
            // recipe.
            if (!FromAddMeals && !FromAddRecipes)
            {
                List<Meals> Meals = await mealsController.GetFavoriteMealsAsync();
                foreach (Meals Meal in Meals)
                {
                    favorites.Add(new Favorites { FavoriteGroupOrder = 3, FavoriteGroup = "Meals", FavoriteName = Meal.Meal_Name, BrandName = "", Meal = Meal });
                }
            }

            FavoritesList = favorites;
            // FavoriteGroupOrder sorts Products, then Recipes, then Meals, with names alphabetical
            // within each. GroupBy keeps first-seen key order, so the sections appear in that same
            // sequence.
            var groups = FavoritesList.OrderBy(Favorite => Favorite.FavoriteGroupOrder)
                                    .ThenBy(Favorite => Favorite.FavoriteName)
                                    .GroupBy(Favorite => Favorite.FavoriteGroup)
                                    .Select(FavoriteGroup => new Grouping<string, Favorites>(FavoriteGroup.Key.Equals("@^[0 - 9 *#+]+$") ? "#" : FavoriteGroup.Key, FavoriteGroup));

            favoriteList.ItemsSource = new ObservableCollection<Grouping<string, Favorites>>(groups);
        }

        void favoriteList_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            Favorites Favorite = e.Item as Favorites;

            // Entries are routed by the first of Item, Recipe or Meal that is set. bindGrids sets
            // exactly one of them per entry.
            if (Favorite.Item != null)
            {
                if (FromAddMeals)
                {
                    // The third argument is false for a product pick and true on the recipe
                    // branches. Passing false to PushAsync skips the animation, and the push is
                    // not awaited.
                    Navigation.PushAsync(new AddUserMealIngredients(Favorite.Item, Meal, false, true), false);
                }
                else if (FromAddRecipes)
                {
                    Navigation.PushAsync(new AddUserRecipeIngredients(Favorite.Item, Recipe, false, true), false);
                }
                else
                {
                    Navigation.PushAsync(new ItemDetail(Favorite.Item));
                }
            }
            else if (Favorite.Recipe != null)
            {
                if (FromAddMeals)
                {
                    Navigation.PushAsync(new AddUserMealIngredients(Favorite.Recipe, Meal, true, true), false);
                }
                else if (FromAddRecipes)
                {
                    Navigation.PushAsync(new AddUserRecipeIngredients(Favorite.Recipe, Recipe, true, true), false);
                }
                else
                {
                    Navigation.PushAsync(new RecipeDetail(Favorite.Recipe));
                }
            }
            else if (Favorite.Meal != null)
            {
                // Meals are only loaded while browsing, so this branch needs no pick case.
                Navigation.PushAsync(new MealDetail(Favorite.Meal));
            }
        }

        void favoriteList_Refreshing(object sender, EventArgs e)
        {
            // bindGrids is not awaited, so the spinner clears at once and the list updates later,
            // when loading finishes.
            bindGrids();
            favoriteList.IsRefreshing = false;
        }
        
        void SearchFavorites_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Empty or cleared search text rebuilds the full grouped list from FavoritesList
            // without reloading it.
            if (String.IsNullOrEmpty(e.NewTextValue))
            {
                var groups = FavoritesList.OrderBy(Favorite => Favorite.FavoriteGroupOrder)
                                        .ThenBy(Favorite => Favorite.FavoriteName)
                                        .GroupBy(Favorite => Favorite.FavoriteGroup)
                                        .Select(FavoriteGroup => new Grouping<string, Favorites>(FavoriteGroup.Key.Equals("@^[0 - 9 *#+]+$") ? "#" : FavoriteGroup.Key, FavoriteGroup));

                favoriteList.ItemsSource = new ObservableCollection<Grouping<string, Favorites>>(groups);
            }
            else
            {
                // Matches on name or brand, ignoring case. Recipes and meals have empty brands, so
                // only their names can match. For example, "oat" matches a product named "Oat
                // Flakes". Sections with no matches disappear, because GroupBy creates no empty
                // groups.
                var groups = FavoritesList.Where(Favorite => Favorite.FavoriteName.ToLower().Contains(e.NewTextValue.ToLower()) ||
                                                        Favorite.BrandName.ToLower().Contains(e.NewTextValue.ToLower()))
                                        .OrderBy(Favorite => Favorite.FavoriteGroupOrder)
                                        .ThenBy(Favorite => Favorite.FavoriteName)
                                        .GroupBy(Favorite => Favorite.FavoriteGroup)
                                        .Select(itemGroup => new Grouping<string, Favorites>(itemGroup.Key, itemGroup));
                
                favoriteList.ItemsSource = new ObservableCollection<Grouping<string, Favorites>>(groups);
            }
        }
    }
}
