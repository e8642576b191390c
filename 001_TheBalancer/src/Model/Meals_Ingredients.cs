/*
 * Maps the ingredient rows of a meal to meal_ingredients. Each row points at its meal by mealid
 * and at an item or a recipe by itemid and recipeid, and holds its amount in its serving unit and
 * in grams. TempMeals_Ingredients is a holder with no table mapping that has the same fields plus
 * an IngredientName.
 */
using SQLite.Net.Attributes;

namespace TheBalancer.Model
{
    [Table("meal_ingredients")]
    public class Meals_Ingredients
    {
        [AutoIncrement]
        [Column("ingid")]
        [PrimaryKey]
        public int                              Ing_Id                      { get; set; }

        [Column("mealid")]
        public int                              Meal_Id                     { get; set; }

        /// <summary>
        /// itemid and recipeid are plain ints with no foreign key, so the database does not check
        /// which one is set or that the referenced row exists.
        /// </summary>
        [Column("itemid")]
        public int                              Item_Id                     { get; set; }

        [Column("recipeid")]
        public int                              Recipe_Id                   { get; set; }

        [Column("amount")]
        public decimal                          Amount                      { get; set; }

        [Column("serving_size_desc")]
        [MaxLength(50)]
        public string                           Serving_Size_Desc           { get; set; }

        /// <summary>
        /// Amount is measured as Serving_Size_Desc and Unit describe. Amount_Gram is its own stored
        /// column and is not computed in this type.
        /// </summary>
        [Column("amount_gram")]
        public decimal                          Amount_Gram              { get; set; }

        //Added on MOV2
        [Column("unit")]
        public string                           Unit                        { get; set; }
    }

    //Temporary class, do not create in SQLite - TheBalancer
    public class TempMeals_Ingredients
    {
        /// <summary>
        /// The class has no Table attribute and Id has no PrimaryKey attribute. Recipeid and Itemid
        /// are spelled differently from Recipe_Id and Item_Id on Meals_Ingredients, so copying
        /// between the two types has to be done member by member.
        /// </summary>
        public int                              Id                          { get; set; }
        public int                              Meal_Id                     { get; set; }
        public int                              Recipeid                    { get; set; }
        public int                              Itemid                      { get; set; }
        public string                           IngredientName              { get; set; }
        public decimal                          Amount                      { get; set; }
        public decimal                          Amount_Gram                 { get; set; }
        public string                           Unit                        { get; set; }
        public string                           Serving_Size_Desc           { get; set; }
    }
}
