/*
 * Stores, reads, exports, charts and deletes blood readings in the blood_log table through the
 * SQLite connection dbConn inherited from BaseController<Blood_Log>. Log_For_Date is kept as a
 * string whose first ten characters are read by position as month, day and year. The range queries
 * rebuild those characters as yyyy-MM-dd so that SQLite's DATE can compare them. Reads of the
 * user's own logs and the chart filter by App.CurrentUser.Id, while export and range delete do so
 * only when OnlyCurrentUser is true. Export and chart swallow exceptions and return whatever they
 * have built, while the range delete rethrows.
 */
using System;
using TheBalancer.Model;
using System.Threading.Tasks;
using System.Linq;
using TheBalancer.Classes;
using TheBalancer.Controller;
using System.Collections.Generic;

namespace TheBalancer.Controller
{
    public class BloodLogController : BaseController<Blood_Log>
    {
        public string StatusMessage { get; set; }

        public Task<int> AddBloodLogAsync(int userId, decimal bloodLevel, string bloodLevelUnit, string logForDate)
        {
            // Log_For_Date is stored exactly as passed, and later queries read its characters by
            // position, so it must begin with two-digit month, day and four-digit year at those
            // offsets.
            return dbConn.InsertAsync(new Blood_Log() { UserId = userId, Blood_Level = bloodLevel, Blood_Level_Unit = bloodLevelUnit, Log_For_Date = logForDate});
        }

        public Task<int> UpdateBloodLogAsync(Blood_Log bloodLog)
        {
            return dbConn.UpdateAsync(bloodLog);
        }

        public Task<int> DeleteBloodLogAsync(Blood_Log bloodLog)
        {
            return dbConn.DeleteAsync<Blood_Log>(bloodLog);
        }

        public Task DeleteBloodLogAsync(int logid)
        {
            // The row is removed by logid without being loaded first, and the query's empty result
            // list is discarded, so the Task only signals completion.
            return dbConn.QueryAsync<Blood_Log>("DELETE from blood_log where logid = ?", logid);
        }

        public async Task<List<Blood_Log>> GetAllBloodLogAsync()
        {
                 // Returns every row of the current user in table order, with no date filter.
                 return await dbConn.QueryAsync<Blood_Log>("select * from blood_log where userid =" + App.CurrentUser.Id);
        }

        public bool GetBloodLogExist(string logForDate)
        {
            // Blocks on the async query with .Result. The match is on the full stored string, time
            // included, for the current user.
            var logs = dbConn.Table<Blood_Log>().Where(x => x.Log_For_Date.Equals(logForDate) && x.UserId == App.CurrentUser.Id).ToListAsync().Result;
            // Because of the empty-string check, a search for "" never returns true, even if rows
            // with an empty date exist.
            if (logs.Count > 0 && !string.IsNullOrEmpty(logs[0].Log_For_Date))
            {
                return true;
            }
            return false;

        }
        
        public Blood_Log GetBloodLogByDate(string logForDate)
        {
            // Throws if the current user has no row with exactly this logfordate, because [0] is
            // taken on an empty list.
            return dbConn.Table<Blood_Log>().Where(x => x.Log_For_Date.Equals(logForDate) && x.UserId == App.CurrentUser.Id).ToListAsync().Result[0];
           
        }

        public Task<List<Blood_Log>> GetBloodLogByDateAsync(string logDate)
        {
            // Only the first ten characters are rebuilt, with '/' between the parts, so stored
            // values "03-14-2024 08:00" and "03/14/2024 08:00" both match "03/14/2024". Limit 1
            // gives at most one row, and with no ORDER BY, which row that is isn't fixed.
            return dbConn.QueryAsync<Blood_Log>(@"select * from blood_log where substr(logfordate, 1, 2)||'/'||substr(logfordate, 4,2)||'/'||substr(logfordate, 7,4) = ? and userid =" + App.CurrentUser.Id + " limit 1", logDate);
        }

