/*
 * Maps a flat Meal_Data row that holds, side by side, a meal's own columns, one ingredient's
 * amount and serving text, and item_ and recipe_ prefixed columns named after those of Items and
 * Recipes. A single table can therefore return a meal together with the details of an ingredient
 * and the item or recipe it points at, without joins. The copied columns are stored values:
 * nothing in this type reads them from items or recipes, so they change only when the row is
 * rewritten.
 */
using SQLite.Net.Attributes;

namespace TheBalancer.Model
{
    /// <summary>
    /// No property has PrimaryKey, so the library has no key to find, update or delete a single row
    /// by. Rows are written by insert and read by query.
    /// </summary>
    [Table("Meal_Data")]
    public class Meal_Data
    {
        /// <summary>
        /// MealId has no key or Unique attribute, so several rows may share it. Each such row can
        /// hold a different ingredient with the meal columns repeated.
        /// </summary>
        [Column("mealid")]
        public int                              MealId                          { get; set; }
        
        [Column("meal_name")]
        [MaxLength(100)]
        public string                           Meal_Name                       { get; set; }
        
        [Column("meal_category")]
        [MaxLength(50)]
        public string                           Meal_Category                   { get; set; }
        
        [Column("meal_grams_per_serving")]
        public decimal                          Meal_Grams_Per_Serving          { get; set; }
        
        [Column("meal_servings_per_recipe")]
        public decimal                          Meal_Servings_Per_Recipe        { get; set; }
        
        [Column("itemid")]
        public int                              ItemId                          { get; set; }
        
        [Column("recipeid")]
        public int                              RecipeId                        { get; set; }
        
        /// <summary>
        /// IngAmount is the ingredient's amount within the meal, described by
        /// Ing_Serving_Size_Desc. Item_Serving_Amount further down is the item's own serving and is
        /// stored separately.
        /// </summary>
        [Column("ing_amount")]
        public decimal                          IngAmount                       { get; set; }
        
        [Column("ing_serving_size_desc")]
        [MaxLength(50)]
        public string                           Ing_Serving_Size_Desc           { get; set; }
        
        [Column("item_name")]
        [MaxLength(200)]
        public string                           Item_Name                       { get; set; }
        
        [Column("item_catid")]
        public int                              Item_Catid                      { get; set; }
        
        [Column("item_amountphe")]
        public decimal                          Item_AmountPhe                  { get; set; }
        
        [Column("item_cal_amount")]
        public decimal                          Item_Cal_Amount                 { get; set; }
        
        [Column("item_protein_amount")]
        public decimal                          Item_Protein_Amount             { get; set; }
        
        [Column("item_serving_amount")]
        public decimal                          Item_Serving_Amount             { get; set; }
        
        [Column("item_serving_size_desc")]
        [MaxLength(50)]
        public string                           Item_Serving_Size_Desc          { get; set; }
        
        [Column("recipe_title")]
        [MaxLength(100)]
        public string                           Recipe_Title                    { get; set; }
        
        /// <summary>
        /// Integer here, while Recipes.Serving_Size_Grams is decimal. Copying 12.5 grams needs an
        /// explicit cast, which truncates it to 12.
        /// </summary>
        [Column("recipe_serving_size_grams")]
        public int                              Recipe_Serving_Size_Grams       { get; set; }
        
        [Column("recipe_number_of_servings")]
        public int                              Recipe_Number_Of_Servings       { get; set; }
        
        [Column("recipe_phe_per_serving")]
        public decimal                          Recipe_Phe_Per_Serving          { get; set; }
        
        [Column("recipe_pro_per_serving")]
        public decimal                          Recipe_Pro_Per_Serving          { get; set; }
        
        /// <summary>
        /// Integer, like Recipes.Pro_Equivalents_Per_Serving, while the Recipe_Pro_Per_Serving
        /// column beside it is decimal.
        /// </summary>
        [Column("recipe_pro_equiv_per_serving")]
        public int                              Recipe_Pro_Equiv_Per_Serving     { get; set; }
        
        [Column("recipe_calories_per_serving")]
        public decimal                          Recipe_Calories_Per_Serving     { get; set; }
    }
}
