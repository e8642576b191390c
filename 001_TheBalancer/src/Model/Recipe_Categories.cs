/*
 * Maps recipe categories to recipe_categories. Cat_Name is Unique, so inserting a second category
 * with an existing name fails with a constraint error.
 */
using SQLite.Net.Attributes;

namespace TheBalancer.Model
{
    [Table("recipe_categories")]
    public class Recipe_Categories
    {
        [AutoIncrement]
        [Column("catid")]
        [PrimaryKey]
        public int                              Cat_Id                  { get; set; }

        [Column("catname")]
        [MaxLength(50), Unique]
        public string                           Cat_Name                { get; set; }
    }
}
