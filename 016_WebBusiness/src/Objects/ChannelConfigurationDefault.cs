using ExternalChannelsCommon;
using WebBusiness.Bussines;
using EvroRia;
using BririRo;
using BririRo.Dialects;

namespace WebBusiness.Objects
{
    /// <summary>
    /// General configuration by Channel type, This configuration is the base for HotelChannelConfiguration
    /// </summary>
    public class ChannelConfigurationDefault : BaseObject
    {
        public EChannelType ChannelType { get; set; }
        /// <summary>
        /// Reservation PULL.
        /// </summary>
        #region  Reservation PULL.
        public string UrlGetReservations { get; set; }
        public string UrlCancelationsConfirmation { get; set; }
        public string UrlReservationsConfirmation { get; set; }
        public string UrlModifyConfirmation { get; set; }
        public string ActionCancelationsConfirmation { get; set; }
        public string ActionReservationsConfirmation { get; set; }
        public string ActionModifyConfirmation { get; set; }
        /// <summary>
        /// The timeout values are plain integers whose units are set by the code that uses them.
        /// </summary>
        public int TimeOutPullReservations { get; set; }
        public int TimeOutConfirmationReservations { get; set; }
        public int PullRetrieveReservationsCount { get; set; }
        #endregion
        /// <summary>
        ///Avail PUSH.
        /// </summary>
        #region Avail PUSH.
        public string UrlExportAvailability { get; set; }
        public string ActionExportAvailability { get; set; }
        public string UrlAvailabilityReply { get; set; }
        public int TimeOutExportAvailability { get; set; }
        /// <summary>
        /// Period and element counts control how far ahead and how many items each push message
        /// covers.
        /// </summary>
        public int AvailabilityPeriodDaysCount { get; set; }
        public int AvailabilityMessageElementCount { get; set; }
        #endregion
        /// <summary>
        /// MinStay PUSH.
        /// </summary>   
        #region MinStay PUSH.
        public string UrlExportRestrictions { get; set; }
        public string ActionExportRestrictions { get; set; }
        public string UrlRestrictionsReply { get; set; }
        public int TimeOutExportRestrictions{ get; set; }
        public int RestrictionsPeriodDaysCount { get; set; }
        public int RestrictionsMessageElementCount { get; set; }
        #endregion
        /// <summary>
        /// Price PUSH.
        /// </summary>   
        #region Price PUSH.
        public string UrlExportPrices { get; set; }
        public string ActionExportPrices { get; set; }
        public string UrlPricesReply { get; set; }
        public int TimeOutExportPrices { get; set; }
        public int PricesPeriodDaysCount { get; set; }
        public int PricesMessageElementCount { get; set; }
        #endregion
        /// <summary>
        /// Profile PUSH.
        /// </summary>   
        #region Profile PUSH.
        public string UrlCreateProfile { get; set; }
        public int TimeOutCreateProfile { get; set; }
        public string UrlUpdateProfile { get; set; }
        public int TimeOutUpdateProfile { get; set; }
        public string UrlFindProfile { get; set; }
        public int TimeOutFindProfile { get; set; }
        #endregion
        #region DepositComments PUSH.
        public string BeginDepositStrOnDepositComments{ get; set; }
        public string EndDepositStrOnDepositComments{ get; set; }
        /// <summary>
        /// Nullable: no value means that position is not read from deposit comments.
        /// </summary>
        public int? PricePositionOnDepositComments{ get; set; }
        public int? AuthorizationPositionOnDepositComments{ get; set; }
        #endregion
        #region CommunicationSettings
        /// <summary>
        /// Max Retry to Comunication
        /// </summary>
        public int MaxCommunicationRetry { get; set; }
        /// <summary>
        /// Number of thread for Async communication
        /// </summary>
        public int ThreadExternalAsyncQuantity { get; set; }
        #endregion
        /// <summary>
        /// User and password for the web service
        /// </summary>
        public string FixUserComunication { get; set; }
        /// <summary>
        /// Credentials are kept in plain properties on this object; avoid writing them to logs.
        /// </summary>
        public string FixPasswordComunication { get; set; }
        /// <summary>
        /// Classifiers PULL.
        /// </summary>
        #region Classifiers PULL.
        /// <summary>
        /// Url to retrieve all classifiers available for pull
        /// </summary>
		public string UrlGetClassifiers { get; set; }
        /// <summary>
        /// Url to retrieve all classifiers of hotels
        /// </summary>
        public string UrlGetClassifiersHotels { get; set; }
        public int TimeOutGetClassifiers { get; set; }
        #endregion
        #region AfterProcess

        public string UrlAvailProPlanningSynchronization { get; set; }
        public int TimeoutAvailProPlanningSynchronization{get;set;}
        #endregion
        #region Async Process

        public string UrlSendClassifiers { get; set; }
        public int TimeoutSendClassifiers{get;set;}
        public string UrlAskMappings { get; set; }

        public int TimeoutAskMappings{get;set;}
        public string UrlConfirmMappings { get; set; }

        public int TimeoutConfirmMappings{get;set;}
        
        /// <summary>
        /// Nullable: no value leaves the email delay unset.
        /// </summary>
        public int? DelaySecSendEmailWhenPullFail { get; set; }


        #endregion
        /// <summary>
        /// Caller identifier expected on each call
        /// </summary>
        public string CallerID { get; set; }
        /// <summary>
        /// url to retrieve currencies
        /// </summary>
        public string UrlGetCurrencies { get; set; }
        /// <summary>
        /// Url to retrieve all available credit cards
        /// </summary>
        public string UrlGetCreditCards { get; set; }

        /// <summary>
        /// Retrieve all reservations started between two dates
        /// </summary>
        public string UrlGetReservationsSummary { get; set; }
        /// <summary>
        /// Waiting time to answer a call to retrieve reservations summary information
        /// </summary>
        public int TimeoutGetReservationsSummary { get; set; }

        public string ActionSendClassifiers { get; set; }
        public string ActionConfirmMappings { get; set; }
        public string ActionAskMappings { get; set; }

        public string UrlGetServices { get; set; }
        public int TimeoutGetServices { get; set; }

        public string UrlGetReservationsModified { get; set; }

        /// <summary>
        /// Number of days back used as the cutoff for deleting past reservations.
        /// </summary>
        public int DeleteReservationsFromThePastDays { get; set; }
    }

    public class ChannelConfigurationDefaultCollection : BaseCollection<ChannelConfigurationDefault>
    {
        public ChannelConfigurationDefaultCollection(Session session) : base(session) { }

        public void LoadFromChannelType(EChannelType channelType) { LoadByProperty("ChannelType", channelType); }
    }
}
