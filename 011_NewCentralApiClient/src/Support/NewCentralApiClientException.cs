/*
 * Defines the client's exception, which carries a string error code beside the message, and the
 * helpers that raise it: one maps failed response envelopes to codes, the other wraps login
 * failures.
 */
using NewCentralApiClient.Models;
using System;

namespace NewCentralApiClient.Support
{
	public class NewCentralApliException : Exception
	{
		public string ErrorCode { get; set; }

		public NewCentralApliException(string code, string message, Exception inner) : base(message, inner)
		{
			this.ErrorCode = code;
		}
	}

	public static class ResponseSupportActions
	{
		#region Known

		public const string ERROR_UNKNOWN		= "Unknown error.";
		public const string ERROR_UNKNOWN_CODE	= "999";

		public const string ERROR_NOTIMP		= "Not implemented.";
		public const string ERROR_NOTIMP_CODE	= "998";

		public const string ERROR_NOLOGIN		= "Login failed.";
		public const string ERROR_NOLOGIN_CODE	= "997";

		#endregion

		/// <summary>
		/// Throws only for Error and NotImplemented. Error uses the server's code and message, or
		/// 999 when there is no error detail; NotImplemented uses 998. A null envelope and the
		/// Success, NoData and Partial outcomes return without throwing.
		/// </summary>
		public static void ThrowIfFail(this BaseResponse response)
		{
			if(response!=null)
			{
				switch(response.Result)
				{
					case EActionResult.Error:
						if(response.Error!=null)
							throw new NewCentralApliException(response.Error.Code, response.Error.Message, null);
					throw new NewCentralApliException(ResponseSupportActions.ERROR_UNKNOWN_CODE, ResponseSupportActions.ERROR_UNKNOWN, null);
					case EActionResult.NotImplemented:
						throw new NewCentralApliException(ResponseSupportActions.ERROR_NOTIMP_CODE, ResponseSupportActions.ERROR_NOTIMP, null);
				}
			}
		}

		/// <summary>
		/// Always throws code 997, keeping the original failure, if any, as the inner exception.
		/// </summary>
		public static void ThrowOnLogin(Exception exception)
		{
			throw new NewCentralApliException(ResponseSupportActions.ERROR_NOLOGIN_CODE, ResponseSupportActions.ERROR_NOLOGIN, exception);
		}
	}
}
