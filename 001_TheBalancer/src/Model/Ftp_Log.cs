/*
 * Maps a log row holding a file name and an update time, both text of at most 100 characters. Its
 * id is assigned by SQLite on insert.
 */
using SQLite.Net.Attributes;

namespace TheBalancer.Model
{
    [Table("ftp_log")]
    public class Ftp_Log
    {
        [Column("logid")]
        [PrimaryKey, AutoIncrement]
        public int                              Log_Id                { get; set; }

        [Column("filename")]
        [MaxLength(100)]
        public string                           File_Name               { get; set; }

        [Column("UpdatedOn")]
        [MaxLength(100)]
        public string                           Updated_On              { get; set; }
    }
}
