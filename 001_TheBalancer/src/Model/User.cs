/*
 * Maps a user profile to the user table: a name plus Protein_Intake, PE_Intake, Kuvan_Intake and
 * CalorieTarget, all decimal.
 */
using SQLite.Net.Attributes;

namespace TheBalancer.Model
{
    [Table("user")]
    public class User
    {
        [AutoIncrement]
        [Column("Id")]
        [PrimaryKey]
        public int                              Id                          { get; set; }

        /// <summary>
        /// Name is Unique, so inserting a second user with the same name fails with a constraint
        /// error.
        /// </summary>
        [Column("Name")]
        [MaxLength(250), Unique]
        public string                           Name                        { get; set; }

        [Column("Protein")]
        public decimal                          Protein_Intake              { get; set; }

        [Column("PE")]
        public decimal                          PE_Intake                   { get; set; }

        [Column("Kuvan")]
        public decimal                          Kuvan_Intake                { get; set; }

        [Column("CalorieTarget")]
        public decimal                          CalorieTarget               { get; set; }
    }
}
