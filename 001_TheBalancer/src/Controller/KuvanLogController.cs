/*
 * Stores, reads, exports, charts and deletes tablet counts in the kuvan_log table through the
 * SQLite connection dbConn inherited from BaseController<Kuvan_Log>. The first ten characters of
 * Log_For_Date are read by position as month, day and year. They are rebuilt either as MM/dd/yyyy
 * to match a day string, or as yyyy-MM-dd for DATE range tests. Several reads sum Tablets_Consumed
 * per day, so a returned Kuvan_Log can stand for a whole day rather than one stored row. Per-user
 * filtering uses App.CurrentUser.Id, which export and range delete apply only when OnlyCurrentUser
 * is true.
 */
using TheBalancer.Model;
using System.Threading.Tasks;
using System;
using TheBalancer.Classes;
using TheBalancer.Controller;
using SQLite.Net.Async;
using System.Collections.Generic;

namespace TheBalancer.Controller
{
    public class KuvanLogController : BaseController<Kuvan_Log>
    {
        public string StatusMessage { get; set; }

        public Task<int> AddKuvanLogAsync(int userId, decimal tabletsConsumed, string logForDate)
        {
            // Log_For_Date is stored as passed, and every day query here reads its characters by
            // position, so it must begin with two-digit month, day and four-digit year at those
            // offsets.
            return dbConn.InsertAsync(new Kuvan_Log() { UserId = userId, Tablets_Consumed = tabletsConsumed, Log_For_Date = logForDate});
        }

        public Task<int> UpdateKuvanLogAsync(Kuvan_Log kuvanLog)
        {
            return dbConn.UpdateAsync(kuvanLog);
        }

        public Task<int> DeleteKuvanLogAsync(Kuvan_Log kuvanLog)
        {
            return dbConn.DeleteAsync(kuvanLog);
        }

        public async Task<List<Kuvan_Log>> GetAllKuvanLogAsync()
        {
            // Returns one row per day for the current user. For example, rows "05/01/2024 08:00"
            // with 1 tablet and "05/01/2024 20:00" with 2 come back as logfordate "05/01/2024"
            // with tabletsconsumed 3. Logid and userid are not aggregated, so they come from one
            // row of that day's group.
            return await dbConn.QueryAsync<Kuvan_Log>("select distinct substr(logfordate, 1, 2)||'/'||substr(logfordate, 4,2)||'/'||substr(logfordate, 7,4) as logfordate,logid,userid, sum(tabletsconsumed) as tabletsconsumed from kuvan_log where userid =" + App.CurrentUser.Id + " group by substr(logfordate, 1, 2) || '/' || substr(logfordate, 4, 2) || '/' || substr(logfordate, 7, 4)");
        }

        public async Task<List<Kuvan_Log>> GetKuvanLogDetailByDateAsync(string logDate)
        {
            // Unlike the per-day summary, this returns every stored row of the given MM/dd/yyyy
            // day for the current user, with full date-and-time strings.
            return await dbConn.QueryAsync<Kuvan_Log>(@"select * from kuvan_log where substr(logfordate, 1, 2)||'/'||substr(logfordate, 4,2)||'/'||substr(logfordate, 7,4) = ? and userid = " + App.CurrentUser.Id + "", logDate);
        }

