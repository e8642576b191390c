/*
 * Lets the user enter an amount and unit for one food item or recipe being added to a meal,
 * converts that amount to grams, and appends the result to the shared in-memory ingredient list in
 * AppLogic. Each parameterised constructor stores the item or recipe and the meal, pre-fills the
 * name field, and disables the third unit segment when the source has no serving weight. The save
 * handler checks the amount, builds a Meals_Ingredients record, then pops navigation back towards
 * AddUserMeal.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using TheBalancer.Controls;
using TheBalancer.Classes;
using TheBalancer.Model;
using TheBalancer.Controller;

namespace TheBalancer
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AddUserMealIngredients : ContentPage
    {
        #region Private Members
        /// <summary>
        /// At most one of Recipe or Item is set, depending on which constructor built the page; the
        /// save handler picks its serving weight from whichever is non-null.
        /// </summary>
        private Recipes Recipe;
        private Items Item;
        private Meals Meal;
        bool AddIngredientAsRecipe;
        bool FromFavoriteScreen;
        MealsIngredientsController mealingredientcontroller = new MealsIngredientsController();
        ItemsController itemscontroller = new ItemsController();
        #endregion

        #region Constructors
        public AddUserMealIngredients()
        {
            InitializeComponent();
            NavigationPage.SetBackButtonTitle(this, "");
            // This label is the one the save handler maps to MeasurementUnit.gram, so gram is the
            // default unit.
            SegControl.SelectedValue = "Gram or mL";
        }

        public AddUserMealIngredients(Items itemobj, Meals MealsObj, bool addingredientasrecipe = false,bool fromfavoritescreen = false)
        {
            InitializeComponent();
            NavigationPage.SetBackButtonTitle(this, "");
            Item = itemobj;
            Meal = MealsObj;
            AddIngredientAsRecipe = addingredientasrecipe;
            FromFavoriteScreen = fromfavoritescreen;
            SegControl.SelectedValue = "Gram or mL";
            if (!AppLogic.Current_MealName.IsNullOrEmpty())
            {
                lblUserMealName.Text = AppLogic.Current_MealName;
            }
            if(Item!=null && Item.Item_Id>0)
            {
               txtIngredientName.Text=Item.Item_Name;
            }
            // A zero Serving_Amount would make any serving-based amount convert to 0 grams on
            // save, so the third segment is disabled.
            if(Item != null && Item.Serving_Amount==0)
            {
                SegControl.Children[2].IsEnabled = false;
            }
        }

        public AddUserMealIngredients(Recipes recipeobj, Meals MealsObj, bool addingredientasrecipe, bool fromfavoritescreen = false)
        {
            InitializeComponent();
            NavigationPage.SetBackButtonTitle(this, "");
            Recipe = recipeobj;
            Meal = MealsObj;
            AddIngredientAsRecipe = addingredientasrecipe;
            FromFavoriteScreen = fromfavoritescreen;
            SegControl.SelectedValue = "Gram or mL";
            if (!AppLogic.Current_MealName.IsNullOrEmpty())
            {
                lblUserMealName.Text = AppLogic.Current_MealName;
            }
            if (Recipe != null && Recipe.Recipe_id > 0)
            {
                txtIngredientName.Text = Recipe.Recipe_Name;
            }
            // Same guard as the item constructor, using the recipe's Serving_Size_Grams.
            if (Recipe != null && Recipe.Serving_Size_Grams == 0)
            {
                SegControl.Children[2].IsEnabled = false;
            }
        }
        #endregion

        #region Events
        /// <summary>
        /// saving the added ingredients
        /// </summary>
        void OnSaveButton_Tapped(object sender, EventArgs e)
        {
            try
            {
                // A blank field or an amount that converts to 0 is rejected before any record is
                // built.
                if (txtAmount.Text.IsNullOrEmpty() || txtAmount.Text.ToDecimal() == 0)
                {
                    DisplayAlert("", "Ingredient Amount Required", "OK");
                    return;
                }

                decimal Amount = txtAmount.Text.ToDecimal();
                int Item_ID = Item != null ? Item.Item_Id : 0;
                int Recipe_ID = Recipe != null ? Recipe.Recipe_id : 0;
                // The combined gram label has no enum name of its own, so it is mapped to "gram";
                // other labels are lowercased and parsed case-insensitively, and a label with no
                // matching enum member throws into the catch below.
                var Unit = (MeasurementUnit)Enum.Parse(typeof(MeasurementUnit), (SegControl.SelectedValue == "Gram or mL") ? "gram" : SegControl.SelectedValue.ToLower(), true);

                Meals_Ingredients objIngredient = new Meals_Ingredients();
                objIngredient.Meal_Id = Meal != null ? Meal.Meal_Id : 0;
                objIngredient.Recipe_Id = Recipe_ID;
                objIngredient.Item_Id = Item_ID;
                objIngredient.Amount = Amount;
                // Unit keeps the displayed label text, while Amount_Gram holds the normalised
                // weight.
                objIngredient.Unit = SegControl.SelectedValue;
                if (Unit == MeasurementUnit.gram)
                {
                    objIngredient.Amount_Gram = Amount;
                }
                else if (Unit == MeasurementUnit.ounce)
                {
                    // For example, 2 ounces becomes 2 × ounceToGram grams, rounded to roundTo
                    // decimal places.
                    objIngredient.Amount_Gram = Math.Round(Amount * Calculations.ounceToGram, Calculations.roundTo);
                }
                else if (Unit == MeasurementUnit.serving)
                {
                    if (Item != null)
                    {
                        // For example, 1.5 servings of an item whose Serving_Amount is 40 gives 60
                        // grams.
                        objIngredient.Amount_Gram = Math.Round(Amount * Item.Serving_Amount, Calculations.roundTo);
                    }
                    else
                    {
                        objIngredient.Amount_Gram = Math.Round(Amount * Recipe.Serving_Size_Grams, Calculations.roundTo);
                    }
                }

                // Nothing is saved to storage here; the ingredient is only appended to the shared
                // list.
                AppLogic.Current_MealsIngredientsList.Add(objIngredient);

                // The page first unwinds towards AddUserMeal, then performs one more non-animated
                // pop.
                AppLogic.PopUntilDestination(Navigation, typeof(AddUserMeal));
                Navigation.PopAsync(false);
            }
            catch (Exception ex)
            {
                // Any failure during validation, parsing or conversion ends here, and nothing is
                // added to the list.
                DisplayAlert("Exception", "Unable to save \n" + ex.Message, "OK");
            }
        }
        #endregion
    }
}
