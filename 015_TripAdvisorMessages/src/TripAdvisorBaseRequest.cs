namespace TripAdvisorMessages
{
	/// <summary>
	/// Fields shared by the configuration, inventory and availability requests.
	/// </summary>
	public class TripAdvisorBaseRequest
	{
		/// <summary>
		/// A number, 
		/// specifies the version of the WS spec the partner supports. 
		/// If the spec is incompatible we throw an error
		/// REQUIRED
		/// </summary>
		public int api_version
		{
			// Compared with the supported spec version; an incompatible value leads to an error
			// response.
			get;
			set;
		}

		/// <summary>
		/// A text string 
		/// REQUIRED
		/// means description are requested in this language, 
        /// if lang is missing TA will use the first language returned in the
        /// Configuration call
		/// </summary>
		public string lang
		{
			get;
			set;
		}
	}
}