        public string ExportBloodLog(string DateFromString, string DateToString, bool OnlyCurrentUser)
        {
            string csvContent = string.Empty;

            string BloodLogText = "User,Date,Time,Blood Value (mg/dl),Blood Value (umole/l) \n";

            try
            {
                DateTime DateFrom = DateFromString.ConvertToDate();
                DateTime DateTo = DateToString.ConvertToDate();
                string UserCondition = string.Empty;
                // Groups by user and the first ten characters of the date. For "03/14/2024
                // 08:00", that is "03/14/2024", so rows only collapse within one user and the same
                // day.
                string OrderBy = " group by userid, substr(logfordate,1,10) order by DATE(substr(logfordate, 7, 4) || '-' ||substr(logfordate, 1, 2)|| '-' || substr(logfordate, 4, 2)) desc ";

                if (OnlyCurrentUser)
                {
                    UserCondition = " and userid=" + App.CurrentUser.Id;
                }

                // If either converted date equals DateTime.MinValue, no query runs and only the
                // header is returned. Both bounds are compared by day only, so a range from
                // 03/01/2024 to 03/31/2024 includes "03/31/2024 23:59".
                if (DateFrom != DateTime.MinValue && DateTo != DateTime.MinValue)
                {
                    string sql = @"select * from blood_log where DATE(substr(logfordate, 7, 4) || '-' ||substr(logfordate, 1, 2)|| '-' || substr(logfordate, 4, 2))>='" + DateFrom.ToString("yyyy-MM-dd") + "' and " +
                        " DATE(substr(logfordate, 7, 4) || '-' ||substr(logfordate, 1, 2)|| '-' || substr(logfordate, 4, 2))<='" + DateTo.ToString("yyyy-MM-dd") + "' " +
                            UserCondition + OrderBy;
                    var SelectedList = dbConn.QueryAsync<Blood_Log>(sql).Result;
                    // Rows are only written when the first result has a positive UserId. Otherwise
                    // the export is just the header line.
                    if (SelectedList.Count > 0 && SelectedList[0].UserId > 0)
                    {
                        foreach (Blood_Log item in SelectedList)
                        {
                            // Select * aggregates nothing, so each line's values come from one row
                            // of its user-day group. Column four is mg/dl, where a 'mole' reading
                            // of 300 becomes 5 and other units are only rounded to one decimal.
                            // Column five is umole/l, where an 'mg' reading of 5.04 becomes 302.4
                            // and other units are only rounded.
                            csvContent +=
                                string.Format("\"{0}\",{1},{2},{3},{4} \n",
                                UserController.GetUsernameById(item.UserId),
                                item.Log_For_Date.Substring(0, 10),
                                item.Log_For_Date.Substring(10, item.Log_For_Date.Length - 10),    //time
                                item.Blood_Level_Unit.Equals("mole") ? Math.Round(item.Blood_Level / 60, 1) : Math.Round(item.Blood_Level, 1),
                                item.Blood_Level_Unit.Equals("mg") ? Math.Round(item.Blood_Level * 60, 1) : Math.Round(item.Blood_Level, 1)
                                )
                                ;
                        }
                    }
                }
            }
            catch
            {
            }

            // Any exception above is swallowed, so this returns the header plus whatever lines
            // were appended before it.
            return BloodLogText + csvContent;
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
                    // One point per day with that day's readings summed in mg/dl (umole/l ÷ 60, as the
                    // export converts). OrderBy sorts by logid,
                    // and SortAscending then puts the points in order.
                    string sql = @"select substr(logfordate,1,10) as LogDate, SUM(case bloodlevelunit when 'mole' then bloodlevel / 60 else bloodlevel end) as Val from blood_log Where " +
                   " DATE(substr(logfordate, 7, 4) || '-' ||substr(logfordate, 1, 2)|| '-' || substr(logfordate, 4, 2))>='" + DateFrom.ToString("yyyy-MM-dd") + "' and " +
                     " DATE(substr(logfordate, 7, 4) || '-' ||substr(logfordate, 1, 2)|| '-' || substr(logfordate, 4, 2))<='" + DateTo.ToString("yyyy-MM-dd") + "' " +
                       UserCondition + GroupBy + OrderBy;

                    SelectedList = dbConn.QueryAsync<Graph>(sql).Result;
                    SelectedList = SelectedList.SortAscending();
                    // Parallel.ForEach returns only after every point is scaled, so the returned
                    // list is complete. Each value is divided by 6 and multiplied by 100, so a day
                    // summing 9 becomes 150.
                    Parallel.ForEach(SelectedList, x => x.Val = x.Val / 6 * 100);
                }
            }
            catch (Exception)
            {
            }

            return SelectedList;
        }

        public async Task DeleteBloodLog(string DateFromString, string DateToString, bool OnlyCurrentUser)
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

                // When either date is DateTime.MinValue, the method finishes without deleting
                // anything. Only the day part is compared, so a one-day range removes all of that
                // day's readings whatever their time.
                if (DateFrom != DateTime.MinValue && DateTo != DateTime.MinValue)
                {
                    string sql = @"delete from blood_log where DATE(substr(logfordate, 7, 4) || '-' ||substr(logfordate, 1, 2)|| '-' || substr(logfordate, 4, 2))>='" + DateFrom.ToString("yyyy-MM-dd") + "' and " +
                        " DATE(substr(logfordate, 7, 4) || '-' ||substr(logfordate, 1, 2)|| '-' || substr(logfordate, 4, 2))<='" + DateTo.ToString("yyyy-MM-dd") + "' " +
                            UserCondition;

                    // This runs a DELETE through QueryAsync and awaits it, so the caller goes on
                    // once the rows are gone, and a failure is passed on to it. When
                    // OnlyCurrentUser is false, the range is deleted for every user.
                    await dbConn.QueryAsync<Blood_Log>(sql);
                }
            }
            catch
            {
                throw;
            }
        }
    }
}
