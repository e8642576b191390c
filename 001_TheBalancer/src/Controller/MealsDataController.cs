/*
 * Stores and reads Meal_Data rows through the dbConn connection inherited from BaseController.
 * Adding a meal reports its outcome only in StatusMessage and never throws to the caller. Both
 * read methods run the same query, filtered by meal id and ordered by lowercased name: one awaits
 * it, and the other blocks on Result.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using TheBalancer.Model;
using TheBalancer.Classes;

namespace TheBalancer.Controller
{
    public class MealsDataController : BaseController<Meal_Data>
    {
        public string StatusMessage { get; set; }

        //CRUD
        public async Task AddNewMealDataAsync(string mealName)
        {
            try
            {
                int result = 0;
                // A null or empty name becomes an exception, so the catch below reports it like
                // any insert failure: StatusMessage reads "Failed to add ..." and no row is
                // inserted.
                if (string.IsNullOrEmpty(mealName))
                {
                    throw new Exception("Valid name required");
                }
                Meal_Data meal_Data = new Meal_Data
                {
                   Meal_Name = mealName
                };
                result = await dbConn.InsertAsync(meal_Data);

                // result holds the count returned by InsertAsync and is shown as the number of
                // records added.
                StatusMessage = string.Format("{0} record(s) added [Name: {1})", result, mealName);
            }
            catch (Exception ex)
            {
                StatusMessage = string.Format("Failed to add {0}. Error: {1}", mealName, ex.Message);
            }
        }

        public async Task<List<Meal_Data>> GetMealDataByMealIdAsync(int mealId)
        {
            List<Meal_Data> meal_Datas = new List<Meal_Data>();
            
            List<Meal_Data> meal_DatasDB = await dbConn.QueryAsync<Meal_Data>("select * from Meal_Data where mealid = ? order by lower(meal_name)", mealId);
            foreach (Meal_Data meal in meal_DatasDB)
            {
                meal_Datas.Add(meal);
            }

            return meal_Datas;


        }

        public List<Meal_Data> GetMealDataByMealId(int mealId)
        {
            List<Meal_Data> meal_Datas = new List<Meal_Data>();

            // This blocks on Result until the query ends, so callers get the finished list
            // synchronously; lower() makes the name order ignore case.
            List<Meal_Data> meal_DatasDB = dbConn.QueryAsync<Meal_Data>("select * from Meal_Data where mealid = ? order by lower(meal_name)", mealId).Result;
            foreach (Meal_Data meal in meal_DatasDB)
            {
                meal_Datas.Add(meal);
            }
            return meal_Datas;


        }
    }
}
