/*
 * Implements the client by wrapping a REST client whose authentication object holds the
 * credentials and the token. Each company call first runs login. Login reuses the stored token
 * until its computed expiry; otherwise it posts the credentials form-encoded to /login and stores
 * the returned token, its type and a renewal time. The company call then PUTs the model to a
 * hotel-scoped URL and turns error responses into exceptions. The token and expiry are
 * per-instance state shared by the sync and async paths.
 */
using ApiClient;
using ApiClient.Authentication;
using ApiClient.Clients;
using NewCentralApiClient.Models;
using NewCentralApiClient.Support;
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace NewCentralApiClient
{
	public class NewCentralApiClient : INewCentralApiClient
	{
		/// <summary>
		/// Missing collaborators fall back to an HTTP client and OAuth authentication. The
		/// authentication is always assigned onto the client, so the credential properties below
		/// work right after construction.
		/// </summary>
		public NewCentralApiClient(IRestApiClient apiClient, IAuthentication authentication)
		{
			this.ApiClient = apiClient ?? new HttpRestApiClient();
			this.ApiClient.Authentication = authentication ?? new OAuthentication();
		}

		public NewCentralApiClient()
			: this(null, null)
		{
		}

		public IRestApiClient ApiClient { get; }

		public string UserName
		{
			get { return this.ApiClient.Authentication.UserName; }
			set { this.ApiClient.Authentication.UserName = value; }
		}

		public string Password
		{
			get { return this.ApiClient.Authentication.Password; }
			set { this.ApiClient.Authentication.Password = value; }
		}

		public string Token
		{
			get { return this.ApiClient.Authentication.Token; }
		}

		public string Url
		{
			get { return this.ApiClient.BaseUrl; }
			set { this.ApiClient.BaseUrl = value; }
		}

		/// <summary>
		/// Starts at DateTime.MinValue, so the first login always clears any token and requests a
		/// new one.
		/// </summary>
		protected DateTime MustRenew { get; private set; }

		/// <summary>
		/// Clears an expired token, then builds the password-grant form only when no token remains;
		/// a null Body tells the callers to skip the request.
		/// </summary>
		private PreLoginResult InternalPreLogin()
		{
			var result = new PreLoginResult() { Now = DateTime.Now };
			if (result.Now > this.MustRenew)
				this.ApiClient.Authentication.Token = null;
			if (string.IsNullOrEmpty(this.Token))
			{
				result.Body = new Dictionary<string, string>()
				{
					{ "username", this.UserName },
					{ "password", this.Password },
					{ "grant_type", "password" }
				};
			}
			return result;
		}

		private void InternalProcessLoginResponse(PreLoginResult result, LoginResult response)
		{
			this.ApiClient.Authentication.Token = response.access_token;
			this.ApiClient.Authentication.TokenType = response.token_type;
			// Example: an expires_in of 3600000 puts renewal one hour after the time captured
			// before the request.
			this.MustRenew = result.Now.AddMilliseconds(response.expires_in);
		}

		public async Task LoginAsync(CancellationToken cancellationToken)
		{
			var result = this.InternalPreLogin();
			if (result.Body != null)
			{
				LoginResult response = null;
				try
				{
					response = await this.ApiClient
						.Post("/login")
						.SetBody(result.Body, this.ApiClient.ContentProvider.FromUrlEncoded)
						.SetExpected(this.ApiClient.ContentProvider.Json)
						.ExecuteAsync<LoginResult>(cancellationToken);
					this.InternalProcessLoginResponse(result, response);
				}
				catch (Exception e)
				{
					ResponseSupportActions.ThrowOnLogin(e);
				}
				if (response == null)
					ResponseSupportActions.ThrowOnLogin(null);
			}
		}

		public void Login(CancellationToken cancellationToken)
		{
			var result = this.InternalPreLogin();
			if (result.Body != null)
			{
				LoginResult response = null;
				try
				{
					response = this.ApiClient
						.Post("/login")
						.SetBody(result.Body, this.ApiClient.ContentProvider.FromUrlEncoded)
						.SetExpected(this.ApiClient.ContentProvider.Json)
						.Execute<LoginResult>(cancellationToken);
					this.InternalProcessLoginResponse(result, response);
				}
				catch(Exception e)
				{
					ResponseSupportActions.ThrowOnLogin(e);
				}
				if (response == null)
					ResponseSupportActions.ThrowOnLogin(null);
			}
		}

		
		/// <summary>
		/// Example: hotelcode "H1" and code "C7" give "api/H1/companies/C7/force", relative to Url.
		/// </summary>
		public string ForceExistingUrl(string hotelcode, string code) =>
			"api/" + hotelcode + "/companies/" + code + "/force";

		/// <summary>
		/// Logs in first, which sends nothing while the token is still valid. It then checks the
		/// envelope; a null envelope passes the check and the method returns null.
		/// </summary>
		public async Task<CompanyBasicModel> ForceExistingAsync(string hotelcode, string code, CompanyBasicModel model, CancellationToken cancellationToken)
		{
			await this.LoginAsync(cancellationToken);
			var result = await RestApiSupportActions.PutAsync<TypedResponse<CompanyBasicModel>>(
				this.ApiClient,
				this.ForceExistingUrl(hotelcode, code),
				model,
				cancellationToken);
			ResponseSupportActions.ThrowIfFail(result);
			return result?.Value;
		}

		public CompanyBasicModel ForceExisting(string hotelcode, string code, CompanyBasicModel model, CancellationToken cancellationToken)
		{
			this.Login(cancellationToken);
			var result = RestApiSupportActions.Put<TypedResponse<CompanyBasicModel>>(
				this.ApiClient,
				this.ForceExistingUrl(hotelcode, code),
				model,
				cancellationToken);
			ResponseSupportActions.ThrowIfFail(result);
			return result?.Value;

		}

		private class PreLoginResult
		{
			public DateTime Now { get; set; }

			public Dictionary<string, string> Body { get; set; }
		}
	}
}
