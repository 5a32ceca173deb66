using System.Runtime.Serialization;

namespace TripAdvisorMessages
{
    /// <summary>
    /// Numeric codes meant for Error.error_code; the values start at 1, so an unset error_code of 0
    /// matches none of them.
    /// </summary>
    public enum eTripAdvisorError
    {
        Unknown = 1,
        CannotParseRequest = 2,
        InvalidHotelId = 3,
        Timeout = 4,
        Recoverable = 5
    }

    [DataContract]
    public class Error
    {
        /// <summary>
        /// Error code - use TripAdvisorErrorCode that we recommend,
        /// but not critical to functioning
        /// </summary>
        [DataMember]
        public int error_code
        {
            get;
            set;
        }

        /// <summary>
        /// Error message - required.
        /// </summary>
        string _message;

        /// <summary>
        /// The getter puts a prefix in front of the stored text: internal_error 1000 gives "WSCall:
        /// " and 1001 gives "WSErrorResponse: ". Any other value returns the text unchanged.
        /// </summary>
        [DataMember(EmitDefaultValue = false)]
        public string message
        {
            get
            {
                string errorPrefix = string.Empty;

                switch (internal_error)
                {
                    case 1000:
                        errorPrefix = "WSCall: ";
                        break;
                    case 1001:
                        errorPrefix = "WSErrorResponse: ";
                        break;

                }

                // With a null _message the concatenation yields the prefix alone or an empty
                // string, never null, so EmitDefaultValue never leaves this member out.
                return errorPrefix + _message;
            }

            set
            {
                _message = value;
            }
        }

        /// <summary>
        /// Only if TripAdvisorErrorCode is Timeout
        /// If we have a temporary condition which will trigger this error,
        /// tell us how long we should wait before trying again in milliseconds
        /// </summary>
        [DataMember]
        public int timeout
        {
            get;
            set;
        }

        /// <summary>
        /// Only if TripAdvisorErrorCode is InvalidHotelId
        /// array of TA ids - hotels not on this list were requested
        /// for descriptive or inventory info 
        /// </summary>
        [DataMember(EmitDefaultValue = false)]
        public int[] hotel_ids
        {
            get;
            set;
        }

        /// <summary>
        /// Used only to choose the message prefix; it is never serialized.
        /// </summary>
        [IgnoreDataMember]
        public int internal_error { get; set; }
    }
}
