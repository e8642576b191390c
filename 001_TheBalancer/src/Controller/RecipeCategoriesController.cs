/*
 * Adds recipe categories and looks them up by id, by name, by recipe and in full, through the
 * inherited dbConn. The single-row lookups block on the query's Result and return the first match
 * or null. The recipe lookup joins through recipe_categories_mapping to build one comma-separated
 * label. Adding reports success or failure only in StatusMessage.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using TheBalancer.Model;

namespace TheBalancer.Controller
{
    public class RecipeCategoriesController : BaseController<Recipe_Categories>
    {
        public string StatusMessage { get; set; }

        //CREATE

        public async Task AddNewRecipeCategoryAsync(string cat_name)
        {
            try
            {
                int result = 0;
                // A null or empty name is thrown and caught below, so it only appears as a "Failed
                // to add" message in StatusMessage.
                if (string.IsNullOrEmpty(cat_name))
                {
                    throw new Exception("Valid category name required");
                }
                Recipe_Categories recipeCategory = new Recipe_Categories
                {
                    Cat_Name = cat_name
                };
                result = await dbConn.InsertAsync(recipeCategory);
                StatusMessage = string.Format("{0} record(s) added [Name: {1})", result, cat_name);
            }
            catch (Exception ex)
            {
                StatusMessage = string.Format("Failed to add {0}. Error: {1}", cat_name, ex.Message);
            }
        }

        public Recipe_Categories GetRecipesCategoryByCatId(int recipecategoryId)
        {
            try
            {
                System.Threading.Tasks.Task<List<Recipe_Categories>> cat =
                dbConn.QueryAsync<Recipe_Categories>("select * from recipe_categories where catid = ?",
                recipecategoryId);
                // Result blocks until the query ends; when several rows share the id, only the
                // first is returned.
                return (cat.Result.Count > 0) ? cat.Result[0] : null;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }


        public Recipe_Categories GetRecipesCategoryByNameAsync(string catname)
        {  
            try
            {
                System.Threading.Tasks.Task<List<Recipe_Categories>> cat =
                dbConn.QueryAsync<Recipe_Categories>("select * from recipe_categories where catname = ?", catname);
                // Names are matched exactly as stored, and null is returned when no category has
                // that name.
                return (cat.Result.Count > 0) ? cat.Result[0] : null;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        

        public string GetRecipeCategoryName(int recipe_id)
        {       
            string cat_names=string.Empty;
            try
            {
                System.Threading.Tasks.Task<List<Recipe_Categories>> cat =
                dbConn.QueryAsync<Recipe_Categories>(
                    " select rc.catid, rc.catname from recipe_categories rc inner join recipe_categories_mapping rcm " +
                    "on rc.catid=rcm.catid where rcm.recipe_id = ? order by rc.catname ", recipe_id);

                if (cat.Result.Count > 0)
                {
                    foreach (Recipe_Categories item in cat.Result)
                    {
                        cat_names += item.Cat_Name + ", ";
                    }
                    if (cat_names.Length > 0)
                    {
                        // Each name was followed by ", ", so the last two characters are cut:
                        // "Dessert, Vegan, " becomes "Dessert, Vegan". With no rows, the empty
                        // string is returned.
                        cat_names = cat_names.Substring(0, cat_names.Length - 2);
                    }
                }
                return cat_names;
            }
            catch(Exception ex)
            {
                throw ex;
            }
        }

        public Task<List<Recipe_Categories>> GetAllRecipeCategories()
        {
            // The query's Task is returned without awaiting, so the caller awaits it; lower()
            // makes the order ignore case.
            return  dbConn.QueryAsync<Recipe_Categories>(
                    "select * from recipe_categories order by lower(catname) ");
        }
    }
}
