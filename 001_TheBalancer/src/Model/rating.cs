/*
 * Maps a user's ratings for one LogDate to the rating table. Energy level, mood, concentration and
 * patience are each scored for morning, afternoon and night, and the row adds one Wellness score
 * and an UpdatedOn text. The _m, _a and _n suffixes on the column names match the Morning,
 * Afternoon and Night properties.
 */
using SQLite.Net.Attributes;

namespace TheBalancer.Model
{
    [Table("rating")]
    public class Rating
    {
        [Column("id")]
        [PrimaryKey, AutoIncrement]
        public int                              Id                          { get; set; }

        [Column("user_id")]
        public int                              User_Id                     { get; set; }

        /// <summary>
        /// Nothing makes user_id and logDate unique together, so two rows for the same user and
        /// date can exist. Any one-per-day rule has to be kept by the code that writes them.
        /// </summary>
        [Column("logDate")]
        public string                           LogDate                     { get; set; }

        /// <summary>
        /// Scores are plain ints with no range set here, so 0 is both the default for an unset
        /// score and a storable value.
        /// </summary>
        [Column("energyLevel_m")]
        public int                              EnergyLevel_Morning         { get; set; }

        [Column("energyLevel_a")]
        public int                              EnergyLevel_Afternoon       { get; set; }

        [Column("energyLevel_n")]
        public int                              EnergyLevel_Night           { get; set; }

        [Column("mood_m")]
        public int                              Mood_Morning                { get; set; }

        [Column("mood_a")]
        public int                              Mood_Afternoon              { get; set; }

        [Column("mood_n")]
        public int                              Mood_Night                  { get; set; }

        [Column("concentration_m")]
        public int                              Concentration_Morning       { get; set; }

        [Column("concentration_a")]
        public int                              Concentration_Afternoon     { get; set; }

        [Column("concentration_n")]
        public int                              Concentration_Night         { get; set; }

        [Column("patience_m")]
        public int                              Patience_Morning            { get; set; }

        [Column("patience_a")]
        public int                              Patience_Afternoon          { get; set; }

        [Column("patience_n")]
        public int                              Patience_Night              { get; set; }

        /// <summary>
        /// Wellness is a single score for the day, with no morning, afternoon or night split.
        /// </summary>
        [Column("wellness")]
        public int                              Wellness                    { get; set; }

        /// <summary>
        /// Stored as text with no MaxLength, so its format depends on whatever code writes it.
        /// </summary>
        [Column("UpdatedOn")]
        public string                           UpdatedOn                   { get; set; }
    }
}