        public Kuvan_Log GetKuvanConsumedValueByDateAsync(string logDate)
        {
            // Sums all of the current user's tablets on the given day into one row. The method
            // waits on Result instead of awaiting, so the caller is held until the query ends, and
            // it returns null only when the list comes back empty.
            var detail = dbConn.QueryAsync<Kuvan_Log>(@"select substr(logfordate, 1, 2)||'/'||substr(logfordate, 4,2)||'/'||substr(logfordate, 7,4) as logfordate,logid,userid,
                                                        sum(tabletsconsumed) as tabletsconsumed 
                                                        from kuvan_log 
                                                        where substr(logfordate, 1, 2)||'/'||substr(logfordate, 4,2)||'/'||substr(logfordate, 7,4) = ?  
                                                        and userid = " + App.CurrentUser.Id + "", logDate);
            if (detail.Result.Count > 0)
                return detail.Result[0];
            else
                return null;
        }

        public string ExportKuvanLog(string DateFromString, string DateToString, bool OnlyCurrentUser)
        {
            string csvContent = string.Empty;

            string exportKLogHeader = "User,Date,Time,Kuvan (mg), # of Tablets \n";

            try
            {
                DateTime dateFrom = DateFromString.ConvertToDate();
                DateTime dateTo = DateToString.ConvertToDate();
                string userCondition = string.Empty;
                // This uses the same ten-character grouping as the blood export. Rows of one
                // user falling on the same day collapse into one summed
                // row.
                string orderBy = " group by userid, substr(logfordate,1,10) order by DATE(substr(logfordate, 7, 4) || '-' ||substr(logfordate, 1, 2)|| '-' || substr(logfordate, 4, 2)) desc ";

                if (OnlyCurrentUser)
                {
                    userCondition = " and userid=" + App.CurrentUser.Id;
                }

                // With either date equal to DateTime.MinValue, no query runs and only the header
                // is returned. Otherwise days on both bounds are included.
                if (dateFrom != DateTime.MinValue && dateTo != DateTime.MinValue)
                {
                    // The time column comes from the logfordate of one row in each user-day group,
                    // while tabletsconsumed is the sum of the whole group.
                    string sql = @"select distinct userid, logfordate, sum(tabletsconsumed) as tabletsconsumed from kuvan_log where DATE(substr(logfordate, 7, 4) || '-' ||substr(logfordate, 1, 2)|| '-' || substr(logfordate, 4, 2))>='" + dateFrom.ToString("yyyy-MM-dd") + "' and " +
                        " DATE(substr(logfordate, 7, 4) || '-' ||substr(logfordate, 1, 2)|| '-' || substr(logfordate, 4, 2))<='" + dateTo.ToString("yyyy-MM-dd") + "' " +
                            userCondition + orderBy;
                    var SelectedList = dbConn.QueryAsync<Kuvan_Log>(sql).Result;
                    if (SelectedList.Count > 0 && SelectedList[0].UserId > 0)
                    {
                        foreach (Kuvan_Log item in SelectedList)
                        {
                            // The summed value goes out unchanged under "Kuvan (mg)" and divided
                            // by 100 under "# of Tablets", so a day summing 250 gives 250 and 2.5.
                            csvContent +=
                                string.Format("\"{0}\",{1},{2},{3},{4} \n",
                                UserController.GetUsernameById(item.UserId),
                                item.Log_For_Date.Substring(0, 10),
                                item.Log_For_Date.Substring(10, item.Log_For_Date.Length - 10),    //time
                                item.Tablets_Consumed,
                                item.Tablets_Consumed / 100)
                                ;
                        }
                    }
                }
            }
            catch
            {
            }

            // Exceptions above are swallowed, so the result is the header plus whatever lines were
            // appended before the failure.
            return exportKLogHeader + csvContent;
        }

        public List<Graph> Graph(string DateFromString, string DateToString)
        {
            // Stays null when either date is DateTime.MinValue or the query throws, so callers
            // must handle a null list.
            List<Graph> SelectedList = null;


            try
            {
                DateTime DateFrom = DateFromString.ConvertToDate();
                DateTime DateTo = DateToString.ConvertToDate();
                string UserCondition = " and userid=" + App.CurrentUser.Id;
                string GroupBy = " group by substr(logfordate,1,10)  ";
                string OrderBy = " order by logid desc ";

                if (DateFrom != DateTime.MinValue && DateTo != DateTime.MinValue)
                {
                    // Tablets are summed per day. OrderBy sorts by logid, and the list is
                    // re-sorted after the query.
                    string sql = @"select substr(logfordate,1,10) as LogDate, SUM(tabletsconsumed) as Val from kuvan_log Where " +
                   " DATE(substr(logfordate, 7, 4) || '-' ||substr(logfordate, 1, 2)|| '-' || substr(logfordate, 4, 2))>='" + DateFrom.ToString("yyyy-MM-dd") + "' and " +
                     " DATE(substr(logfordate, 7, 4) || '-' ||substr(logfordate, 1, 2)|| '-' || substr(logfordate, 4, 2))<='" + DateTo.ToString("yyyy-MM-dd") + "' " +
                       UserCondition + GroupBy + OrderBy;
                    SelectedList = dbConn.QueryAsync<Graph>(sql).Result;
                    SelectedList = SelectedList.SortAscending();
                    // Each day's sum is divided by App.CurrentUser.Kuvan_Intake and multiplied by
                    // 100, so 400 with Kuvan_Intake 200 gives 200. Parallel.ForEach returns only
                    // after every point is scaled.
                    Parallel.ForEach(SelectedList, x => x.Val = x.Val / App.CurrentUser.Kuvan_Intake * 100);
                }
            }
            catch (Exception)
            {
            }

            return SelectedList;
        }

        public async Task DeleteKuvanLog(string DateFromString, string DateToString, bool OnlyCurrentUser)
        {
            try
            {
                DateTime DateFrom = DateFromString.ConvertToDate();
                DateTime DateTo = DateToString.ConvertToDate();
                string UserCondition = string.Empty;

                if (OnlyCurrentUser)
                {
                    UserCondition = " and userid=" + App.CurrentUser.Id;
                }

                // When either date is DateTime.MinValue, nothing is deleted and the task
                // completes. Only the day part is compared, so rows at any time on the two
                // bounding days are removed.
                if (DateFrom != DateTime.MinValue && DateTo != DateTime.MinValue)
                {
                    string sql = @"delete from kuvan_log where DATE(substr(logfordate, 7, 4) || '-' ||substr(logfordate, 1, 2)|| '-' || substr(logfordate, 4, 2))>='" + DateFrom.ToString("yyyy-MM-dd") + "' and " +
                        " DATE(substr(logfordate, 7, 4) || '-' ||substr(logfordate, 1, 2)|| '-' || substr(logfordate, 4, 2))<='" + DateTo.ToString("yyyy-MM-dd") + "' " +
                            UserCondition;

                    // The DELETE is awaited and a failure is passed on to the caller. When
                    // OnlyCurrentUser is false, every user's logs in the range are removed.
                    await dbConn.QueryAsync<Kuvan_Log>(sql);
                }
            }
            catch
            {
                throw;
            }
        }
    }
}
