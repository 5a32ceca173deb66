using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace TripAdvisorMessages
{
    /// <summary>
    /// Response to the configuration call; the constructor fills in an empty ConfigurationData so
    /// callers can set its fields without a null check.
    /// </summary>
    public class ConfigResponseModel : TripAdvisorBaseResponse
    {
        public ConfigResponseModel()
        {
            // Without this, configuration would serialize as null and any caller writing into it
            // would fail with a null reference.
            configuration = new ConfigurationData();
        }

        public ConfigurationData configuration
        {
            get;
            set;
        }
    }

    /// <summary>
    /// Only members marked DataMember are written by the data contract serializer; the contact and
    /// limit fields below are all marked.
    /// </summary>
    [DataContract]
    public class ConfigurationData
    {
        /// <summary>
        /// REQUIRED IF HAS alerts_group PERMISSION
        /// list of {"full_name","email","phone_number"}
        /// Partner emergency contacts for notification
        /// that serious issues have been reported along
        /// with a recommended "action" the partner should take
        /// </summary>
        [DataMember]
        public ContactInfo[] emergency_contacts
        {
            get;
            set;
        }

        /// <summary>
        /// REQUIRED ONLY IF NO EMERGENCY CONTACTS
        /// Partner contact for notification when
        /// we are going to deactivate an extra because
        /// the error rate is too high
        /// </summary>
        [DataMember]
        public ContactInfo[] info_contacts
        {
            get;
            set;
        }

        /// <summary>
        /// ONLY IF HAS NOT SET DEFAULT LANG ON REQUEST
        /// A list of the languages you can return emails and notification messages in:
        /// e.g. [en-US, de-DE, nl-NL, it-IT, tr-TR, hu-HU, no-NO, zh_CN, en-GB, pl-PL, sv-SW, fi-FI, zh_TW, da-DK, fr-FR, fr-CA, th-TH, ru-RU]
        /// </summary>
        [DataMember]
        public string[] languages
        {
            get;
            set;
        }

        /// <summary>
        /// Preferred number of hotels TA will send in a normal inventory call. “Preferred” here means that is is a suggestion
        /// and we may take fewer than this number for any particular call if (1) we are refreshing it often, or (2) we want
        /// to give TA more time to be able to download hotel data, or (3) some of our own ops policies determine this.
        /// This number must always be less than or equal to 200.
        /// </summary>
        [DataMember(EmitDefaultValue = false)]
        public int? pref_hotels
        {
            // With EmitDefaultValue false a null value is left out of the output entirely, so an
            // unset preference sends no pref_hotels key.
            get;
            set;
        }

        /// <summary>
        /// ONLY IF HAS NO fetch_hotels_5_min_quotas PERMISSION
        /// Number of times per 5 minutes TA is allowed to call our hotel_avail request.
        /// This value will be enforced at the HTTP gateway and an http status of 429 (too many requests) thrown if TA exceeds this limit.
        /// </summary>
        [DataMember]
        public int? five_min_rate_limit
        {
            // Unlike pref_hotels this member has no EmitDefaultValue setting, so a null value is
            // still written out as an explicit null.
            get;
            set;
        }
    }

    /// <summary>
    /// Contact info includes required "full_name" and "phone_number", and optional "email", for email_contacts
    /// and emergency_contacts blocks in config (see below).
    /// Really for the SOAP-minded, the description might look like
    /// 
    /// <complexType name="ContactInfo">
    ///    <element name=”full_name” type="string">
    ///    <element name=”phone_number” type="string">
    ///    <element name=”email” type="string" minOccurs="0">
    /// </complexType>
    /// </summary>
    public class ContactInfo
    {
        /// <summary>
        /// ContactInfo has no DataContract attribute, so the serializer takes all of its public
        /// members as they stand.
        /// </summary>
        public string full_name
        {
            get;
            set;
        }

        public string email
        {
            get;
            set;
        }

        public string phone_number
        {
            get;
            set;
        }
    }
}
