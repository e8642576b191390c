/*
 * Replaces every ingredient row of one meal with the entries in the shared
 * AppLogic.Current_MealsIngredientsList. It first deletes the meal's rows, then inserts each list
 * entry, then empties the list.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using SQLite.Net;
using TheBalancer.Classes;
using TheBalancer.Model;

namespace TheBalancer.Controller
{
    public class MealsIngredientsController : BaseController<Meals_Ingredients>
    {
        public Task<List<Meals_Ingredients>> GetMealsIngredientsByMealIdAsync(int mealid)
        {
            return dbConn.QueryAsync<Meals_Ingredients>("select * from meal_ingredients where mealid = ?", mealid);
        }

        public void DeleteMealsIngredientsByMealIdAsync(int mealid)
        {
            // The DELETE runs through QueryAsync and is waited on, and the returned row list is
            // discarded.
            dbConn.QueryAsync<Meals_Ingredients>("DELETE from meal_ingredients where mealid = ?", mealid).Wait();
        }



        public void ManageMealsIngredientsByMealIdAsync(int mealid)
        {
            // Deleting first means a repeated save leaves no duplicate rows for the meal.
            DeleteMealsIngredientsByMealIdAsync(mealid);
            try
            {
                foreach (var ingredients in AppLogic.Current_MealsIngredientsList)
                {
                    
                    // An entry with Meal_Id 0 is new and takes this mealid. An entry with any
                    // other id is inserted under its own id.
                    if (ingredients.Meal_Id == 0)
                    {
                        ingredients.Meal_Id = mealid;
                    }
                    
                    dbConn.InsertAsync(ingredients).Wait();
                    
                }
                // The list is cleared only after every insert succeeded. After a failure it keeps
                // its entries, and the delete has already run.
                AppLogic.Current_MealsIngredientsList.Clear();
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
    }
}
