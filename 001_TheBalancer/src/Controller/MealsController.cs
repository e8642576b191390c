/*
 * Reads and writes meal rows through the dbConn connection inherited from BaseController, mostly
 * blocking on its async calls with .Result or .Wait(). A meal is saved by insert or update
 * depending on its id, read by id, category or favorite flag, and deleted along with its
 * ingredient and dietary log rows. StatusMessage holds the outcome of the last save.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using TheBalancer.Model;

namespace TheBalancer.Controller
{
    public class MealsController : BaseController<Meals>
    {
        public string StatusMessage { get; set; }

        public int AddNewMealsAsync(Meals meal)
        {
            int result = 0;
            try
            {
                // An id of 0 marks a meal not yet stored, so it is inserted; any other id, say 5,
                // updates that row.
                if (meal.Meal_Id == 0)
                {
                    result = dbConn.InsertAsync(meal).Result;
                }
                else
                {
                    result = dbConn.UpdateAsync(meal).Result;
                }
                StatusMessage = string.Format("{0} record(s) added [Name: {1})", result, meal.Meal_Name);
            }
            catch (Exception ex)
            {
                // .Result wraps a failure in an AggregateException, so ex.Message is that
                // wrapper's text; the method then returns 0.
                StatusMessage = string.Format("Failed to add {0}. Error: {1}", meal.Meal_Name, ex.Message);
            }
            return result;
        }

        public async Task<List<Meals>> GetMealsByCategoryAsync(string mealCategory)
        {
            // lower(name) makes the order ignore letter case.
            return await dbConn.QueryAsync<Meals>("select * from meals where category = ? order by lower(name)", mealCategory);
        }

        public Meals GetMealByMealId(int mealId)
        {
            var result = dbConn.QueryAsync<Meals>("select * from meals where mealid = ?", mealId);

            // When no row has this id the list is empty and indexing it throws.
            return result.Result[0];

        }

        public async Task<List<Meals>> GetFavoriteMealsAsync()
        {
            return await dbConn.QueryAsync<Meals>("select * from meals where isfavorite = 'true' order by lower(name)");
        }

        public Task<int> SetMealAsFavoriteAsync(Meals meal)
        {
            return dbConn.UpdateAsync(meal);
        }

        public List<string> GetMealCategoryList()
        {
            var list = new List<string>();
            list.Add("Breakfast");
            list.Add("Lunch");
            list.Add("Dinner");
            list.Add("Snack");
            return list;
        }

        public void UpdateMealImageNameByMealId(string MealImageName, int mealid)
        {
            var sqlcmd = "Update meals Set image_path = ? where mealid = ?";
            // Waits for the update, so it is stored when this returns and a failure is thrown to the caller.
            dbConn.QueryAsync<Meals>(sqlcmd, MealImageName, mealid).Wait();
        }


        public void DeleteMealByMealIdAsync(int mealid)
        {
            // Each delete finishes before the next starts; if one throws, the later ones do not
            // run.
            dbConn.QueryAsync<Meals>("DELETE from meals where mealid = ?", mealid).Wait();
            dbConn.QueryAsync<Meals_Ingredients>("DELETE from meal_ingredients where mealid = ?", mealid).Wait();
            dbConn.QueryAsync<Dietary_Log>("DELETE from dietary_log where mealid = ?", mealid).Wait();
        }


    }
}
