// Stands in for SQLite.Net-PCL (SQLite.Net.Async): the async connection and table query the controllers use.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Threading;
using System.Threading.Tasks;

namespace SQLite.Net.Async
{
    /// <summary>
    /// Each call does its work in a task, so an error faults the task; the tasks of every connection
    /// in the process (the app makes one per controller type) run one at a time in the order the
    /// calls were made, as one database file takes them, each on a connection the factory makes then.
    /// </summary>
    public class SQLiteAsyncConnection
    {
        readonly Func<SQLiteConnectionWithLock> connectionFactory;
        static readonly TaskScheduler queue = new ConcurrentExclusiveSchedulerPair().ExclusiveScheduler;

        public SQLiteAsyncConnection(Func<SQLiteConnectionWithLock> connectionFactory) { this.connectionFactory = connectionFactory; }

        internal Task<R> Run<R>(Func<SQLiteConnectionWithLock, R> work) =>
            Task.Factory.StartNew(() => work(connectionFactory()), CancellationToken.None, TaskCreationOptions.RunContinuationsAsynchronously, queue);

        public Task CreateTableAsync<T>() where T : class => Run(c => c.CreateTable(typeof(T)));

        public AsyncTableQuery<T> Table<T>() where T : class => new AsyncTableQuery<T>(this, x => true);

        public Task<int> InsertAsync(object obj) => Run(c => c.Insert(obj));

        public Task<int> UpdateAsync(object obj) => Run(c => c.Update(obj));

        public Task<int> DeleteAsync(object objectToDelete) => Run(c => c.Delete(objectToDelete));

        public Task<int> DeleteAsync<T>(object primaryKey) => Run(c => c.Delete(typeof(T), primaryKey));

        public Task<List<T>> QueryAsync<T>(string sql, params object[] args) where T : class => Run(c => c.Query<T>(sql, args));
    }

    /// <summary>
    /// Reads the whole table and keeps the rows the Where predicates accept.
    /// </summary>
    public class AsyncTableQuery<T> where T : class
    {
        readonly SQLiteAsyncConnection connection;
        readonly Func<T, bool> filter;

        internal AsyncTableQuery(SQLiteAsyncConnection connection, Func<T, bool> filter) { this.connection = connection; this.filter = filter; }

        public AsyncTableQuery<T> Where(Expression<Func<T, bool>> predicate)
        {
            var test = predicate.Compile();
            return new AsyncTableQuery<T>(connection, x => filter(x) && test(x));
        }

        public Task<List<T>> ToListAsync() =>
            connection.Run(c => c.Query<T>("select * from \"" + SQLiteConnectionWithLock.TableName(typeof(T)) + "\"", new object[0]).Where(filter).ToList());
    }
}
