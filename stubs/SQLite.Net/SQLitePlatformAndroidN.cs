// Stands in for SQLite.Net-PCL's Android platform: the platform handle MainActivity gives App.
using SQLite.Net.Interop;

namespace SQLite.Net.Platform.XamarinAndroid
{
    public class SQLitePlatformAndroidN : ISQLitePlatform { }
}
