/*
 * A page for entering a new dietary log for a recipe, an item or a meal, or for editing an
 * existing log. Each of the four constructors calls InitializePage first. It then fills the name
 * label, sets dietaryLogType, and stores the source in logRecipe, logItem or logMeal. On Save, the
 * typed amount is checked and Get_RecipeLog or Get_ItemLog turns the source and the chosen unit
 * into a Dietary_Log. saveLogItem then adds or updates it; for a meal, one log is built per recipe
 * or item row of the meal. After saving, the page pushes a detail page for the log's date and
 * calls AppLogic.PopUntilDestination for the page types that lead here.
 */
using System;
using System.Globalization;
using Syncfusion.SfPicker.XForms;
using TheBalancer.Classes;
using TheBalancer.Controller;
using TheBalancer.Model;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TheBalancer
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DietaryLogEdit : ContentPage
    {
        /// <summary>
        /// Each page instance creates its own controllers, and every database read and write on
        /// this page goes through them.
        /// </summary>
        DietaryLogController dietaryLogController = new DietaryLogController();
        RecipesController recipesController = new RecipesController();
        MealsController mealsController = new MealsController();
        ItemsController itemsController = new ItemsController();
        MealsDataController mealsDataController = new MealsDataController();

        /// <summary>
        /// InitializePage clears all three, and each constructor then sets at most one. In the meal
        /// flow, Get_RecipeLog and Get_ItemLog replace them with the recipe or item of each meal
        /// row.
        /// </summary>
        Recipes logRecipe;
        Items logItem;
        Model.Meals logMeal;

        /// <summary>
        /// Only the edit constructor sets this to true, after InitializePage has reset it to false.
        /// saveLogItem reads it to choose between update and add.
        /// </summary>
        private bool IsEditing { get; set; }
        /// <summary>
        /// Id of the log being edited; saveLogItem writes it into the rebuilt log, and delete uses
        /// it.
        /// </summary>
        private int logID { get; set; }

        /// <summary>
        /// dietaryLogType holds one of these names as a string, and the code compares it with
        /// ToString() each time. It stays empty when an edited log has neither a recipe nor an item
        /// id, and then Save's type branches build no log.
        /// </summary>
        private enum LogType { recipe, item, meal }
        private string dietaryLogType = string.Empty;

        public DietaryLogEdit(TheBalancer.Model.Dietary_Log log = null)
        {
            // InitializePage sets the "Enter Log" title and IsEditing = false, so this call must
            // come before the edit-specific lines below that override them.
            InitializePage();

            //Title page to Edit Log
            this.Title = "Edit Log";

            IsEditing = true;
            logID = log.LogId;

            //Show Delete button when editing
            btnDeleteLogItem.IsVisible = true;

            //Display log values
            if (log.MealId > 0)
            {
                // A meal log is always one whole meal, so its amount is shown as fixed text and
                // cannot be edited.
                amountConsumed.Text = "1 Meal";
                amountConsumed.IsEnabled = false;
            }
            else
            {
                // Two decimals, e.g. 2.5 shows as "2.50". The Save length check strips ".00"
                // before counting.
                amountConsumed.Text = log.AmountConsumed.ToString("0.00");
            }

            // Get_RecipeLog and Get_ItemLog store Unit as the selector's text, so the same text
            // selects the segment again here.
            SegControl.SelectedValue = log.Unit;

            if (log.RecipeId > 0)
            {
                // If the recipe is not found, the null-conditional leaves the label empty, and the
                // serving check below is skipped.
                logRecipe = recipesController.GetRecipeByRecipeId(log.RecipeId);
                lblLogName.Text = logRecipe?.Recipe_Name;
                dietaryLogType = LogType.recipe.ToString();

                //If serving information is 0, disable serving option
                if (logRecipe != null && logRecipe.Serving_Size_Grams == 0)
                    SegControl.Children[2].IsEnabled = false;
            }
            else if (log.ItemId > 0)
            {
                logItem = itemsController.GetItemByItemId(log.ItemId);
                lblLogName.Text = logItem?.Item_Name;
                dietaryLogType = LogType.item.ToString();

                //If serving information is 0, disable serving option
                if (logItem != null && logItem.Serving_Amount == 0)
                    SegControl.Children[2].IsEnabled = false;
            }

            // LogDate is stored in the label's "MM/dd/yyyy hh:mm tt" text form, so it is read
            // month first whatever the device culture.
            DateTime dt = DateTime.Parse(log.LogDate, CultureInfo.InvariantCulture);
            lblLogDate.Text = dt.ToString("MM/dd/yyyy hh:mm tt");
        }

        public DietaryLogEdit(TheBalancer.Model.Recipes recipe = null)
        {
            InitializePage();

            lblLogName.Text = recipe.Recipe_Name;
            dietaryLogType = LogType.recipe.ToString();
            logRecipe = recipe;

            //If serving information is 0, disable serving option
            if (logRecipe != null && logRecipe.Serving_Size_Grams == 0)
                SegControl.Children[2].IsEnabled = false;
        }

        public DietaryLogEdit(TheBalancer.Model.Items item = null)
        {
            InitializePage();

            lblLogName.Text = item.Item_Name;
            dietaryLogType = LogType.item.ToString();
            logItem = item;

            //If serving information is 0, disable serving option
            if (logItem != null && logItem.Serving_Amount == 0)
                SegControl.Children[2].IsEnabled = false;
        }

        public DietaryLogEdit(Model.Meals meal = null)
        {
            InitializePage();

            lblLogName.Text = meal.Meal_Name;
            // Meal ingredients carry their own amounts, so the amount field is fixed at "1 Meal".
            amountConsumed.Text = "1 Meal";
            amountConsumed.IsEnabled = false;
            dietaryLogType = LogType.meal.ToString();
            logMeal = meal;

            // Hidden, the selector keeps InitializePage's "Gram or mL", which Get_RecipeLog and
            // Get_ItemLog still parse into gram and store as Unit.
            SegControl.IsVisible = false;
        }

        private void InitializePage()
        {
            this.InitializeComponent();

            // Get_RecipeLog and Get_ItemLog map this text to MeasurementUnit.gram. Any other
            // segment text is parsed as a MeasurementUnit name.
            SegControl.SelectedValue = "Gram or mL";

            logRecipe = null;
            logItem = null;
            logMeal = null;

            DateTime dt = DateTime.Now;
            // New logs default to now. Save later takes the first ten characters of this text, the
            // MM/dd/yyyy part, as the log's day.
            lblLogDate.Text = dt.ToString("MM/dd/yyyy hh:mm tt");
            
            lblCurrentUser.Text = App.CurrentUser.Name;
            NavigationPage.SetBackButtonTitle(this, "");

            //Title page to Enter Log
            this.Title = "Enter Log";
            IsEditing = false;
        }

        public void OnButtonPressed(object o, EventArgs e)
        {

        }

        //Save Log Button
        void ToolbarSaveItem_Clicked(object sender, EventArgs e)
        {
            decimal consumedResult = 0;


            // For meals the field shows "1 Meal", so the text checks are skipped and the amount is
            // 1.
            if (dietaryLogType == LogType.meal.ToString())
            {
                consumedResult = 1;
            }
            else
            {
                // Rejects text that is only whitespace; the next check catches null or empty text.
                if (amountConsumed.Text != null && string.IsNullOrEmpty(amountConsumed.Text.Trim()))
                {
                    DisplayAlert("", "Consumed amount is required", "OK");
                    return;
                }

                if (string.IsNullOrEmpty(amountConsumed.Text))
                {
                    DisplayAlert("", "Consumed amount is required", "OK");
                    return;
                }

                // Relies on the IsNumeric extension to decide what counts as a number.
                if (!amountConsumed.Text.IsNumeric() && !amountConsumed.Text.IsNullOrEmpty())
                {
                    DisplayAlert("", "Invalid consumed amount value. It must be a numeric value.", "OK");
                    return;
                }

                // ".00" is removed before counting, so "123456.00" counts as 6 characters and
                // passes, while "1234567" fails.
                if (amountConsumed.Text != null && amountConsumed.Text.Replace(".00", "").Length > 6)
                {
                    DisplayAlert("", "Invalid consumed amount value. Please enter value within 6 digits.", "OK");
                    return;
                }

                consumedResult = amountConsumed.Text.ToDecimal();

            }

            //existing log is from Recipe
            if (dietaryLogType == LogType.recipe.ToString())
            {
                // Passing 0 makes Get_RecipeLog use the logRecipe set by the constructor instead
                // of loading one by id.
                Dietary_Log recipeLog = Get_RecipeLog(consumedResult, 0);
                saveLogItem(recipeLog);
            }
            else if (dietaryLogType == LogType.item.ToString())
            {
                Dietary_Log itemLog = Get_ItemLog(consumedResult, 0);
                saveLogItem(itemLog);
            }
            else if (dietaryLogType == LogType.meal.ToString())
            {
                //Get all meals and log it
                var lst_MealData = mealsDataController.GetMealDataByMealId(logMeal.Meal_Id);

                if (lst_MealData != null)
                {
                    foreach (Meal_Data md in lst_MealData)
                    {
                        if (md.ItemId > 0)
                        {
                            Dietary_Log itemLog = Get_ItemLog(md.IngAmount, md.ItemId);

                            // ItemId is set only when the item was found without an exception, so
                            // this skips rows whose lookup failed.
                            if (itemLog.ItemId > 0)
                                saveLogItem(itemLog);
                        }
                        else if (md.RecipeId > 0)
                        {
                            Dietary_Log recipeLog = Get_RecipeLog(consumedResult, md.RecipeId);

                            // As above, a failed recipe lookup leaves RecipeId unset, and the row
                            // is not saved.
                            if (recipeLog.RecipeId > 0)
                                saveLogItem(recipeLog);
                        }
                    }
                }
            }

            // The detail page gets the date part of the label. The pops that follow depend on
            // which source page opened this one.
            Navigation.PushAsync(new DietaryLogDetail(lblLogDate.Text.Trim().Substring(0, 10)));
            TheBalancer.Classes.AppLogic.PopUntilDestination(Navigation, typeof(FoodIntakePage));

            if (dietaryLogType == LogType.recipe.ToString())
            {
                TheBalancer.Classes.AppLogic.PopUntilDestination(Navigation, typeof(RecipeDetail));
            }
            else if (dietaryLogType == LogType.meal.ToString())
            {
                TheBalancer.Classes.AppLogic.PopUntilDestination(Navigation, typeof(MealDetail));
            }
            else if (dietaryLogType == LogType.item.ToString())
            {
                TheBalancer.Classes.AppLogic.PopUntilDestination(Navigation, typeof(ItemDetail));
            }
        }

        /// <summary>
        /// Builds a log for the current recipe, or for the recipe with recipeID when it is above 0.
        /// Enum.Parse is outside the try, so selector text that names no MeasurementUnit throws to
        /// the caller.
        /// </summary>
        private Dietary_Log Get_RecipeLog(decimal consumed, int recipeID)
        {
            MeasurementUnit selectedMeasurement = (MeasurementUnit)Enum.Parse(typeof(MeasurementUnit), SegControl.SelectedValue.Equals("Gram or mL") ? "gram" : SegControl.SelectedValue.ToLower(), true);

            Dietary_Log log = new Dietary_Log()
            {
                LogId = 0,
                LogDate = lblLogDate.Text,
                UserId = App.CurrentUser.Id,
                AmountConsumed = consumed,
                Unit = SegControl.SelectedValue
            };

            // Any exception below is swallowed. The log then returns with only its date, user,
            // amount and unit set.
            try
            {
                //Content from Recipe
                if (recipeID > 0)
                {
                    logRecipe = recipesController.GetRecipeByRecipeId(recipeID);
                }

                
                if (logRecipe != null)
                {
                    // Meal rows log exactly one serving: calories rounded to a whole number, the
                    // other values to Calculations.roundTo places, and the amount taken as the
                    // recipe's serving size in grams.
                    if (dietaryLogType == LogType.meal.ToString())
                    {
                        log.Cal =  Math.Round(logRecipe.Calories_Per_Serving);
                        log.Protein = Math.Round(logRecipe.Pro_Per_Serving, Calculations.roundTo);
                        log.FormulaPE = Math.Round((decimal)logRecipe.Pro_Equivalents_Per_Serving, Calculations.roundTo); 
                        log.Phe = Math.Round(logRecipe.Phe_Per_Serving, Calculations.roundTo);
                        log.AmountConsumed = Math.Round(logRecipe.Serving_Size_Grams, Calculations.roundTo);
                        log.AmountConsumed_inGram = Math.Round(logRecipe.Serving_Size_Grams, Calculations.roundTo);
                    }
                    else
                    {
                        // These lines scale the recipe's per-serving values in place by the
                        // consumed amount, so the recipe is loaded anew first: the caller's recipe
                        // keeps its values, and a second save on the same page does not scale the
                        // already-scaled values again.
                        logRecipe = recipesController.GetRecipeByRecipeId(logRecipe.Recipe_id);
                        logRecipe.Calories_Per_Serving = logRecipe.Calories_Per_Serving * consumed;
                        logRecipe.Pro_Per_Serving = logRecipe.Pro_Per_Serving * consumed;
                        // Convert.ToInt32 rounds to the nearest whole number, ties to even, e.g. 3
                        // × 1.5 = 4.5 becomes 4.
                        logRecipe.Pro_Equivalents_Per_Serving = Convert.ToInt32(logRecipe.Pro_Equivalents_Per_Serving * consumed);
                        logRecipe.Phe_Per_Serving = logRecipe.Phe_Per_Serving * consumed;

                        // Calculations derives the logged values from the scaled recipe and the
                        // unit; the gram conversion below is stored separately.
                        log.Cal = Calculations.Get_RecipeCalories(logRecipe, selectedMeasurement);
                        log.Protein = Calculations.Get_RecipeDietaryProtein(logRecipe, selectedMeasurement);
                        log.FormulaPE = Calculations.Get_RecipeFormulaPE(logRecipe, selectedMeasurement);
                        log.Phe = Calculations.Get_RecipePhe(logRecipe, selectedMeasurement);

                        // Grams are stored as typed; ounces use Calculations.ounceToGram; servings
                        // multiply by the serving size, e.g. 2 servings of 150 g give 300. Any
                        // other unit leaves AmountConsumed_inGram unset.
                        if (selectedMeasurement == MeasurementUnit.gram)
                        {
                            log.AmountConsumed_inGram = consumed;
                        }
                        else if (selectedMeasurement == MeasurementUnit.ounce)
                        {
                            log.AmountConsumed_inGram = Math.Round((consumed * Calculations.ounceToGram), Calculations.roundTo);
                        }
                        else if (selectedMeasurement == MeasurementUnit.serving)
                        {
                            log.AmountConsumed_inGram = Math.Round(consumed * logRecipe.Serving_Size_Grams, Calculations.roundTo);
                        }
                    }

                    // Reached only when a recipe was found. The caller's meal loop relies on this
                    // id being set to decide whether to save.
                    log.RecipeId = logRecipe.Recipe_id;
                    log.ItemId = 0;
                }
            }
            catch (Exception)
            { }

            return log;
        }

        /// <summary>
        /// Works like Get_RecipeLog but for items, with Serving_Amount as the serving weight.
        /// </summary>
        private Dietary_Log Get_ItemLog(decimal consumed, int itemID)
        {
            MeasurementUnit selectedMeasurement = (MeasurementUnit)Enum.Parse(typeof(MeasurementUnit), SegControl.SelectedValue.Equals("Gram or mL") ? "gram" : SegControl.SelectedValue.ToLower(), true);

             
            Dietary_Log log = new Dietary_Log()
            {
                LogId = 0,
                LogDate = lblLogDate.Text,
                UserId = App.CurrentUser.Id,
                AmountConsumed = consumed,
                Unit = SegControl.SelectedValue
            };

            try
            {
                //create a logItem with consumed amount
                if (itemID > 0)
                {
                    logItem = itemsController.GetItemByItemId(itemID);
                }

                if (logItem != null)
                {
                    if (dietaryLogType == LogType.meal.ToString())
                    {
                        log.Cal = Math.Round((logItem.Cal_Amount * consumed));
                        // The item's category decides which field gets the protein. Metabolic
                        // formula products put Protein_Amount × consumed into FormulaPE and 0 into
                        // Protein; other items do the opposite, e.g. 2 × 3 gives 6 in one field.
                        log.Protein = Math.Round((logItem.Item_CatId != AppLogic.MetabolicFormulaProducts_ItemCategory ? logItem.Protein_Amount * consumed : 0), Calculations.roundTo);
                        log.FormulaPE = Math.Round((logItem.Item_CatId == AppLogic.MetabolicFormulaProducts_ItemCategory ? logItem.Protein_Amount * consumed : 0), Calculations.roundTo);
                        log.Phe = Math.Round((logItem.Amount_Phe * consumed), Calculations.roundTo);
                        // In meals, consumed is the row's IngAmount, stored both as the amount and
                        // as its gram value.
                        log.AmountConsumed = Math.Round(consumed, Calculations.roundTo);
                        log.AmountConsumed_inGram = Math.Round(consumed, Calculations.roundTo);
                    }
                    else
                    {
                        // As with recipes, the item's amounts are multiplied in place, so the
                        // item is loaded anew first and repeated saves do not compound the values.
                        logItem = itemsController.GetItemByItemId(logItem.Item_Id);
                        logItem.Cal_Amount = logItem.Cal_Amount * consumed;
                        logItem.Protein_Amount = logItem.Protein_Amount * consumed;
                        logItem.Amount_Phe = logItem.Amount_Phe * consumed;


                        log.Cal = Calculations.Get_ItemCalories(logItem, selectedMeasurement);
                        log.Protein = Calculations.Get_ItemDietaryProtein(logItem, selectedMeasurement);
                        log.FormulaPE = Calculations.Get_ItemFormulaPE(logItem, selectedMeasurement);
                        log.Phe = Calculations.Get_ItemPhe(logItem, selectedMeasurement);

                        if (selectedMeasurement == MeasurementUnit.gram)
                        {
                            log.AmountConsumed_inGram = consumed;
                        }
                        else if (selectedMeasurement == MeasurementUnit.ounce)
                        {
                            log.AmountConsumed_inGram = Math.Round((consumed * Calculations.ounceToGram), Calculations.roundTo);
                        }
                        else if (selectedMeasurement == MeasurementUnit.serving)
                        {
                            log.AmountConsumed_inGram = Math.Round(consumed * logItem.Serving_Amount, Calculations.roundTo);
                        }
                    }

                    log.ItemId = logItem.Item_Id;
                    log.RecipeId = 0;
                } 
            }
            catch (Exception)
            { }

            return log;
        }

        /// <summary>
        /// When editing, the rebuilt log takes the original id so it replaces that record. Updates
        /// are started without waiting, while adds block with Wait until they finish.
        /// </summary>
        private void saveLogItem(Dietary_Log dietary_Log)
        {
            if (IsEditing)
            {
                dietary_Log.LogId = logID;
                dietaryLogController.UpdateDietaryLogAsync(dietary_Log);
            }
            else
                dietaryLogController.AddDietaryLogAsync(dietary_Log).Wait();
        }

        void lblLogDate_Tapped(object sender, EventArgs e)
        {
            // Tapping the date label opens the picker, or closes it if it is already open.
            LogDateTime.IsOpen = !LogDateTime.IsOpen;
        }

        void LogDateTime_OkButtonClicked(object sender, Syncfusion.SfPicker.XForms.SelectionChangedEventArgs e)
        {
            try
            {
                // The picker's selection holds four columns: date, hour, minute and AM/PM. A
                // failed cast or missing column throws, and the catch leaves the label unchanged.
                string selectedDate = (LogDateTime.SelectedItem as System.Collections.ObjectModel.ObservableCollection<Object>)[0].ToString();
                string selectedHour = (LogDateTime.SelectedItem as System.Collections.ObjectModel.ObservableCollection<Object>)[1].ToString();
                string selectedMin = (LogDateTime.SelectedItem as System.Collections.ObjectModel.ObservableCollection<Object>)[2].ToString();
                string selectedAmPm = (LogDateTime.SelectedItem as System.Collections.ObjectModel.ObservableCollection<Object>)[3].ToString();

                // The "Today" entry is turned into the current date in the same month-first form.
                if (selectedDate.Equals("Today"))
                {
                    DateTime dt = DateTime.Now;
                    selectedDate = dt.ToString("MM/dd/yyyy");
                }
                else
                {
                    //Must proper format datetime to avoid 30/07/2018 error
                    selectedDate = DateTime.Parse(selectedDate).ToString("MM/dd/yyyy");
                }

                // Rebuilds the label in the same "MM/dd/yyyy hh:mm tt" shape that the constructors
                // produce and that Save reads.
                //Get Selected LogDate in text
                lblLogDate.Text = $"{selectedDate} {selectedHour}:{selectedMin} {selectedAmPm}";

            }
            catch (Exception)
            {
                //Nothing is selected
            }
        }

        void LogDateTime_Closed(object sender, EventArgs e)
        {
            // Clears the picker's selection each time it closes.
            LogDateTime.SetSelectedItems("", 0, 0, "");
        }

        async void OnDeleteLogItemButton_Clicked(object sender, EventArgs e)
        {
            try
            {
                // Only the "Continue" choice goes on to delete; any other result leaves the log as
                // it is.
                var result = await AppLogic.DisplayActionSheet("Are you sure?\nYou are about to delete this log item.\nThis cannot be undone.", this, new string[] { "Continue" });

                if (result == "Continue")
                {
                    //Just delete it, no return needed
                    await dietaryLogController.DeleteDietaryLogByIDAsync(this.logID);

                    // Both branches pop the page. The lookup by the label's date blocks on Result
                    // first, and if it or the [0] access throws, the catch runs and the page is
                    // not popped.
                    if (!dietaryLogController.GetDietaryLogByDateAsync(lblLogDate.Text).Result[0].LogDate.IsNullOrEmpty())
                        Navigation.PopAsync();
                    else
                        Navigation.PopAsync();
                }
            }
            catch (Exception)
            {
                ;
            }
        }
    }
}
