/*
 * Maps a food item to the items table: its category, subcategory and brand ids, the brand name,
 * nutrient and serving amounts, two serving text columns, a favorite flag and the owning user id.
 * ItemNameSort derives a one-letter key from the name for grouping and sorting lists. ItemsPost
 * maps the same table without brandname.
 */
using SQLite.Net.Attributes;

namespace TheBalancer.Model
{
    [Table("items")]
    public class Items
    {
        [AutoIncrement]
        [Column("itemid")]
        [PrimaryKey]
        public int                              Item_Id                 { get; set; }


        /// <summary>
        /// Category, subcategory and brand are plain int columns with no foreign key, so the
        /// database does not check that the referenced rows exist.
        /// </summary>
        [Column("catid")]
        public int                              Item_CatId              { get; set; }

        [Column("subcatid")]
        public int                              Item_Sub_CatId          { get; set; }

        [Column("brandid")]
        public int                              Brand_Id                { get; set; }


        //Added on MOV2 - redundancy, to make it faster to query
        [Column("brandname")]
        public string                           Brand_Name              { get; set; }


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

        /// <summary>
        /// serving_size_desc and serving_size_description are two separate columns of up to 50
        /// characters. Nothing in this type keeps them equal.
        /// </summary>
        [Column("serving_size_desc")]
        [MaxLength(50)]
        public string                           Serving_Size_Desc       { get; set; }

        //Added on MOV2
        [Column("serving_size_description")]
        [MaxLength(50)]
        public string                           Serving_Size_Description { get; set; }

        /// <summary>
        /// The favorite state is text of at most five characters rather than a bool, so code that
        /// reads it must compare strings.
        /// </summary>
        [Column("isfavorite")]
        [MaxLength(5)]
        public string                           Is_Favorite             { get; set; }

        
        /// <summary>
        /// Owning user id. Items, Recipes and Meals all carry this column alongside isfavorite.
        /// </summary>
        [Column("user_id")]
        public int                              User_ID                 { get; set; }


        //For sorting
        public string                           ItemNameSort
        {
            get
            {
                // Null, empty and all-whitespace names all return the single key "?".
                if (string.IsNullOrWhiteSpace(Item_Name) || Item_Name.Length == 0)
                    return "?";
                // Reading the property writes the trimmed name back into Item_Name. A read
                // therefore changes the object, and a later save stores the trimmed name.
                Item_Name = Item_Name.TrimStart();
                // No case folding is done. "  apple" yields "a" while "Apple" yields "A", so the
                // two fall into different groups.
                return Item_Name[0].ToString();
            }
        }
    }
}
