/*
 * Links recipes to categories with one row per pair. With no key or Unique attribute, nothing
 * stops the same pair from being stored twice.
 */
using SQLite.Net.Attributes;

namespace TheBalancer.Model
{
    [Table("recipe_categories_mapping")]
    public class Recipe_Categories_Mapping
    {
        [Column("recipe_id")]
        public int Recipe_ID                { get; set; }
        
        [Column("catid")]
        public int CatID                    { get; set; }
    }
}
