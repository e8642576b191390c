/*
 * Maps a meal to the meals table: name, category, grams per serving, servings per recipe, image
 * path, owning user and favorite flag. Its ingredients are stored as meal_ingredients rows that
 * point back to it through mealid.
 */
using SQLite.Net.Attributes;

namespace TheBalancer.Model
{
    [Table("meals")]
    public class Meals
    {
        [Column("mealid")]
        [PrimaryKey, AutoIncrement]
        public int                              Meal_Id                    { get; set; }

        [Column("name")]
        [MaxLength(100)]
        public string                           Meal_Name                   { get; set; }


        [Column("category")]
        [MaxLength(50)]
        public string                           Meal_Category               { get; set; }

        /// <summary>
        /// Both serving figures are decimal, so fractional values such as 2.5 servings are kept
        /// exactly as assigned.
        /// </summary>
        [Column("grams_per_serving")]
        public decimal                          Meal_Grams_Per_Serving      { get; set; }

        [Column("servings_per_recipe")]
        public decimal                          Meal_Servings_Per_Recipe    { get; set; }

        [Column("image_path")]
        [MaxLength(250)]
        public string                           Meal_Image_Path             { get; set; }


        /// <summary>
        /// Owning user id. Items and Recipes carry the same user_id and isfavorite pair.
        /// </summary>
        [Column("user_id")]
        public int                              User_ID                     { get; set; }


        [Column("isfavorite")]
        [MaxLength(5)]
        public string                           Is_Favorite                 { get; set; }
    }
}
