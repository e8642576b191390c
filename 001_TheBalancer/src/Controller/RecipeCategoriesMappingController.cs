/*
 * Links a recipe to a category in recipe_categories_mapping. It blocks on the async connection,
 * and on failure it reports through StatusMessage and the returned flag.
 */
using System;
using System.Threading.Tasks;
using SQLite.Net.Async;
using TheBalancer.Model;

namespace TheBalancer.Controller
{
    public class RecipeCategoriesMappingController : BaseController<Recipe_Categories_Mapping>
    {
        public string StatusMessage { get; set; }

        /// <summary>
        /// Inserts the recipe/category pair only when no matching row exists, so repeated calls
        /// leave one row. Returns true once the lookup and any insert succeed.
        /// </summary>
        public bool SetRecipeCategoriesMappingAsync(int recipe_id, int recipe_categoryid)
        {
            bool result = false;

            try
            {
                // The ? placeholders are bound in order, recipe_id then catid. Reading Result
                // below blocks until the lookup completes.
                Task<System.Collections.Generic.List<Recipe_Categories_Mapping>> listResult =
                    dbConn.QueryAsync<Recipe_Categories_Mapping>("select * from recipe_categories_mapping where recipe_id = ? and catid = ?", recipe_id, recipe_categoryid);

                 if (listResult.Result.Count == 0)
                {
                    Recipe_Categories_Mapping recipeMapping = new Recipe_Categories_Mapping()
                    { Recipe_ID = recipe_id, CatID = recipe_categoryid };
                    dbConn.InsertAsync(recipeMapping).Wait();
                }

                result = true;
            }
            catch (Exception ex)
            {
                // On failure the method returns false. The message keeps both ids and the error
                // text.
                StatusMessage = string.Format("Failed to add {0} to {1}. Error: {2}", recipe_id, recipe_categoryid, ex.Message);
            }

            return result;

        }
    }
}
