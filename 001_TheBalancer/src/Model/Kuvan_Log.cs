/*
 * Maps Kuvan_Log rows to kuvan_log: a user id, a tablet count and the date as text of up to 100
 * characters.
 */
using SQLite.Net.Attributes;

namespace TheBalancer.Model
{
    [Table("kuvan_log")]
    public class Kuvan_Log
    {
        [AutoIncrement]
        [Column("logid")]
        [PrimaryKey]
        public int                              Log_Id                  { get; set; }

        [Column("userid")]
        public int                              UserId                  { get; set; }

        /// <summary>
        /// Decimal, so a fractional count such as 0.5 can be stored.
        /// </summary>
        [Column("tabletsconsumed")]
        public decimal                          Tablets_Consumed        { get; set; }

        [Column("logfordate")]
        [MaxLength(100)]
        public string                           Log_For_Date            { get; set; }
    }
}
