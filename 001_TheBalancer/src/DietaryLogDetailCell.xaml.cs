/*
 * Fills one dietary log row when a Dietary_Log is bound. It parses the log's date, looks up a
 * display name through the recipe, item or meal controller, and writes the name, time and a
 * nutrient summary into the cell's labels. All of this runs in OnBindingContextChanged, so a
 * reused cell is refilled each time its context changes.
 */
using System;
using System.Globalization;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using TheBalancer.Controller;
using TheBalancer.Model;

namespace TheBalancer
{	
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class DietaryLogDetailCell : ViewCell
	{
        RecipesController recipesController = new RecipesController();
        MealsController mealsController = new MealsController();
        ItemsController itemsController = new ItemsController();

        public DietaryLogDetailCell ()
		{
			InitializeComponent ();
		}

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();

            // Any other binding context, including null, leaves the labels as they were.
            var log = this.BindingContext as Dietary_Log;

            if (log != null)
            {
                // LogDate is stored as month-first text, read so whatever the device culture;
                // DateTime.Parse throws if it cannot be read as a date.
                var date = DateTime.Parse(log.LogDate, CultureInfo.InvariantCulture);
                
                string name = string.Empty;
                // Ids are tried recipe first, then item, then meal. The first positive one wins,
                // and if none is positive the name stays empty.
                if (log.RecipeId > 0)
                {
                    name = recipesController.GetRecipeByRecipeId(log.RecipeId).Recipe_Name;
                }
                else if(log.ItemId > 0)
                {
                    name = itemsController.GetItemByItemId(log.ItemId).Item_Name;
                }
                else if(log.MealId > 0)
                {
                    name = mealsController.GetMealByMealId(log.MealId).Meal_Name;
                }

                LogName.Text = name; 
                // This is a twelve-hour clock with a designator; for example, 14:05 shows as 02:05
                // PM under an English culture.
                LogTime.Text = date.ToString("hh:mm tt");
                
                if(Device.Idiom == TargetIdiom.Phone)
                {
                    var screenWidth = Application.Current.MainPage.Width;
                    LogName.LineBreakMode = Xamarin.Forms.LineBreakMode.TailTruncation;
                    // Leaves 130 units of the page width beside the name; for example, a 375-wide
                    // page gives 245.
                    LogName.WidthRequest = screenWidth - 130;
                }

                // Calories are rounded to a whole number, with midpoints going to even, so 2.5
                // gives 2. The other values keep one decimal, so 12.34 shows as 12.3.
                dietaryLogDetail.Text = string.Format("{0} g amt, {1} cal, {2} g pro, {3} g P.E., {4} mg phe",
                                          log.AmountConsumed_inGram.ToString("0.0"),
                                          Math.Round(log.Cal).ToString(),
                                          log.Protein.ToString("0.0"),
                                          log.FormulaPE.ToString("0.0"),
                                           log.Phe.ToString("0.0"));
               
            }
        }
    }	
}
