namespace NewCentralApiClient.Models
{
	public class LoginResult
	{
		/// <summary>
		/// Token, required by the api, used by the HttpRestApiClient
		/// </summary>
		public string access_token { get; set; }

		/// <summary>
		/// Required if getting the token from the api.
		/// </summary>
		public string token_type { get; set; }

		/// <summary>
		/// Lifetime of the token; added to the login time as milliseconds.
		/// </summary>
		public double expires_in { get; set; }
	}
}
