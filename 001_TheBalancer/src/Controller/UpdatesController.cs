using System.Threading.Tasks;
using TheBalancer.Model;

namespace TheBalancer.Controller
{
    /// <summary>
    /// Brings a database made for an older version up to the models: every missing table is
    /// created, and the columns added on MOV2 are added where they are missing.
    /// </summary>
    public class UpdatesController : BaseController<Items>
    {
        public void UpgradeDatabaseIfNecessary()
        {
            // Meal_Data is a view, and ItemsPost maps the items table again, so neither is here.
            Task.WaitAll(dbConn.CreateTableAsync<User>(), dbConn.CreateTableAsync<Items>(), dbConn.CreateTableAsync<Item_Brands>(),
                dbConn.CreateTableAsync<Item_Categories>(), dbConn.CreateTableAsync<Item_SubCategories>(), dbConn.CreateTableAsync<Recipes>(),
                dbConn.CreateTableAsync<Recipe_Categories>(), dbConn.CreateTableAsync<Recipe_Categories_Mapping>(), dbConn.CreateTableAsync<Recipes_Ingredients>(),
                dbConn.CreateTableAsync<Meals>(), dbConn.CreateTableAsync<Meals_Ingredients>(), dbConn.CreateTableAsync<Dietary_Log>(),
                dbConn.CreateTableAsync<Blood_Log>(), dbConn.CreateTableAsync<Kuvan_Log>(), dbConn.CreateTableAsync<Rating>(), dbConn.CreateTableAsync<Ftp_Log>());

            if (AddColumnIfMissing("items", "brandname", "varchar(140)"))
            {
                // Items carry a copy of their brand's name; fill it in for the items already there.
                dbConn.QueryAsync<Items>("update items set brandname = ifnull((select brandname from item_brands b where b.brandid = items.brandid), '')").Wait();
            }
            AddColumnIfMissing("items", "serving_size_description", "varchar(50)");
            AddColumnIfMissing("recipes", "number_of_servings_web", "varchar(150)");
            AddColumnIfMissing("meal_ingredients", "unit", "varchar(140)");
        }

        private bool AddColumnIfMissing(string table, string column, string type)
        {
            if (dbConn.QueryAsync<Items>("select name from pragma_table_info(?) where name = ?", table, column).Result.Count > 0)
            {
                return false;
            }
            dbConn.QueryAsync<Items>("alter table " + table + " add column " + column + " " + type).Wait();
            return true;
        }
    }
}
