using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using TheBalancer.Classes;
using TheBalancer.Model;

namespace TheBalancer.Controller
{
    /// <summary>
    /// Data access for food intake logs; logfordate is text MM/dd/yyyy hh:mm tt, so its first ten
    /// characters are the day.
    /// </summary>
    public class DietaryLogController : BaseController<Dietary_Log>
    {
        const string LogDay = "DATE(substr(logfordate, 7, 4) || '-' ||substr(logfordate, 1, 2)|| '-' || substr(logfordate, 4, 2))";
        // A row per group of logs: the day (first ten characters), the user and the values summed.
        const string DaySums = "select substr(logfordate, 1, 10) as logfordate, userid, sum(cal) as cal, sum(protein) as protein, sum(formula_pe) as formula_pe, sum(phe) as phe from dietary_log";

        // A detail row with the name of the item, recipe or meal logged.
        class NamedLog : Dietary_Log
        {
            public string Name { get; set; }
        }

        public Task AddDietaryLogAsync(Dietary_Log log)
        {
            return dbConn.InsertAsync(log);
        }

        public Task<int> UpdateDietaryLogAsync(Dietary_Log log)
        {
            return dbConn.UpdateAsync(log);
        }

        public Task DeleteDietaryLogByIDAsync(int logId)
        {
            return dbConn.QueryAsync<Dietary_Log>("DELETE from dietary_log where logid = ?", logId);
        }

        /// <summary>
        /// One row per day for the current user, LogDate MM/dd/yyyy, with the day's values summed;
        /// the latest day first.
        /// </summary>
        public Task<List<Dietary_Log>> GetAllDietaryLogsAsync()
        {
            return dbConn.QueryAsync<Dietary_Log>(DaySums + " where userid = ? group by substr(logfordate, 1, 10) order by " + LogDay + " desc", App.CurrentUser.Id);
        }

        /// <summary>
        /// The day's totals for the current user; the day is the first ten characters of logDate, so a
        /// time after it is ignored. With no GROUP BY there is always one row, its LogDate null when
        /// the day has no logs.
        /// </summary>
        public Task<List<Dietary_Log>> GetDietaryLogByDateAsync(string logDate)
        {
            return dbConn.QueryAsync<Dietary_Log>(DaySums + " where substr(logfordate, 1, 10) = substr(?, 1, 10) and userid = ?", logDate, App.CurrentUser.Id);
        }

        public Task<List<Dietary_Log>> GetDietaryLogDetailByDateAsync(string logDate)
        {
            return dbConn.QueryAsync<Dietary_Log>("select * from dietary_log where substr(logfordate, 1, 10) = ? and userid = ?", logDate, App.CurrentUser.Id);
        }

        /// <summary>
        /// Deleting a user deletes all their logs: food intake, blood, Kuvan and wellness.
        /// </summary>
        public void DeleteLogsByUserID(int userId)
        {
            dbConn.QueryAsync<Dietary_Log>("DELETE from dietary_log where userid = ?", userId).Wait();
            dbConn.QueryAsync<Blood_Log>("DELETE from blood_log where userid = ?", userId).Wait();
            dbConn.QueryAsync<Kuvan_Log>("DELETE from kuvan_log where userid = ?", userId).Wait();
            dbConn.QueryAsync<Rating>("DELETE from rating where user_id = ?", userId).Wait();
        }

        /// <summary>
        /// The where clause for the days from one MM/dd/yyyy date to another, both inclusive, adding
        /// the values of its ?s to args; null when either date cannot be read.
        /// </summary>
        string InRange(string DateFromString, string DateToString, bool OnlyCurrentUser, List<object> args)
        {
            DateTime DateFrom = DateFromString.ConvertToDate();
            DateTime DateTo = DateToString.ConvertToDate();
            if (DateFrom == DateTime.MinValue || DateTo == DateTime.MinValue)
            {
                return null;
            }
            args.Add(DateFrom.ToString("yyyy-MM-dd"));
            args.Add(DateTo.ToString("yyyy-MM-dd"));
            if (OnlyCurrentUser)
            {
                args.Add(App.CurrentUser.Id);
            }
            return " where " + LogDay + " >= ? and " + LogDay + " <= ?" + (OnlyCurrentUser ? " and userid = ?" : "");
        }

