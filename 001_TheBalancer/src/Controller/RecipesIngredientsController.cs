/*
 * Saves a recipe's ingredient rows, either one at a time or by replacing the whole set with the
 * shared AppLogic.Current_RecipesIngredientsList, which is filled before
 * ManageRecipesIngredientsByRecipeIdAsync is called.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using TheBalancer.Classes;
using TheBalancer.Model;

namespace TheBalancer.Controller
{
   public class RecipesIngredientsController : BaseController<Recipes_Ingredients>
    {

        public string StatusMessage { get; set; }
        public async Task AddRecipesIngredientsAsync(Recipes_Ingredients obj)
        {
            int result = 0;
            try
            {
                result = await dbConn.InsertAsync(obj);
                StatusMessage = string.Format("{0} record(s) added [Name: {1})", result, obj.Itemid);
            }
            catch (Exception ex)
            {
                // Insert failures are kept in StatusMessage instead of thrown.
                StatusMessage = string.Format("Failed to add {0}. Error: {1}", obj.Itemid, ex.Message);
            }
        }

        public Task<List<Recipes_Ingredients>> GetRecipesIngredientsByRecipeIdAsync(int recipeid)
        {
            return dbConn.QueryAsync<Recipes_Ingredients>("select * from recipes_ingredients where recipe_id = ?", recipeid);
        }

        public void DeleteRecipesIngredientsByRecipeIdAsync(int recipeid)
        {
            dbConn.QueryAsync<Recipes_Ingredients>("DELETE from recipes_ingredients where recipe_id = ?", recipeid).Wait();
        }

        public void ManageRecipesIngredientsByRecipeIdAsync(int recipeid)
        {
            // Existing rows go first, so the list becomes the recipe's full ingredient set; this
            // runs outside the try, so its failure reaches the caller directly.
            DeleteRecipesIngredientsByRecipeIdAsync(recipeid);
            try
            {
                foreach (Recipes_Ingredients item in AppLogic.Current_RecipesIngredientsList)
                {
                    // Items still carrying Recipe_Id 0 get recipeid; items with any other value
                    // are inserted unchanged.
                    if (item.Recipe_Id == 0)
                    {
                        item.Recipe_Id = recipeid;
                    }
                    dbConn.InsertAsync(item).Wait();
                }
                // Cleared only after every insert succeeds; on failure the list keeps its items
                // and the exception goes to the caller.
                AppLogic.Current_RecipesIngredientsList.Clear();
            }
            catch (Exception ex)
            {

                throw ex;
            }
        }


    }
}
