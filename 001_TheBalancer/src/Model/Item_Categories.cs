/*
 * Maps item categories to item_categories. Unlike Recipe_Categories, Cat_Name has no Unique
 * attribute, so two categories may share a name.
 */
using SQLite.Net.Attributes;

namespace TheBalancer.Model
{
    [Table("item_categories")]
    public class Item_Categories
    {
        [AutoIncrement]
        [Column("catid")]
        [PrimaryKey]
        public int                              Cat_Id                       { get; set; }

        [Column("catname")]
        [MaxLength(50)]
        public string                           Cat_Name                     { get; set; }
    }
}
