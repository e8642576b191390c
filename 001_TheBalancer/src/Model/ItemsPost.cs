/*
 * Maps a second view of the items table that has the same columns as Items except brandname, and
 * no ItemNameSort.
 */
using SQLite.Net.Attributes;

namespace TheBalancer.Model
{
    /// <summary>
    /// Because brandname is not mapped, rows read through this type carry no brand name. Insert and
    /// update statements built from it do not name that column.
    /// </summary>
    [Table("items")]
    public class ItemsPost
    {
        /// <summary>
        /// SQLite assigns the id on insert, and the library writes it back into Item_Id.
        /// </summary>
        [Column("itemid")]
        [PrimaryKey, AutoIncrement]
        public int                              Item_Id                 { get; set; }


        [Column("catid")]
        public int                              Item_CatId              { get; set; }

        [Column("subcatid")]
        public int                              Item_Sub_CatId          { get; set; }

        [Column("brandid")]
        public int                              Brand_Id                { get; set; }


        [Column("name")]
        [MaxLength(200)]
        public string                           Item_Name               { get; set; }

        //Grams of phe, different from the phe that is actually consumed through this item
        [Column("amountphe")]
        public decimal                          Amount_Phe              { get; set; }

        [Column("cal_amount")]
        public decimal                          Cal_Amount              { get; set; }

        [Column("protein_amount")]
        public decimal                          Protein_Amount          { get; set; }

        [Column("serving_amount")]
        public decimal                          Serving_Amount          { get; set; }

        [Column("serving_size_desc")]
        [MaxLength(50)]
        public string                           Serving_Size_Desc       { get; set; }


        /// <summary>
        /// Maps serving_size_description next to serving_size_desc, as Items does, so both types
        /// read and write the same pair of serving text columns.
        /// </summary>
        [Column("serving_size_description")]
        [MaxLength(50)]
        public string                           Serving_Size_Description { get; set; }

        [Column("isfavorite")]
        [MaxLength(5)]
        public string                           Is_Favorite             { get; set; }


        [Column("user_id")]
        public int                              User_ID                 { get; set; }
    }
}