        /// <summary>
        /// When OnlyCurrentUser is false, the range is deleted for every user.
        /// </summary>
        public async Task DeleteDietaryLog(string DateFromString, string DateToString, bool OnlyCurrentUser)
        {
            try
            {
                var args = new List<object>();
                string range = InRange(DateFromString, DateToString, OnlyCurrentUser, args);
                if (range != null)
                {
                    await dbConn.QueryAsync<Dietary_Log>("delete from dietary_log" + range, args.ToArray());
                }
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// One CSV line per log, latest day first; the header alone when a date cannot be read.
        /// </summary>
        public string ExportLogDetail(string DateFromString, string DateToString, bool OnlyCurrentUser)
        {
            string csvContent = string.Empty;
            try
            {
                var args = new List<object>();
                string range = InRange(DateFromString, DateToString, OnlyCurrentUser, args);
                if (range != null)
                {
                    var SelectedList = dbConn.QueryAsync<NamedLog>("select d.*, coalesce(i.name, r.title, m.name) as Name from (select * from dietary_log" + range + ") d " +
                        "left join items i on i.itemid = d.itemid left join recipes r on r.recipe_id = d.recipeid left join meals m on m.mealid = d.mealid " +
                        "order by DATE(substr(d.logfordate, 7, 4) || '-' ||substr(d.logfordate, 1, 2)|| '-' || substr(d.logfordate, 4, 2)) desc, d.logid", args.ToArray()).Result;
                    foreach (NamedLog item in SelectedList)
                    {
                        csvContent += string.Format("\"{0}\",{1},{2},\"{3}\",{4},{5},{6},{7},{8} \n",
                            UserController.GetUsernameById(item.UserId),
                            item.LogDate.Substring(0, 10),
                            item.LogDate.Substring(10, item.LogDate.Length - 10),    //time
                            item.Name,
                            item.AmountConsumed_inGram.ToString("0.0"), Math.Round(item.Cal), item.Protein.ToString("0.0"), item.FormulaPE.ToString("0.0"), item.Phe.ToString("0.0"));
                    }
                }
            }
            catch
            {
            }
            return "User,Date,Time,Food,Amount (g),Calories,Protein (g),P.E. (g),Phe (mg) \n" + csvContent;
        }

        /// <summary>
        /// One CSV line per user and day with the day's values summed, latest day first.
        /// </summary>
        public string ExportLogSummary(string DateFromString, string DateToString, bool OnlyCurrentUser)
        {
            string csvContent = string.Empty;
            try
            {
                var args = new List<object>();
                string range = InRange(DateFromString, DateToString, OnlyCurrentUser, args);
                if (range != null)
                {
                    var SelectedList = dbConn.QueryAsync<Dietary_Log>(DaySums + range + " group by userid, substr(logfordate, 1, 10) order by " + LogDay + " desc", args.ToArray()).Result;
                    foreach (Dietary_Log item in SelectedList)
                    {
                        csvContent += string.Format("\"{0}\",{1},{2},{3},{4},{5} \n",
                            UserController.GetUsernameById(item.UserId), item.LogDate,
                            Math.Round(item.Cal), item.Protein.ToString("0.0"), item.FormulaPE.ToString("0.0"), item.Phe.ToString("0.0"));
                    }
                }
            }
            catch
            {
            }
            return "User,Date,Calories,Protein (g),P.E. (g),Phe (mg) \n" + csvContent;
        }

        /// <summary>
        /// The current user's daily sums of column ("cal", "formula_pe" or "protein") as a percentage
        /// of their target for it; null when a date cannot be read.
        /// </summary>
        public List<Graph> Graph(string DateFromString, string DateToString, string column)
        {
            List<Graph> SelectedList = null;
            try
            {
                var args = new List<object>();
                string range = InRange(DateFromString, DateToString, true, args);
                if (range != null)
                {
                    SelectedList = dbConn.QueryAsync<Graph>("select substr(logfordate,1,10) as LogDate, SUM(" + column + ") as Val from dietary_log" + range + " group by substr(logfordate,1,10)", args.ToArray()).Result;
                    SelectedList = SelectedList.SortAscending();
                    decimal target = column == "cal" ? App.CurrentUser.CalorieTarget : column == "formula_pe" ? App.CurrentUser.PE_Intake : App.CurrentUser.Protein_Intake;
                    Parallel.ForEach(SelectedList, x => x.Val = x.Val / target * 100);
                }
            }
            catch (Exception)
            {
            }
            return SelectedList;
        }
    }
}
