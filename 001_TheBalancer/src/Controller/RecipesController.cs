/*
 * Stores and queries recipe rows through the inherited dbConn, with lookups by id, category,
 * favorite flag and a free-text search over categories and ingredients. Saving picks insert or
 * update from Recipe_id and records the outcome in StatusMessage. Deletion also clears every
 * listed table that refers to the recipe's id.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using TheBalancer.Model;

namespace TheBalancer.Controller
{
    public class RecipesController : BaseController<Recipes>
    {
        public string StatusMessage { get; set; }

        public int AddNewRecipesAsync(Recipes recipe)
        {
            int result = 0;
            try
            {
                // A zero Recipe_id means a new recipe to insert; any other value updates the
                // existing row.
                if (recipe.Recipe_id == 0)
                {
                    result = dbConn.InsertAsync(recipe).Result;
                }
                else
                {
                    result = dbConn.UpdateAsync(recipe).Result;
                }
                StatusMessage = string.Format("{0} record(s) added [Name: {1})", result, recipe.Recipe_Name);
            }
            catch (Exception ex)
            {
                StatusMessage = string.Format("Failed to add {0}. Error: {1}", recipe.Recipe_Name, ex.Message);
            }
            return result;
        }

        public async Task<List<Recipes>> GetRecipesAsync()
        {
            return await dbConn.QueryAsync<Recipes>("select * from recipes order by lower(title)");
        }


        public async Task<List<Recipes>> GetRecipesByCategoryIdAsync(int catId)
        {
            // The inner join keeps only recipes mapped to catId, and the mapping's catid column is
            // selected next to the recipe fields.
            return await dbConn.QueryAsync<Recipes>(" select r.*,rcm.catid from recipes r inner join recipe_categories_mapping rcm on r.recipe_id=rcm.recipe_id where rcm.catid = ? order by lower(r.title) ",catId);
        }


        public async Task<List<Recipes>> GetRecipesWithSearchAsync(int catId, string searchvalue)
        {
            try
            {

                // catId is an int, so string.Format writes only its digits into the SQL; a catId
                // of 0 makes {0} = 0 true and lifts the category filter. distinct is needed
                // because each joined category and ingredient would otherwise repeat the recipe
                // row.
                var sql = string.Format(
                    @"select distinct r.* from recipes r 
                                           inner join recipe_categories_mapping rcm on r.recipe_id = rcm.recipe_id
                                           inner join recipe_categories rc on rc.catid = rcm.catid
                                           left join recipes_ingredients ri on ri.recipe_id = r.recipe_id
                                           left join items iri on iri.itemid = ri.itemid
                                           left join recipes rri on rri.recipe_id = ri.recipe_recipeid  
                                           where (rc.catid = {0} OR {0} = 0)
                                           and (rc.catname like ? OR r.title like ? OR iri.name like ? OR rri.title like ? 
                                                OR r.ingredients like ?)
                                           order by lower(r.title)", catId);
                // One pattern fills all five placeholders, so "egg" becomes "%egg%" and matches
                // category names, titles, ingredient item names, sub-recipe titles or the
                // ingredients text; an empty search gives "%%", which matches any non-null value.
                var pattern = "%" + searchvalue + "%";
                return await dbConn.QueryAsync<Recipes>(sql, pattern, pattern, pattern, pattern, pattern);
            }
            catch (Exception ex)
            {

            }
            // Any failure in building or running the query is caught above and ends here with an
            // empty list.
            return new List<Recipes>();
        }


        public void UpdateRecipeImageNameByRecipeId(string RecipeImageName, int recipeid)
        {
            var sqlcmd = "Update recipes Set  image_1_filename = ? where recipe_id = ?";
            // Waits for the update, so it is stored when this returns and a failure is thrown to the caller.
            dbConn.QueryAsync<Recipes>(sqlcmd, RecipeImageName, recipeid).Wait();
        }

        public Recipes GetRecipeByRecipeId(int recipeId)
        {
            var result = dbConn.QueryAsync<Recipes>("select * from recipes where recipe_id = ?", recipeId);
            // Returns null rather than throwing when no row has this id.
            if (result.Result.Count > 0)
                return result.Result[0];
            return null;

        }

        public async Task<List<Recipes>> GetFavoriteRecipesAsync()
        {
            return await dbConn.QueryAsync<Recipes>("select * from recipes where isfavorite = 'true' order by lower(title)");
        }

        public Task<int> SetRecipeAsFavoriteAsync(Recipes recipe)
        {
            // Writes the whole recipe object back, so the caller sets its favorite flag first; the
            // task is returned without awaiting.
            return dbConn.UpdateAsync(recipe);
        }

        public void DeleteRecipeByRecipeIdAsync(int recipeid)
        {
            // Removes, in order, the recipe, its ingredient rows, meal ingredients using it, its
            // category links and its log entries, each waited before the next.
            dbConn.QueryAsync<Recipes>("DELETE from recipes where recipe_id = ?", recipeid).Wait();
            dbConn.QueryAsync<Recipes_Ingredients>("DELETE from recipes_ingredients where recipe_id = ?", recipeid).Wait();
            dbConn.QueryAsync<Meals_Ingredients>("DELETE from meal_ingredients where recipeid = ?", recipeid).Wait();
            dbConn.QueryAsync<Recipe_Categories_Mapping>("DELETE from recipe_categories_mapping where recipe_id = ?", recipeid).Wait();
            dbConn.QueryAsync<Dietary_Log>("DELETE from dietary_log where recipeid = ?", recipeid).Wait();
        }


    }
}
