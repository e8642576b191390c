/*
 * Maps brands to item_brands. Items refer to a row here through brandid and also keep the brand
 * name in their own brandname column.
 */
using SQLite.Net.Attributes;

namespace TheBalancer.Model
{
    [Table("item_brands")]
    public class Item_Brands
    {
        [Column("brandid")]
        [PrimaryKey, AutoIncrement]
        public int                              Brand_Id                { get; set; }
    
        [Column("brandname")]
        [MaxLength(50)]
        public string                           Brand_Name              { get; set; }
    }
}
