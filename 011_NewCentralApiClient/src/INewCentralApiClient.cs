/*
 * Contract for a client that logs in with a user name and password against a base URL, then
 * force-writes a company record for a hotel, offering each operation both synchronously and
 * asynchronously.
 */
using NewCentralApiClient.Models;
using System.Threading;
using System.Threading.Tasks;

namespace NewCentralApiClient
{
	public interface INewCentralApiClient
	{
		string Password { get; set; }

		string Url { get; set; }

		string UserName { get; set; }

		Task<CompanyBasicModel> ForceExistingAsync(string hotelcode, string code, CompanyBasicModel model, CancellationToken cancellationToken);

		CompanyBasicModel ForceExisting(string hotelcode, string code, CompanyBasicModel model, CancellationToken cancellationToken);

		Task LoginAsync(CancellationToken cancellationToken);

		void Login(CancellationToken cancellationToken);
	}
}
