/*
 * Maps the ingredient rows of a recipe to recipes_ingredients. recipe_id names the owning recipe,
 * while itemid or recipe_recipeid points at the item or recipe used as the ingredient, with the
 * amount in its unit and in grams. TempRecipes_Ingredients is a holder with no table mapping that
 * has the same fields plus IngredientName.
 */
using SQLite.Net.Attributes;

namespace TheBalancer.Model
{
    [Table("recipes_ingredients")]
    public class Recipes_Ingredients
    {
        [Column("id")]
        [PrimaryKey, AutoIncrement]
        public int                              Id                          { get; set; }

        [Column("recipe_id")]
        public int                              Recipe_Id                   { get; set; }

        [Column("itemid")]
        public int                              Itemid                      { get; set; }

        /// <summary>
        /// Plain int with no foreign key, so the database does not check that the referenced recipe
        /// exists.
        /// </summary>
        [Column("recipe_recipeid")]
        public int                              Recipe_RecipeId             { get; set; }

        [Column("amount")]
        public decimal                          Amount                      { get; set; }

        /// <summary>
        /// Stored beside Amount, which is in the measure named by Unit. Neither value is derived
        /// from the other in this type.
        /// </summary>
        [Column("amount_gram")]
        public decimal                          Amount_Gram                 { get; set; }

        [Column("unit")]
        public string                           Unit                        { get; set; }
    }

    //Temporary class, do not create in SQLite - TheBalancer
    public class TempRecipes_Ingredients
    {
        /// <summary>
        /// Names and types match Recipes_Ingredients except for the added IngredientName. Id here
        /// has no PrimaryKey attribute.
        /// </summary>
        public int                              Id                          { get; set; }
        public int                              Recipe_Id                   { get; set; }
        public int                              Itemid                      { get; set; }
        public int                              Recipe_RecipeId             { get; set; }
        public string                           IngredientName              { get; set; }
        public decimal                          Amount                      { get; set; }
        public decimal                          Amount_Gram                 { get; set; }
        public string                           Unit                        { get; set; }
    }
}
