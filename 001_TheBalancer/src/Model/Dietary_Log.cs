/*
 * Maps one entry of a user's diet log to the dietary_log table. The entry holds the recipe, meal
 * and item ids it refers to, how much was eaten in its own unit and in grams, and the Cal,
 * Protein, FormulaPE and Phe values stored for it.
 */
using SQLite.Net.Attributes;

namespace TheBalancer.Model
{
    [Table("dietary_log")]
    public class Dietary_Log
    {
        [Column("logid")]
        [PrimaryKey, AutoIncrement]
        public int                              LogId                   { get; set; }

        /// <summary>
        /// The date is stored as text, so SQL ordering and range filters compare characters. They
        /// match calendar order only when every row uses the same fixed-width, year-first format.
        /// </summary>
        [Column("logfordate")]
        [MaxLength(100)]
        public string                           LogDate                 { get; set; }

        [Column("userid")]
        public int                              UserId                  { get; set; }

        [Column("recipeid")]
        public int                              RecipeId                { get; set; }

        [Column("mealid")]
        public int                              MealId                  { get; set; }

        [Column("itemid")]
        public int                              ItemId                  { get; set; }

        [Column("amount_consumed")]
        public decimal                          AmountConsumed          { get; set; }

        /// <summary>
        /// Kept apart from AmountConsumed, whose measure is named by Unit. Nothing in this type
        /// links or converts the two columns.
        /// </summary>
        [Column("amount_gram")]
        public decimal                          AmountConsumed_inGram   { get; set; }

        [Column("unit")]
        [MaxLength(10)]
        public string                           Unit                    { get; set; }

        [Column("cal")]
        public decimal                          Cal                      { get; set; }

        [Column("protein")]
        public decimal                          Protein                   { get; set; }

        [Column("formula_pe")]
        public decimal                          FormulaPE               { get; set; }

        [Column("phe")]
        public decimal                          Phe                 { get; set; }
    }
}
