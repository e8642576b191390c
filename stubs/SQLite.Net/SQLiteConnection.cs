// Stands in for SQLite.Net-PCL (SQLite.Net): the connection, doing its work through Microsoft.Data.Sqlite.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using Microsoft.Data.Sqlite;
using SQLite.Net.Attributes;
using SQLite.Net.Interop;

namespace SQLite.Net
{
    public class SQLiteConnectionString
    {
        /// <summary>
        /// storeDateTimeAsTicks is ignored in this stub. In SQLite.Net-PCL a true value stores
        /// DateTime values as ticks; here they are bound as given.
        /// </summary>
        public SQLiteConnectionString(string databasePath, bool storeDateTimeAsTicks) { DatabasePath = databasePath; }
        public string DatabasePath { get; }
    }

    /// <summary>
    /// Opens the database file for each piece of work; the async connection runs one piece at a time.
    /// </summary>
    public class SQLiteConnectionWithLock
    {
        readonly string path;

        /// <summary>
        /// The platform argument is ignored in this stub, and no connection is kept open between
        /// calls. SQLite.Net-PCL holds one connection that it opens through the platform.
        /// </summary>
        public SQLiteConnectionWithLock(ISQLitePlatform platform, SQLiteConnectionString connectionString) { path = connectionString.DatabasePath; }

        internal static string TableName(Type type) => type.GetCustomAttribute<TableAttribute>()?.Name ?? type.Name;
        static string ColumnName(PropertyInfo p) => p.GetCustomAttribute<ColumnAttribute>()?.Name ?? p.Name;
        static List<PropertyInfo> Columns(Type type) => type.GetProperties(BindingFlags.Public | BindingFlags.Instance).Where(p => p.CanRead && p.CanWrite).ToList();
        static PropertyInfo PrimaryKey(Type type) => Columns(type).FirstOrDefault(p => p.IsDefined(typeof(PrimaryKeyAttribute))) ?? throw new NotSupportedException(TableName(type) + " has no primary key");
        static string Quote(string name) => "\"" + name + "\"";

        R Run<R>(Func<SqliteConnection, R> work)
        {
            using (var connection = new SqliteConnection(new SqliteConnectionStringBuilder { DataSource = path }.ToString()))
            {
                connection.Open();
                return work(connection);
            }
        }

        /// <summary>
        /// Numbers each ? outside quotes as @pN and binds args to them in order (decimals as reals).
        /// </summary>
        static SqliteCommand Command(SqliteConnection connection, string sql, IEnumerable<object> args)
        {
            var text = new StringBuilder();
            int n = 0;
            bool quoted = false;
            foreach (char ch in sql)
            {
                if (ch == '\'') quoted = !quoted;
                if (ch == '?' && !quoted) text.Append("@p").Append(n++); else text.Append(ch);
            }
            var command = connection.CreateCommand();
            command.CommandText = text.ToString();
            n = 0;
            foreach (var arg in args)
                command.Parameters.AddWithValue("@p" + n++, arg is decimal d ? (double)d : arg ?? DBNull.Value);
            return command;
        }

        static object ToProperty(object value, Type type)
        {
            if (type != typeof(DateTime))
                return Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
            string text = Convert.ToString(value, CultureInfo.InvariantCulture);
            return DateTime.TryParseExact(text, new[] { "MM/dd/yyyy hh:mm tt", "MM/dd/yyyy" }, CultureInfo.InvariantCulture, DateTimeStyles.None, out DateTime date) ? date : DateTime.Parse(text);
        }

        /// <summary>
        /// Every property type other than int and decimal becomes varchar here. SQLite.Net-PCL
        /// gives bool an integer column and DateTime a datetime or bigint one. When the table
        /// already exists, this stub leaves it as it is, while the library adds the columns it
        /// lacks.
        /// </summary>
        internal int CreateTable(Type type) => Run(c => Command(c, "create table if not exists " + Quote(TableName(type)) + " (" + string.Join(", ", Columns(type).Select(p => Quote(ColumnName(p))
            + (p.PropertyType == typeof(int) ? " integer" : p.PropertyType == typeof(decimal) ? " float" : " varchar(" + (p.GetCustomAttribute<MaxLengthAttribute>()?.Value ?? 140) + ")")
            + (p.IsDefined(typeof(PrimaryKeyAttribute)) ? " primary key" : "") + (p.IsDefined(typeof(AutoIncrementAttribute)) ? " autoincrement" : "")
            + (p.IsDefined(typeof(UniqueAttribute)) ? " unique" : ""))) + ")", new object[0]).ExecuteNonQuery());

        /// <summary>
        /// Runs any statement; the rows it returns fill T by column name, case-insensitive.
        /// </summary>
        internal List<T> Query<T>(string sql, object[] args) => Run(c =>
        {
            var properties = Columns(typeof(T)).ToDictionary(ColumnName, StringComparer.OrdinalIgnoreCase);
            var rows = new List<T>();
            using (var reader = Command(c, sql, args).ExecuteReader())
                while (reader.Read())
                {
                    var row = Activator.CreateInstance<T>();
                    for (int i = 0; i < reader.FieldCount; i++)
                        if (!reader.IsDBNull(i) && properties.TryGetValue(reader.GetName(i), out PropertyInfo p))
                            p.SetValue(row, ToProperty(reader.GetValue(i), p.PropertyType));
                    rows.Add(row);
                }
            return rows;
        });

        /// <summary>
        /// Leaves out an auto-increment key and writes the new key back into obj.
        /// </summary>
        internal int Insert(object obj) => Run(c =>
        {
            var columns = Columns(obj.GetType()).Where(p => !p.IsDefined(typeof(AutoIncrementAttribute))).ToList();
            int count = Command(c, "insert into " + Quote(TableName(obj.GetType())) + " (" + string.Join(", ", columns.Select(p => Quote(ColumnName(p)))) + ") values ("
                + string.Join(", ", columns.Select(p => "?")) + ")", columns.Select(p => p.GetValue(obj))).ExecuteNonQuery();
            var key = Columns(obj.GetType()).FirstOrDefault(p => p.IsDefined(typeof(AutoIncrementAttribute)));
            key?.SetValue(obj, Convert.ChangeType(Command(c, "select last_insert_rowid()", new object[0]).ExecuteScalar(), key.PropertyType));
            return count;
        });

        internal int Update(object obj) => Run(c =>
        {
            var key = PrimaryKey(obj.GetType());
            var columns = Columns(obj.GetType()).Where(p => p != key).ToList();
            return Command(c, "update " + Quote(TableName(obj.GetType())) + " set " + string.Join(", ", columns.Select(p => Quote(ColumnName(p)) + " = ?")) + " where " + Quote(ColumnName(key)) + " = ?",
                columns.Select(p => p.GetValue(obj)).Concat(new[] { key.GetValue(obj) })).ExecuteNonQuery();
        });

        internal int Delete(object obj) => Delete(obj.GetType(), PrimaryKey(obj.GetType()).GetValue(obj));

        internal int Delete(Type type, object primaryKey) => Run(c => Command(c, "delete from " + Quote(TableName(type)) + " where " + Quote(ColumnName(PrimaryKey(type))) + " = ?", new[] { primaryKey }).ExecuteNonQuery());
    }
}
