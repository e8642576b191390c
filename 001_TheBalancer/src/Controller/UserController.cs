using SQLite.Net.Async;
using System;
using System.Collections.Generic;
using System.Linq;
using TheBalancer.Model;

namespace TheBalancer.Controller
{
    /// <summary>
    /// Most methods block on async SQLite calls with Wait or Result, so calling them from the UI
    /// thread stalls it until the query finishes.
    /// </summary>
    public class UserController : BaseController<User>
    {
        public string StatusMessage { get; set; }

        
        /*Description:
        |·To add new user data */
        public void AddNewUserAsync(User user)
        {            
           dbConn.InsertAsync(user).Wait();
        }

        /*Description:
        |·To update user data */
        public void UpdateUser(User user)
        {            
            dbConn.UpdateAsync(user).Wait();
        }

        /// <summary>
        /// Loads every user and filters in memory; returns null when no user has the id.
        /// </summary>
        public User Get_ActiveUser(int activeUserID)
        {
            return GetAllUsers().FirstOrDefault(x => x.Id == activeUserID);
        }

        /*Description:
        |·To get all user data
        |  out: list of users*/
        public List<User> GetAllUsers()
        {
            // Ordering by lower(Name) makes the list case-insensitive alphabetical.
            return dbConn.QueryAsync<User>("select * from user order by lower(Name)").Result;
        }

        /*Description:
        |·To get a user data by passing user id
        |·out: User Details */
        public User GetUserById(int userID)
        {
            var result = dbConn.QueryAsync<User>("select * from user where Id = ?", userID);

            // Returns the first matching row, or null when none match.
            return result.Result.Count > 0 ? result.Result[0] : null;
        }
        //Get a particular user data 
        public User GetUserByName(string username)
        {
            var result = dbConn.QueryAsync<User>("select * from user where Name = ?", username);

            return result.Result.Count > 0 ? result.Result[0] : null;
        }
        //Check username if  it is exists on SQLite Database
        public bool IsUsernameExists(string name)
        { 
            
            // Both sides are lowercased so names differing only in case count as duplicates; a
            // null name throws.
            var result = dbConn.QueryAsync<User>("select * from user where lower(Name) = ?", name.ToLower()).Result;

            return result.Count > 0 ? true : false;
        }

        public void DeleteUserById(int userID)
        {
            // Typed as Rating only because QueryAsync needs a row type; the DELETE returns no
            // rows.
            dbConn.QueryAsync<Rating>("DELETE from user where id = ?", userID).Wait();
        }

        public static string GetUsernameById(int userID)
        {
            // Indexing result[0] throws when no user has the id; an empty or null name comes back
            // as an empty string.
            var result = dbConn.Table<User>().Where(x => x.Id == userID).ToListAsync().Result;

            return string.IsNullOrEmpty(result[0].Name) ? string.Empty : result[0].Name;
        }
    }
}
