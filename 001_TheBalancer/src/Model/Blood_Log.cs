/*
 * Maps one blood-level reading of a user to a row of the blood_log table through SQLite.Net
 * attributes. It stores the level as a decimal, with its unit and its date kept as text.
 */
using SQLite.Net.Attributes;

namespace TheBalancer.Model
{
    [Table("blood_log")]
    public class Blood_Log
    {
        [Column("logid")]
        [PrimaryKey, AutoIncrement]
        public int                              Log_Id                  { get; set; }

        [Column("userid")]
        public int                              UserId                  { get; set; }

        [Column("bloodlevel")]
        public decimal                          Blood_Level             { get; set; }

        [Column("logfordate")]
        [MaxLength(100)]
        public string                           Log_For_Date            { get; set; }

        /// <summary>
        /// The unit is stored with each reading, so readings in different units can share the
        /// table. Check the unit before comparing or averaging levels.
        /// </summary>
        [Column("bloodlevelunit")]
        [MaxLength(5)]
        public string                           Blood_Level_Unit        { get; set; }
    }
}
