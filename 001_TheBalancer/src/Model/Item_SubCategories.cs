/*
 * Maps subcategories to item_subcategories, each tied to an item category through catid.
 */
using SQLite.Net.Attributes;

namespace TheBalancer.Model
{
    [Table("item_subcategories")]
    public class Item_SubCategories
    {
        [Column("subcatid")]
        [PrimaryKey, AutoIncrement]
        public int                              Sub_Cat_Id              { get; set; }


        [Column("catid")]
        public int                              Cat_Id                  { get; set; }

        /// <summary>
        /// Unique covers the whole table, not one category, so inserting the same name under two
        /// different categories fails with a constraint error.
        /// </summary>
        [Column("subcatname")]
        [MaxLength(50), Unique]
        public string                           Sub_Cat_Name            { get; set; }
    }
}
