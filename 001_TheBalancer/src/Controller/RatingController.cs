/*
 * Records, reads, exports, charts and deletes Rating rows, which hold a wellness value per user
 * and log date, through the inherited dbConn. Most methods block on the async calls with Wait or
 * Result, so callers get finished results. The range methods share one pattern. They convert two
 * date strings and skip the query when either equals DateTime.MinValue. They then compare rows by
 * rebuilding the first ten characters of logDate, month/day/year, into a yyyy-MM-dd value for
 * SQLite DATE(). The current user's id comes from App.CurrentUser.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using TheBalancer.Model;
using TheBalancer.Classes;
using System.Linq.Expressions;


namespace TheBalancer.Controller
{
    public class RatingController : BaseController<Rating>
    {
        public string StatusMessage { get; set; }

        //CRUD

        //Create
        public void AddNewLogAsync(Rating rating)
        {
            try
            {
                // Wait blocks until the insert finishes, and any failure is caught and dropped, so
                // this method returns normally either way.
                dbConn.InsertAsync(rating).Wait();
            }
            catch (Exception ex)
            {
            }

        }
        public void UpdateLogAsync(Rating rating)
        {
            // Unlike the add, a failed update is not caught here; Wait wraps it in an
            // AggregateException for the caller.
            dbConn.UpdateAsync(rating).Wait();
        }

        //Read
        public List<Rating> GetLogsByLogDateAsync(string logDate, int userID)
        {
            // Only the first ten characters of logDate, the date part, are compared, so every
            // entry of that day for that user is returned.
            return dbConn.QueryAsync<Rating>("select * from rating Where substr(logDate,1,10)=? AND user_id=?", logDate, userID).Result;
        }
        public List<Rating> GetLogsByIDAsync(int logID, int userID)
        {
            return dbConn.QueryAsync<Rating>("select * from rating Where id=? AND user_id=?", logID, userID).Result;
        }
        public int GetLogIDByLogDate(string logDate, int userID)
        {
            int intLogID = 0;
            List<Rating> getLog = dbConn.QueryAsync<Rating>("select * from rating Where substr(logDate,1,10)=? AND user_id=?", logDate, userID).Result;
            if (getLog.Count > 0)
            {
                // Only the first matching row is used, and a non-positive id becomes 0, so 0 means
                // either no log that day or no usable id.
                intLogID = getLog[0].Id > 0 ? getLog[0].Id : 0;
            }
            return intLogID;
        }
        public bool LogExists(string logDate)
        {

            // Here the whole LogDate is compared, not just its date part, so a stored value that
            // has a time after the date matches only an identical string.
            List<Rating> logs = (dbConn.Table<Rating>().Where(x => x.LogDate.Equals(logDate))).ToListAsync().Result;
            string tmp = logs.Count > 0 ? logs[0].LogDate : null;

            if (!string.IsNullOrEmpty(tmp))
            {
                return true;
            }
            else
                return false;
        }

        //Delete
        public async Task DeleteLogByLogIdAsync(int logID)
        {
            // The DELETE statement is run through QueryAsync; the returned list is ignored and
            // only completion matters.
            await dbConn.QueryAsync<Rating>(
                "DELETE from rating where id = ?", logID);
        }

        public string ExportWellnessLogs(string DateFromString, string DateToString, bool OnlyCurrentUser)
        {
            string strCSVHeader = "User, Date, Time, Wellness Value \n";
            string strCSVHalfBaked = string.Empty;

            try
            {
                DateTime dFrom = DateFromString.ConvertToDate();
                DateTime dTo = DateToString.ConvertToDate();

                string addSelectionCriteria = string.Empty;
                // Rows are grouped per user and per day and sorted newest day first; the
                // expression turns a stored prefix MM/DD/YYYY into YYYY-MM-DD so DATE() can sort
                // and compare it.
                string addGroupByClause = " group by user_id, substr(logDate,1,10) order by DATE(substr(logDate, 7, 4) || '-' ||substr(logDate, 1, 2)|| '-' || substr(logDate, 4, 2)) desc ";

                if (OnlyCurrentUser)
                {
                    addSelectionCriteria = " and user_id=" + App.CurrentUser.Id;
                }

                if (dFrom != DateTime.MinValue && dTo != DateTime.MinValue)
                {
                    // Both bounds are inclusive and formatted as yyyy-MM-dd to match the rebuilt
                    // DATE() value; without OnlyCurrentUser, rows of every user in the range are
                    // exported.
                    string sql = "select distinct user_id, logDate, wellness from rating where  DATE(substr(logDate, 7, 4) || '-' ||substr(logDate, 1, 2)|| '-' || substr(logDate, 4, 2))>='" + dFrom.ToString("yyyy-MM-dd") + "' and  DATE(substr(logDate, 7, 4) || '-' ||substr(logDate, 1, 2)|| '-' || substr(logDate, 4, 2))<='" + dTo.ToString("yyyy-MM-dd") + "' " + addSelectionCriteria + addGroupByClause;
                    List<Rating> getLog = dbConn.QueryAsync<Rating>(sql).Result;
                    // Lines are written only when the first row carries a positive user id;
                    // otherwise only the header is returned.
                    if (getLog.Count > 0 && getLog[0].User_Id > 0)
                    {
                        foreach (Rating log in getLog)
                        {
                            // Each CSV line quotes the user name and splits logDate into its first
                            // ten characters as the date and the rest as the time. Wellness is
                            // printed with one decimal, so 7 becomes 7.0.
                            strCSVHalfBaked += string.Format("\"{0}\",{1},{2},{3} \n", UserController.GetUsernameById(log.User_Id), log.LogDate.Substring(0, 10), log.LogDate.Substring(10, log.LogDate.Length - 10), log.Wellness.ToString("0.0"));
                        }
                    }
                }
            }
            catch
            {
            }
            // Any exception above is swallowed, so the result is the header plus whatever lines
            // were built before it.
            return strCSVHeader + strCSVHalfBaked;
        }
        public async Task<List<Rating>> GetAllLogsAsync()
        {
            // The day is rebuilt as MM/DD/YYYY and grouped on, so each day of the current user
            // appears once, with id and wellness taken from one of that day's rows as SQLite
            // chooses.
            return await dbConn.QueryAsync<Rating>("select distinct substr(logDate, 1, 2)||'/'||substr(logDate, 4,2)||'/'||substr(logDate, 7,4) as logDate,id,user_id, wellness from rating where user_id =" + App.CurrentUser.Id + " group by substr(logDate, 1, 2) || '/' || substr(logDate, 4, 2) || '/' || substr(logDate, 7, 4)");
        }

        public List<Graph> Graph(string DateFromString, string DateToString)
        {
            // Stays null when either date fails to convert or the query throws, so callers must
            // handle a null list.
            List<Graph> getLog = null;

            try
            {
                DateTime dFrom = DateFromString.ConvertToDate();
                DateTime dTo = DateToString.ConvertToDate();

                string addSelectionCriteria = " and user_id=" + App.CurrentUser.Id;
                string addGroupByClause = " group by substr(logDate,1,10)  ";
                string addOrderByClause = " order by id desc ";

                if (dFrom != DateTime.MinValue && dTo != DateTime.MinValue)
                {
                    // Each day yields one row, with date and wellness aliased to the Graph fields
                    // LogDate and Val; rows come back newest id first and are then reordered by
                    // SortAscending.
                    string sql = "select substr(logDate,1,10) as LogDate, wellness as Val from rating Where  DATE(substr(logDate, 7, 4) || '-' ||substr(logDate, 1, 2)|| '-' || substr(logDate, 4, 2))>=" + "'" + dFrom.ToString("yyyy-MM-dd") + "' and" + "  DATE(substr(logDate, 7, 4) || '-' ||substr(logDate, 1, 2)|| '-' || substr(logDate, 4, 2))<=" + "'" + dTo.ToString("yyyy-MM-dd") + "' " + addSelectionCriteria + addGroupByClause + addOrderByClause;
                    getLog = dbConn.QueryAsync<Graph>(sql).Result;
                    getLog = getLog.SortAscending();
                }

            }
            catch (Exception ex)
            {
            }

            return getLog;
        }

        public async Task DeleteWellnessLogs(string DateFromString, string DateToString,bool OnlyCurrentUser)
        {
            try
            {
                DateTime dFrom = DateFromString.ConvertToDate();
                DateTime dTo = DateToString.ConvertToDate();
                string addSelectionCriteria = string.Empty;
                
                if (OnlyCurrentUser)
                {
                    addSelectionCriteria = " and user_id=" + App.CurrentUser.Id;
                }

                if (dFrom != DateTime.MinValue && dTo != DateTime.MinValue)
                {
                    // Without OnlyCurrentUser, this removes the rows of every user whose day falls
                    // within the inclusive range.
                    string sql = "delete from rating where  DATE(substr(logDate, 7, 4) || '-' ||substr(logDate, 1, 2)|| '-' || substr(logDate, 4, 2))>='" + dFrom.ToString("yyyy-MM-dd") + "' and  DATE(substr(logDate, 7, 4) || '-' ||substr(logDate, 1, 2)|| '-' || substr(logDate, 4, 2))<='" + dTo.ToString("yyyy-MM-dd")  + "' "+ addSelectionCriteria;
                   
                    // The returned task is awaited, so the delete has ended when this method
                    // returns, and its errors reach this catch, which passes them on.
                    await dbConn.QueryAsync<Rating>(sql);
                }
            }
            catch
            {
                throw;
            }
        }
    }
}
