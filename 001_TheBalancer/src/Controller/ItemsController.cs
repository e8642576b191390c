/*
 * Reads and writes products and their category, sub-category and brand lookup tables through the
 * inherited dbConn connection. Most methods block on the query with .Result and return plain
 * values, while a few hand back the Task for the caller to await. AddNewItemsAsync, AddItemAsync
 * and UpdateItemAsync each call GetItemBrandName first, so the stored brand name follows Brand_Id.
 * The name-to-id methods at the end build on the by-name lookups.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using TheBalancer.Model;

namespace TheBalancer.Controller
{
    /// <summary>
    /// Products with their categories, sub-categories and brands. An item keeps a copy of its
    /// brand's name, so every write of an item stores the name of its Brand_Id with it.
    /// </summary>
    public class ItemsController : BaseController<Items>
    {
        /// <summary>
        /// Set only by AddNewItemsAsync, holding either the row count and name or the error text of
        /// its most recent call.
        /// </summary>
        public string StatusMessage { get; set; }

        /// <summary>
        /// A zero Item_Id inserts a new item; any other id updates the existing row.
        /// </summary>
        public int AddNewItemsAsync(Items item)
        {
            // Stays 0 when the insert or update throws, so callers get 0 both for a failure and
            // for no row changed.
            int result = 0;
            try
            {
                // Refreshed before either branch, so an unknown Brand_Id stores an empty name
                // rather than an old one.
                item.Brand_Name = GetItemBrandName(item.Brand_Id);
                if (item.Item_Id == 0)
                {
                    // .Result blocks this thread until the insert ends; any failure is caught
                    // below rather than thrown to the caller.
                    result = dbConn.InsertAsync(item).Result;
                }
                else
                {
                    result = dbConn.UpdateAsync(item).Result;
                }
                StatusMessage = string.Format("{0} record(s) added [Name: {1})", result, item.Item_Name);
            }
            catch (Exception ex)
            {
                StatusMessage = string.Format("Failed to add {0}. Error: {1}", item.Item_Name, ex.Message);
            }
            return result;
        }

        public Task<int> AddItemAsync(int catId, int subCatId, int brandId, string itemName, decimal amountPhe, decimal calAmount, decimal proteinAmount,
            decimal servingAmount, string servingSizeDesc, string servingSizeDescription, string isFavorite)
        {
            // Unlike AddNewItemsAsync, nothing is caught here, so a failed insert reaches whoever
            // awaits the task.
            return dbConn.InsertAsync(new Items() { Item_CatId = catId, Item_Sub_CatId = subCatId, Brand_Id = brandId, Brand_Name = GetItemBrandName(brandId), Item_Name = itemName,
                Amount_Phe = amountPhe, Cal_Amount = calAmount, Protein_Amount = proteinAmount, Serving_Amount = servingAmount,
                Serving_Size_Desc = servingSizeDesc, Serving_Size_Description = servingSizeDescription, Is_Favorite = isFavorite });
        }

        public Task<int> UpdateItemAsync(Items item)
        {
            // The passed object is changed in place, so the caller's item also carries the
            // refreshed Brand_Name after this call.
            item.Brand_Name = GetItemBrandName(item.Brand_Id);
            return dbConn.UpdateAsync(item);
        }

        /// <summary>
        /// Returns null rather than throwing when no item has the id (0 included).
        /// </summary>
        public Items GetItemByItemId(int itemId)
        {
            return dbConn.QueryAsync<Items>("select * from items where itemid = ?", itemId).Result.FirstOrDefault();
        }

        public Items GetItemByNameAsync(string itemName)
        {
            // With no ordering, when several items share a name the first row the query yields is
            // returned.
            return dbConn.QueryAsync<Items>("select * from items where name = ?", itemName).Result.FirstOrDefault();
        }

        public Task<List<Items>> GetAllItems()
        {
            // Sorting on lower(name) ignores case, so "apple" comes before "Banana" instead of
            // after it.
            return dbConn.QueryAsync<Items>("select * from items order by lower(name)");
        }

        public Task<List<Items>> GetFavoriteItemsAsync()
        {
            // Is_Favorite is text, so the match is on the string 'true', the value ItemDetail
            // writes when starring a product.
            return dbConn.QueryAsync<Items>("select * from items where isfavorite = 'true' order by lower(name)");
        }

        public Task<List<Items>> GetItemsAsync(int catId, int subCatId)
        {
            return dbConn.QueryAsync<Items>("select * from items where catid = ? and subcatid = ? order by lower(name)", catId, subCatId);
        }

        /// <summary>
        /// A category or sub-category of 0 turns that filter off; the text matches anywhere in the
        /// item or brand name.
        /// </summary>
        public Task<List<Items>> GetItemsWithSearchAsync(int catId, int subCatId, string searchvalue)
        {
            // Wrapping in % on both sides makes the search a contains match: "milk" becomes
            // "%milk%".
            var pattern = "%" + searchvalue + "%";
            // Each filter value is passed twice because every ? binds one argument in order, so
            // the six arguments must follow the six placeholders; with catId 0, "? = 0" holds and
            // the catid test is skipped.
            return dbConn.QueryAsync<Items>("select * from items where (catid = ? or ? = 0) and (subcatid = ? or ? = 0) and (name like ? or brandname like ?) order by lower(name)",
                catId, catId, subCatId, subCatId, pattern, pattern);
        }

        public Task<List<Item_Categories>> GetItemsCategoriesAsync()
        {
            return dbConn.QueryAsync<Item_Categories>("select * from item_categories order by lower(catname)");
        }

        public Task<List<Item_SubCategories>> GetItemsSubCategoriesAsync(int catId)
        {
            // Sub-categories belong to one category, so the list is always filtered by catId.
            return dbConn.QueryAsync<Item_SubCategories>("select * from item_subcategories where catid = ? order by lower(subcatname)", catId);
        }

        public Task<List<Item_Brands>> GetItemsBrandsAsync()
        {
            return dbConn.QueryAsync<Item_Brands>("select * from item_brands order by lower(brandname)");
        }

        // The lookups below return null, or an empty name or 0, when nothing matches.
        public Item_Categories GetItemCategoryByName(string catName)
        {
            return dbConn.QueryAsync<Item_Categories>("select * from item_categories where catname = ?", catName).Result.FirstOrDefault();
        }

        public Item_SubCategories GetItemSubCategoryByName(string subCatName, int catId)
        {
            return dbConn.QueryAsync<Item_SubCategories>("select * from item_subcategories where subcatname = ? and catid = ?", subCatName, catId).Result.FirstOrDefault();
        }

        public Item_Brands GetItemBrandByName(string brandName)
        {
            return dbConn.QueryAsync<Item_Brands>("select * from item_brands where brandname = ?", brandName).Result.FirstOrDefault();
        }

        public string GetItemCategoryName(int catId)
        {
            return dbConn.QueryAsync<Item_Categories>("select * from item_categories where catid = ?", catId).Result.FirstOrDefault()?.Cat_Name ?? string.Empty;
        }

        public string GetItemSubCategoryName(int catId, int subCatId)
        {
            return dbConn.QueryAsync<Item_SubCategories>("select * from item_subcategories where catid = ? and subcatid = ?", catId, subCatId).Result.FirstOrDefault()?.Sub_Cat_Name ?? string.Empty;
        }

        public string GetItemBrandName(int brandId)
        {
            return dbConn.QueryAsync<Item_Brands>("select * from item_brands where brandid = ?", brandId).Result.FirstOrDefault()?.Brand_Name ?? string.Empty;
        }

        public int GetItemCategoryId(string catName)
        {
            return GetItemCategoryByName(catName)?.Cat_Id ?? 0;
        }

        public int GetItemSubCategoryId(int catId, string subCatName)
        {
            return GetItemSubCategoryByName(subCatName, catId)?.Sub_Cat_Id ?? 0;
        }

        public int GetItemBrandId(string brandName)
        {
            return GetItemBrandByName(brandName)?.Brand_Id ?? 0;
        }
    }
}
