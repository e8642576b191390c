using System.Collections.Generic;

namespace TheBalancer.Services
{
	/// <summary>
	/// Opens the platform's mail composer with the given fields and attachments; csvData maps an
	/// attachment name to CSV text written out as a file.
	/// </summary>
	public interface IEmailService
	{
		void CreateEmail(List<string> emailAddresses, List<string> ccs, string subject, string body, string htmlBody, IEnumerable<string> attachments, Dictionary<string, string> csvData = null);
	}
}
