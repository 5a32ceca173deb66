using System.Runtime.Serialization;

namespace TripAdvisorMessages
{
	/// <summary>
	/// Base of every partner response; every response starts with api_version 4 unless the caller
	/// changes it.
	/// </summary>
	[DataContract]
	public class TripAdvisorBaseResponse
	{

        public TripAdvisorBaseResponse()
        {
            // The reply has to carry the version the client sent. Overwrite this value when the
            // request used a different version.
            api_version = 4;
        }

        /// <summary>
        /// The WS api_version - must match what the client sent
        /// </summary>
		[DataMember]
        public int api_version
		{
			get;
			set;
		}

		/// <summary>
		/// Errors that occur with the WS call. We are recommending 
		/// some error codes but we will leave some room for any kind of
		/// un-foreseen errors.
        /// OPTIONAL
		/// </summary>
		[DataMember(EmitDefaultValue = false)]
        public Error[] errors
		{
			// Left out when null, so a successful reply carries no errors key at all.
			get;
			set;
		}
	}
}
