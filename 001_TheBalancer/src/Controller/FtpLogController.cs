/*
 * Records a file name with its update stamp as a new ftp_log row through the shared dbConn,
 * updates existing rows, and reads back the stamp of the newest row.
 */
using System.Linq;
using System.Threading.Tasks;
using TheBalancer.Model;

namespace TheBalancer.Controller
{
    public class FtpLogController : BaseController<Ftp_Log>
    {
        public string StatusMessage { get; set; }
        
		public Task<int> AddFtpLogAsync(string fileName, string updatedOn)
		{
			return dbConn.InsertAsync(new Ftp_Log()
			{
				File_Name =fileName,
				Updated_On = updatedOn
			});
		}
    
		public Task<int> UpdateFtpLogAsync(Ftp_Log ftpLog)
		{
			return dbConn.UpdateAsync(ftpLog);
		}
    
		public string GetLastUpdatedFtpLogAsync()
		{
			var result = dbConn.QueryAsync<Ftp_Log>("select * from ftp_log order by logid desc limit 1");


		    // Reading Result blocks until the query finishes. The highest logid wins, and an empty
		    // table gives null.
		    if (result.Result.Count > 0)
		    {
		        return result.Result[0].Updated_On;
		    }
		    
            return null; 

		}
    }
}
