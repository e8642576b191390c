/*
 * Maps a recipe to the recipes table. A row holds the title, ingredient and direction text,
 * serving data, per-recipe and per-serving totals for phe, Leu, protein, protein equivalents and
 * calories, two image file names, language, submitter details, owning user and favorite flag. The
 * per-recipe and per-serving totals are separate stored columns. Nothing in this type recomputes
 * one from the other, so code that changes a recipe's ingredients or servings must update both.
 */
using SQLite.Net.Attributes;

namespace TheBalancer.Model
{
    [Table("recipes")]
    public class Recipes
    {
        [AutoIncrement]
        [Column("recipe_id")]
        [PrimaryKey]
        public int                              Recipe_id                           { get; set; }

        [Column("title")]
        [MaxLength(100)]
        public string                           Recipe_Name                         { get; set; }

        /// <summary>
        /// Ingredient text is capped at 1000 characters and directions at 3000 as declared lengths.
        /// SQLite itself does not enforce these lengths.
        /// </summary>
        [Column("ingredients")]
        [MaxLength(1000)]
        public string                           Ingredients                         { get; set; }

        [Column("directions")]
        [MaxLength(3000)]
        public string                           Directions                          { get; set; }

        /// <summary>
        /// Serving_Size_Grams is decimal while Number_Of_Servings is int, so a serving weight can
        /// be fractional but the serving count cannot.
        /// </summary>
        [Column("serving_size_grams")]
        public decimal                          Serving_Size_Grams                  { get; set; }

        [Column("serving_size_desc")]
        [MaxLength(50)]
        public string                           Serving_Size_Desc                   { get; set; }

        /// <summary>
        /// Whole-number serving count behind the per-serving figures. Following the phe rule below,
        /// 120 phe over 4 servings stores 30 in Phe_Per_Serving.
        /// </summary>
        [Column("number_of_servings")]
        public int                              Number_Of_Servings                  { get; set; }

        //Added on MOV2 - to support numbers like 10 - 12 and ~20
        [Column("number_of_servings_web")]
        [MaxLength(150)]
        public string                           Number_Of_Servings_Web              { get; set; }

        //Sum of all phe in the recipe
        [Column("phe_per_recipe")]
        public decimal                          Phe_Per_Recipe                      { get; set; }

        //phe // number of servings , single value
        [Column("phe_per_serving")]
        public decimal                          Phe_Per_Serving                     { get; set; }

        //Sum of all Leu in the recipe
        [Column("leu_per_recipe")]
        public decimal                          Leu_Per_Recipe                      { get; set; }

        /// <summary>
        /// Leu has the same per-recipe and per-serving pair of columns as phe and protein, and all
        /// of them are decimal.
        /// </summary>
        [Column("leu_per_serving")]
        public decimal                          Leu_Per_Serving                     { get; set; }

        [Column("pro_per_recipe")]
        public decimal                          Pro_Per_Recipe                      { get; set; }

        [Column("pro_per_serving")]
        public decimal                          Pro_Per_Serving                     { get; set; }

        /// <summary>
        /// Protein equivalents are whole numbers in both columns, unlike the decimal protein
        /// figures above them. A fractional value assigned through a cast loses its fraction.
        /// </summary>
        [Column("pro_equivalents_per_serving")]
        public int                              Pro_Equivalents_Per_Serving         { get; set; }

        [Column("pro_equivalents_per_recipe")]
        public int                              Pro_Equivalents_Per_Recipe          { get; set; }

        [Column("calories_per_recipe")]
        public decimal                          Calories_Per_Recipe                 { get; set; }

        [Column("calories_per_serving")]
        public decimal                          Calories_Per_Serving                { get; set; }

        /// <summary>
        /// Only file names are stored, up to 250 characters each. Where the files are kept is not
        /// part of the row.
        /// </summary>
        [Column("image_1_filename")]
        [MaxLength(250)]
        public string                           Image_Filename1                     { get; set; }

        [Column("image_2_filename")]
        [MaxLength(250)]
        public string                           Image_Filename2                     { get; set; }

        [Column("language")]
        [MaxLength(10)]
        public string                           Language                            { get; set; }

        [Column("submitter_name")]
        [MaxLength(50)]
        public string                           Submitter_Name                      { get; set; }

        [Column("submitter_email_address")]
        [MaxLength(50)]
        public string                           Submitter_Email_Address             { get; set; }

        /// <summary>
        /// The submission time is free text with no MaxLength, so its format is whatever the writer
        /// supplies.
        /// </summary>
        [Column("submittedon")]
        public string                           Submittedon                         { get; set; }


        /// <summary>
        /// Owning user id. The same user_id and isfavorite pair appears on Items and Meals.
        /// </summary>
        [Column("user_id")]
        public int                              User_ID                             { get; set; }


        [Column("isfavorite")]
        [MaxLength(5)]
        public string                           Is_Favorite                         { get; set; }
    }
}
