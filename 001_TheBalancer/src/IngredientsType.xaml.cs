using TheBalancer.Model;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TheBalancer
{
    /// <summary>
    /// Where a new ingredient of the recipe or meal being edited comes from. Each choice opens its
    /// list in picking mode, which ends in AddUserRecipeIngredients or AddUserMealIngredients.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class IngredientsType : ContentPage
    {
        private Recipes Recipe;
        private Meals Meal;
        private bool FromAddMeals;

        private IngredientsType()
        {
            InitializeComponent();
            NavigationPage.SetBackButtonTitle(this, "");
            Title = "Add Ingredient";
            string[] arrIngredientsTypeList = { "Products", "Recipes", "Favorites" };

            IngredientsTypeList.ItemsSource = arrIngredientsTypeList;
        }

        public IngredientsType(Recipes recipe) : this()
        {
            Recipe = recipe;
        }

        public IngredientsType(Meals meal, bool fromAddMeals) : this()
        {
            Meal = meal;
            FromAddMeals = fromAddMeals;
        }

        /// <summary>
        /// Items are matched by their text, as on LogFoodIntakePage; any other item opens the
        /// product categories.
        /// </summary>
        private void IngredientsTypeList_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            if (e.Item.ToString().Equals("Favorites"))
            {
                Navigation.PushAsync(FromAddMeals ? new FavoritesPage(Meal, true) : new FavoritesPage(Recipe, true));
            }
            else if (e.Item.ToString().Equals("Recipes"))
            {
                Navigation.PushAsync(FromAddMeals ? new RecipeCategoryPageList(Meal, true) : new RecipeCategoryPageList(Recipe, true));
            }
            else
            {
                Navigation.PushAsync(FromAddMeals ? new ItemsCategoryPageList(Meal, true) : new ItemsCategoryPageList(Recipe, true));
            }
        }
    }
}
