// Stands in for SQLite.Net-PCL (SQLite.Net.Interop): the platform handle App is given.
namespace SQLite.Net.Interop
{
    public interface ISQLitePlatform { }
}
