/*
 * Generic base for data controllers; it opens an SQLite connection and reads every row of the
 * table for T.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using TheBalancer.Model;
using SQLite.Net.Async;

namespace TheBalancer.Controller
{
    public class BaseController<T> where T : class
    {
		/// <summary>
		/// Static in a generic class, so each T gets its own connection; it is created, and its
		/// table set up, when the first controller for that T is constructed.
		/// </summary>
		protected static SQLiteAsyncConnection dbConn;

		public BaseController() {
			if (dbConn == null)
			{
				dbConn = new SQLiteAsyncConnection(() => new SQLite.Net.SQLiteConnectionWithLock(App.sqlitePlatform,new SQLite.Net.SQLiteConnectionString(App.dbPath, false)));
				dbConn.CreateTableAsync<T>();
			}
			
		}

		public async Task<List<T>> GetAllDataAsync()
		{			
			return await dbConn.Table<T>().ToListAsync();
		}

    }
}
