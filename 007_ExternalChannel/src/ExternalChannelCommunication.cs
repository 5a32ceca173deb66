/*
 * Connects the PMS side to external booking channels. Setters push URLs, credentials and timeouts
 * into static configuration classes. The operational methods pull or accept reservations, export
 * PMS data, classifiers and review-express requests, retrieve mappings, and build
 * classifier-loading objects. Almost every operation loads a HotelChannel, picks a channel class
 * from ChannelType, swaps in a Cloud or HTML5 variant from HotelType, then calls one processing
 * method on it. Per-hotel throttling timestamps live in this instance's dictionaries, so one
 * instance must be reused between ticks. Most batch methods log and swallow errors; request-driven
 * ones rethrow or return error codes.
 */
using ExternalChannel.Business;
using ExternalChannel.CHNExceptions;
using ExternalChannel.Data;
using ExternalChannelsCommon;
using OTA_EGDSMessages.OTA_2012A;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using GalreNex;
using WebBusiness.Objects;
using HotelChannel = ExternalChannel.Data.HotelChannel;
using ChannelConfigurationDefault = ExternalChannel.Data.ChannelConfigurationDefault;
using WNHCommon;
using WNHCommon.Objects;

namespace ExternalChannel
{
    /// <summary>
    /// Configuration written by the setters lands mostly in static members of other classes,
    /// reached by type name, so every instance in the process shares it and the last write wins.
    /// Only the delay fields, the TripAdvisor check settings, the two version strings and the
    /// dictionaries below belong to the instance. A fresh instance therefore starts with empty
    /// throttling state and runs every throttled hotel-channel at once.
    /// </summary>
    public class ExternalChannelCommunication
    {
        #region Public Fields
        
        public int DelaySecCheckNHReq;
        /// <summary>
        /// Seconds that must pass after the stored time of a hotel-channel key before
        /// GetAndExportIdsReservations pulls again. With 60 and a stored 10:00:00, ticks before
        /// 10:01:00 are skipped. The stored time moves on a successful pull, on a channel response
        /// error, and when an internal failure email goes out; silent failures leave it where it
        /// was.
        /// </summary>
        public int DelaySecCheckIDSBook;
        public int DelaySecCheckIDSBookWhenFail;
        /// <summary>
        /// Seconds after NotifyClientBookingRetrieveError.LastOK at which a still-failing pull
        /// sends one ToClient email. With 3600 and LastOK at 09:00, the first failure seen at or
        /// after 10:00 notifies the client. No further client email follows until a successful pull
        /// clears NotificationSended. The wait is measured from the last good contact, not from the
        /// last attempt.
        /// </summary>
        public int DelaySecClientSendEmailWhenFail;
        /// <summary>
        /// Throttle for MappingsRetrieve, in seconds, measured from the stored time of a key. That
        /// time is the last successful retrieval or the last failure email. A value of 0 lets every
        /// call run for every eligible hotel-channel, because now is never earlier than the stored
        /// time plus zero.
        /// </summary>
        public int DelaySecCheckChannelsMappings;
        /// <summary>
        /// Minimum age in seconds of the stored mapping time before a communication failure sends
        /// an error email. Failures inside this window are retried on later ticks with no email and
        /// without moving the stored time, so retries keep happening each tick once the check delay
        /// has passed.
        /// </summary>
        public int DelaySecSendEmailWhenMappingsFail;
        /// <summary>
        /// Same pair of check and failure-email delays as the mappings ones, but read by
        /// PlanningSynchronizationRetrieve against _hotelsLastPlanningSynchronizationRetrieve.
        /// </summary>
        public int DelaySecCheckPlanningSynchronization;
        public int DelaySecSendEmailWhenPlanningSynchronizationFail;
        /// <summary>
        /// Passed unchanged as the window argument to both review-express inactivity checks in the
        /// data layer. This class does not fix its unit. It stays 0 until
        /// SetTripAdvisorCheckReviewExpressConfiguration runs, because the full constructor does
        /// not set it.
        /// </summary>
        private int TripAdvisorReviewExpressInterval;
        public int DelayCheckTripAdvisorReviewExpress;
        /// <summary>
        /// Country, email and language are copied verbatim into every fictitious
        /// ReviewExpressRequest built by the two TripAdvisor check methods. They stay null until
        /// SetTripAdvisorCheckReviewExpressConfiguration assigns them.
        /// </summary>
        private string TripAdvisorReviewExpressCountry;
        private string TripAdvisorReviewExpressEmail;
        private string TripAdvisorReviewExpressLanguage;
        public int DelayClearAllExportToHistoryByDate;
        /// <summary>
        /// Maximum number of hotel-channel ids MoveAllExportToHistory requests from the data layer
        /// in one pass. Each returned id then gets one MoveExportToHistory call. It stays 0 until
        /// SetExportRequestLogConfigurations runs.
        /// </summary>
        public int HotelChannelCountOnExportRequestToHistory;

        /// <summary>
        /// Label and version strings are handed unchanged to the constructors of most import,
        /// export, push and classifier classes created below. They are null until the full
        /// constructor or SetVersion assigns them. Objects built earlier keep the strings they were
        /// given.
        /// </summary>
        private string LblVersion;
        private string Version;
        #endregion
        
        #region Private Fields
        /// <summary>
        /// Last pull time per key "relationCode|channelType|hotelCode". An absent key means the
        /// hotel-channel was never seen by this instance. Its first sighting stores the current
        /// tick, which makes the pull run immediately.
        /// </summary>
        private Dictionary<string, DateTime> _hotelsLastBookRetrieve = new Dictionary<string, DateTime>();
        /// <summary>
        /// Client-notification state per key. It is only ever added together with the matching
        /// entry in _hotelsLastBookRetrieve, which is why GetAndExportIdsReservations indexes it
        /// directly instead of using TryGetValue.
        /// </summary>
        private Dictionary<string, NotifyClientBookingRetrieveError> _hotelsClientLastBookRetrieve = new Dictionary<string, NotifyClientBookingRetrieveError>();
        /// <summary>
        /// Stored time per mapping key, consumed by the throttle in MappingsRetrieve. It is updated
        /// on success and whenever a failure email is sent.
        /// </summary>
        private Dictionary<string, DateTime> _hotelsLastMappingsRetrieve = new Dictionary<string, DateTime>();
        /// <summary>
        /// Presence of a key means MappingsRetrieve has already built a mapping object for it once.
        /// Only the existence of the key is used, not the stored bool value. The first object built
        /// for a key gets firsTime true and later ones get false, even if that first attempt
        /// failed.
        /// </summary>
        private Dictionary<string, bool> _hotelsTypeMappingsRetrieve = new Dictionary<string, bool>();
        /// <summary>
        /// Planning-synchronization counterpart of _hotelsLastMappingsRetrieve, read and written
        /// only by PlanningSynchronizationRetrieve.
        /// </summary>
        private Dictionary<string, DateTime> _hotelsLastPlanningSynchronizationRetrieve = new Dictionary<string, DateTime>();
        /// <summary>
        /// Compared with string equality against HotelChannel.ExportRestrictions in
        /// PMSSynchronizeMappings. Any other value does not qualify the hotel through restrictions
        /// alone; prices or availability must then qualify it.
        /// </summary>
        const string EXPORTRESTRICTIONSTRUE = "1111";
        const string EXPORTRESTRICTIONSFALSE = "0000";
        #endregion
        #region Constructors
        /// <summary>
        /// Leaves every delay at 0, the version strings null and all static configuration
        /// untouched, so the setters must run before use. With zero delays, each throttled method
        /// processes every eligible hotel-channel on every call.
        /// </summary>
        public ExternalChannelCommunication()
        { }
        #endregion
        #region Public Methods
        /// <summary>
        /// Stores the SMTP settings in the static EmailConfiguration and the per-channel copy
        /// addresses in GeneralConfiguration. A later call overwrites every value for all
        /// instances, including with null if null is passed. The full constructor calls this
        /// method, so a separate call only matters after construction or with the parameterless
        /// constructor.
        /// </summary>
        public void SetEmailConfigurations( string email_account, string email_user, string email_pass
                                            , string email_server, bool email_smtpSSL, int email_connTimeOut
                                            , int email_smtpPort, int email_cdoSendUsingPort, int email_cdoBasic
                                            //Mail base
                                            ,string urlMailBase
                                            //Config. email de banco de Hoteles para envío de Copias
                                            ,string hotelEmailCopy                                            
                                            , string expediaEmailCopy
                                            , string bookingEmailCopy
                                            , string synXisEmailCopy
                                            , string bookAssistEmailCopy
                                            , string webBookingEmailCopy
                                            , string eGDSEmailCopy
                                            , string guestCentricEmailCopy
                                            , string pegasusEmailCopy
                                            , string cubilisEmailCopy)
        {
            //--- Configuración de email
            EmailConfiguration.Account = email_account;
            EmailConfiguration.User = email_user;
            EmailConfiguration.Password = email_pass;
            EmailConfiguration.Server = email_server;
            EmailConfiguration.SmtpSSL = email_smtpSSL;
            EmailConfiguration.ConnTimeOut = email_connTimeOut;
            EmailConfiguration.SmtpPort = email_smtpPort;
            EmailConfiguration.CdoSendUsingPort = email_cdoSendUsingPort;
            EmailConfiguration.CdoBasic = email_cdoBasic;

            //Mail base 
            EmailConfiguration.UrlBase = urlMailBase;

            //Config. email de banco de Hoteles para envío de Copias
            WNHCommon.GeneralConfiguration.HotelEmailCopy = hotelEmailCopy;
            // Each channel family gets its own copy address. These are read by the notification
            // code, not by this class.
            GeneralConfiguration.ExpediaEmailCopy = expediaEmailCopy;
            GeneralConfiguration.BookingEmailCopy = bookingEmailCopy;
            GeneralConfiguration.SynXisEmailCopy = synXisEmailCopy;
            GeneralConfiguration.BookAssistEmailCopy = bookAssistEmailCopy;
            GeneralConfiguration.WebBookingEmailCopy = webBookingEmailCopy;
            GeneralConfiguration.EGDSEmailCopy = eGDSEmailCopy;
            GeneralConfiguration.GuestCentricEmailCopy = guestCentricEmailCopy;
            GeneralConfiguration.PegasusEmailCopy = pegasusEmailCopy;
            GeneralConfiguration.CubilisEmailCopy = cubilisEmailCopy;
        }

        /// <summary>
        /// Asignación de parámetros para las llamadas a los servicios de Importación 
        /// Será llamado desde el método "SetAlmeVoPropertyValues" del servicio original "ExternalChannelProxy"
        /// </summary>
        public void SetWSAlmeVoConfigurations(string wsPublicKey, string urlWSServer, int wsTimeOut, int wsAsyncTimeOut, int wsAsyncQuantity)
        {
            // Writes the import service URL, key and both timeouts. The full constructor writes
            // the same GeneralConfiguration members, so whichever of the two runs last decides the
            // values.
            GeneralConfiguration.URLWSServer = urlWSServer;
            GeneralConfiguration.WSPublicKey = wsPublicKey;
            GeneralConfiguration.WSAlmeVoTimeOut = wsTimeOut;
            GeneralConfiguration.WSAsyncTimeOut = wsAsyncTimeOut;
            GeneralConfiguration.WSAsyncQuantity = wsAsyncQuantity;
        }
        /// <summary>
        /// Asignación de parámetros para las llamadas a los servicios de Importación 
        /// Será llamado desde el método "SetAlmeVoPropertyValues" del servicio original "ExternalChannelCloudProxy"
        /// </summary>
        public void SetWSCloudConfigurations(string publicKey, int cloudTimeout)
        {
            // Changes only the cloud timeout and key. The full constructor also sets both,
            // assigning the key after SessionFactory.Initialize.
            GeneralConfiguration.CloudTimeout = cloudTimeout;
            GeneralConfiguration.CloudPublicKey = publicKey;
        }

        /// <summary>
        /// Both values are static on ChannelClassifiersExportDataToChannelBase. They therefore
        /// apply to every derived exporter created afterwards, such as the ones
        /// ExportClassifiersDataToChannels builds.
        /// </summary>
        public void SetChannelClassifiersExportDataToChannelConfiguration(int numberOfRecordsToProcess, int numberOfThreads)
        {
            ChannelClassifiersExportDataToChannelBase.NumberOfRecordsToProcess = numberOfRecordsToProcess;
            ChannelClassifiersExportDataToChannelBase.NumberOfThreads = numberOfThreads;
        }

        /// <summary>
        /// Unlike most setters, this keeps its values on the instance. The interval, country, email
        /// and language feed the two fictitious-request methods; the delay is only stored in the
        /// public field.
        /// </summary>
        public void SetTripAdvisorCheckReviewExpressConfiguration(int tripAdvisorReviewExpressInterval,
            int delayCheckTripAdvisorReviewExpress,
            string tripAdvisorReviewExpressCountry,
            string tripAdvisorReviewExpressEmail,
            string tripAdvisorReviewExpressLanguage)
        {
            TripAdvisorReviewExpressInterval = tripAdvisorReviewExpressInterval;
            DelayCheckTripAdvisorReviewExpress = delayCheckTripAdvisorReviewExpress;
            TripAdvisorReviewExpressCountry = tripAdvisorReviewExpressCountry;
            TripAdvisorReviewExpressEmail = tripAdvisorReviewExpressEmail;
            TripAdvisorReviewExpressLanguage = tripAdvisorReviewExpressLanguage;
        }

        /// <summary>
        /// Writes the review-express endpoints, the mapping file path and the FTP login into static
        /// members of CHN_TripAdvisor. Every CHN_TripAdvisor instance sees these values, including
        /// the ones built by the export and mapping methods below.
        /// </summary>
        public void SetTripAdvisorReviewExpressConfiguration(string tripAdvisorReviewExpressKey,
            string urlReviewExpress,
            string urlReviewExpressOptIn,
            string tripAdvisorLocationIdTestes,
            string TripAdvisorMappingFilePath,
            //Parámetros conexión FTP
            string tripAdvisorFTP,
            string tripAdvisorFTPUsername,
            string tripAdvisorFTPPassword,
            string tripAdvisorRemoteDirectortyFTP)
        {
            CHN_TripAdvisor.TripAdvisorReviewExpressKey = tripAdvisorReviewExpressKey;
            CHN_TripAdvisor.UrlReviewExpress = urlReviewExpress;
            CHN_TripAdvisor.TripAdvisorLocationIdTestes = tripAdvisorLocationIdTestes;
            CHN_TripAdvisor.UrlReviewExpressOptIn = urlReviewExpressOptIn;
            CHN_TripAdvisor.TripAdvisorFilePath = TripAdvisorMappingFilePath;

            //Configuración de parámetros conexión FTP
            CHN_TripAdvisor.TripAdvisorFTP = tripAdvisorFTP;
            CHN_TripAdvisor.TripAdvisorFTPUsername = tripAdvisorFTPUsername;
            CHN_TripAdvisor.TripAdvisorFTPPassword = tripAdvisorFTPPassword;
            CHN_TripAdvisor.TripAdvisorRemoteDirectortyFTP = tripAdvisorRemoteDirectortyFTP;
        }

        /// <summary>
        /// Stores the history-move batch size read by MoveAllExportToHistory, together with the
        /// history-clear delay.
        /// </summary>
        public void SetExportRequestLogConfigurations(int delayClearAllExportToHistoryByDate,
            int hotelChannelCountOnExportRequestToHistory)
        {
            HotelChannelCountOnExportRequestToHistory = hotelChannelCountOnExportRequestToHistory;
            DelayClearAllExportToHistoryByDate = delayClearAllExportToHistoryByDate;
        }

        /// <summary>
        /// Two overloads exist. This one also replaces OracleFullName; the single-argument one
        /// changes only the connection string and keeps the stored name.
        /// </summary>
        public void SetDatabaseConfigurations(string oracleFullName, string connectionString)
        {
            GeneralConfiguration.OracleFullName = oracleFullName;
            GeneralConfiguration.WNHOracleConnectionString = connectionString;
        }
        public void SetDatabaseConfigurations(string connectionString)
        {
            GeneralConfiguration.WNHOracleConnectionString = connectionString;
        }

        /// <summary>
        /// Also called by the full constructor. PlanningSynchronizationRetrieve reads both fields
        /// on every call, so new values apply from its next run.
        /// </summary>
        public void SetPlaningSinchronizationDelays(int delaySecCheckPlanningSynchronization, int delaySecSendEmailWhenPlanningSynchronizationFail)
        {
            DelaySecCheckPlanningSynchronization = delaySecCheckPlanningSynchronization;
            DelaySecSendEmailWhenPlanningSynchronizationFail = delaySecSendEmailWhenPlanningSynchronizationFail;
        }

        /// <summary>
        /// Also called by the full constructor. MappingsRetrieve reads both fields on every call,
        /// so new values apply from its next run without resetting the stored times.
        /// </summary>
        public void SetRetrieveMappingsDelays(int delaySecCheckChannelsMappings, int delaySecSendEmailWhenMappingsFail)
        {
            DelaySecCheckChannelsMappings = delaySecCheckChannelsMappings;
            DelaySecSendEmailWhenMappingsFail = delaySecSendEmailWhenMappingsFail;
        }

        /// <summary>
        /// Sets the same timeout on both export classes named here, so they cannot be given
        /// different values through this class.
        /// </summary>
        public void SetOmnibeesExportTimeout(int timeout)
        {
            CHN_OmnibeesExportPMSData1.ExternalTimeOut = timeout;
            CHN_OmnibeesExportPMSData.ExternalTimeOut = timeout;
        }

        public void SetEGDSUrlsConsultPrices(string urlEGDSConsultPrices)
        {
            CHN_EGDSPriceRequest.UrlEGDSPriceRequest = urlEGDSConsultPrices;
        }

        /// <summary>
        /// The single user, password and system id are copied to both the import and the export
        /// class, so the two hold identical identity values. The timeout and the retry default go
        /// to the export class only.
        /// </summary>
        public void SetPegasusUrlsConfiguration(string urlPegasusGetReservations, string urlPegasusReservationResponse, string urlPegasusSendExportData, string pegasusUser, string pegasusPassword, string pegasusSystemID, int timeOut, int maxExportCommunicationRetryDefault)
        {
            CHN_PegasusImport.UrlPegasusGetReservations = urlPegasusGetReservations;
            CHN_PegasusImport.UrlPegasusReservationResponse = urlPegasusReservationResponse;
            CHN_PegasusImport.FixUserComunication = pegasusUser;
            CHN_PegasusImport.FixPasswordComunication = pegasusPassword;
            CHN_PegasusImport.SystemIDComunication = pegasusSystemID;

            CHN_PegasusExportPMSData.UrlPegasusSendExportData = urlPegasusSendExportData;
            CHN_PegasusExportPMSData.FixUserComunication = pegasusUser;
            CHN_PegasusExportPMSData.FixPasswordComunication = pegasusPassword;
            CHN_PegasusExportPMSData.SystemIDComunication = pegasusSystemID;
            CHN_PegasusExportPMSData.ExternalTimeOut = timeOut;
            CHN_PegasusExportPMSData.MaxExportCommunicationRetryDefault = maxExportCommunicationRetryDefault;
        }
        /// <summary>
        /// Shorter overload used by the full constructor. Only the two import URLs change; the
        /// export URL, credentials, timeout and retry default keep whatever an earlier call stored.
        /// </summary>
        public void SetPegasusUrlsConfiguration(string urlPegasusGetReservations, string urlPegasusReservationResponse)
        {
            CHN_PegasusImport.UrlPegasusGetReservations = urlPegasusGetReservations;
            CHN_PegasusImport.UrlPegasusReservationResponse = urlPegasusReservationResponse;
        }
        
        /// <summary>
        /// Stores the get, reservation-confirmation and cancellation-confirmation URLs as statics
        /// on CHN_WebBookingImport.
        /// </summary>
        public void SetWebBookingUrlsConfiguration(string urlWebBookingGetReservations, string urlWebBookingReservationsConfirmation, string urlWebBookingSendExportData, string urlWebBookingCancelationsConfirmation)
        {
            CHN_WebBookingImport.UrlWebBookingGetReservations = urlWebBookingGetReservations;
            CHN_WebBookingImport.UrlWebBookingSendReservationsConfirmation = urlWebBookingReservationsConfirmation;
            CHN_WebBookingImport.UrlWebBookingSendCancelationsConfirmation = urlWebBookingCancelationsConfirmation;
        }

        /// <summary>
        /// Spreads the push and pull user codes across the export, classifier-import and 2014B
        /// classes. The URLs and the two day-count limits each go to exactly one class.
        /// </summary>
        public void SetOmnibeesUrlsConfiguration(string urlOmnibeesGetReservations, string urlOmnibeesConfirmReservations, string urlOmnibeesExportData, string urlOmnibeesGetClassifiers, int maxOmnibeesAvailabilityPeriodDaysCount, int maxOmnibeesPricePeriodDaysCount, string omnibeesUserCodePush, string omnibeesUserCodePull)
        {
            CHN_OmnibeesExportPMSData1.UrlOmnibeesSendExportDataDefault = urlOmnibeesExportData;
            CHN_OmnibeesExportPMSData1.MaxAvailabilityPeriodDaysCount = maxOmnibeesAvailabilityPeriodDaysCount;
            CHN_OmnibeesExportPMSData1.MaxPricePeriodDaysCount = maxOmnibeesPricePeriodDaysCount;
            CHN_OmnibeesExportPMSData1.OmnibeesUserCodePullDefault = omnibeesUserCodePull;
            CHN_OmnibeesExportPMSData1.OmnibeesUserCodePushDefault = omnibeesUserCodePush;

            CHN_OmnibeesImportClassifiers1.UrlOmnibeesGetClassifiersDefault = urlOmnibeesGetClassifiers;
            CHN_OmnibeesImportClassifiers1.OmnibeesUserCodePullDefault = omnibeesUserCodePull;
            CHN_OmnibeesImportClassifiers1.OmnibeesUserCodePushDefault = omnibeesUserCodePush;

            CHN_Omnibees2014Pull.UrlOmnibeesGetReservationsDefault = urlOmnibeesGetReservations;
            CHN_Omnibees2014Pull.UrlOmnibeesConfirmReservationsDefault = urlOmnibeesConfirmReservations;
            //Omnibees 2014B-HTNG
            CHN_Omnibees2014B.OmnibeesUserCodePullDefault = omnibeesUserCodePull;
            CHN_Omnibees2014B.OmnibeesUserCodePushDefault = omnibeesUserCodePush;
        }

        /// <summary>
        /// Every value comes in a 2WD and a RoomCloud form. User and password reach all three
        /// classes, the API keys reach only the import and classifier classes, and the URLs,
        /// timeouts and element-count limits reach only the class that matches their name.
        /// </summary>
        public void SetParityRateConfiguration(string urlParityRateGetReservations2WD, string urlParityRateGetReservationsRoomCloud, string urlParityRateConfirmReservations2WD, string urlParityRateConfirmReservationsRoomCloud, string urlParityRateGetClassifiers2WD, string urlParityRateGetClassifiersRoomCloud, string parityRateUser2WD, string parityRateUserRoomCloud, string parityRatePassword2WD, string parityRatePasswordRoomCloud, string parityRateKey2WD, string parityRateKeyRoomCloud, string urlParityRateExportDataDefault2WD, string urlParityRateExportDataDefaultRoomCloud, int parityRateExportAvailabilityTimeOut, int parityRateExportPriceTimeOut, int maxParityRateMessageAvailabilityElementCount, int maxParityRateMessagePriceElementCount)
        {
            CHN_ParityRateImport.UrlParityRateGetReservationsDefault2WD = urlParityRateGetReservations2WD;
            CHN_ParityRateImport.UrlParityRateGetReservationsDefaultRoomCloud = urlParityRateGetReservationsRoomCloud;
            CHN_ParityRateImport.UrlParityRateConfirmReservationsDefault2WD = urlParityRateConfirmReservations2WD;
            CHN_ParityRateImport.UrlParityRateConfirmReservationsDefaultRoomCloud = urlParityRateConfirmReservationsRoomCloud;
            CHN_ParityRateImport.FixUserComunication2WD = parityRateUser2WD;
            CHN_ParityRateImport.FixUserComunicationRoomCloud = parityRateUserRoomCloud;
            CHN_ParityRateImport.FixPasswordComunication2WD = parityRatePassword2WD;
            CHN_ParityRateImport.FixPasswordComunicationRoomCloud = parityRatePasswordRoomCloud;
            CHN_ParityRateImport.ApiKeyDefault2WD = parityRateKey2WD;
            CHN_ParityRateImport.ApiKeyDefaultRoomCloud = parityRateKeyRoomCloud;

            CHN_ParityRateImportClassifiers.UrlParityRateGetClassifiersDefault2WD = urlParityRateGetClassifiers2WD;
            CHN_ParityRateImportClassifiers.UrlParityRateGetClassifiersDefaultRoomCloud = urlParityRateGetClassifiersRoomCloud;
            CHN_ParityRateImportClassifiers.FixUserComunication2WD = parityRateUser2WD;
            CHN_ParityRateImportClassifiers.FixUserComunicationRoomCloud = parityRateUserRoomCloud;
            CHN_ParityRateImportClassifiers.FixPasswordComunication2WD = parityRatePassword2WD;
            CHN_ParityRateImportClassifiers.FixPasswordComunicationRoomCloud = parityRatePasswordRoomCloud;
            CHN_ParityRateImportClassifiers.ApiKeyDefault2WD = parityRateKey2WD;
            CHN_ParityRateImportClassifiers.ApiKeyDefaultRoomCloud = parityRateKeyRoomCloud;
            
            CHN_ParityRateExportPMSData.FixPasswordComunication2WD = parityRatePassword2WD;
            CHN_ParityRateExportPMSData.FixPasswordComunicationRoomCloud = parityRatePasswordRoomCloud;
            CHN_ParityRateExportPMSData.FixUserComunication2WD = parityRateUser2WD;
            CHN_ParityRateExportPMSData.FixUserComunicationRoomCloud = parityRateUserRoomCloud;
            CHN_ParityRateExportPMSData.UrlParityRateExportDataDefault2WD = urlParityRateExportDataDefault2WD;
            CHN_ParityRateExportPMSData.UrlParityRateExportDataDefaultRoomCloud = urlParityRateExportDataDefaultRoomCloud;
            CHN_ParityRateExportPMSData.ExternalAvailabilityTimeOutDefault = parityRateExportAvailabilityTimeOut;
            CHN_ParityRateExportPMSData.MaxParityRateMessageAvailabilityElementCount = maxParityRateMessageAvailabilityElementCount;
            CHN_ParityRateExportPMSData.ExternalPricesTimeOutDefault = parityRateExportPriceTimeOut;
            CHN_ParityRateExportPMSData.MaxParityRateMessagePriceElementCount = maxParityRateMessagePriceElementCount;
        }

        /// <summary>
        /// Export URLs and the timeout go to CHN_TravelClickExportData, and the
        /// reservation-response URLs go to CHN_TravelClickPushAsync. All are static and shared by
        /// every instance of those classes.
        /// </summary>
        public void SetTravelClickConfiguration(string urlTravelClickSendExport, string urlTravelClickSendExportAction, string urlTravelClickExportReply,
                                                string urlTravelClickResponseReservationReply, string urlTravelClickResponseReservationAction, string urlTravelClickResponseReservationDefault,
                                                int timeOut)
        {
            CHN_TravelClickExportData.UrlTravelClickSendExportDefault = urlTravelClickSendExport;
            CHN_TravelClickExportData.UrlTravelClickSendExportActionDefault = urlTravelClickSendExportAction;
            CHN_TravelClickExportData.UrlTravelClickExportReplyDefault = urlTravelClickExportReply;

            CHN_TravelClickPushAsync.UrlTravelClickResponseReservationReplyDefault = urlTravelClickResponseReservationReply;
            CHN_TravelClickPushAsync.UrlTravelClickResponseReservationActionDefault = urlTravelClickResponseReservationAction;
            CHN_TravelClickPushAsync.UrlTravelClickResponseReservationDefault = urlTravelClickResponseReservationDefault;
            
            CHN_TravelClickExportData.ExternalTimeOut = timeOut;
        }

        /// <summary>
        /// Replaces the label and version passed to channel objects created after this call.
        /// Objects built before keep the strings they received.
        /// </summary>
        public void SetVersion(string lblVersion, string version)
        {
            LblVersion = lblVersion;
            Version = version;
        }

        /// <summary>
        /// Initialises everything in one call: instance delays first, then email, import settings,
        /// culture, a subset of channel URLs, and finally the database session factory. Only part
        /// of the channel configuration is set here. The remaining Set... methods are still needed
        /// for the other channels, and for the TripAdvisor and history settings.
        /// </summary>
        public ExternalChannelCommunication(
            string lblVersion, string version
            , int delaySecCheckNHReq, int delaySecCheckIDSBook, int delaySecCheckIDSBookWhenFail, int delaySecSendEmailWhenFail, int delaySecClientSendEmailWhenFail, int delaySecCheckChannelsMappings, int delaySecSendEmailWhenMappingsFail
            , int delaySecCheckPlanningSynchronization, int delaySecSendEmailWhenPlanningSynchronizationFail
            , string email_account, string email_user, string email_pass
            , string email_server, bool email_smtpSSL, int email_connTimeOut
            , int email_smtpPort, int email_cdoSendUsingPort, int email_cdoBasic
            , string urlMailBase, string wsPublicKey, double daysToExport, string hotelEmailCopy
            , string expediaEmailCopy
            , string bookingEmailCopy
            , string synXisEmailCopy
            , string bookAssistEmailCopy
            , string webBookingEmailCopy
            , string eGDSEmailCopy
            , string guestCentricEmailCopy
            , string pegasusEmailCopy
            , string cubilisEmailCopy
            , string oracleFullName, string connectionString
            , string urlWSServer, int wsAlmeVoTimeOut, int wsAlmeVoAsyncTimeOut, string logFile, bool writeLog, bool saveDateTimeInformation, string loadFile
            , string BookAssistCallerId, string BookassistHotelReservationOTAInterface, string BookassistHotelInventoryInterface
            , string urlExpediaBR, string urlExpediaAR, string urlExpediaBC
            , string urlWebBookingGetReservations, string urlWebBookingReservationsConfirmation, string urlWebBookingSendExportData, string urlWebBookingCancelationsConfirmation
            , string urlEGDSGetReservations, string urlEGDSSendReservationsConfirmation, string urlEGDSSendModifyConfirmation, string urlEGDSSendCancelationsConfirmation,
            string urlEGDSSendExportClassifiers
            , string urlEGDSGetMappings, string urlEGDSMappingsConfirmation, string urlEGDSExportAvailability, string urlEGDSExportPrices
            , string urlEGDSConsultPrices
            , string urlGuestCentricReservations, string urlGuestCentricExportData, string urlGuestCentricGetClassifiers
            , string guestCentricKey, int guestCentricMessageAvailabilityElementCount
            , string urlPegasusGetReservations, string urlPegasusReservationResponse
            , int cloudTimeout, string cloudClassifiersPublicKey
            , string urlCubilisGetReservations, string urlCubilisSendExportData, string urlCubilisGetClassifiers
            , int maxEGDSMessageAvailabilityElementCount, int maxEGDSMessagePriceElementCount
            , int maxExpediaMessageElementCount, int expediaExportTimeOut
            , string urlExpediaPARR
            , int wsAsyncQuantity
            , int maxEGDSAvailabilityPeriodDaysCount, int maxEGDSPricePeriodDaysCount, int maxEGDSExportCommunicationRetryDefault, int egdsAsyncExportQuantityDefault,
            double daysToReservationImport
            , int maxExpediaAvailabilityPeriodDaysCount, int expediaExportCommunicationRetry, int ExpediaAsyncQuantity
            )
            
        {
            this.LblVersion = lblVersion;
            this.Version = version;
            DelaySecCheckNHReq = delaySecCheckNHReq;
            DelaySecCheckIDSBook = delaySecCheckIDSBook;
            DelaySecCheckIDSBookWhenFail = delaySecCheckIDSBookWhenFail;
            DelaySecClientSendEmailWhenFail = delaySecClientSendEmailWhenFail;
            // Goes through the public setters, so construction and later reconfiguration write the
            // same fields in the same way.
            SetRetrieveMappingsDelays(delaySecCheckChannelsMappings, delaySecSendEmailWhenMappingsFail);
            SetPlaningSinchronizationDelays(delaySecCheckPlanningSynchronization, delaySecSendEmailWhenPlanningSynchronizationFail);

            //Configuración de email
            SetEmailConfigurations(email_account, email_user, email_pass
                , email_server, email_smtpSSL, email_connTimeOut
                , email_smtpPort, email_cdoSendUsingPort, email_cdoBasic
                , urlMailBase, hotelEmailCopy
                , expediaEmailCopy
                , bookingEmailCopy
                , synXisEmailCopy
                , bookAssistEmailCopy
                , webBookingEmailCopy
                , eGDSEmailCopy
                , guestCentricEmailCopy
                , pegasusEmailCopy
                , cubilisEmailCopy);
            
            //Importación
            GeneralConfiguration.WSPublicKey = wsPublicKey;
            // DaysToExport and DaysToReservationImport are set only here; no setter in this class
            // changes them afterwards.
            GeneralConfiguration.DaysToExport = daysToExport;
            GeneralConfiguration.DaysToReservationImport = daysToReservationImport;
            GeneralConfiguration.OracleFullName = oracleFullName;
            GeneralConfiguration.WNHOracleConnectionString = connectionString;
            GeneralConfiguration.URLWSServer = urlWSServer;
            GeneralConfiguration.WSAlmeVoTimeOut = wsAlmeVoTimeOut;
            GeneralConfiguration.WSAsyncQuantity = wsAsyncQuantity;
            GeneralConfiguration.WSAsyncTimeOut = wsAlmeVoAsyncTimeOut;
            // Logged after assignment, so the trace shows the value GeneralConfiguration actually
            // holds.
            CommonTraceLog.GeneralLog.TraceVerbose(string.Format("GeneralConfiguration.WSAlmeVoTimeOut: {0}", GeneralConfiguration.WSAlmeVoTimeOut.ToString()));
            GeneralConfiguration.LoadFile = loadFile;

            //Exportación e Importación
            CommonCulture.AlternateCulture.NumberDecimalSeparator = ".";
            // AlternateCulture is reached through the type name and modified in place. Its decimal
            // separator becomes "." for every later user in the process, whatever the machine
            // locale.
            CommonCulture.AlternateCulture.PerMilleSymbol = "";

            SetWebBookingUrlsConfiguration(urlWebBookingGetReservations,
                                            urlWebBookingReservationsConfirmation,
                                            urlWebBookingSendExportData,
                                            urlWebBookingCancelationsConfirmation);

            SetEGDSUrlsConsultPrices(urlEGDSConsultPrices);

            SetPegasusUrlsConfiguration(urlPegasusGetReservations, urlPegasusReservationResponse); 

            // The cloud timeout is stored before the session factory starts, and the cloud key
            // only after it. If Initialize throws, the constructor fails and the key stays unset.
            GeneralConfiguration.CloudTimeout = cloudTimeout;

            //Obtenemos el Schema de base de datos actual
            Data.SessionFactory.Initialize();

            GeneralConfiguration.CloudPublicKey = cloudClassifiersPublicKey;
        }


        /// <summary>
        /// Obtener la versión de la BBDD
        /// </summary>
        public string GetDatabaseVersion()
        {
            // Builds a new data-access object per call and returns its version text unchanged.
            // Exceptions are not caught here.
            ChannelConfigurationDefault dataAccess = new ChannelConfigurationDefault();

            string databaseVersion = dataAccess.GetDatabaseVersion();

            return databaseVersion;
        }

        /// <summary>
        /// Per-hotel keep-alive for review express. It covers each active TripAdvisor hotel-channel
        /// with review express on and a type other than None. When the data layer reports no
        /// activity within TripAdvisorReviewExpressInterval for that hotel-channel, one fictitious
        /// Insert request bound to its relation code is stored.
        /// </summary>
        public void CheckTripAdvisorReviewExpressOldVersion(DateTime dateTimeNow)
        {
            List<HotelChannel> listActiveHotels = new List<HotelChannel>();
            try
            {
                // A failure loading hotels is logged and leaves the list empty, so the loop below
                // does nothing. Exceptions raised inside the loop are not caught here and reach
                // the caller.
                listActiveHotels = HotelChannel.GetActiveHotels();

                CommonTraceLog.GeneralLog.TraceVerbose("Hotel-Channels activos: {0}", listActiveHotels.Count);
            }
            catch (Exception ex)
            {
                CommonTraceLog.GeneralLog.TraceError("Error leyendo hotel-channels", ex);
            }

            CWNHExportedReviewExpress dataAccess = new CWNHExportedReviewExpress();
            string fixedReservationCode = string.Empty;
            foreach (HotelChannel currentHotelChannel in listActiveHotels.Where(x => x.ChannelType == EChannelType.TripAdvisor
                                                                  && x.ReviewExpress == true
                                                                  && x.ReviewExpressType != EReviewExpressType.None))
            {
                CommonTraceLog.GeneralLog.TraceVerbose("Chequear si ha tenido actividad el hotel-channel: {0}", currentHotelChannel.HotelChannelRelationCode.Value.ToHex());

                /*Si tiene actividad se pasa de largo.
                //Si no tiene actividad se le envia una petición ficticia*/
                if (dataAccess.CheckReviewExpressWithoutActivity(TripAdvisorReviewExpressInterval, currentHotelChannel.HotelChannelRelationCode.Value))
                {
                    //inserción de pedido de exportación falso 
                    fixedReservationCode = Guid.NewGuid().ToHex();
                    // The same hex Guid becomes both reservation code and reservation identifier.
                    // RequestId gets a separate Guid prefixed with "FIXED". The stay runs from
                    // midnight of dateTimeNow to midnight of the next day, so a call at 15:30 on
                    // day D gives D 00:00 to D+1 00:00.
                    CommonTraceLog.GeneralLog.TraceVerbose("Insertar pedido de exportación ficticio para la reserva {0}", fixedReservationCode);

                    List<ReviewExpressRequest> exportList = new List<ReviewExpressRequest>();
                    exportList.Add(
                        new ReviewExpressRequest()
                        {
                            Action = EReviewExpressAction.Insert,
                            Country = this.TripAdvisorReviewExpressCountry,
                            Language = this.TripAdvisorReviewExpressLanguage,
                            GuestEmail = this.TripAdvisorReviewExpressEmail,
                            EndDate = dateTimeNow.Date.AddDays(1),
                            StardDate = dateTimeNow.Date,
                            ReservationCode = fixedReservationCode,
                            ReservationIdentifier = fixedReservationCode,
                            ReservationType = EReviewExpressReservationType.PMS,
                            HotelChannelId = currentHotelChannel.HotelChannelRelationCode.Value,
                            RequestId = "FIXED" + Guid.NewGuid().ToHex(),
                            RequestStatus = EReviewExpressStatus.Pending
                        });

                    // Stores a one-element list per inactive hotel-channel, using dateTimeNow as
                    // the insert time.
                    dataAccess.InsertReviewExpressRequest(exportList, dateTimeNow);
                }


            }
        }

        /// <summary>
        /// Process-wide keep-alive: one inactivity check across all hotels and at most one
        /// fictitious request per call. The request has no HotelChannelId, unlike the per-hotel
        /// variant. Every error, including insert failures, is logged and swallowed.
        /// </summary>
        public void CheckTripAdvisorReviewExpress(DateTime dateTimeNow)
        {
            try
            {
                CWNHExportedReviewExpress dataAccess = new CWNHExportedReviewExpress();
                string fixedReservationCode = string.Empty;

                CommonTraceLog.GeneralLog.TraceVerbose("Chequear si ha tenido actividad el review express: {0}", "all hotels");

                // True from the data layer means no activity was seen within the interval; only
                // then is a request created.
                if (dataAccess.CheckReviewExpressWithoutActivityAll(TripAdvisorReviewExpressInterval))
                {
                    //inserción de pedido de exportación falso 
                    fixedReservationCode = Guid.NewGuid().ToHex();
                    CommonTraceLog.GeneralLog.TraceVerbose("Insertar pedido de exportación ficticio para la reserva {0}", fixedReservationCode);

                    List<ReviewExpressRequest> exportList = new List<ReviewExpressRequest>();
                    exportList.Add(
                        new ReviewExpressRequest()
                        {
                            Action = EReviewExpressAction.Insert,
                            Country = this.TripAdvisorReviewExpressCountry,
                            Language = this.TripAdvisorReviewExpressLanguage,
                            GuestEmail = this.TripAdvisorReviewExpressEmail,
                            EndDate = dateTimeNow.Date.AddDays(1),
                            StardDate = dateTimeNow.Date,
                            ReservationCode = fixedReservationCode,
                            ReservationIdentifier = fixedReservationCode,
                            ReservationType = EReviewExpressReservationType.PMS,
                            RequestId = "FIXED" + Guid.NewGuid().ToHex(),
                            RequestStatus = EReviewExpressStatus.Pending
                        });

                    dataAccess.InsertReviewExpressRequest(exportList, dateTimeNow);
                }
            }
            catch (Exception ex)
            {
                CommonTraceLog.GeneralLog.TraceError("CheckTripAdvisorReviewExpress Exception: ", ex);
            }
        }

        /// <summary>
        /// Exports pending review-express requests grouped first by hotel-channel Guid, then by
        /// action. Only hotel-channels that exist and are active are exported; requests for others
        /// are left as they are. A null result from the data layer means nothing is pending.
        /// </summary>
        public void ExportTripAdvisorReviewExpress(DateTime dateTimeNow)
        {
            CommonTraceLog.GeneralLog.TraceVerbose("Procesar pedido de ReviewExpress");
            try
            {
                CWNHExportedReviewExpress dataAccess = new CWNHExportedReviewExpress();
                Dictionary<Guid, Dictionary<EReviewExpressAction, List<ReviewExpressRequest>>> reviewExpressDataList = dataAccess.GetDataToExport(dateTimeNow, EReviewExpressStatus.Pending);

                if (reviewExpressDataList != null)
                {
                    try
                    {
                        CommonTraceLog.GeneralLog.TraceVerbose("Existen pedidos de exportacion ReviewExpress: {0}", reviewExpressDataList.Count);
                        HotelChannel hotelChannelData = null;
                        CHN_TripAdvisor trip = null;
                        // A failure on one hotel-channel aborts the remaining ones. The catch
                        // blocks then set the state of the whole fetched batch, including
                        // hotel-channels already exported in this pass.
                        foreach (var currentHotel in reviewExpressDataList)
                        {
                            hotelChannelData = HotelChannel.GetByHotelChannelCode(currentHotel.Key);
                            if (hotelChannelData != null && hotelChannelData.Active)
                            {
                                trip = new CHN_TripAdvisor(hotelChannelData, dateTimeNow, currentHotel.Value);

                                trip.ExportReviewExpress();
                            }
                        }
                    }
                    catch (ExportProcessException exportProcessEx)
                    {
                        // Rule errors close the whole batch as Fail and store the exception
                        // message. Any other error sets the batch back to Pending with no message,
                        // so a later run can select it again.
                        CommonTraceLog.GeneralLog.TraceError("Error de reglas: da como terminado el proceso e informa del error el pedido se da como tratado (estado fail y fecha)", exportProcessEx);
                        dataAccess.SetExportProcessState(reviewExpressDataList, dateTimeNow, EReviewExpressStatus.Fail, exportProcessEx.Message);
                    }
                    catch (Exception ex)
                    {
                        CommonTraceLog.GeneralLog.TraceError("otro tipo de error: pone el proceso como pendiente e informa del error estado pendiente y fecha", ex);
                        dataAccess.SetExportProcessState(reviewExpressDataList, dateTimeNow, EReviewExpressStatus.Pending, string.Empty);
                    }
                }
            }
            catch (Exception ex)
            {
                CommonTraceLog.GeneralLog.TraceError("ExportTripAdvisorReviewExpress Exception: ", ex);
            }
        }

        /// <summary>
        /// Returns whatever CHN_TripAdvisor.UpdateReviewExpressMappings reports. Any exception is
        /// logged and yields false, so false covers both a false result and a failure.
        /// </summary>
        public bool UpdateTripAdvisorReviewExpressMappings(DateTime dateTimeNow)
        {
            bool reviewExpressMappingsUpdated = false;

            CommonTraceLog.GeneralLog.TraceVerbose("UpdateTripAdvisorReviewExpressMappings");
            try
            {
                CHN_TripAdvisor trip = null;
                trip = new CHN_TripAdvisor(dateTimeNow);
                reviewExpressMappingsUpdated = trip.UpdateReviewExpressMappings();
            }
            catch (Exception ex)
            {
                reviewExpressMappingsUpdated = false;
                CommonTraceLog.GeneralLog.TraceError("UpdateTripAdvisorReviewExpressMappings Exception: ", ex);
            }
            return reviewExpressMappingsUpdated;
        }
        /// <summary>
        /// Exports the fictitious review-express requests as one batch keyed only by action, using
        /// the CHN_TripAdvisor constructor that takes no HotelChannel. Error states are set the
        /// same way as in ExportTripAdvisorReviewExpress: Fail with the message for rule errors,
        /// Pending otherwise.
        /// </summary>
        public void ExportTripAdvisorReviewExpressFictitious(DateTime dateTimeNow)
        {
            CommonTraceLog.GeneralLog.TraceVerbose("Procesar pedido de ReviewExpress Fictitious");
            try
            {
                CWNHExportedReviewExpress dataAccess = new CWNHExportedReviewExpress();
                Dictionary<EReviewExpressAction, List<ReviewExpressRequest>> reviewExpressDataList = dataAccess.GetFictitiousDataToExport(dateTimeNow, EReviewExpressStatus.Pending);

                if (reviewExpressDataList != null)
                {
                    try
                    {
                        CommonTraceLog.GeneralLog.TraceVerbose("Existen pedidos de exportacion ReviewExpress ficticios: {0}", reviewExpressDataList.Count);
                        CHN_TripAdvisor trip = null;
                        trip = new CHN_TripAdvisor(dateTimeNow, reviewExpressDataList);

                        trip.ExportReviewExpress();
                    }
                    catch (ExportProcessException exportProcessEx)
                    {
                        CommonTraceLog.GeneralLog.TraceError("Error de reglas: da como terminado el proceso e informa del error el pedido se da como tratado (estado fail y fecha)", exportProcessEx);
                        dataAccess.SetExportProcessState(reviewExpressDataList, dateTimeNow, EReviewExpressStatus.Fail, exportProcessEx.Message);
                    }
                    catch (Exception ex)
                    {
                        CommonTraceLog.GeneralLog.TraceError("otro tipo de error: pone el proceso como pendiente e informa del error estado pendiente y fecha", ex);
                        dataAccess.SetExportProcessState(reviewExpressDataList, dateTimeNow, EReviewExpressStatus.Pending, string.Empty);
                    }
                }
            }
            catch (Exception ex)
            {
                CommonTraceLog.GeneralLog.TraceError("ExportTripAdvisorReviewExpressFictitious Exception: ", ex);
            }
        }

        /// <summary>
        /// Handles at most one classifier export request per call, since GetDataToExport returns a
        /// single request for this service identifier or null. The request ends finished,
        /// NotConfigured, Fail or Pending depending on the path. Fail and Pending also produce an
        /// error email naming the hotel when it was loaded.
        /// </summary>
        public void ExportClassifiers(DateTime dateTimeNow, string serviceIdentifier)
        {
            CommonTraceLog.GeneralLog.TraceVerbose("Procesar pedido de exportacion de clasificadores");
            CommonTraceLog.GeneralLog.TraceVerbose("ExportClassifiers serviceIdentifier: " + serviceIdentifier);
            CWNHExportedClassifiers dataAccess = new CWNHExportedClassifiers();

            ClassifierExportRequest classifierExportRequest = null;
            ExternalChannel.Data.Hotel hotelData = null;

            //Buscar si hay que exportar algún pedido de exportación en estado pendiente y exportarlo
            //el método por debajo solo traerá los registros de la bbdd si hay algo modificado
            try
            {
                // Status None is the filter passed to the data layer, which decides which stored
                // requests that selects.
                classifierExportRequest = dataAccess.GetDataToExport(dateTimeNow, EExportRequestStatus.None, serviceIdentifier);

                if (classifierExportRequest != null)
                {
                    try
                    {
                        CommonTraceLog.GeneralLog.TraceVerbose("Existe pedido de exportacion ClassifierExportRequestID: {0}", classifierExportRequest.ClassifierExportRequestCode.ToHex());
                        // ExportData false closes the request as NotConfigured without touching
                        // any channel.
                        if (classifierExportRequest.ExportData)
                        {
                            // The hotel is loaded before any channel work so the error emails in
                            // the catch blocks can name it. If the failure happens before this
                            // line, they receive null.
                            hotelData = ExternalChannel.Data.Hotel.GetById(classifierExportRequest.HotelId);

                            // With no classifier details the channel loop is skipped, but the
                            // request is still marked finished below.
                            if (classifierExportRequest.ClassifiersDetail != null && classifierExportRequest.ClassifiersDetail.Length > 0)
                            {
                                // ExportDetails is keyed by hotel-channel code. Channels that are
                                // missing, inactive or not flagged ExportClassifiers are skipped
                                // without logging.
                                foreach (var currentChannel in classifierExportRequest.ExportDetails)
                                {
                                    ChannelClassifiersExportBase classifierExportNotification = null;
                                    HotelChannel chnHotelChannel = HotelChannel.GetByHotelChannelCode(currentChannel.Key);

                                    if (chnHotelChannel != null && chnHotelChannel.Active && chnHotelChannel.ExportClassifiers)
                                    {
                                        ChannelConfigurationDefault chnDefaultConfigs = ChannelConfigurationDefault.GetConfigurationByChannelType(chnHotelChannel.ChannelType);
                                        EErrorGlobal error = EErrorGlobal.None;

                                        if (error == EErrorGlobal.None)
                                        {
                                            // Four channel types have exporters; any other leaves
                                            // classifierExportNotification null and that channel
                                            // is skipped. Each branch builds the base class and
                                            // then replaces it. The Cloud test reads the
                                            // hotel-channel's HotelType, while the HTML5 test
                                            // reads the request's HotelType.
                                            if (chnHotelChannel.ChannelType == EChannelType.EGDS)
                                            {
                                                classifierExportNotification = new CHN_EGDSClassifiersExport(chnHotelChannel, chnDefaultConfigs, dateTimeNow);
                                                if (chnHotelChannel.HotelType == EHotelType.AlmeVoCloudPMS)
                                                    classifierExportNotification = new CHN_EGDSClassifiersExportCloud(chnHotelChannel, chnDefaultConfigs, dateTimeNow);
                                                else if (classifierExportRequest.HotelType == EHotelType.AlmeVoHTML5)
                                                    classifierExportNotification = new CHN_EGDSClassifiersExportHTML5(chnHotelChannel, chnDefaultConfigs, dateTimeNow);
                                            }
                                            else if (chnHotelChannel.ChannelType == EChannelType.Iberostar)
                                            {
                                                classifierExportNotification = new CHN_IberostarClassifiersExport(chnHotelChannel, chnDefaultConfigs, dateTimeNow);
                                                if (chnHotelChannel.HotelType == EHotelType.AlmeVoCloudPMS)
                                                    classifierExportNotification = new CHN_IberostarClassifiersExportCloud(chnHotelChannel, chnDefaultConfigs, dateTimeNow);
                                                else if (classifierExportRequest.HotelType == EHotelType.AlmeVoHTML5)
                                                    classifierExportNotification = new CHN_IberostarClassifiersExportHTML5(chnHotelChannel, chnDefaultConfigs, dateTimeNow);
                                            }
                                            else if (chnHotelChannel.ChannelType == EChannelType.GenericOTA)
                                            {
                                                classifierExportNotification = new CHN_GenericOTAClassifiersExport(chnHotelChannel, chnDefaultConfigs, dateTimeNow);
                                                if (chnHotelChannel.HotelType == EHotelType.AlmeVoCloudPMS)
                                                    classifierExportNotification = new CHN_GenericOTAClassifiersExportCloud(chnHotelChannel, chnDefaultConfigs, dateTimeNow);
                                                else if (classifierExportRequest.HotelType == EHotelType.AlmeVoHTML5)
                                                    classifierExportNotification = new CHN_GenericOTAClassifiersExportHTML5(chnHotelChannel, chnDefaultConfigs, dateTimeNow);
                                            }
                                            else if (chnHotelChannel.ChannelType == EChannelType.SynxisHTNG)
                                            {
                                                classifierExportNotification = new Business.SynxisHTNG.CHN_SynXisHTNGClassifiersExport(chnHotelChannel, dateTimeNow, LblVersion, Version);
                                                if (chnHotelChannel.HotelType == EHotelType.AlmeVoCloudPMS)
                                                    classifierExportNotification = new Business.SynxisHTNG.CHN_SynXisHTNGClassifiersExportCloud(chnHotelChannel, dateTimeNow, LblVersion, Version);
                                                else if (classifierExportRequest.HotelType == EHotelType.AlmeVoHTML5)
                                                    classifierExportNotification = new Business.SynxisHTNG.CHN_SynXisHTNGClassifiersExportHTML5(chnHotelChannel, dateTimeNow, LblVersion, Version);
                                            }

                                            // The request is attached before ExportClassifiers
                                            // runs, and the detail array is passed as the
                                            // argument.
                                            if (classifierExportNotification != null)
                                            {
                                                classifierExportNotification.ClassifiersExportRequest = classifierExportRequest;
                                                classifierExportNotification.ExportClassifiers(classifierExportRequest.ClassifiersDetail);
                                            }
                                        }
                                        else
                                            CommonTraceLog.GeneralLog.TraceVerbose("No data to export");
                                    }
                                }
                            }

                            // Reached only when every channel finished without an exception. An
                            // exception skips this line and lands in a catch that sets Fail or
                            // Pending instead.
                            dataAccess.SetFinishExportProcessState(classifierExportRequest.ClassifierExportRequestCode, dateTimeNow);
                        }
                        else
                        {
                            CommonTraceLog.GeneralLog.TraceVerbose("Export Done (Not configured: " + classifierExportRequest.ClassifierExportRequestCode + ")");
                            dataAccess.SetExportProcessState(classifierExportRequest.ClassifierExportRequestCode, dateTimeNow, EExportRequestStatus.NotConfigured);
                        }
                    }
                    catch (ExportProcessException exportProcessEx)
                    {
                        CommonTraceLog.GeneralLog.TraceError("error de reglas: da como terminado el proceso e informa del error el pedido se da como tratado (estado fail y fecha)", exportProcessEx);
                        // Rule errors mark the request Fail and email that state with the
                        // exception. The next catch does the same with Pending for any other
                        // error.
                        dataAccess.SetExportProcessState(classifierExportRequest.ClassifierExportRequestCode, dateTimeNow, EExportRequestStatus.Fail);
                        BuildEmailNotification.CreateEmailMessageErrorExportClassifiers(classifierExportRequest.ClassifierExportRequestCode, dateTimeNow, hotelData, EExportRequestStatus.Fail, exportProcessEx);
                    }
                    catch (Exception ex)
                    {
                        CommonTraceLog.GeneralLog.TraceError("otro tipo de error: pone el proceso como pendiente e  informa del error estado pendiente y fecha ", ex);
                        dataAccess.SetExportProcessState(classifierExportRequest.ClassifierExportRequestCode, dateTimeNow, EExportRequestStatus.Pending);
                        BuildEmailNotification.CreateEmailMessageErrorExportClassifiers(classifierExportRequest.ClassifierExportRequestCode, dateTimeNow, hotelData, EExportRequestStatus.Pending, ex);
                    }
                }
            }
            catch (Exception ex)
            {
                CommonTraceLog.GeneralLog.TraceError("ExportClassifiers Exception: ", ex);
            }
        }

        /// <summary>
        /// Pushes classifier changes for each hotel-channel the data layer reports as modified and
        /// Pending for this service. Only SynxisHTNG hotel-channels get an exporter; the others are
        /// passed over. Errors are logged and no request state is changed here.
        /// </summary>
        public void ExportClassifiersDataToChannels(DateTime dateTimeNow, string serviceIdentifier)
        {
            CommonTraceLog.GeneralLog.TraceVerbose("Procesar pedido de exportacion de clasificadores");
            CommonTraceLog.GeneralLog.TraceVerbose("ExportClassifiers serviceIdentifier: " + serviceIdentifier);

            CWNHExportedClassifiers dataAccess = new CWNHExportedClassifiers();

            //Buscar si hay que exportar algún pedido de exportación en estado pendiente y exportarlo
            //el método por debajo solo traerá los registros de la bbdd si hay algo modificado
            try
            {
                IEnumerable<Guid> chnHotelChannelIdList = dataAccess.GetChannelIdsThatHadModifications(dateTimeNow, EExportClassifiersState.Pending, serviceIdentifier);

                if (chnHotelChannelIdList != null)
                {
                    try
                    {
                        // An exception on one hotel-channel stops the remaining ids from being
                        // processed in this call.
                        foreach (Guid chnHotelChannelId in chnHotelChannelIdList)
                        {
                            ChannelClassifiersExportDataToChannelBase classifierExportNotification = null;
                            HotelChannel chnHotelChannel = HotelChannel.GetByHotelChannelCode(chnHotelChannelId);

                            ChannelConfigurationDefault chnDefaultConfigs = ChannelConfigurationDefault.GetConfigurationByChannelType(chnHotelChannel.ChannelType);

                            // The base class is built first and then replaced by the Cloud or
                            // HTML5 variant. Here both tests read the hotel-channel's HotelType.
                            if (chnHotelChannel.ChannelType == EChannelType.SynxisHTNG)
                            {
                                classifierExportNotification = new Business.SynxisHTNG.CHN_SynXisHTNGClassifiersExportDataToChannel(chnHotelChannel, chnDefaultConfigs, dateTimeNow, LblVersion, Version);

                                if (chnHotelChannel.HotelType == EHotelType.AlmeVoCloudPMS)
                                    classifierExportNotification = new Business.SynxisHTNG.CHN_SynXisHTNGClassifiersExportDataToChannelCloud(chnHotelChannel, chnDefaultConfigs, dateTimeNow, LblVersion, Version);
                                else if (chnHotelChannel.HotelType == EHotelType.AlmeVoHTML5)
                                    classifierExportNotification = new Business.SynxisHTNG.CHN_SynXisHTNGClassifiersExportDataToChannelHTML5(chnHotelChannel, chnDefaultConfigs, dateTimeNow, LblVersion, Version);
                            }

                            if (classifierExportNotification != null)
                                classifierExportNotification.ExportClassifiers(chnHotelChannelId);
                        }
                    }
                    catch (ExportProcessException exportProcessEx)
                    {
                        CommonTraceLog.GeneralLog.TraceError("error de reglas: da como terminado el proceso e informa del error el pedido se da como tratado (estado fail y fecha)", exportProcessEx);
                    }
                    catch (Exception ex)
                    {
                        CommonTraceLog.GeneralLog.TraceError("otro tipo de error: pone el proceso como pendiente e  informa del error estado pendiente y fecha ", ex);
                    }
                }
            }
            catch (Exception ex)
            {
                CommonTraceLog.GeneralLog.TraceError("ExportClassifiers Exception: ", ex);
            }
        }

        /// <summary>
        /// Delegates to the data layer to clean this service's async reservation requests left in
        /// process. Failures are only logged.
        /// </summary>
        public void CleanAsyncReservationsInProcess(string serviceIdentifier)
        {
            try
            {
                ManageAsyncReservationRequest exportedReservationAccess = new ManageAsyncReservationRequest();
                exportedReservationAccess.CleanAsyncReservationsInProcessByServiceIdentifier(serviceIdentifier);
            }
            catch (Exception ex)
            {
                CommonTraceLog.GeneralLog.TraceError("CleanAsyncReservationsInProcess Exception: ", ex);
            }
        }

        /// <summary>
        /// Cleans this service's PMS export requests left in process through the data layer.
        /// Failures are only logged.
        /// </summary>
        public void CleanExportRequestInProcess(string serviceIdentifier)
        {
            try
            {
                ManagePMSExportedData exportedDataAccess = new ManagePMSExportedData();
                exportedDataAccess.CleanExportRequestInProcessByServiceIdentifier(serviceIdentifier);
            }
            catch (Exception ex)
            {
                CommonTraceLog.GeneralLog.TraceError("CleanExportRequestInProcess Exception: ", ex);
            }
        }

        /// <summary>
        /// Same as CleanExportRequestInProcess, but for requests caught in the move to history and
        /// without a service filter. It logs with the same label.
        /// </summary>
        public void CleanExportRequestToHistoryInProcess()
        {
            try
            {
                ManagePMSExportedData exportedDataAccess = new ManagePMSExportedData();
                exportedDataAccess.CleanExportRequestToHistoryInProcess();
            }
            catch (Exception ex)
            {
                CommonTraceLog.GeneralLog.TraceError("CleanExportRequestInProcess Exception: ", ex);
            }
        }

        /// <summary>
        /// Passes dateTimeNow to the data layer, which decides which history rows to clear.
        /// Failures are only logged.
        /// </summary>
        public void ClearAllExportToHistoryByDate(DateTime dateTimeNow)
        {
            try
            {
                ManagePMSExportedData manageData = new ManagePMSExportedData();
                manageData.ClearExportHistoryByDate(dateTimeNow);
            }
            catch (Exception ex)
            {
                CommonTraceLog.GeneralLog.TraceError("Move to history exception: ", ex);
            }
        }

        /// <summary>
        /// Purges a bounded batch of old PMS reservations. The day threshold and batch size come
        /// from stored settings, reservations are backed up before deletion, and log rows are
        /// removed only when no remaining reservation still references them. Any exception is
        /// logged and stops the remaining steps.
        /// </summary>
        public void DeleteOldReservations()
        {
            try
            {
                ManagePMSReservations managePMSReservations = new ManagePMSReservations();

                //Obtener la configuracion de los días
                var settings = managePMSReservations.GetDaysToDeleteOldReservationSettings();

                //Obtener las reservas mas antiguas de X días
                var oldReservations = managePMSReservations.GetPMSReservationsOlderThan(settings.DeleteReservationsFromThePastDays, settings.RecordsToRetrieveInDeleteOldReservations);
                // Log keys are captured before deletion, because the reservations are gone
                // afterwards. Example: deleted reservations point to logs L1, L1 and L2, and a
                // surviving reservation still points to L1. The lookup returns it, the filter
                // keeps only L2, and only L2's log row is deleted. A backup that throws stops
                // everything before any row is deleted.
                var oldReservationExternalChannelReservationLogIds = oldReservations.Select(x => x.ExternalChannelReservationLogPrimaryKey).ToList();

                //Backup de las reservas
                managePMSReservations.BackupOldReservations(oldReservations);

                //Eliminar las reservas viejas
                managePMSReservations.DeleteOldReservations(oldReservations);

                //Obtener la lista de econ_ids que pertenecen a las reservas que acabamos de eliminar
                var externalChannelReservationLogIdsNotToDeleteList = managePMSReservations.GetReservationsByExternalChannelReservationLogId(oldReservationExternalChannelReservationLogIds);

                //Filtrar para mantener solo la lista de econ_ids de reservas que deben eliminarse
                var externalChannelReservationLogIdsShouldBeDeletedList = oldReservationExternalChannelReservationLogIds.Where(x => !externalChannelReservationLogIdsNotToDeleteList.Any(y => y.ExternalChannelReservationLogPrimaryKey == x)).ToList();

                //Eliminar los econ_ids que deben eliminarse
                managePMSReservations.DeleteExternalChannelReservationLog(externalChannelReservationLogIdsShouldBeDeletedList);
            }
            catch (Exception ex)
            {
                CommonTraceLog.GeneralLog.TraceError("DeleteOldReservations method exception: ", ex);
            }
        }


        /// <summary>
        /// Requests up to HotelChannelCountOnExportRequestToHistory hotel-channel ids and moves one
        /// export request per id. MoveExportToHistory catches its own errors, so one failing
        /// hotel-channel does not stop the rest.
        /// </summary>
        public void MoveAllExportToHistory(DateTime dateTimeNow)
        {
            //Entrega un lote de pedidos de exportacion a procesar para cada hotel
            try
            {
                ManagePMSExportedData manageData = new ManagePMSExportedData();
                List<Guid> hotelData = manageData.GetHotelChannelsMoveExportToHistory(HotelChannelCountOnExportRequestToHistory);
                CommonTraceLog.GeneralLog.TraceVerbose("Hotel channel requests count: " + hotelData.Count.ToString());

                foreach (Guid hotelChannelId in hotelData)
                {
                    MoveExportToHistory(dateTimeNow, hotelChannelId);
                }
            }
            catch (Exception ex)
            {
                CommonTraceLog.GeneralLog.TraceError("Move to history exception: ", ex);
            }
        }

        public void MoveExportToHistory(DateTime dateTimeNow, Guid hotelChannelId)
        {
            CommonTraceLog.GeneralLog.TraceVerbose("MoveExportToHistory start");
            ManagePMSExportedData dataAccess = new ManagePMSExportedData();
            MoveExportRequestInProcess moveExportRequest = null;

            try
            {
                //Buscar si hay pedidos de exportación en estado final y moverlo a tablas históricas
                CommonTraceLog.GeneralLog.TraceVerbose("buscar si existe pedido de exportacion en estado final para enviar a historico");
                // At most one request is fetched per call for this hotel-channel; null means
                // nothing is ready to move.
                moveExportRequest = dataAccess.GetExportRequestToMoveToHistory(dateTimeNow, hotelChannelId);

                if (moveExportRequest != null)
                {
                    CommonTraceLog.GeneralLog.TraceVerbose("Existe pedido de exportacion para pasar a historico");
                    HotelChannel hotelData = HotelChannel.GetByHotelChannelCode(moveExportRequest.HotelChannelRelationCode);
                    // The hotel-channel record is passed as loaded, possibly null, and Process
                    // performs the move.
                    ExportRequestToHistoryBase exportCloudDataNotification = new ExportRequestToHistoryBase(moveExportRequest, hotelData);
                    exportCloudDataNotification.Process();
                }

            }
            catch (Exception ex)
            {
                CommonTraceLog.GeneralLog.TraceError("Export Cloud Exception: ", ex);
            }
        }


        /// <summary>
        /// Walks the list returned by GetExportPriorityHotelChannelRequestByServiceIdentifier with
        /// status None and calls ExportCloudData once per id. ExportAllPendingCloudData does the
        /// same with Pending. ExportCloudData swallows its own errors, so the loop continues past a
        /// failing hotel-channel.
        /// </summary>
        public void ExportAllCloudData(DateTime dateTimeNow, string serviceIdentifier, bool isSynchronize)
        {
            //Entrega un lote de pedidos de exportacion a procesar para cada hotel
            try
            {
                CommonTraceLog.GeneralLog.TraceVerbose("ExportAllCloudData serviceIdentifier: " + serviceIdentifier);
                ManagePMSExportedData manageData = new ManagePMSExportedData();
                List<Guid> hotelData = manageData.GetExportPriorityHotelChannelRequestByServiceIdentifier(EExportRequestStatus.None, serviceIdentifier, isSynchronize);
                CommonTraceLog.GeneralLog.TraceVerbose("Hotel channel requests count: " + hotelData.Count.ToString());

                foreach (Guid hotelChannelId in hotelData)
                {
                    ExportCloudData(dateTimeNow, hotelChannelId, EExportRequestStatus.None, isSynchronize);
                }
            }
            catch (Exception ex)
            {
                CommonTraceLog.GeneralLog.TraceError("Export Cloud Exception: ", ex);
            }
        }

        /// <summary>
        /// Runs one SynchronizationChannelNotification pass for this service; anything it throws is
        /// logged and dropped.
        /// </summary>
        public void SynchronizationChannelNotification(DateTime dateTimeNow, string serviceIdentifier)
        {
            try
            {
                var synchronizationChannelNotification = new Business.SynchronizationChannelNotification(dateTimeNow, serviceIdentifier);
                synchronizationChannelNotification.Process();
            }
            catch (Exception ex)
            {
                CommonTraceLog.GeneralLog.TraceError(" Synchronization channel notification Exception: ", ex);
            }
        }

        /// <summary>
        /// Pending counterpart of ExportAllCloudData, with the same per-id loop and error isolation
        /// but without the count trace.
        /// </summary>
        public void ExportAllPendingCloudData(DateTime dateTimeNow, string serviceIdentifier, bool isSynchronize)
        {
            //Entrega un lote de pedidos de exportacion a procesar para cada hotel
            try
            {
                ManagePMSExportedData manageData = new ManagePMSExportedData();
                List<Guid> hotelData = manageData.GetExportPriorityHotelChannelRequestByServiceIdentifier(EExportRequestStatus.Pending, serviceIdentifier, isSynchronize);

                foreach (Guid hotelChannelId in hotelData)
                {
                    ExportCloudData(dateTimeNow, hotelChannelId, EExportRequestStatus.Pending, isSynchronize);
                }
            }
            catch (Exception ex)
            {
                CommonTraceLog.GeneralLog.TraceError("Export Cloud Exception: ", ex);
            }
        }

        /// <summary>
        /// Factory for room-type classifier loading. ChannelType picks the family: ten types have
        /// their own, BookAssist has no Cloud or HTML5 variant, and all others use the generic one.
        /// HotelType picks the variant, every parameter is copied onto the object, and dataType
        /// picks which load runs. Exceptions from loading reach the caller.
        /// </summary>
        public RoomTypeGetData GetRoomTypeData(EChannelType channelType, EHotelType hotelType, string urlCloud, string pmsUserCommunication, string pmsPasswordCommunication,
            string channelUserCommunication, string channelPassCommunication, string hotelCode, string channelHotelCode, Dictionary<EEntityFilterType, List<string>> entityFilters, Dictionary<EAgencyFilterType, List<string>> agencyFilters, string externalEndPoint, Guid hotelChannelId,
            string channelKey, EFastbookingExportType fastbookingExportType, Dictionary<EUrlType, string> specificUrls, EParityRateChannelType parityRateChannelType, int? classifiersTimeout, int? getServicesTimeout, EDataType dataType = EDataType.All)
        {
            RoomTypeGetData getDataProcess = null;
            // Defaults are looked up once before the branch, so whichever family is chosen
            // receives the configuration for this channel type.
            ChannelConfigurationDefault chnDefaultConfigs = ChannelConfigurationDefault.GetConfigurationByChannelType(channelType);

            if (channelType == EChannelType.Booking)
            {
                getDataProcess = new RoomTypeBookingGetData();
                if (hotelType == EHotelType.AlmeVoCloudPMS)
                    getDataProcess = new RoomTypeBookingGetDataCloud();
                else if (hotelType == EHotelType.AlmeVoHTML5)
                    getDataProcess = new RoomTypeBookingGetDataHTML5();
            }
            else if (channelType == EChannelType.GuestCentric)
            {
                getDataProcess = new RoomTypeGuestCentricGetData();
                if (hotelType == EHotelType.AlmeVoCloudPMS)
                    getDataProcess = new RoomTypeGuestCentricGetDataCloud();
                else if (hotelType == EHotelType.AlmeVoHTML5)
                    getDataProcess = new RoomTypeGuestCentricGetDataHTML5();
            }
            else if (channelType == EChannelType.AvailPro)
            {
                getDataProcess = new RoomTypeAvailProGetData();
                if (hotelType == EHotelType.AlmeVoCloudPMS)
                    getDataProcess = new RoomTypeAvailProGetDataCloud();
                else if (hotelType == EHotelType.AlmeVoHTML5)
                    getDataProcess = new RoomTypeAvailProGetDataHTML5();
            }
            else if (channelType == EChannelType.BookAssist)
            {
                getDataProcess = new RoomTypeBookAssistGetData();
            }
            else if (channelType == EChannelType.Cubilis)
            {
                getDataProcess = new RoomTypeCubilisGetData();
                if (hotelType == EHotelType.AlmeVoCloudPMS)
                    getDataProcess = new RoomTypeCubilisGetDataCloud();
                else if (hotelType == EHotelType.AlmeVoHTML5)
                    getDataProcess = new RoomTypeCubilisGetDataHTML5();
            }
            else if (channelType == EChannelType.LanteDor)
            {
                getDataProcess = new RoomTypeLanteDorGetData();
                if (hotelType == EHotelType.AlmeVoCloudPMS)
                    getDataProcess = new RoomTypeLanteDorGetDataCloud();
                else if (hotelType == EHotelType.AlmeVoHTML5)
                    getDataProcess = new RoomTypeLanteDorGetDataHTML5();
            }
            else if (channelType == EChannelType.Expedia)
            {
                getDataProcess = new RoomTypeExpediaGetData();
                if (hotelType == EHotelType.AlmeVoCloudPMS)
                    getDataProcess = new RoomTypeExpediaGetDataCloud();
                else if (hotelType == EHotelType.AlmeVoHTML5)
                    getDataProcess = new RoomTypeExpediaGetDataHTML5();
            }
            else if (channelType == EChannelType.Idiso)
            {
                getDataProcess = new RoomTypeIdisoGetData();
                if (hotelType == EHotelType.AlmeVoCloudPMS)
                    getDataProcess = new RoomTypeIdisoGetDataCloud();
                else if (hotelType == EHotelType.AlmeVoHTML5)
                    getDataProcess = new RoomTypeIdisoGetDataHTML5();
            }
            else if (channelType == EChannelType.ParityRate)
            {
                getDataProcess = new RoomTypeParityRateGetData();
                if (hotelType == EHotelType.AlmeVoCloudPMS)
                    getDataProcess = new RoomTypeParityRateGetDataCloud();
                else if (hotelType == EHotelType.AlmeVoHTML5)
                    getDataProcess = new RoomTypeParityRateGetDataHTML5();
            }
            else if (channelType == EChannelType.Fastbooking)
            {
                // These classes take the export type in their constructor rather than as a
                // property.
                getDataProcess = new RoomTypeFastbookingGetData(fastbookingExportType);
                if (hotelType == EHotelType.AlmeVoCloudPMS)
                    getDataProcess = new RoomTypeFastbookingGetDataCloud(fastbookingExportType);
                else if (hotelType == EHotelType.AlmeVoHTML5)
                    getDataProcess = new RoomTypeFastbookingGetDataHTML5(fastbookingExportType);
            }
            else
            {
                getDataProcess = new RoomTypeGenericGetData();
                if (hotelType == EHotelType.AlmeVoCloudPMS)
                    getDataProcess = new RoomTypeGenericGetDataCloud();
                else if (hotelType == EHotelType.AlmeVoHTML5)
                    getDataProcess = new RoomTypeGenericGetDataHTML5();
            }

            if (getDataProcess != null)
            {
                getDataProcess.HotelChannelId = hotelChannelId;
                getDataProcess.PMSUserCommunication = pmsUserCommunication;
                getDataProcess.PMSPasswordCommunication = pmsPasswordCommunication;
                getDataProcess.ChannelUserCommunication = channelUserCommunication;
                getDataProcess.ChannelPassCommunication = channelPassCommunication;
                getDataProcess.HotelCode = hotelCode;
                getDataProcess.ChannelHotelCode = channelHotelCode;
                getDataProcess.UrlCloud = urlCloud;
                getDataProcess.ChannelType = channelType;
                getDataProcess.EntityFilters = entityFilters;
                getDataProcess.AgencyFilters = agencyFilters;
                getDataProcess.ChannelEndPoint = externalEndPoint;
                getDataProcess.ChannelKey = channelKey;
                getDataProcess.SpecificUrls = specificUrls;
                getDataProcess.Timeout = classifiersTimeout;
                getDataProcess.GetServicesTimeout = getServicesTimeout;
                getDataProcess.ParityRateChannelType = parityRateChannelType;

                getDataProcess.DefaultConfigurations = chnDefaultConfigs;

                // Channel loads only channel-side data and PMS only PMS-side data. All, or any
                // other value, runs LoadData.
                switch (dataType)
                {
                    case EDataType.Channel:
                        getDataProcess.LoadChannelData();
                        break;
                    case EDataType.PMS:
                        getDataProcess.LoadPMSData();
                        break;
                    default:
                        getDataProcess.LoadData();
                        break;
                }
            }

            return getDataProcess;
        }
        
        /// <summary>
        /// Classic PMS hotels use the group code as both user and password, ignoring the two
        /// credential parameters. Cloud and HTML5 use the credentials as given. Any other hotel
        /// type gets the generic object with no credentials set. Data is loaded only when dataType
        /// is PMS; other values return the object unloaded.
        /// </summary>
        public ExportToChannelGetData GetExportToChannelData(EHotelType hotelType, string groupCode, string urlCloud, string pmsUserCommunication, string pmsPasswordCommunication, string hotelCode, EDataType dataType = EDataType.PMS)
        {
            ExportToChannelGetData getDataProcess = new ExportToChannelGenericGetData();
            if (hotelType == EHotelType.AlmeVoPMS)
            {
                getDataProcess.PMSUserCommunication = groupCode;
                getDataProcess.PMSPasswordCommunication = groupCode;
            }
            else if (hotelType == EHotelType.AlmeVoCloudPMS)
            {
                getDataProcess = new ExportToChannelGenericGetDataCloud();
                getDataProcess.PMSUserCommunication = pmsUserCommunication;
                getDataProcess.PMSPasswordCommunication = pmsPasswordCommunication;
            }
            else if (hotelType == EHotelType.AlmeVoHTML5)
            {
                getDataProcess = new ExportToChannelGenericGetDataHTML5();
                getDataProcess.PMSUserCommunication = pmsUserCommunication;
                getDataProcess.PMSPasswordCommunication = pmsPasswordCommunication;
            }

            if (getDataProcess != null)
            {
                getDataProcess.HotelCode = hotelCode;
                getDataProcess.UrlCloud = urlCloud;

                if (dataType == EDataType.PMS)
                    getDataProcess.LoadPMSData();
            }

            return getDataProcess;
        }

        /// <summary>
        /// Same structure and credential rules as GetExportToChannelData, but builds a PMS
        /// export-request loader.
        /// </summary>
        public PMSExportRequestsGetData GetPMSExportRequestsData(EHotelType hotelType, string groupCode, string urlCloud, string pmsUserCommunication, string pmsPasswordCommunication, string hotelCode, EDataType dataType = EDataType.PMS)
        {
            PMSExportRequestsGetData getDataProcess = new PMSExportRequestsGenericGetData();
            if (hotelType == EHotelType.AlmeVoPMS)
            {
                getDataProcess.PMSUserCommunication = groupCode;
                getDataProcess.PMSPasswordCommunication = groupCode;
            }
            else if (hotelType == EHotelType.AlmeVoCloudPMS)
            {
                getDataProcess = new PMSExportRequestsGenericGetDataCloud();
                getDataProcess.PMSUserCommunication = pmsUserCommunication;
                getDataProcess.PMSPasswordCommunication = pmsPasswordCommunication;
            }
            else if (hotelType == EHotelType.AlmeVoHTML5)
            {
                getDataProcess = new PMSExportRequestsGenericGetDataHTML5();
                getDataProcess.PMSUserCommunication = pmsUserCommunication;
                getDataProcess.PMSPasswordCommunication = pmsPasswordCommunication;
            }

            if (getDataProcess != null)
            {
                getDataProcess.HotelCode = hotelCode;
                getDataProcess.UrlCloud = urlCloud;

                if (dataType == EDataType.PMS)
                    getDataProcess.LoadPMSData();
            }

            return getDataProcess;
        }

        /// <summary>
        /// Three channel types have their own currency loaders; the rest use the generic ones.
        /// Setup and the dataType switch follow GetRoomTypeData, without filters, key, specific
        /// URLs or timeouts.
        /// </summary>
        public CurrenciesGetData GetCurrenciesData(EChannelType channelType, EHotelType hotelType, string urlCloud, string pmsUserCommunication, string pmsPasswordCommunication, string channelUserCommunication, string channelPassCommunication, string hotelCode, string channelHotelCode, string externalEndPoint, Guid hotelChannelId, EDataType dataType = EDataType.All)
        {
            ChannelConfigurationDefault chnDefaultConfigs = ChannelConfigurationDefault.GetConfigurationByChannelType(channelType);
            CurrenciesGetData getDataProcess = null;

            if (channelType == EChannelType.Booking)
            {
                getDataProcess = new CurrenciesBookingGetData();
                if (hotelType == EHotelType.AlmeVoCloudPMS)
                    getDataProcess = new CurrenciesBookingGetDataCloud();
                else if (hotelType == EHotelType.AlmeVoHTML5)
                    getDataProcess = new CurrenciesBookingGetDataHTML5();
            }
            else if (channelType == EChannelType.BookAssist)
            {
                getDataProcess = new CurrenciesBookAssistGetData();
                if (hotelType == EHotelType.AlmeVoCloudPMS)
                    getDataProcess = new CurrenciesBookAssistGetDataCloud();
                else if (hotelType == EHotelType.AlmeVoHTML5)
                    getDataProcess = new CurrenciesBookAssistGetDataHTML5();
            }
            else if (channelType == EChannelType.AvailPro)
            {
                getDataProcess = new CurrenciesAvailProGetData();
                if (hotelType == EHotelType.AlmeVoCloudPMS)
                    getDataProcess = new CurrenciesAvailProGetDataCloud();
                else if (hotelType == EHotelType.AlmeVoHTML5)
                    getDataProcess = new CurrenciesAvailProGetDataHTML5();
            }
            else
            {
                getDataProcess = new CurrenciesGenericGetData();
                if (hotelType == EHotelType.AlmeVoCloudPMS)
                    getDataProcess = new CurrenciesGenericGetDataCloud();
                else if (hotelType == EHotelType.AlmeVoHTML5)
                    getDataProcess = new CurrenciesGenericGetDataHTML5();
            }

            if (getDataProcess != null)
            {
                getDataProcess.HotelChannelId = hotelChannelId;
                getDataProcess.PMSUserCommunication = pmsUserCommunication;
                getDataProcess.PMSPasswordCommunication = pmsPasswordCommunication;
                getDataProcess.ChannelUserCommunication = channelUserCommunication;
                getDataProcess.ChannelPassCommunication = channelPassCommunication;
                getDataProcess.HotelCode = hotelCode;
                getDataProcess.ChannelHotelCode = channelHotelCode;
                getDataProcess.UrlCloud = urlCloud;
                getDataProcess.ChannelType = channelType;
                getDataProcess.ChannelEndPoint = externalEndPoint;
                
                getDataProcess.DefaultConfigurations = chnDefaultConfigs;
                
                switch (dataType)
                {
                    case EDataType.Channel:
                        getDataProcess.LoadChannelData();
                        break;
                    case EDataType.PMS:
                        getDataProcess.LoadPMSData();
                        break;
                    default:
                        getDataProcess.LoadData();
                        break;
                }
            }

            return getDataProcess;
        }

        /// <summary>
        /// Document types have no channel-specific classes. HotelType alone chooses base, Cloud or
        /// HTML5, no default configuration is attached, and dataType selects the load as in
        /// GetRoomTypeData.
        /// </summary>
        public DocumentTypesGetData GetDocumentTypesData(EChannelType channelType, EHotelType hotelType, string urlCloud, string pmsUserCommunication, string pmsPasswordCommunication, string channelUserCommunication, string channelPassCommunication, string hotelCode, string channelHotelCode, string externalEndPoint, Guid hotelChannelId, EDataType dataType = EDataType.All)
        {
            DocumentTypesGetData getDataProcess = null;

            getDataProcess = new DocumentTypesGetDataByChannelType();
            if (hotelType == EHotelType.AlmeVoCloudPMS)
                getDataProcess = new DocumentTypesGetDataByChannelTypeCloud();
            else if (hotelType == EHotelType.AlmeVoHTML5)
                getDataProcess = new DocumentTypesGetDataByChannelTypeHTML5();

            if (getDataProcess != null)
            {
                getDataProcess.HotelChannelId = hotelChannelId;
                getDataProcess.PMSUserCommunication = pmsUserCommunication;
                getDataProcess.PMSPasswordCommunication = pmsPasswordCommunication;
                getDataProcess.ChannelUserCommunication = channelUserCommunication;
                getDataProcess.ChannelPassCommunication = channelPassCommunication;
                getDataProcess.HotelCode = hotelCode;
                getDataProcess.ChannelHotelCode = channelHotelCode;
                getDataProcess.UrlCloud = urlCloud;
                getDataProcess.ChannelType = channelType;
                getDataProcess.ChannelEndPoint = externalEndPoint;

                switch (dataType)
                {
                    case EDataType.Channel:
                        getDataProcess.LoadChannelData();
                        break;
                    case EDataType.PMS:
                        getDataProcess.LoadPMSData();
                        break;
                    default:
                        getDataProcess.LoadData();
                        break;
                }
            }

            return getDataProcess;
        }

        /// <summary>
        /// Nine channel types have their own source loaders; the rest fall back to the
        /// by-channel-type ones. There is no dataType parameter, so LoadData runs every time.
        /// Origin mapping type and the push flag are copied on as well.
        /// </summary>
        public SourcesGetData GetSourcesData(EChannelType channelType, EHotelType hotelType, string urlCloud, string pmsUserCommunication, string pmsPasswordCommunication, string channelUserCommunication, string channelPassCommunication, string hotelCode, string channelHotelCode, string externalEndPoint, Guid hotelChannelId, string channelKey, EOriginMappingType originMappingType, bool isPush, Dictionary<EUrlType, string> specificUrls, EParityRateChannelType parityRateChannelType, EFastbookingExportType fastbookingExportType, int? classifiersTimeout, int? getServicesTimeout)
        {
            SourcesGetData getDataProcess = null;
            ChannelConfigurationDefault chnDefaultConfigs = ChannelConfigurationDefault.GetConfigurationByChannelType(channelType);

            if (channelType == EChannelType.Omnibees)
            {
                getDataProcess = new SourcesOmnibeesGetData();
                if (hotelType == EHotelType.AlmeVoCloudPMS)
                    getDataProcess = new SourcesOmnibeesGetDataCloud();
                else if (hotelType == EHotelType.AlmeVoHTML5)
                    getDataProcess = new SourcesOmnibeesGetDataHTML5();
            }
            else if (channelType == EChannelType.ParityRate)
            {
                getDataProcess = new SourcesParityRateGetData();
                if (hotelType == EHotelType.AlmeVoCloudPMS)
                    getDataProcess = new SourcesParityRateGetDataCloud();
                else if (hotelType == EHotelType.AlmeVoHTML5)
                    getDataProcess = new SourcesParityRateGetDataHTML5();
            }
            else if (channelType == EChannelType.AvailPro)
            {
                getDataProcess = new SourcesAvailProGetData();
                if (hotelType == EHotelType.AlmeVoCloudPMS)
                    getDataProcess = new SourcesAvailProGetDataCloud();
                else if (hotelType == EHotelType.AlmeVoHTML5)
                    getDataProcess = new SourcesAvailProGetDataHTML5();
            }
            else if (channelType == EChannelType.BookAssist)
            {
                getDataProcess = new SourcesBookAssistGetData();
                if (hotelType == EHotelType.AlmeVoCloudPMS)
                    getDataProcess = new SourcesBookAssistGetDataCloud();
                else if (hotelType == EHotelType.AlmeVoHTML5)
                    getDataProcess = new SourcesBookAssistGetDataHTML5();
            }
            else if (channelType == EChannelType.Booking)
            {
                getDataProcess = new SourcesBookingGetData();
                if (hotelType == EHotelType.AlmeVoCloudPMS)
                    getDataProcess = new SourcesBookingGetDataCloud();
                else if (hotelType == EHotelType.AlmeVoHTML5)
                    getDataProcess = new SourcesBookingGetDataHTML5();
            }
            else if (channelType == EChannelType.Cubilis)
            {
                getDataProcess = new SourcesCubilisGetData();
                if (hotelType == EHotelType.AlmeVoCloudPMS)
                    getDataProcess = new SourcesCubilisGetDataCloud();
                else if (hotelType == EHotelType.AlmeVoHTML5)
                    getDataProcess = new SourcesCubilisGetDataHTML5();
            }
            else if (channelType == EChannelType.Expedia)
            {
                getDataProcess = new SourcesExpediaGetData();
                if (hotelType == EHotelType.AlmeVoCloudPMS)
                    getDataProcess = new SourcesExpediaGetDataCloud();
                else if (hotelType == EHotelType.AlmeVoHTML5)
                    getDataProcess = new SourcesExpediaGetDataHTML5();
            }
            else if (channelType == EChannelType.Fastbooking)
            {
                getDataProcess = new SourcesFastBookingGetData(fastbookingExportType);
                if (hotelType == EHotelType.AlmeVoCloudPMS)
                    getDataProcess = new SourcesFastBookingGetDataCloud(fastbookingExportType);
                else if (hotelType == EHotelType.AlmeVoHTML5)
                    getDataProcess = new SourcesFastBookingGetDataHTML5(fastbookingExportType);
            }
            else if (channelType == EChannelType.LanteDor)
            {
                getDataProcess = new SourcesLanteDorGetData();
                if (hotelType == EHotelType.AlmeVoCloudPMS)
                    getDataProcess = new SourcesLanteDorGetDataCloud();
                else if (hotelType == EHotelType.AlmeVoHTML5)
                    getDataProcess = new SourcesLanteDorGetDataHTML5();
            }
            else
            {
                getDataProcess = new SourcesGetDataByChannelType();
                if (hotelType == EHotelType.AlmeVoCloudPMS)
                    getDataProcess = new SourcesGetDataByChannelTypeCloud();
                else if (hotelType == EHotelType.AlmeVoHTML5)
                    getDataProcess = new SourcesGetDataByChannelTypeHTML5();
            }

            if (getDataProcess != null)
            {
                getDataProcess.HotelChannelId = hotelChannelId;
                getDataProcess.PMSUserCommunication = pmsUserCommunication;
                getDataProcess.PMSPasswordCommunication = pmsPasswordCommunication;
                getDataProcess.ChannelUserCommunication = channelUserCommunication;
                getDataProcess.ChannelPassCommunication = channelPassCommunication;
                getDataProcess.HotelCode = hotelCode;
                getDataProcess.ChannelHotelCode = channelHotelCode;
                getDataProcess.UrlCloud = urlCloud;
                getDataProcess.ChannelType = channelType;
                getDataProcess.ChannelEndPoint = externalEndPoint;
                getDataProcess.ChannelKey = channelKey;
                getDataProcess.OriginMappingType = originMappingType;
                getDataProcess.IsPush = isPush;
                getDataProcess.SpecificUrls = specificUrls;
                getDataProcess.DefaultConfigurations = chnDefaultConfigs;
                getDataProcess.ParityRateChannelType = parityRateChannelType;
                getDataProcess.Timeout = classifiersTimeout;
                getDataProcess.GetServicesTimeout = getServicesTimeout;

                getDataProcess.LoadData();
            }

            return getDataProcess;
        }

        /// <summary>
        /// HotelType alone picks the class, no defaults are attached, and LoadData runs
        /// unconditionally.
        /// </summary>
        public PricePaxTypesGetData GetPricePaxTypesData(EChannelType channelType, EHotelType hotelType, string urlCloud, string pmsUserCommunication, string pmsPasswordCommunication, string channelUserCommunication, string channelPassCommunication, string hotelCode, string channelHotelCode, string externalEndPoint, Guid hotelChannelId)
        {
            PricePaxTypesGetData getDataProcess = null;

            getDataProcess = new PricePaxTypesGetDataByChannelType();
            if (hotelType == EHotelType.AlmeVoCloudPMS)
                getDataProcess = new PricePaxTypesGetDataByChannelTypeCloud();
            else if (hotelType == EHotelType.AlmeVoHTML5)
                getDataProcess = new PricePaxTypesGetDataByChannelTypeHTML5();

            if (getDataProcess != null)
            {
                getDataProcess.HotelChannelId = hotelChannelId;
                getDataProcess.PMSUserCommunication = pmsUserCommunication;
                getDataProcess.PMSPasswordCommunication = pmsPasswordCommunication;
                getDataProcess.ChannelUserCommunication = channelUserCommunication;
                getDataProcess.ChannelPassCommunication = channelPassCommunication;
                getDataProcess.HotelCode = hotelCode;
                getDataProcess.ChannelHotelCode = channelHotelCode;
                getDataProcess.UrlCloud = urlCloud;
                getDataProcess.ChannelType = channelType;
                getDataProcess.ChannelEndPoint = externalEndPoint;
                
                getDataProcess.LoadData();
            }

            return getDataProcess;
        }

        /// <summary>
        /// Nine channel types have dedicated attention loaders; the others use the by-channel-type
        /// fallback. The attention mapping type, defaults, specific URLs and both timeouts are
        /// copied on before LoadData.
        /// </summary>
        public AttentionsGetData GetAttentionsData(EChannelType channelType, EHotelType hotelType, string urlCloud, string pmsUserCommunication, string pmsPasswordCommunication, string channelUserCommunication, string channelPassCommunication, string hotelCode, string channelHotelCode, string externalEndPoint, Guid hotelChannelId, string channelKey, EAttentionMappingType attentionMappingType, EFastbookingExportType fastbookingExportType, Dictionary<EUrlType, string> specificUrls, EParityRateChannelType parityRateChannelType, int? classifiersTimeout, int? getServicesTimeout)
        {
            AttentionsGetData getDataProcess = null;
            ChannelConfigurationDefault chnDefaultConfigs = ChannelConfigurationDefault.GetConfigurationByChannelType(channelType);

            if (channelType == EChannelType.Booking)
            {
                getDataProcess = new AttentionsBookingGetData();
                if (hotelType == EHotelType.AlmeVoCloudPMS)
                    getDataProcess = new AttentionsBookingGetDataCloud();
                else if (hotelType == EHotelType.AlmeVoHTML5)
                    getDataProcess = new AttentionsBookingGetDataHTML5();
            }
            else if (channelType == EChannelType.ParityRate)
            {
                getDataProcess = new AttentionsParityRateGetData();
                if (hotelType == EHotelType.AlmeVoCloudPMS)
                    getDataProcess = new AttentionsParityRateGetDataCloud();
                else if (hotelType == EHotelType.AlmeVoHTML5)
                    getDataProcess = new AttentionsParityRateGetDataHTML5();
            }
            else if (channelType == EChannelType.GuestCentric)
            {
                getDataProcess = new AttentionGuestCentricGetData();
                if (hotelType == EHotelType.AlmeVoCloudPMS)
                    getDataProcess = new AttentionGuestCentricGetDataCloud();
                else if (hotelType == EHotelType.AlmeVoHTML5)
                    getDataProcess = new AttentionGuestCentricGetDataHTML5();
            }
            else if (channelType == EChannelType.BookAssist)
            {
                getDataProcess = new AttentionBookAssistGetData();
                if (hotelType == EHotelType.AlmeVoCloudPMS)
                    getDataProcess = new AttentionBookAssistGetDataCloud();
                else if (hotelType == EHotelType.AlmeVoHTML5)
                    getDataProcess = new AttentionBookAssistGetDataHTML5();
            }
            else if (channelType == EChannelType.Cubilis)
            {
                getDataProcess = new AttentionCubilisGetData();
                if (hotelType == EHotelType.AlmeVoCloudPMS)
                    getDataProcess = new AttentionCubilisGetDataCloud();
                else if (hotelType == EHotelType.AlmeVoHTML5)
                    getDataProcess = new AttentionCubilisGetDataHTML5();
            }
            else if (channelType == EChannelType.LanteDor)
            {
                getDataProcess = new AttentionLanteDorGetData();
                if (hotelType == EHotelType.AlmeVoCloudPMS)
                    getDataProcess = new AttentionLanteDorGetDataCloud();
                else if (hotelType == EHotelType.AlmeVoHTML5)
                    getDataProcess = new AttentionLanteDorGetDataHTML5();
            }
            else if (channelType == EChannelType.Expedia)
            {
                getDataProcess = new AttentionExpediaGetData();
                if (hotelType == EHotelType.AlmeVoCloudPMS)
                    getDataProcess = new AttentionExpediaGetDataCloud();
                else if (hotelType == EHotelType.AlmeVoHTML5)
                    getDataProcess = new AttentionExpediaGetDataHTML5();
            }
            else if (channelType == EChannelType.Fastbooking)
            {
                getDataProcess = new AttentionFastbookingGetData(fastbookingExportType);
                if (hotelType == EHotelType.AlmeVoCloudPMS)
                    getDataProcess = new AttentionFastbookingGetDataCloud(fastbookingExportType);
                else if (hotelType == EHotelType.AlmeVoHTML5)
                    getDataProcess = new AttentionFastbookingGetDataHTML5(fastbookingExportType);
            }
            else if (channelType == EChannelType.AvailPro)
            {
                getDataProcess = new AttentionAvailProGetData();
                if (hotelType == EHotelType.AlmeVoCloudPMS)
                    getDataProcess = new AttentionAvailProGetDataCloud();
                else if (hotelType == EHotelType.AlmeVoHTML5)
                    getDataProcess = new AttentionAvailProGetDataHTML5();
            }
            else
            {
                getDataProcess = new AttentionsGetDataByChannelType();
                if (hotelType == EHotelType.AlmeVoCloudPMS)
                    getDataProcess = new AttentionsGetDataByChannelTypeCloud();
                else if (hotelType == EHotelType.AlmeVoHTML5)
                    getDataProcess = new AttentionsGetDataByChannelTypeHTML5();
            }

            if (getDataProcess != null)
            {
                getDataProcess.HotelChannelId = hotelChannelId;
                getDataProcess.PMSUserCommunication = pmsUserCommunication;
                getDataProcess.PMSPasswordCommunication = pmsPasswordCommunication;
                getDataProcess.ChannelUserCommunication = channelUserCommunication;
                getDataProcess.ChannelPassCommunication = channelPassCommunication;
                getDataProcess.HotelCode = hotelCode;
                getDataProcess.ChannelHotelCode = channelHotelCode;
                getDataProcess.UrlCloud = urlCloud;
                getDataProcess.ChannelType = channelType;
                getDataProcess.ChannelEndPoint = externalEndPoint;
                getDataProcess.ChannelKey = channelKey;
                getDataProcess.AttentionMappingType = attentionMappingType;
                getDataProcess.ParityRateChannelType = parityRateChannelType;
                getDataProcess.DefaultConfigurations = chnDefaultConfigs;
                getDataProcess.SpecificUrls = specificUrls;
                getDataProcess.Timeout = classifiersTimeout;
                getDataProcess.GetServicesTimeout = getServicesTimeout;

                getDataProcess.LoadData();
            }

            return getDataProcess;
        }

        /// <summary>
        /// Ten channel types have dedicated segment loaders. Compared with GetSourcesData, this
        /// sets the segment mapping type and no GetServicesTimeout.
        /// </summary>
        public SegmentsGetData GetSegmentsData(EChannelType channelType, EHotelType hotelType, string urlCloud, string pmsUserCommunication, string pmsPasswordCommunication, string channelUserCommunication, string channelPassCommunication, string hotelCode, string channelHotelCode, string externalEndPoint, Guid hotelChannelId, string channelKey, ESegmentMappingType segmentMappingType, EFastbookingExportType fastbookingExportType, Dictionary<EUrlType, string> specificUrls, bool isPush, EParityRateChannelType parityRateChannelType, int? classifiersTimeout)
        {
            SegmentsGetData getDataProcess = null;
            ChannelConfigurationDefault chnDefaultConfigs = ChannelConfigurationDefault.GetConfigurationByChannelType(channelType);

            if (channelType == EChannelType.Booking)
            {
                getDataProcess = new SegmentsBookingGetData();
                if (hotelType == EHotelType.AlmeVoCloudPMS)
                    getDataProcess = new SegmentsBookingGetDataCloud();
                else if (hotelType == EHotelType.AlmeVoHTML5)
                    getDataProcess = new SegmentsBookingGetDataHTML5();
            }
            else if (channelType == EChannelType.ParityRate)
            {
                getDataProcess = new SegmentsParityRateGetData();
                if (hotelType == EHotelType.AlmeVoCloudPMS)
                    getDataProcess = new SegmentsParityRateGetDataCloud();
                else if (hotelType == EHotelType.AlmeVoHTML5)
                    getDataProcess = new SegmentsParityRateGetDataHTML5();
            }
            else if (channelType == EChannelType.GuestCentric)
            {
                getDataProcess = new SegmentsGuestCentricGetData();
                if (hotelType == EHotelType.AlmeVoCloudPMS)
                    getDataProcess = new SegmentsGuestCentricGetDataCloud();
                else if (hotelType == EHotelType.AlmeVoHTML5)
                    getDataProcess = new SegmentsGuestCentricGetDataHTML5();
            }
            else if (channelType == EChannelType.BookAssist)
            {
                getDataProcess = new SegmentsBookAssistGetData();
                if (hotelType == EHotelType.AlmeVoCloudPMS)
                    getDataProcess = new SegmentsBookAssistGetDataCloud();
                else if (hotelType == EHotelType.AlmeVoHTML5)
                    getDataProcess = new SegmentsBookAssistGetDataHTML5();
            }
            else if (channelType == EChannelType.Cubilis)
            {
                getDataProcess = new SegmentsCubilisGetData();
                if (hotelType == EHotelType.AlmeVoCloudPMS)
                    getDataProcess = new SegmentsCubilisGetDataCloud();
                else if (hotelType == EHotelType.AlmeVoHTML5)
                    getDataProcess = new SegmentsCubilisGetDataHTML5();
            }
            else if (channelType == EChannelType.LanteDor)
            {
                getDataProcess = new SegmentsLanteDorGetData();
                if (hotelType == EHotelType.AlmeVoCloudPMS)
                    getDataProcess = new SegmentsLanteDorGetDataCloud();
                else if (hotelType == EHotelType.AlmeVoHTML5)
                    getDataProcess = new SegmentsLanteDorGetDataHTML5();
            }
            else if (channelType == EChannelType.Expedia)
            {
                getDataProcess = new SegmentsExpediaGetData();
                if (hotelType == EHotelType.AlmeVoCloudPMS)
                    getDataProcess = new SegmentsExpediaGetDataCloud();
                else if (hotelType == EHotelType.AlmeVoHTML5)
                    getDataProcess = new SegmentsExpediaGetDataHTML5();
            }
            else if (channelType == EChannelType.Fastbooking)
            {
                getDataProcess = new SegmentsFastbookingGetData(fastbookingExportType);
                if (hotelType == EHotelType.AlmeVoCloudPMS)
                    getDataProcess = new SegmentsFastbookingGetDataCloud(fastbookingExportType);
                else if (hotelType == EHotelType.AlmeVoHTML5)
                    getDataProcess = new SegmentsFastbookingGetDataHTML5(fastbookingExportType);
            }
            else if (channelType == EChannelType.AvailPro)
            {
                getDataProcess = new SegmentsAvailProGetData();
                if (hotelType == EHotelType.AlmeVoCloudPMS)
                    getDataProcess = new SegmentsAvailProGetDataCloud();
                else if (hotelType == EHotelType.AlmeVoHTML5)
                    getDataProcess = new SegmentsAvailProGetDataHTML5();
            }
            else if (channelType == EChannelType.Omnibees)
            {
                getDataProcess = new SegmentsOmnibeesGetData();
                if (hotelType == EHotelType.AlmeVoCloudPMS)
                    getDataProcess = new SegmentsOmnibeesGetDataCloud();
                else if (hotelType == EHotelType.AlmeVoHTML5)
                    getDataProcess = new SegmentsOmnibeesGetDataHTML5();
            }
            else
            {
                getDataProcess = new SegmentsGetDataByChannelType();
                if (hotelType == EHotelType.AlmeVoCloudPMS)
                    getDataProcess = new SegmentsGetDataByChannelTypeCloud();
                else if (hotelType == EHotelType.AlmeVoHTML5)
                    getDataProcess = new SegmentsGetDataByChannelTypeHTML5();
            }

            if (getDataProcess != null)
            {
                getDataProcess.HotelChannelId = hotelChannelId;
                getDataProcess.PMSUserCommunication = pmsUserCommunication;
                getDataProcess.PMSPasswordCommunication = pmsPasswordCommunication;
                getDataProcess.ChannelUserCommunication = channelUserCommunication;
                getDataProcess.ChannelPassCommunication = channelPassCommunication;
                getDataProcess.HotelCode = hotelCode;
                getDataProcess.ChannelHotelCode = channelHotelCode;
                getDataProcess.UrlCloud = urlCloud;
                getDataProcess.ChannelType = channelType;
                getDataProcess.ChannelEndPoint = externalEndPoint;
                getDataProcess.ChannelKey = channelKey;
                getDataProcess.SegmentMappingType = segmentMappingType;
                getDataProcess.SpecificUrls = specificUrls;
                getDataProcess.DefaultConfigurations = chnDefaultConfigs;
                getDataProcess.IsPush = isPush;
                getDataProcess.ParityRateChannelType = parityRateChannelType;
                getDataProcess.Timeout = classifiersTimeout;

                getDataProcess.LoadData();
            }

            return getDataProcess;
        }

        /// <summary>
        /// Three channel types have dedicated sub-channel loaders. No default configuration or
        /// timeout is attached, and LoadData always runs.
        /// </summary>
        public SubChannelsGetData GetSubChannelsData(EChannelType channelType, EHotelType hotelType, string urlCloud, string pmsUserCommunication, string pmsPasswordCommunication, string channelUserCommunication, string channelPassCommunication, string hotelCode, string channelHotelCode, string externalEndPoint, Guid hotelChannelId, string channelKey, bool isPush, Dictionary<EUrlType, string> specificUrls, EParityRateChannelType parityRateChannelType)
        {
            SubChannelsGetData getDataProcess = null;

            if (channelType == EChannelType.Omnibees)
            {
                getDataProcess = new SubChannelsOmnibeesGetData();
                if (hotelType == EHotelType.AlmeVoCloudPMS)
                    getDataProcess = new SubChannelsOmnibeesGetDataCloud();
                else if (hotelType == EHotelType.AlmeVoHTML5)
                    getDataProcess = new SubChannelsOmnibeesGetDataHTML5();
            }
            else if (channelType == EChannelType.ParityRate)
            {
                getDataProcess = new SubChannelsParityRateGetData();
                if (hotelType == EHotelType.AlmeVoCloudPMS)
                    getDataProcess = new SubChannelsParityRateGetDataCloud();
                else if (hotelType == EHotelType.AlmeVoHTML5)
                    getDataProcess = new SubChannelsParityRateGetDataHTML5();
            }
            else if (channelType == EChannelType.AvailPro)
            {
                getDataProcess = new SubChannelsAvailProGetData();
                if (hotelType == EHotelType.AlmeVoCloudPMS)
                    getDataProcess = new SubChannelsAvailProGetDataCloud();
                else if (hotelType == EHotelType.AlmeVoHTML5)
                    getDataProcess = new SubChannelsAvailProGetDataHTML5();
            }
            else
            {
                getDataProcess = new SubChannelsGetDataByChannelType();
                if (hotelType == EHotelType.AlmeVoCloudPMS)
                    getDataProcess = new SubChannelsGetDataByChannelTypeCloud();
                else if (hotelType == EHotelType.AlmeVoHTML5)
                    getDataProcess = new SubChannelsGetDataByChannelTypeHTML5();
            }

            if (getDataProcess != null)
            {
                getDataProcess.HotelChannelId = hotelChannelId;
                getDataProcess.PMSUserCommunication = pmsUserCommunication;
                getDataProcess.PMSPasswordCommunication = pmsPasswordCommunication;
                getDataProcess.ChannelUserCommunication = channelUserCommunication;
                getDataProcess.ChannelPassCommunication = channelPassCommunication;
                getDataProcess.HotelCode = hotelCode;
                getDataProcess.ChannelHotelCode = channelHotelCode;
                getDataProcess.UrlCloud = urlCloud;
                getDataProcess.ChannelType = channelType;
                getDataProcess.ChannelEndPoint = externalEndPoint;
                getDataProcess.ChannelKey = channelKey;
                getDataProcess.IsPush = isPush;
                getDataProcess.SpecificUrls = specificUrls;
                getDataProcess.ParityRateChannelType = parityRateChannelType;

                getDataProcess.LoadData();
            }

            return getDataProcess;
        }

        /// <summary>
        /// HotelType alone picks the class; no defaults are attached and LoadData always runs.
        /// </summary>
        public SpecialRequestsGetData GetSpecialRequestsData(EChannelType channelType, EHotelType hotelType, string urlCloud, string pmsUserCommunication, string pmsPasswordCommunication, string channelUserCommunication, string channelPassCommunication, string hotelCode, string channelHotelCode, string externalEndPoint, Guid hotelChannelId)
        {
            SpecialRequestsGetData getDataProcess = null;

            getDataProcess = new SpecialRequestsGetDataByChannelType();
            if (hotelType == EHotelType.AlmeVoCloudPMS)
                getDataProcess = new SpecialRequestsGetDataByChannelTypeCloud();
            else if (hotelType == EHotelType.AlmeVoHTML5)
                getDataProcess = new SpecialRequestsGetDataByChannelTypeHTML5();

            if (getDataProcess != null)
            {
                getDataProcess.HotelChannelId = hotelChannelId;
                getDataProcess.PMSUserCommunication = pmsUserCommunication;
                getDataProcess.PMSPasswordCommunication = pmsPasswordCommunication;
                getDataProcess.ChannelUserCommunication = channelUserCommunication;
                getDataProcess.ChannelPassCommunication = channelPassCommunication;
                getDataProcess.HotelCode = hotelCode;
                getDataProcess.ChannelHotelCode = channelHotelCode;
                getDataProcess.UrlCloud = urlCloud;
                getDataProcess.ChannelType = channelType;
                getDataProcess.ChannelEndPoint = externalEndPoint;

                getDataProcess.LoadData();
            }

            return getDataProcess;
        }
        /// <summary>
        /// Six channel types have dedicated payment loaders; the others get the generic ones. The
        /// specific payment mapping type is copied on before LoadData, together with defaults, URLs
        /// and the classifiers timeout.
        /// </summary>
        public PaymentsGetData GetPaymentsData(EChannelType channelType, EHotelType hotelType, string urlCloud, string pmsUserCommunication, string pmsPasswordCommunication, string channelUserCommunication, string channelPassCommunication, string hotelCode, string channelHotelCode, string externalEndPoint, Guid hotelChannelId, ESpecificPaymentMappingType specificPaymentMappingType, EFastbookingExportType fastbookingExportType, string channelKey, bool isPush, Dictionary<EUrlType, string> specificUrls, EParityRateChannelType parityRateChannelType, int? classifiersTimeout)
        {
            PaymentsGetData getDataProcess = null;

            ChannelConfigurationDefault chnDefaultConfigs = ChannelConfigurationDefault.GetConfigurationByChannelType(channelType);
            //ParityRate channel
            if (channelType == EChannelType.ParityRate)
            {
                getDataProcess = new PaymentsParityRateGetData();
                if (hotelType == EHotelType.AlmeVoCloudPMS)
                    getDataProcess = new PaymentsParityRateGetDataCloud();
                else if (hotelType == EHotelType.AlmeVoHTML5)
                    getDataProcess = new PaymentsParityRateGetDataHTML5();
            }
            else if (channelType == EChannelType.AvailPro)
            {
                getDataProcess = new PaymentsAvailProGetData();
                if (hotelType == EHotelType.AlmeVoCloudPMS)
                    getDataProcess = new PaymentsAvailProGetDataCloud();
                else if (hotelType == EHotelType.AlmeVoHTML5)
                    getDataProcess = new PaymentsAvailProGetDataHTML5();
            }
            else if (channelType == EChannelType.BookAssist)
            {
                getDataProcess = new PaymentsBookAssistGetData();
                if (hotelType == EHotelType.AlmeVoCloudPMS)
                    getDataProcess = new PaymentsBookAssistGetDataCloud();
                else if (hotelType == EHotelType.AlmeVoHTML5)
                    getDataProcess = new PaymentsBookAssistGetDataHTML5();
            }
            else if (channelType == EChannelType.Booking)
            {
                getDataProcess = new PaymentsBookingGetData();
                if (hotelType == EHotelType.AlmeVoCloudPMS)
                    getDataProcess = new PaymentsBookingGetDataCloud();
                else if (hotelType == EHotelType.AlmeVoHTML5)
                    getDataProcess = new PaymentsBookingGetDataHTML5();
            }
            else if (channelType == EChannelType.Fastbooking)
            {
                getDataProcess = new PaymentsFastBookingGetData(fastbookingExportType);
                if (hotelType == EHotelType.AlmeVoCloudPMS)
                    getDataProcess = new PaymentsFastBookingGetDataCloud(fastbookingExportType);
                else if (hotelType == EHotelType.AlmeVoHTML5)
                    getDataProcess = new PaymentsFastBookingGetDataHTML5(fastbookingExportType);
            }
            else if (channelType == EChannelType.LanteDor)
            {
                getDataProcess = new PaymentsLanteDorGetData();
                if (hotelType == EHotelType.AlmeVoCloudPMS)
                    getDataProcess = new PaymentsLanteDorGetDataCloud();
                else if (hotelType == EHotelType.AlmeVoHTML5)
                    getDataProcess = new PaymentsLanteDorGetDataHTML5();
            }
            else
            {
                getDataProcess = new PaymentsGetDataGenericGetData();
                if (hotelType == EHotelType.AlmeVoCloudPMS)
                    getDataProcess = new PaymentsGetDataGenericGetDataCloud();
                else if (hotelType == EHotelType.AlmeVoHTML5)
                    getDataProcess = new PaymentsGetDataGenericGetDataHTML5();
            }
            
            

            if (getDataProcess != null)
            {
                getDataProcess.HotelChannelId = hotelChannelId;
                getDataProcess.PMSUserCommunication = pmsUserCommunication;
                getDataProcess.PMSPasswordCommunication = pmsPasswordCommunication;
                getDataProcess.ChannelUserCommunication = channelUserCommunication;
                getDataProcess.ChannelPassCommunication = channelPassCommunication;
                getDataProcess.HotelCode = hotelCode;
                getDataProcess.ChannelHotelCode = channelHotelCode;
                getDataProcess.UrlCloud = urlCloud;
                getDataProcess.ChannelType = channelType;
                getDataProcess.ChannelEndPoint = externalEndPoint;
                getDataProcess.ChannelKey = channelKey;
                getDataProcess.IsPush = isPush;
                getDataProcess.SpecificUrls = specificUrls;
                getDataProcess.DefaultConfigurations = chnDefaultConfigs;
                getDataProcess.ParityRateChannelType = parityRateChannelType;
                getDataProcess.Timeout = classifiersTimeout;

                getDataProcess.SpecificPaymentMappingType = specificPaymentMappingType;

                getDataProcess.DefaultConfigurations = chnDefaultConfigs;

                getDataProcess.LoadData();
            }

            return getDataProcess;
        }

        /// <summary>
        /// HotelType alone picks the cancel-reason class; LoadData always runs.
        /// </summary>
        public CancelReasonsGetData GetCancelReasonsData(EChannelType channelType, EHotelType hotelType, string urlCloud, string pmsUserCommunication, string pmsPasswordCommunication, string channelUserCommunication, string channelPassCommunication, string hotelCode, string channelHotelCode, string externalEndPoint, Guid hotelChannelId)
        {
            CancelReasonsGetData getDataProcess = null;

            getDataProcess = new CancelReasonsGetDataByChannelType();
            if (hotelType == EHotelType.AlmeVoCloudPMS)
                getDataProcess = new CancelReasonsGetDataByChannelTypeCloud();
            else if (hotelType == EHotelType.AlmeVoHTML5)
                getDataProcess = new CancelReasonsGetDataByChannelTypeHTML5();

            if (getDataProcess != null)
            {
                getDataProcess.HotelChannelId = hotelChannelId;
                getDataProcess.PMSUserCommunication = pmsUserCommunication;
                getDataProcess.PMSPasswordCommunication = pmsPasswordCommunication;
                getDataProcess.ChannelUserCommunication = channelUserCommunication;
                getDataProcess.ChannelPassCommunication = channelPassCommunication;
                getDataProcess.HotelCode = hotelCode;
                getDataProcess.ChannelHotelCode = channelHotelCode;
                getDataProcess.UrlCloud = urlCloud;
                getDataProcess.ChannelType = channelType;
                getDataProcess.ChannelEndPoint = externalEndPoint;

                getDataProcess.LoadData();
            }

            return getDataProcess;
        }

        /// <summary>
        /// HotelType alone picks the guarantee class; LoadData always runs.
        /// </summary>
        public GuarantiesGetData GetGuarantiesData(EChannelType channelType, EHotelType hotelType, string urlCloud, string pmsUserCommunication, string pmsPasswordCommunication, string channelUserCommunication, string channelPassCommunication, string hotelCode, string channelHotelCode, string externalEndPoint, Guid hotelChannelId)
        {
            GuarantiesGetData getDataProcess = null;

            getDataProcess = new GuarantiesGetDataByChannelType();
            if (hotelType == EHotelType.AlmeVoCloudPMS)
                getDataProcess = new GuarantiesGetDataByChannelTypeCloud();
            else if (hotelType == EHotelType.AlmeVoHTML5)
                getDataProcess = new GuarantiesGetDataByChannelTypeHTML5();

            if (getDataProcess != null)
            {
                getDataProcess.HotelChannelId = hotelChannelId;
                getDataProcess.PMSUserCommunication = pmsUserCommunication;
                getDataProcess.PMSPasswordCommunication = pmsPasswordCommunication;
                getDataProcess.ChannelUserCommunication = channelUserCommunication;
                getDataProcess.ChannelPassCommunication = channelPassCommunication;
                getDataProcess.HotelCode = hotelCode;
                getDataProcess.ChannelHotelCode = channelHotelCode;
                getDataProcess.UrlCloud = urlCloud;
                getDataProcess.ChannelType = channelType;
                getDataProcess.ChannelEndPoint = externalEndPoint;

                getDataProcess.LoadData();
            }

            return getDataProcess;
        }

        /// <summary>
        /// Only Booking has its own credit-card loader. Unlike the other HotelType-only loaders,
        /// this one attaches the channel's default configuration.
        /// </summary>
        public CreditCardsGetData GetCreditCardsData(EChannelType channelType, EHotelType hotelType, string urlCloud, string pmsUserCommunication, string pmsPasswordCommunication, string channelUserCommunication, string channelPassCommunication, string hotelCode, string channelHotelCode, string externalEndPoint, Guid hotelChannelId)
        {
            ChannelConfigurationDefault chnDefaultConfigs = ChannelConfigurationDefault.GetConfigurationByChannelType(channelType);
            CreditCardsGetData getDataProcess = null;

            if (channelType == EChannelType.Booking)
            {
                getDataProcess = new CreditCardsBookingGetData();
                if (hotelType == EHotelType.AlmeVoCloudPMS)
                    getDataProcess = new CreditCardsBookingGetDataCloud();
                else if (hotelType == EHotelType.AlmeVoHTML5)
                    getDataProcess = new CreditCardsBookingGetDataHTML5();
            }
            else
            {
                getDataProcess = new CreditCardsGetDataByChannelType();
                if (hotelType == EHotelType.AlmeVoCloudPMS)
                    getDataProcess = new CreditCardsGetDataByChannelTypeCloud();
                else if (hotelType == EHotelType.AlmeVoHTML5)
                    getDataProcess = new CreditCardsGetDataByChannelTypeHTML5();
            }

            if (getDataProcess != null)
            {
                getDataProcess.HotelChannelId = hotelChannelId;
                getDataProcess.PMSUserCommunication = pmsUserCommunication;
                getDataProcess.PMSPasswordCommunication = pmsPasswordCommunication;
                getDataProcess.ChannelUserCommunication = channelUserCommunication;
                getDataProcess.ChannelPassCommunication = channelPassCommunication;
                getDataProcess.HotelCode = hotelCode;
                getDataProcess.ChannelHotelCode = channelHotelCode;
                getDataProcess.UrlCloud = urlCloud;
                getDataProcess.ChannelType = channelType;
                getDataProcess.ChannelEndPoint = externalEndPoint;
                getDataProcess.DefaultConfigurations = chnDefaultConfigs;

                getDataProcess.LoadData();
            }

            return getDataProcess;
        }
        
        /// <summary>
        /// Four channel types have dedicated service loaders. classifiersTimeout becomes Timeout
        /// and servicesTimeout becomes GetServicesTimeout.
        /// </summary>
        public ServicesGetData GetServicesData(EChannelType channelType, EHotelType hotelType, string urlCloud, string pmsUserCommunication, string pmsPasswordCommunication, string channelUserCommunication, string channelPassCommunication, string hotelCode, string channelHotelCode, string externalEndPoint, Guid hotelChannelId, string channelKey, Dictionary<EUrlType, string> specificUrls, int? classifiersTimeout, int? servicesTimeout)
        {
            ServicesGetData getDataProcess = null;
            ChannelConfigurationDefault chnDefaultConfigs = ChannelConfigurationDefault.GetConfigurationByChannelType(channelType);
            if (channelType == EChannelType.LanteDor)
            {
                getDataProcess = new ServicesLanteDorGetData();
                if (hotelType == EHotelType.AlmeVoCloudPMS)
                    getDataProcess = new ServicesLanteDorGetDataCloud();
                else if (hotelType == EHotelType.AlmeVoHTML5)
                    getDataProcess = new ServicesLanteDorGetDataHTML5();
            }
            else if (channelType == EChannelType.GuestCentric)
            {
                getDataProcess = new ServicesGuestCentricGetData();
                if (hotelType == EHotelType.AlmeVoCloudPMS)
                    getDataProcess = new ServicesGuestCentricGetDataCloud();
                else if (hotelType == EHotelType.AlmeVoHTML5)
                    getDataProcess = new ServicesGuestCentricGetDataHTML5();
            }
            else if (channelType == EChannelType.AvailPro)
            {
                getDataProcess = new ServicesAvailProGetData();
                if (hotelType == EHotelType.AlmeVoCloudPMS)
                    getDataProcess = new ServicesAvailProGetDataCloud();
                else if (hotelType == EHotelType.AlmeVoHTML5)
                    getDataProcess = new ServicesAvailProGetDataHTML5();
            }
            else if (channelType == EChannelType.Cubilis)
            {
                getDataProcess = new ServicesCubilisGetData();
                if (hotelType == EHotelType.AlmeVoCloudPMS)
                    getDataProcess = new ServicesCubilisGetDataCloud();
                else if (hotelType == EHotelType.AlmeVoHTML5)
                    getDataProcess = new ServicesCubilisGetDataHTML5();
            }
            else
            {
                getDataProcess = new ServicesGenericGetData();
                if (hotelType == EHotelType.AlmeVoCloudPMS)
                    getDataProcess = new ServicesGenericGetDataCloud();
                else if (hotelType == EHotelType.AlmeVoHTML5)
                    getDataProcess = new ServicesGenericGetDataHTML5();
            }

            if (getDataProcess != null)
            {
                getDataProcess.HotelChannelId = hotelChannelId;
                getDataProcess.PMSUserCommunication = pmsUserCommunication;
                getDataProcess.PMSPasswordCommunication = pmsPasswordCommunication;
                getDataProcess.ChannelUserCommunication = channelUserCommunication;
                getDataProcess.ChannelPassCommunication = channelPassCommunication;
                getDataProcess.HotelCode = hotelCode;
                getDataProcess.ChannelHotelCode = channelHotelCode;
                getDataProcess.UrlCloud = urlCloud;
                getDataProcess.ChannelType = channelType;
                getDataProcess.ChannelEndPoint = externalEndPoint;
                getDataProcess.ChannelKey = channelKey;
                getDataProcess.SpecificUrls = specificUrls;
                getDataProcess.DefaultConfigurations = chnDefaultConfigs;
                getDataProcess.Timeout = classifiersTimeout;
                getDataProcess.GetServicesTimeout = servicesTimeout;
                
                getDataProcess.LoadData();
            }

            return getDataProcess;
        }

        /// <summary>
        /// Asks the data layer to clean pending channel notifications left in process. Errors are
        /// only logged.
        /// </summary>
        public void CleanChannelNotificationInProcess()
        {
            try
            {
                ManagePMSExportedData exportedDataAccess = new ManagePMSExportedData();
                exportedDataAccess.CleanPendingChannelNotificationInProcess();
            }
            catch (Exception ex)
            {
                CommonTraceLog.GeneralLog.TraceError("CleanChannelNotificationInProcess Exception: ", ex);
            }
        }

        /// <summary>
        /// Runs one ProcessChannelNotification pass stamped with dateTimeNow; errors are logged and
        /// dropped.
        /// </summary>
        public void CheckChannelNotification(DateTime dateTimeNow)
        {
            try
            {
                ProcessChannelNotification exportCloudDataNotification = new ProcessChannelNotification(dateTimeNow);
                exportCloudDataNotification.Process();
            }
            catch (Exception ex)
            {
                CommonTraceLog.GeneralLog.TraceError("Check channel notification Exception: ", ex);
            }
        }

        /// <summary>
        /// Processes at most one async reservation request for this hotel-channel in the given
        /// state. A missing, inactive or non-async hotel marks the request NotConfigured, and any
        /// other failure marks it Fail. Only two channel types have processors; for the others the
        /// request is left in the state it had when fetched.
        /// </summary>
        public void ProccessAsyncReservation(DateTime dateTimeNow, Guid hotelChannelId, EAsyncReservationRequestState status)
        {
            CommonTraceLog.GeneralLog.TraceVerbose("ExportCloudData start");
            ManageAsyncReservationRequest dataAccess = new ManageAsyncReservationRequest();
            AsyncReservationRequest reservationRequestData = null;

            try
            {
                //Buscar si hay pedidos de exportación en estado pendiente o con mas de X minutos inProcess y exportarlo
                CommonTraceLog.GeneralLog.TraceVerbose("buscar si existe pedido de exportacion pendiente");
                // A null result means there is nothing to process, and the method returns without
                // writing any state.
                reservationRequestData = dataAccess.GetReservationRequestToProcess(dateTimeNow, status, hotelChannelId);

                if (reservationRequestData != null)
                {
                    CommonTraceLog.GeneralLog.TraceVerbose("Existe pedido de reserva asincrono");

                    CommonTraceLog.GeneralLog.TraceVerbose("Leer datos del hotel");
                    HotelChannel hotelData = HotelChannel.GetByHotelChannelCode(reservationRequestData.HotelChannelRelationCode);

                    // Throwing ChannelCommunicationException here routes control to the first
                    // catch, which marks the request NotConfigured instead of Fail.
                    if (hotelData == null)
                        throw new ChannelCommunicationException("Hotel not found");

                    if (!(hotelData.Active && hotelData.ReservationAsyncPush))
                        throw new ChannelCommunicationException("Invalid opertion for this hotel");
                    
                    CommonTraceLog.GeneralLog.TraceVerbose("Procesar reserva");

                    ChannelImportBase chnImport = null;

                    // The same hotel-channel is loaded a second time by its own relation code. If
                    // that load returns null, the branch logs and creates no processor.
                    HotelChannel chnHotelChannel = HotelChannel.GetByHotelChannelCode(hotelData.HotelChannelRelationCode.Value);
                    ChannelConfigurationDefault chnDefaultConfigs = ChannelConfigurationDefault.GetConfigurationByChannelType(hotelData.ChannelType);

                    if (hotelData.ChannelType == EChannelType.TravelClick)
                    {
                        if (chnHotelChannel != null)
                        {
                            chnImport = new CHN_TravelClickPushAsyncPrime(chnHotelChannel, dateTimeNow, LblVersion, Version);
                            if (chnHotelChannel.HotelType == EHotelType.AlmeVoCloudPMS)
                                chnImport = new CHN_TravelClickPushAsyncCloud(chnHotelChannel, dateTimeNow, LblVersion, Version);
                            else if (chnHotelChannel.HotelType == EHotelType.AlmeVoHTML5)
                                chnImport = new CHN_TravelClickPushAsyncHTML5(chnHotelChannel, dateTimeNow, LblVersion, Version);
                        }
                        else
                            CommonTraceLog.GeneralLog.TraceVerbose("Can´t load TravelClick hotel data from database");
                    }
                    else if (hotelData.ChannelType == EChannelType.SynxisHTNG)
                    {
                        if (chnHotelChannel != null)
                        {
                            chnImport = new Business.SynxisHTNG.CHN_SynxisHTNGPushAsyncPrime(chnHotelChannel, chnDefaultConfigs, dateTimeNow, LblVersion, Version);
                            if (chnHotelChannel.HotelType == EHotelType.AlmeVoCloudPMS)
                                chnImport = new Business.SynxisHTNG.CHN_SynxisHTNGPushAsyncCloud(chnHotelChannel, chnDefaultConfigs, dateTimeNow, LblVersion, Version);
                            else if (chnHotelChannel.HotelType == EHotelType.AlmeVoHTML5)
                                chnImport = new Business.SynxisHTNG.CHN_SynxisHTNGPushAsyncHTML5(chnHotelChannel, chnDefaultConfigs, dateTimeNow, LblVersion, Version);
                        }
                        else
                            CommonTraceLog.GeneralLog.TraceVerbose("Can´t load SynxisHTNG hotel data from database");
                    }

                    // On success no state is written here; only the catch blocks below update the
                    // request.
                    if (chnImport != null)
                    {
                        chnImport.BookingRequestProcess(reservationRequestData);
                    }
                }
            }
            catch (ChannelCommunicationException ccEx)
            {
                CommonTraceLog.GeneralLog.TraceError("Error in ProccessAsyncReservation:", ccEx);
                if (reservationRequestData != null)
                {
                    CommonTraceLog.GeneralLog.TraceVerbose("Reservation request Not configured: messageId = " + reservationRequestData.MessageId + " echh_id = " + hotelChannelId.ToHex());
                    dataAccess.SetReservationRequestState(reservationRequestData, dateTimeNow, EAsyncReservationRequestState.NotConfigured);
                }
            }
            catch (Exception ex)
            {
                CommonTraceLog.GeneralLog.TraceError("Error in ProccessAsyncReservation:", ex);
                if (reservationRequestData != null)
                {
                    CommonTraceLog.GeneralLog.TraceVerbose("Reservation request fail (messageId = " + reservationRequestData.MessageId + " echh_id = " + hotelChannelId.ToHex());
                    dataAccess.SetReservationRequestState(reservationRequestData, dateTimeNow, EAsyncReservationRequestState.Fail);
                }
            }
        }

        /// <summary>
        /// Exports at most one PMS export request for this hotel-channel and status. Requests whose
        /// hotel is missing, inactive or has ExportAlmeVoData off are marked NotConfigured;
        /// otherwise the channel exporter runs. Exceptions are only logged, so the request keeps
        /// whatever state the exporter or data layer left.
        /// </summary>
        public void ExportCloudData(DateTime dateTimeNow, Guid hotelChannelId, EExportRequestStatus status, bool isSynchronize)
        {
            CommonTraceLog.GeneralLog.TraceVerbose("ExportCloudData start");
            ManagePMSExportedData dataAccess = new ManagePMSExportedData();
            ExportRequestInProcess exportRequestData = null;

            try
            {
                //Buscar si hay pedidos de exportación en estado pendiente o con mas de X minutos inProcess y exportarlo
                CommonTraceLog.GeneralLog.TraceVerbose("buscar si existe pedido de exportacion pendiente");
                // isSynchronize is forwarded to the data layer, which selects the request; null
                // means no work.
                exportRequestData = dataAccess.GetExportRequestToProcess2(dateTimeNow, status, hotelChannelId, isSynchronize);

                if (exportRequestData != null)
                {
                    CommonTraceLog.GeneralLog.TraceVerbose("Existe pedido de exportacion");

                    CommonTraceLog.GeneralLog.TraceVerbose("Leer datos del hotel");
                    HotelChannel hotelData = HotelChannel.GetByHotelChannelCode(exportRequestData.HotelChannelRelationCode);

                    if (hotelData != null && hotelData.Active && hotelData.ExportAlmeVoData)
                    {
                        ChannelConfigurationDefault chnDefaultConfigs = ChannelConfigurationDefault.GetConfigurationByChannelType(hotelData.ChannelType);
                        
                        CommonTraceLog.GeneralLog.TraceVerbose("Exportar la información de AlmeVo");
                        ExportPMSDataBase pmsNotification = null;

                        // Each branch builds the base exporter and replaces it for Cloud or HTML5
                        // hotels. A channel type not listed leaves pmsNotification null, and
                        // nothing is exported or marked.
                        if (hotelData.ChannelType == EChannelType.Cubilis)
                        {
                            pmsNotification = new CHN_CubilisExportPMSData1(hotelData, chnDefaultConfigs, dateTimeNow, exportRequestData, LblVersion, Version);
                            if (hotelData.HotelType == EHotelType.AlmeVoCloudPMS)
                                pmsNotification = new CHN_CubilisExportPMSDataCloud1(hotelData, chnDefaultConfigs, dateTimeNow, exportRequestData, LblVersion, Version);
                            else if (hotelData.HotelType == EHotelType.AlmeVoHTML5)
                                pmsNotification = new CHN_CubilisExportPMSDataHTML51(hotelData, chnDefaultConfigs, dateTimeNow, exportRequestData, LblVersion, Version);
                        }
                        else if (hotelData.ChannelType == EChannelType.EGDS)
                        {
                            pmsNotification = new CHN_EGDSExportPMSData(hotelData, chnDefaultConfigs, dateTimeNow, exportRequestData, LblVersion, Version);
                            if (hotelData.HotelType == EHotelType.AlmeVoCloudPMS)
                                pmsNotification = new CHN_EGDSExportPMSDataCloud(hotelData, chnDefaultConfigs, dateTimeNow, exportRequestData, LblVersion, Version);
                            else if (hotelData.HotelType == EHotelType.AlmeVoHTML5)
                                pmsNotification = new CHN_EGDSExportPMSDataHTML5(hotelData, chnDefaultConfigs, dateTimeNow, exportRequestData, LblVersion, Version);
                        }
                        else if (hotelData.ChannelType == EChannelType.GuestCentric)
                        {
                            pmsNotification = new CHN_GuestCentricExportPMSData(hotelData, chnDefaultConfigs, dateTimeNow, exportRequestData, LblVersion, Version);
                            if (hotelData.HotelType == EHotelType.AlmeVoCloudPMS)
                                pmsNotification = new CHN_GuestCentricExportPMSDataCloud(hotelData, chnDefaultConfigs, dateTimeNow, exportRequestData, LblVersion, Version);
                            else if (hotelData.HotelType == EHotelType.AlmeVoHTML5)
                                pmsNotification = new CHN_GuestCentricExportPMSDataHTML5(hotelData, chnDefaultConfigs, dateTimeNow, exportRequestData, LblVersion, Version);
                        }
                        else if (hotelData.ChannelType == EChannelType.SiteMinder)
                        {
                            pmsNotification = new CHN_SiteMinderExportPMSData2(hotelData, chnDefaultConfigs, dateTimeNow, exportRequestData, LblVersion, Version);
                            if (hotelData.HotelType == EHotelType.AlmeVoCloudPMS)
                                pmsNotification = new CHN_SiteMinderExportPMSDataCloud2(hotelData, chnDefaultConfigs, dateTimeNow, exportRequestData, LblVersion, Version);
                            else if (hotelData.HotelType == EHotelType.AlmeVoHTML5)
                                pmsNotification = new CHN_SiteMinderExportPMSDataHTML5(hotelData, chnDefaultConfigs, dateTimeNow, exportRequestData, LblVersion, Version);
                        }
                        else if (hotelData.ChannelType == EChannelType.Booking)
                        {
                            pmsNotification = new CHN_BookingExportPMSData1(hotelData, chnDefaultConfigs, dateTimeNow, exportRequestData, LblVersion, Version);
                            if (hotelData.HotelType == EHotelType.AlmeVoCloudPMS)
                                pmsNotification = new CHN_BookingExportPMSDataCloud1(hotelData, chnDefaultConfigs, dateTimeNow, exportRequestData, LblVersion, Version);
                            else if (hotelData.HotelType == EHotelType.AlmeVoHTML5)
                                pmsNotification = new CHN_BookingExportPMSDataHTML5(hotelData, chnDefaultConfigs, dateTimeNow, exportRequestData, LblVersion, Version);
                        }
                        else if (hotelData.ChannelType == EChannelType.Pegasus)
                        {
                            pmsNotification = new CHN_PegasusExportPMSData(hotelData, dateTimeNow, exportRequestData, LblVersion, Version);
                            if (hotelData.HotelType == EHotelType.AlmeVoCloudPMS)
                                pmsNotification = new CHN_PegasusExportPMSDataCloud(hotelData, dateTimeNow, exportRequestData, LblVersion, Version);
                            else if (hotelData.HotelType == EHotelType.AlmeVoHTML5)
                                pmsNotification = new CHN_PegasusExportPMSDataHTML5(hotelData, dateTimeNow, exportRequestData, LblVersion, Version);
                        }
                        else if (hotelData.ChannelType == EChannelType.SweetInn)
                        {
                            pmsNotification = new CHN_SweetInnExportPMSData(hotelData,  dateTimeNow, exportRequestData, LblVersion, Version);
                            if (hotelData.HotelType == EHotelType.AlmeVoCloudPMS)
                                pmsNotification = new CHN_SweetInnExportPMSDataCloud(hotelData, dateTimeNow, exportRequestData, LblVersion, Version);
                            else if (hotelData.HotelType == EHotelType.AlmeVoHTML5)
                                pmsNotification = new CHN_SweetInnExportPMSDataHTML5(hotelData, dateTimeNow, exportRequestData, LblVersion, Version);
                        }
                        else if (hotelData.ChannelType == EChannelType.AvailPro)
                        {
                            pmsNotification = new CHN_AvailProExportPMSData1(hotelData, chnDefaultConfigs, dateTimeNow, exportRequestData, LblVersion, Version);
                            if (hotelData.HotelType == EHotelType.AlmeVoCloudPMS)
                                pmsNotification = new CHN_AvailProExportPMSDataCloud1(hotelData, chnDefaultConfigs, dateTimeNow, exportRequestData, LblVersion, Version);
                            else if (hotelData.HotelType == EHotelType.AlmeVoHTML5)
                                pmsNotification = new CHN_AvailProExportPMSDataHTML51(hotelData, chnDefaultConfigs, dateTimeNow, exportRequestData, LblVersion, Version);
                        }
                        else if (hotelData.ChannelType == EChannelType.SynXis)
                        {
                            pmsNotification = new CHN_SynXisExportPMSData2(hotelData, chnDefaultConfigs, dateTimeNow, exportRequestData, LblVersion, Version);
                            if (hotelData.HotelType == EHotelType.AlmeVoCloudPMS)
                                pmsNotification = new CHN_SynXisExportPMSDataCloud2(hotelData, chnDefaultConfigs, dateTimeNow, exportRequestData, LblVersion, Version);
                            else if (hotelData.HotelType == EHotelType.AlmeVoHTML5)
                                pmsNotification = new CHN_SynXisExportPMSDataHTML52(hotelData, chnDefaultConfigs, dateTimeNow, exportRequestData, LblVersion, Version);
                        }
                        else if (hotelData.ChannelType == EChannelType.Omnibees)
                        {
                            pmsNotification = new CHN_OmnibeesExportPMSData1(hotelData, dateTimeNow, exportRequestData, LblVersion, Version); //Omnibees2014
                            if (hotelData.HotelType == EHotelType.AlmeVoCloudPMS)
                                pmsNotification = new CHN_OmnibeesExportPMSDataCloud1(hotelData, dateTimeNow, exportRequestData, LblVersion, Version); //Omnibees2014
                            else if (hotelData.HotelType == EHotelType.AlmeVoHTML5)
                                pmsNotification = new CHN_OmnibeesExportPMSDataHTML5(hotelData, dateTimeNow, exportRequestData, LblVersion, Version);
                        }
                        else if (hotelData.ChannelType == EChannelType.Expedia)
                        {
                            pmsNotification = new CHN_ExpediaExportPMSData1(hotelData, chnDefaultConfigs, dateTimeNow, exportRequestData, LblVersion, Version);
                            if (hotelData.HotelType == EHotelType.AlmeVoCloudPMS)
                                pmsNotification = new CHN_ExpediaExportPMSDataCloud1(hotelData, chnDefaultConfigs, dateTimeNow, exportRequestData, LblVersion, Version);
                            else if (hotelData.HotelType == EHotelType.AlmeVoHTML5)
                                pmsNotification = new CHN_ExpediaExportPMSDataHTML5(hotelData, chnDefaultConfigs, dateTimeNow, exportRequestData, LblVersion, Version);
                        }
                        else if (hotelData.ChannelType == EChannelType.Idiso)
                        {
                            pmsNotification = new CHN_IdisoExportPMSData1(hotelData, chnDefaultConfigs, dateTimeNow, exportRequestData, LblVersion, Version);
                            if (hotelData.HotelType == EHotelType.AlmeVoCloudPMS)
                                pmsNotification = new CHN_IdisoExportPMSDataCloud1(hotelData, chnDefaultConfigs, dateTimeNow, exportRequestData, LblVersion, Version);
                            else if (hotelData.HotelType == EHotelType.AlmeVoHTML5)
                                pmsNotification = new CHN_IdisoExportPMSDataHTML51(hotelData, chnDefaultConfigs, dateTimeNow, exportRequestData, LblVersion, Version);
                        }
                        else if (hotelData.ChannelType == EChannelType.TravelClick)
                        {
                            pmsNotification = new CHN_TravelClickExportData(hotelData, dateTimeNow, exportRequestData, LblVersion, Version);
                            if (hotelData.HotelType == EHotelType.AlmeVoCloudPMS)
                                pmsNotification = new CHN_TravelClickExportDataCloud(hotelData, dateTimeNow, exportRequestData, LblVersion, Version);
                            else if (hotelData.HotelType == EHotelType.AlmeVoHTML5)
                                pmsNotification = new CHN_TravelClickExportDataHTML5(hotelData, dateTimeNow, exportRequestData, LblVersion, Version);
                        }
                        else if (hotelData.ChannelType == EChannelType.SynxisHTNG)
                        {
                            pmsNotification = new Business.SynxisHTNG.CHN_SynxisHTNGExportData(hotelData, chnDefaultConfigs, dateTimeNow, exportRequestData, LblVersion, Version);
                            if (hotelData.HotelType == EHotelType.AlmeVoCloudPMS)
                                pmsNotification = new Business.SynxisHTNG.CHN_SynxisHTNGExportDataCloud(hotelData, chnDefaultConfigs, dateTimeNow, exportRequestData, LblVersion, Version);
                            else if (hotelData.HotelType == EHotelType.AlmeVoHTML5)
                                pmsNotification = new Business.SynxisHTNG.CHN_SynxisHTNGExportDataHTML5(hotelData, chnDefaultConfigs, dateTimeNow, exportRequestData, LblVersion, Version);
                        }
                        else if (hotelData.ChannelType == EChannelType.RateGain)
                        {
                            pmsNotification = new CHN_RateGainExportPMSData(hotelData, chnDefaultConfigs, dateTimeNow, exportRequestData, LblVersion, Version);
                            if (hotelData.HotelType == EHotelType.AlmeVoCloudPMS)
                                pmsNotification = new CHN_RateGainExportPMSDataCloud(hotelData, chnDefaultConfigs, dateTimeNow, exportRequestData, LblVersion, Version);
                            else if (hotelData.HotelType == EHotelType.AlmeVoHTML5)
                                pmsNotification = new CHN_RateGainExportPMSDataHTML5(hotelData, chnDefaultConfigs, dateTimeNow, exportRequestData, LblVersion, Version);
                        }
                        else if (hotelData.ChannelType == EChannelType.Fastbooking)
                        {
                            pmsNotification = new CHN_FastbookingExportPMSData1(hotelData, chnDefaultConfigs, dateTimeNow, exportRequestData, LblVersion, Version);
                            if (hotelData.HotelType == EHotelType.AlmeVoCloudPMS)
                                pmsNotification = new CHN_FastbookingExportPMSDataCloud1(hotelData, chnDefaultConfigs, dateTimeNow, exportRequestData, LblVersion, Version);
                            else if (hotelData.HotelType == EHotelType.AlmeVoHTML5)
                                pmsNotification = new CHN_FastbookingExportPMSDataHTML51(hotelData, chnDefaultConfigs, dateTimeNow, exportRequestData, LblVersion, Version);
                        }
                        else if (hotelData.ChannelType == EChannelType.ParityRate)
                        {
                            pmsNotification = new CHN_ParityRateExportPMSData(hotelData, dateTimeNow, exportRequestData, LblVersion, Version);
                            if (hotelData.HotelType == EHotelType.AlmeVoCloudPMS)
                                pmsNotification = new CHN_ParityRateExportPMSDataCloud(hotelData, dateTimeNow, exportRequestData, LblVersion, Version);
                            else if (hotelData.HotelType == EHotelType.AlmeVoHTML5)
                                pmsNotification = new CHN_ParityRateExportPMSDataHTML5(hotelData, dateTimeNow, exportRequestData, LblVersion, Version);
                        }
                        else if (hotelData.ChannelType == EChannelType.Iberostar)
                        {
                            // This channel has a single exporter for every hotel type.
                            pmsNotification = new CHN_IberostarExportPMSData(hotelData, chnDefaultConfigs, dateTimeNow, exportRequestData, LblVersion, Version);
                        }
                        else if (hotelData.ChannelType == EChannelType.GenericOTA)
                        {
                            pmsNotification = new CHN_GenericOTAExportPMSData1(hotelData, chnDefaultConfigs, dateTimeNow, exportRequestData, LblVersion, Version);
                            if (hotelData.HotelType == EHotelType.AlmeVoCloudPMS)
                                pmsNotification = new CHN_GenericOTAExportPMSDataCloud1(hotelData, chnDefaultConfigs, dateTimeNow, exportRequestData, LblVersion, Version);
                            else if (hotelData.HotelType == EHotelType.AlmeVoHTML5)
                                pmsNotification = new CHN_GenericOTAExportPMSDataHTML5(hotelData, chnDefaultConfigs, dateTimeNow, exportRequestData, LblVersion, Version);
                        }
                        else if (hotelData.ChannelType == EChannelType.TravelClickGMS)
                        {
                            pmsNotification = new CHN_TravelClickGMSExportData(hotelData, dateTimeNow, exportRequestData, LblVersion, Version);
                            if (hotelData.HotelType == EHotelType.AlmeVoCloudPMS)
                                pmsNotification = new CHN_TravelClickGMSExportDataCloud(hotelData, dateTimeNow, exportRequestData, LblVersion, Version);
                            else if (hotelData.HotelType == EHotelType.AlmeVoHTML5)
                                pmsNotification = new CHN_TravelClickGMSExportDataHTML5(hotelData, dateTimeNow, exportRequestData, LblVersion, Version);
                        }

                        if (pmsNotification != null)
                            pmsNotification.ExportPMSData();
                    }
                    else
                    {
                        CommonTraceLog.GeneralLog.TraceVerbose("Export Done (Not configured: " + exportRequestData.ExportRequestId + "), (ExportAlmeVoData = " + (hotelData != null && hotelData.ExportAlmeVoData));
                        // The log shows whether ExportAlmeVoData was the cause; a null hotel is
                        // reported as false.
                        dataAccess.SetExportProcessState(exportRequestData, EExportRequestStatus.NotConfigured);
                    }
                }
            }
            catch (Exception ex)
            {
                CommonTraceLog.GeneralLog.TraceError("Export Cloud Exception: ", ex);
            }
        }

        /// <summary>
        /// Retrieves channel mappings for the active hotel-channels of this classifiers service
        /// that export classifiers. Each key is throttled by DelaySecCheckChannelsMappings.
        /// Communication failures are retried on later ticks and emailed at most once per
        /// DelaySecSendEmailWhenMappingsFail. Any other exception ends the whole pass through the
        /// outer catch.
        /// </summary>
        public void MappingsRetrieve(DateTime dateTimeNow, string serviceIdentifier)
        {
            ChannelMappingsBase chnMappings = null;
            try
            {
                List<HotelChannel> listActiveHotels = HotelChannel.GetActiveHotelsByClassifiersServiceIdentifier(serviceIdentifier);
                
                foreach (HotelChannel currentHotelChannel in listActiveHotels.Where(x => x.ExportClassifiers)) 
                {
                    chnMappings = null;

                    DateTime lastRetrieve = DateTime.MinValue;
                    // Key text is relation code, channel type and hotel code joined by "|", the
                    // same shape as the keys of the other dictionaries.
                    string keyRetrieve = currentHotelChannel.HotelChannelRelationCode.Value.ToString() + "|" + currentHotelChannel.ChannelType.ToString() + "|" + currentHotelChannel.HotelCode.ToString();

                    // A first sighting stores the current tick. Because lastRetrieve then equals
                    // dateTimeNow, the throttle lets it run at once. Example with a delay of 300:
                    // stored time 10:00:00, so a call at 10:03 is skipped and one at 10:05 runs.
                    if (!_hotelsLastMappingsRetrieve.TryGetValue(keyRetrieve, out lastRetrieve))
                    {
                        lastRetrieve = dateTimeNow;
                        _hotelsLastMappingsRetrieve.Add(keyRetrieve, lastRetrieve);
                    }
                    if (dateTimeNow != lastRetrieve)
                        if (dateTimeNow < lastRetrieve.AddSeconds(DelaySecCheckChannelsMappings)) continue;

                    ChannelConfigurationDefault chnDefaultConfigs = ChannelConfigurationDefault.GetConfigurationByChannelType(currentHotelChannel.ChannelType);
                    // Four channel types in three branches create mapping objects. For other
                    // channel types, or hotel types outside PMS, Cloud and HTML5, chnMappings
                    // stays null and the stored time does not move.
                    if (currentHotelChannel.ChannelType == EChannelType.EGDS || currentHotelChannel.ChannelType == EChannelType.Janhotel)
                    {
                        if (currentHotelChannel != null)
                        {
                            if (currentHotelChannel.HotelType == EHotelType.AlmeVoPMS)
                                chnMappings = new CHN_EGDSMappings(currentHotelChannel, chnDefaultConfigs, dateTimeNow);
                            else if (currentHotelChannel.HotelType == EHotelType.AlmeVoCloudPMS)
                                chnMappings = new CHN_EGDSMappingsCloud(currentHotelChannel, chnDefaultConfigs, dateTimeNow);
                            else if (currentHotelChannel.HotelType == EHotelType.AlmeVoHTML5)
                                chnMappings = new CHN_EGDSMappingsHTML5(currentHotelChannel, chnDefaultConfigs, dateTimeNow);
                        }
                        else
                            CommonTraceLog.GeneralLog.TraceInfo("Can´t load EGDS hotel data from database");
                    }
                    else if (currentHotelChannel.ChannelType == EChannelType.Iberostar)
                    {
                        if (currentHotelChannel != null)
                        {
                            if (currentHotelChannel.HotelType == EHotelType.AlmeVoPMS)
                                chnMappings = new CHN_IberostarMappings(currentHotelChannel, chnDefaultConfigs, dateTimeNow);
                            else if (currentHotelChannel.HotelType == EHotelType.AlmeVoCloudPMS)
                                chnMappings = new CHN_IberostarMappingsCloud(currentHotelChannel, chnDefaultConfigs, dateTimeNow);
                            else if (currentHotelChannel.HotelType == EHotelType.AlmeVoHTML5)
                                chnMappings = new CHN_IberostarMappingsHTML5(currentHotelChannel, chnDefaultConfigs, dateTimeNow);
                        }
                        else
                            CommonTraceLog.GeneralLog.TraceInfo("Can´t load Iberostar hotel data from database");
                    }
                    else if (currentHotelChannel.ChannelType == EChannelType.GenericOTA)
                    {
                        if (currentHotelChannel != null)
                        {
                            if (currentHotelChannel.HotelType == EHotelType.AlmeVoPMS)
                                chnMappings = new CHN_GenericOTAMappings(currentHotelChannel, chnDefaultConfigs, dateTimeNow);
                            else if (currentHotelChannel.HotelType == EHotelType.AlmeVoCloudPMS)
                                chnMappings = new CHN_GenericOTAMappingsCloud(currentHotelChannel, chnDefaultConfigs, dateTimeNow);
                            else if (currentHotelChannel.HotelType == EHotelType.AlmeVoHTML5)
                                chnMappings = new CHN_GenericOTAMappingsHTML5(currentHotelChannel, chnDefaultConfigs, dateTimeNow);
                        }
                        else
                            CommonTraceLog.GeneralLog.TraceInfo("Can´t load genericOTA hotel data from database");
                    }

                    if (chnMappings != null)
                    {
                        try
                        {
                            bool firsTime = true;

                            // firsTime is true only the first time a mapping object is built for
                            // this key, even if that attempt then fails. Every later call passes
                            // false.
                            if (!_hotelsTypeMappingsRetrieve.TryGetValue(keyRetrieve, out firsTime))
                            {
                                firsTime = true;
                                _hotelsTypeMappingsRetrieve.Add(keyRetrieve, firsTime);
                            }
                            else
                                firsTime = false;

                            // Scheduled calls pass true as the second argument.
                            // PMSSynchronizeMappings passes false there, with its first flag
                            // always true.
                            chnMappings.MappingsRetrieve(firsTime, true);
                            _hotelsLastMappingsRetrieve[keyRetrieve] = dateTimeNow;
                        }
                        catch (ChannelCommunicationException ccEx)
                        {
                            // Example with 600 and a stored 10:00 from the last success: failures
                            // at 10:05 and 10:09 stay silent. The one at 10:10 emails and moves
                            // the stored time to 10:10, which delays both the next attempt and the
                            // next email.
                            if (dateTimeNow >= lastRetrieve.AddSeconds(DelaySecSendEmailWhenMappingsFail))
                            {
                                List<string> messageAdvertisementList = new List<string>();
                                messageAdvertisementList.Add(ccEx.Message);
                                // The message is the literal 2115 followed by the exception text;
                                // the list carries the raw message alone.
                                BuildEmailNotification.CreateEmailMessageErrorRetrieveMappings(currentHotelChannel, 2115.ToString() + " " + ccEx.Message, dateTimeNow, messageAdvertisementList);
                                _hotelsLastMappingsRetrieve[keyRetrieve] = dateTimeNow;
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                CommonTraceLog.GeneralLog.TraceError("MappingsRetrieve Exception: ", ex);
            }
        }

        /// <summary>
        /// Applies the throttle and failure-email scheme of MappingsRetrieve to the planning
        /// synchronization of AvailPro hotel-channels, with its own delays and dictionary. The
        /// failure email also carries the synchronization object's SynchronizeId.
        /// </summary>
        public void PlanningSynchronizationRetrieve(DateTime dateTimeNow, string serviceIdentifier)
        {
            try
            {
                List<HotelChannel> listActiveHotels = HotelChannel.GetActiveHotelsByClassifiersServiceIdentifier(serviceIdentifier);

                CHN_AvailProPlanningSynchronizations availProPlanningSynchronizations = null;

                // Only AvailPro hotel-channels with ExportAlmeVoData set take part; the
                // ExportClassifiers flag is not checked here.
                foreach (HotelChannel currentHotelChannel in listActiveHotels.Where(x => x.ChannelType == EChannelType.AvailPro && x.ExportAlmeVoData))
                {
                    ChannelConfigurationDefault chnDefaultConfigs = ChannelConfigurationDefault.GetConfigurationByChannelType(currentHotelChannel.ChannelType);
                    availProPlanningSynchronizations = null;

                    DateTime lastRetrieve = DateTime.MinValue;
                    // The nullable relation code is formatted directly here; for a present value
                    // the text matches the .Value form used in MappingsRetrieve.
                    string keyRetrieve = currentHotelChannel.HotelChannelRelationCode.ToString() + "|" + currentHotelChannel.ChannelType.ToString() + "|" + currentHotelChannel.HotelCode.ToString();

                    if (!_hotelsLastPlanningSynchronizationRetrieve.TryGetValue(keyRetrieve, out lastRetrieve))
                    {
                        lastRetrieve = dateTimeNow;
                        _hotelsLastPlanningSynchronizationRetrieve.Add(keyRetrieve, lastRetrieve);
                    }
                    if (dateTimeNow != lastRetrieve)
                        if (dateTimeNow < lastRetrieve.AddSeconds(DelaySecCheckPlanningSynchronization)) continue;

                    availProPlanningSynchronizations = new CHN_AvailProPlanningSynchronizations(currentHotelChannel, chnDefaultConfigs, dateTimeNow);

                    if (availProPlanningSynchronizations != null)
                    {
                        try
                        {
                            // Success moves the stored time and restarts the
                            // DelaySecCheckPlanningSynchronization wait for this key.
                            availProPlanningSynchronizations.PlanningSynchronization(true);
                            _hotelsLastPlanningSynchronizationRetrieve[keyRetrieve] = dateTimeNow;
                        }
                        catch (ChannelCommunicationException ccEx)
                        {
                            // Same window rule as in MappingsRetrieve: silent failures keep the
                            // old stored time, and an email moves it to now.
                            if (dateTimeNow >= lastRetrieve.AddSeconds(DelaySecSendEmailWhenPlanningSynchronizationFail))
                            {
                                List<string> messageAdvertisementList = new List<string>();
                                messageAdvertisementList.Add(ccEx.Message);
                                BuildEmailNotification.CreateEmailMessageErrorRetrievePlanningSynchronization(currentHotelChannel, availProPlanningSynchronizations.SynchronizeId, 2115.ToString() + " " + ccEx.Message, dateTimeNow, messageAdvertisementList);
                                _hotelsLastPlanningSynchronizationRetrieve[keyRetrieve] = dateTimeNow;
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                CommonTraceLog.GeneralLog.TraceError("PlanningSynchronizationRetrieve Exception: ", ex);
            }
        }

        /// <summary>
        /// Returns channel prices for a hotel code and channel type; only EGDS hotel-channels are
        /// supported. The result is null when the hotel-channel is missing or of another type. Any
        /// exception becomes a response holding one error with code "-1" and the message, so no
        /// exception leaves this method.
        /// </summary>
        public OTA_HotelRatePlanRS ChannelPriceRequest(string hotelCode, EChannelType channelType, OTA_HotelRatePlanRQ channelPriceRQ)
        {
            OTA_HotelRatePlanRS channelPriceRS = null;

            try
            {
                HotelChannel chnHotelChannel = HotelChannel.GetHotelData(hotelCode, channelType);
                if (chnHotelChannel != null)
                {
                    ChannelPriceRequestBase chnPriceRequest = null;

                    if (chnHotelChannel.ChannelType == EChannelType.EGDS)
                    {
                        chnPriceRequest = new CHN_EGDSPriceRequest(chnHotelChannel);
                    }

                    if (chnPriceRequest != null)
                    {
                        channelPriceRS = chnPriceRequest.RetrievePrices(channelPriceRQ);
                    }
                }
            }
            catch (Exception ex)
            {
                channelPriceRS = new OTA_HotelRatePlanRS();
                ErrorsType errors = new ErrorsType();
                errors.Error = new ErrorType[1];
                errors.Error[0] = new ErrorType() { Code = "-1", ShortText = string.Format("Generic Exception: {0}", ex.Message) };
                channelPriceRS.Items = new object[1];
                channelPriceRS.Items[0] = errors;
            }
            
            return channelPriceRS;
        }

        /// <summary>
        /// On-demand mapping sync for one hotel-channel. It runs only if the hotel-channel is
        /// active and exports prices, restrictions (value equal to EXPORTRESTRICTIONSTRUE) or
        /// availability. It returns true only when the mapping object ends with status Exported.
        /// Communication and unexpected failures set the error out value and leave status None.
        /// </summary>
        public bool PMSSynchronizeMappings(Guid hotelChannelId, out EErrorGlobal error, out EExportRequestStatus status)
        {
            error = EErrorGlobal.None;
            status = EExportRequestStatus.None;

            try
            {
                DateTime dateTimeNow = DateTime.Now;

                HotelChannel hotelData = HotelChannel.GetByHotelChannelCode(hotelChannelId);

                if (hotelData != null && hotelData.Active
                    && (hotelData.ExportPrices || hotelData.ExportRestrictions == EXPORTRESTRICTIONSTRUE || hotelData.ExportAvailability != EExportAvailabilityType.None))
                {
                    CommonTraceLog.GeneralLog.TraceVerbose("El hotel esta activo y exporta datos");

                    ChannelMappingsBase chnMappings = null;
                    ChannelConfigurationDefault chnDefaultConfigs = ChannelConfigurationDefault.GetConfigurationByChannelType(hotelData.ChannelType);

                    if (hotelData.ChannelType == EChannelType.EGDS)
                    {
                        if (hotelData.HotelType == EHotelType.AlmeVoPMS)
                            chnMappings = new CHN_EGDSMappings(hotelData, chnDefaultConfigs, dateTimeNow);
                        else if (hotelData.HotelType == EHotelType.AlmeVoCloudPMS)
                            chnMappings = new CHN_EGDSMappingsCloud(hotelData, chnDefaultConfigs, dateTimeNow);
                        else if (hotelData.HotelType == EHotelType.AlmeVoHTML5)
                            chnMappings = new CHN_EGDSMappingsHTML5(hotelData, chnDefaultConfigs, dateTimeNow);
                    }
                    else if (hotelData.ChannelType == EChannelType.Iberostar)
                    {
                        if (hotelData.HotelType == EHotelType.AlmeVoPMS)
                            chnMappings = new CHN_IberostarMappings(hotelData, chnDefaultConfigs, dateTimeNow);
                        else if (hotelData.HotelType == EHotelType.AlmeVoCloudPMS)
                            chnMappings = new CHN_IberostarMappingsCloud(hotelData, chnDefaultConfigs, dateTimeNow);
                        else if (hotelData.HotelType == EHotelType.AlmeVoHTML5)
                            chnMappings = new CHN_IberostarMappingsHTML5(hotelData, chnDefaultConfigs, dateTimeNow);
                    }
                    else if (hotelData.ChannelType == EChannelType.GenericOTA)
                    {
                        if (hotelData.HotelType == EHotelType.AlmeVoPMS)
                            chnMappings = new CHN_GenericOTAMappings(hotelData, chnDefaultConfigs, dateTimeNow);
                        else if (hotelData.HotelType == EHotelType.AlmeVoCloudPMS)
                            chnMappings = new CHN_GenericOTAMappingsCloud(hotelData, chnDefaultConfigs, dateTimeNow);
                        else if (hotelData.HotelType == EHotelType.AlmeVoHTML5)
                            chnMappings = new CHN_GenericOTAMappingsHTML5(hotelData, chnDefaultConfigs, dateTimeNow);
                    }
                    else
                    {
                        // Unlike MappingsRetrieve, other channel types fall back to the generic
                        // mapping classes here, and these take no default configuration.
                        if (hotelData.HotelType == EHotelType.AlmeVoPMS)
                            chnMappings = new CHN_GenericMappings(hotelData, dateTimeNow);
                        else if (hotelData.HotelType == EHotelType.AlmeVoCloudPMS)
                            chnMappings = new CHN_GenericMappingsCloud(hotelData, dateTimeNow);
                        else if (hotelData.HotelType == EHotelType.AlmeVoHTML5)
                            chnMappings = new CHN_GenericMappingsHTML5(hotelData, dateTimeNow);
                    }

                    if (chnMappings != null)
                    {
                        CommonTraceLog.GeneralLog.TraceVerbose("voy a  MappingsRetrieve");
                        // The object's ExportedMappingStatus and ExportMappingsError become the
                        // out values once MappingsRetrieve returns.
                        chnMappings.MappingsRetrieve(true, false);
                        status = chnMappings.ExportedMappingStatus;
                        error = chnMappings.ExportMappingsError;
                    }
                }
                else
                    CommonTraceLog.GeneralLog.TraceVerbose("El hotel no activo o no exporta datos");
            }
            catch (ChannelCommunicationException chnEx)
            {
                CommonTraceLog.GeneralLog.TraceError("Communication error on PMSMappingNotification, error: ", chnEx);
                error = EErrorGlobal.ExternalChannelComunicationFailed;
            }
            catch (Exception ex)
            {
                CommonTraceLog.GeneralLog.TraceError("Error on PMSMappingNotification, error: ", ex);
                error = EErrorGlobal.UnexpectedError;
            }

            // A status of Exported returns true. A status of None, after an exception, an
            // unqualified hotel or an unsupported hotel type, returns false.
            return (status == EExportRequestStatus.Exported);
        }

        /// <summary>
        /// Dispatches an asynchronous export notification from one of three channel types to its
        /// processor and returns the processor's synchronous response. Unsupported types throw
        /// ChannelCommunicationException, and every exception reaches the caller.
        /// </summary>
        public object ChannelAsyncExportNotification(EChannelType channelType, object channelNotification)
        {
            object syncResponse = null;

            try
            {
                ChannelAsyncExportNotification processExport = null;

                if (channelType == EChannelType.Idiso)
                {
                    processExport = new CHN_IdisoAsyncExportNotification(channelNotification);
                }
                else if (channelType == EChannelType.TravelClick)
                {
                    processExport = new CHN_TravelClickAsyncExportNotification(channelNotification);
                }
                else if (channelType == EChannelType.SynxisHTNG)
                {
                    processExport = new CHN_SynxisHTNGAsyncExportNotification(channelNotification);
                }

                if (processExport == null)
                    throw new ChannelCommunicationException("Invalid opertion for channel type");

                processExport.ProcessChannelNotification();

                syncResponse = processExport.SyncResponse;
            }
            catch (Exception ex)
            {
                syncResponse = null;
                throw ex;
            }
            return syncResponse;
        }

        /// <summary>
        /// Casts the notification to the channel's request message type. An object of the wrong
        /// type fails the cast with InvalidCastException, which reaches the caller like any other
        /// error. Unsupported channel types throw ChannelCommunicationException.
        /// </summary>
        public object ChannelAsyncReservationRequest(EChannelType channelType, object channelNotification)
        {
            object syncResponse = null;

            try
            {
                ChannelAsyncReservationRequestBase channelReservationRequest = null;

                // These are two independent ifs, but the type can equal only one value, so at most
                // one assignment happens.
                if (channelType == EChannelType.TravelClick)
                    channelReservationRequest = new CHN_TravelClickAsyncReservationRequest((TravelClickMessages.TravelClickRequest)channelNotification);

                if (channelType == EChannelType.SynxisHTNG)
                    channelReservationRequest = new CHN_SynxisHTNGAsyncReservationRequest((SynxisHTNGMessages.SynxisHTNGRequest)channelNotification);

                if (channelReservationRequest == null)
                    throw new ChannelCommunicationException("Invalid opertion for channel type");

                channelReservationRequest.ProcessChannelNotification();

                syncResponse = channelReservationRequest.SyncResponse;
            }
            catch (Exception ex)
            {
                syncResponse = null;
                throw ex;
            }

            return syncResponse;
        }

        /// <summary>
        /// Builds the synchronous push importer for the hotel's channel and hotel type, hands it
        /// the channel's reservation payload and returns its SyncResponse. It expects a non-null
        /// hotel that ReservationSyncPush has already validated. Unsupported combinations throw
        /// ChannelCommunicationException, and nothing is caught here.
        /// </summary>
        public object ReservationSyncPushProcess(HotelChannel hotel, object channelReservation)
        {
            object channelResponse;

            DateTime dateTimeNow = DateTime.Now;
            ChannelImportBase chImport = null;

            ChannelConfigurationDefault chnDefaultConfigs = ChannelConfigurationDefault.GetConfigurationByChannelType(hotel.ChannelType);

            // EGDS and Janhotel share the EGDS push classes.
            if (hotel.ChannelType == EChannelType.EGDS || hotel.ChannelType == EChannelType.Janhotel)
            {
                if (hotel.HotelType == EHotelType.AlmeVoPMS)
                    chImport = new CHN_EGDSPushSyncPrime(hotel, chnDefaultConfigs, dateTimeNow, LblVersion, Version);
                else if (hotel.HotelType == EHotelType.AlmeVoCloudPMS)
                    chImport = new CHN_EGDSPushSyncCloud(hotel, chnDefaultConfigs, dateTimeNow, LblVersion, Version);
                else if (hotel.HotelType == EHotelType.AlmeVoHTML5)
                    chImport = new CHN_EGDSPushSyncHTNG5(hotel, chnDefaultConfigs, dateTimeNow, LblVersion, Version);
            }
            else if (hotel.ChannelType == EChannelType.Idiso)
            {
                if (hotel.HotelType == EHotelType.AlmeVoPMS)
                    chImport = new CHN_IdisoPushSyncPrime(hotel, dateTimeNow, LblVersion, Version);
                else if (hotel.HotelType == EHotelType.AlmeVoCloudPMS)
                    chImport = new CHN_IdisoPushSyncCloud(hotel, dateTimeNow, LblVersion, Version);
                else if (hotel.HotelType == EHotelType.AlmeVoHTML5)
                    chImport = new CHN_IdisoPushSyncHTML5(hotel, dateTimeNow, LblVersion, Version);
            }
            else if (hotel.ChannelType == EChannelType.Fastbooking)
            {
                if (hotel.HotelType == EHotelType.AlmeVoPMS)
                    chImport = new CHN_FastbookingPushSyncPrime(hotel, chnDefaultConfigs, dateTimeNow, LblVersion, Version);
                else if (hotel.HotelType == EHotelType.AlmeVoCloudPMS)
                    chImport = new CHN_FastbookingPushSyncCloud(hotel, chnDefaultConfigs, dateTimeNow, LblVersion, Version);
                else if (hotel.HotelType == EHotelType.AlmeVoHTML5)
                    chImport = new CHN_FastbookingPushSyncHTML5(hotel, chnDefaultConfigs, dateTimeNow, LblVersion, Version);
            }
            else if (hotel.ChannelType == EChannelType.GenericOTA)
            {
                if (hotel.HotelType == EHotelType.AlmeVoPMS)
                    chImport = new CHN_GenericOTAPushSyncPrime(hotel, chnDefaultConfigs, dateTimeNow, LblVersion, Version);
                else if (hotel.HotelType == EHotelType.AlmeVoCloudPMS)
                    chImport = new CHN_GenericOTAPushSyncCloud(hotel, chnDefaultConfigs, dateTimeNow, LblVersion, Version);
                else if (hotel.HotelType == EHotelType.AlmeVoHTML5)
                    chImport = new CHN_GenericOTAPushSyncHTML5(hotel, chnDefaultConfigs, dateTimeNow, LblVersion, Version);
            }
            else if (hotel.ChannelType == EChannelType.Omnibees)
            {
                if (hotel.HotelType == EHotelType.AlmeVoPMS)
                    chImport = new CHN_Omnibees2014BPushSyncPrime(hotel, dateTimeNow, LblVersion, Version); //Omnibees-HTNG
                else if (hotel.HotelType == EHotelType.AlmeVoCloudPMS)
                    chImport = new CHN_Omnibees2014BPushSyncCloud(hotel, dateTimeNow, LblVersion, Version); //Omnibees-HTNG
                else if (hotel.HotelType == EHotelType.AlmeVoHTML5)
                    chImport = new CHN_Omnibees2014BPushSyncHTML5(hotel, dateTimeNow, LblVersion, Version); //Omnibees-HTNG
            }

            // Null also results when a supported channel type has a hotel type outside PMS, Cloud
            // and HTML5.
            if (chImport == null) 
                throw new ChannelCommunicationException("Invalid opertion for channel type");

            // The second argument is false here and true in ReservationRetrieve.
            chImport.RetrieveInvividualReservations(channelReservation, false);
            channelResponse = chImport.SyncResponse;

            return channelResponse;
        }

        /// <summary>
        /// Returns calendar export text for one mapping of an EChannelType.Airbnb hotel-channel.
        /// Both ids are parsed with GuidExt.ToGuid, and a parse exception becomes null. A missing
        /// or inactive hotel, a missing or empty mapping id, another channel type, or an error
        /// reported by the exporter all throw. Every exception is logged and rethrown.
        /// </summary>
        public string GetCalendarByRoomType(string hotelChannel, string mappingId)
        {
            string exportResponse;

            try
            {
                Guid? hotelChannelId;
                try { hotelChannelId = GalreNex.GuidExt.ToGuid(hotelChannel); }
                catch { hotelChannelId = null; };

                HotelChannel hotelData = null;
                if (hotelChannelId != null)
                    hotelData = HotelChannel.GetByHotelChannelCode(hotelChannelId.Value);

                if (hotelData == null)
                    throw new ChannelCommunicationException("Hotel not found");

                if (!(hotelData.Active))
                    throw new ChannelCommunicationException("Invalid operation for this hotel");

                Guid? mappingIdGuid;
                try { mappingIdGuid = GalreNex.GuidExt.ToGuid(mappingId); }
                catch { mappingIdGuid = null; };

                if (mappingIdGuid == null || mappingIdGuid == Guid.Empty)
                    throw new ChannelCommunicationException("MappingId not found");

                CHN_CalendarExportPMSData exportPMSDataNotification = null;

                if (hotelData.ChannelType == EChannelType.Airbnb)
                {
                    exportPMSDataNotification = new CHN_AirbnbExportPMSData(hotelData, mappingIdGuid.Value);
                    if (hotelData.HotelType == EHotelType.AlmeVoCloudPMS)
                        exportPMSDataNotification = new CHN_AirbnbExportPMSDataCloud(hotelData, mappingIdGuid.Value);
                }

                if (exportPMSDataNotification != null)
                {
                    CommonTraceLog.GeneralLog.TraceVerbose("Va a procesar pedido de exportacion");
                    exportPMSDataNotification.ExportPMSData();

                    // A non-empty InformedError becomes a plain Exception carrying that text, so
                    // the caller sees the exporter's own message.
                    if (string.IsNullOrEmpty(exportPMSDataNotification.InformedError))
                        exportResponse = exportPMSDataNotification.Response;
                    else
                        throw new Exception(exportPMSDataNotification.InformedError);
                }
                else
                    throw new ChannelCommunicationException("Operation not allowed");
            }
            catch (Exception ex)
            {
                CommonTraceLog.GeneralLog.TraceError(ex);
                exportResponse = string.Empty;
                throw ex;
            }

            return exportResponse;
        }

        /// <summary>
        /// Entry point for a channel pushing a reservation synchronously. The hotel-channel is
        /// found from the channel's credentials and hotel identifier and must be active and allow
        /// sync push; ReservationSyncPushProcess then does the work. Errors are logged and
        /// rethrown.
        /// </summary>
        public object ReservationSyncPush(bool channelUserSpecified, string channelUser, bool channelPasswordSpecified,string channelPassword, string channelHotelIdentifier, EChannelType channelType, object channelReservation)
        {
            object channelResponse;

            try
            {
                // The Specified flags are forwarded unchanged alongside the user and password
                // values.
                HotelChannel hotel = HotelChannel.GetHotelDataByChannelData(channelUserSpecified, channelUser, channelPasswordSpecified, channelPassword, channelHotelIdentifier, channelType);
                if (hotel == null)
                    throw new ChannelCommunicationException("Hotel not found");

                if (!(hotel.Active && hotel.ReservationSyncPush))
                    throw new ChannelCommunicationException("Invalid operation for this hotel");

                channelResponse = ReservationSyncPushProcess(hotel, channelReservation);
            }
            catch (Exception ex)
            {
                CommonTraceLog.GeneralLog.TraceError(ex);
                channelResponse = null;
                throw ex;
            }

            return channelResponse;
        }

        /// <summary>
        /// Imports reservations from XML text supplied by the caller for one hotel-channel. It
        /// returns 0 on success, and also when the hotel is missing, inactive, not pull-enabled or
        /// of an unsupported type. Otherwise it returns the integer value of
        /// ExternalChannelComunicationFailed or UnexpectedError.
        /// </summary>
        public int ReservationRetrieve(Guid hotelChannelId, string reservationRetrieve)
        {
            int exportResponse = 0;
            try
            {
                DateTime dateTimeNow = DateTime.Now;
                HotelChannel hotel = HotelChannel.GetByHotelChannelCode(hotelChannelId);

                if (hotel != null && hotel.Active && hotel.ReservationPull)
                {
                    object channelReservationObject = null;
                    ChannelImportBase chImport = null;
                    ChannelConfigurationDefault chnDefaultConfigs = ChannelConfigurationDefault.GetConfigurationByChannelType(hotel.ChannelType);

                    if (hotel.ChannelType == EChannelType.EGDS)
                    {
                        if (hotel.HotelType == EHotelType.AlmeVoPMS)
                            chImport = new CHN_EGDSPullPrime(hotel, chnDefaultConfigs, dateTimeNow, LblVersion, Version);
                        else if (hotel.HotelType == EHotelType.AlmeVoCloudPMS)
                            chImport = new CHN_EGDSPullCloud(hotel, chnDefaultConfigs, dateTimeNow, LblVersion, Version);
                        else if (hotel.HotelType == EHotelType.AlmeVoHTML5)
                            chImport = new CHN_EGDSPullHTML5(hotel, chnDefaultConfigs, dateTimeNow, LblVersion, Version);
                    }
                    else if (hotel.ChannelType == EChannelType.GuestCentric)
                    {
                        if (hotel.HotelType == EHotelType.AlmeVoPMS)
                            chImport = new CHN_GuestCentricImport(hotel, chnDefaultConfigs, dateTimeNow, LblVersion, Version); //Envía "chnDefaultConfigs"
                        else if (hotel.HotelType == EHotelType.AlmeVoCloudPMS)
                            chImport = new CHN_GuestCentricImportCloud(hotel, chnDefaultConfigs, dateTimeNow, LblVersion, Version); //Envía "chnDefaultConfigs"
                        else if (hotel.HotelType == EHotelType.AlmeVoHTML5)
                            chImport = new CHN_GuestCentricImportHTML5(hotel, chnDefaultConfigs, dateTimeNow, LblVersion, Version); //Envía "chnDefaultConfigs"
                    }
                    else if (hotel.ChannelType == EChannelType.Pegasus)
                    {
                        if (hotel.HotelType == EHotelType.AlmeVoPMS)
                            chImport = new CHN_PegasusImport(hotel, dateTimeNow, LblVersion, Version);
                        else if (hotel.HotelType == EHotelType.AlmeVoCloudPMS)
                            chImport = new CHN_PegasusImportCloud(hotel, dateTimeNow, LblVersion, Version);
                        else if (hotel.HotelType == EHotelType.AlmeVoHTML5)
                            chImport = new CHN_PegasusImportHTML5(hotel, dateTimeNow, LblVersion, Version);
                    }
                    else if (hotel.ChannelType == EChannelType.Cubilis)
                    {
                        if (hotel.HotelType == EHotelType.AlmeVoPMS)
                            chImport = new CHN_CubilisImport1(hotel, chnDefaultConfigs, dateTimeNow, LblVersion, Version); //Envía "chnDefaultConfigs"
                        else if (hotel.HotelType == EHotelType.AlmeVoCloudPMS)
                            chImport = new CHN_CubilisImportCloud_1(hotel, chnDefaultConfigs, dateTimeNow, LblVersion, Version); //Envía "chnDefaultConfigs"
                        else if (hotel.HotelType == EHotelType.AlmeVoHTML5)
                            chImport = new CHN_CubilisImportHTML5_1(hotel, chnDefaultConfigs, dateTimeNow, LblVersion, Version); //Envía "chnDefaultConfigs"
                    }
                    else if (hotel.ChannelType == EChannelType.SiteMinder)
                    {
                        if (hotel.HotelType == EHotelType.AlmeVoPMS)
                            chImport = new CHN_SiteMinderImport(hotel, chnDefaultConfigs, dateTimeNow, LblVersion, Version);
                        else if (hotel.HotelType == EHotelType.AlmeVoCloudPMS)
                            chImport = new CHN_SiteMinderImportCloud(hotel, chnDefaultConfigs, dateTimeNow, LblVersion, Version);
                        else if (hotel.HotelType == EHotelType.AlmeVoHTML5)
                            chImport = new CHN_SiteMinderImportHTML5(hotel, chnDefaultConfigs, dateTimeNow, LblVersion, Version);
                    }
                    else if (hotel.ChannelType == EChannelType.Booking)
                    {
                        if (hotel.HotelType == EHotelType.AlmeVoPMS)
                            chImport = new CHN_BookingImport(hotel, chnDefaultConfigs, dateTimeNow, LblVersion, Version);
                        else if (hotel.HotelType == EHotelType.AlmeVoCloudPMS)
                            chImport = new CHN_BookingImportCloud(hotel, chnDefaultConfigs, dateTimeNow, LblVersion, Version);
                        else if (hotel.HotelType == EHotelType.AlmeVoHTML5)
                            chImport = new CHN_BookingImportHTML5(hotel, chnDefaultConfigs, dateTimeNow, LblVersion, Version);
                    }
                    else if (hotel.ChannelType == EChannelType.RateGain)
                    {
                        if (hotel.HotelType == EHotelType.AlmeVoPMS)
                            chImport = new CHN_RateGainImport(hotel, chnDefaultConfigs, dateTimeNow, LblVersion, Version);
                        else if (hotel.HotelType == EHotelType.AlmeVoCloudPMS)
                            chImport = new CHN_RateGainImportCloud(hotel, chnDefaultConfigs, dateTimeNow, LblVersion, Version);
                        else if (hotel.HotelType == EHotelType.AlmeVoHTML5)
                            chImport = new CHN_RateGainImportHTML5(hotel, chnDefaultConfigs, dateTimeNow, LblVersion, Version);
                    }
                    else if (hotel.ChannelType == EChannelType.AvailPro)
                    {
                        if (hotel.HotelType == EHotelType.AlmeVoPMS)
                            chImport = new CHN_AvailProImport(hotel, chnDefaultConfigs, dateTimeNow, LblVersion, Version);
                        else if (hotel.HotelType == EHotelType.AlmeVoCloudPMS)
                            chImport = new CHN_AvailProImportCloud(hotel, chnDefaultConfigs, dateTimeNow, LblVersion, Version);
                        else if (hotel.HotelType == EHotelType.AlmeVoHTML5)
                            chImport = new CHN_AvailProImportHTML5(hotel, chnDefaultConfigs, dateTimeNow, LblVersion, Version);
                    }
                    else if (hotel.ChannelType == EChannelType.LanteDor)
                    {
                        if (hotel.HotelType == EHotelType.AlmeVoPMS)
                            chImport = new CHN_LantedorImport(hotel, chnDefaultConfigs, dateTimeNow, LblVersion, Version);
                        else if (hotel.HotelType == EHotelType.AlmeVoCloudPMS)
                            chImport = new CHN_LantedorImportCloud(hotel, chnDefaultConfigs, dateTimeNow, LblVersion, Version);
                        else if (hotel.HotelType == EHotelType.AlmeVoHTML5)
                            chImport = new CHN_LantedorImportHTML5(hotel, chnDefaultConfigs, dateTimeNow, LblVersion, Version);
                    }
                    else if (hotel.ChannelType == EChannelType.Omnibees)
                    {
                        // Classic PMS hotels use the 2014B pull class here, while Cloud and HTML5
                        // use the 2014 ones; GetAndExportIdsReservations makes the same split.
                        if (hotel.HotelType == EHotelType.AlmeVoPMS)
                            chImport = new CHN_Omnibees2014BPullPrime(hotel, dateTimeNow, LblVersion, Version); //Omnibees-HTNG
                        else if (hotel.HotelType == EHotelType.AlmeVoCloudPMS)
                            chImport = new CHN_Omnibees2014PullCloud(hotel, dateTimeNow, LblVersion, Version); //Omnibees2014
                        else if (hotel.HotelType == EHotelType.AlmeVoHTML5)
                            chImport = new CHN_Omnibees2014PullHTML5(hotel, dateTimeNow, LblVersion, Version); //Omnibees2014
                    }
                    else if (hotel.ChannelType == EChannelType.Expedia)
                    {
                        if (hotel.HotelType == EHotelType.AlmeVoPMS)
                            chImport = new CHN_ExpediaImportReservations(hotel, chnDefaultConfigs, dateTimeNow, LblVersion, Version);
                        else if (hotel.HotelType == EHotelType.AlmeVoCloudPMS)
                            chImport = new CHN_ExpediaImportReservationsCloud(hotel, chnDefaultConfigs, dateTimeNow, LblVersion, Version);
                        else if (hotel.HotelType == EHotelType.AlmeVoHTML5)
                            chImport = new CHN_ExpediaImportReservationsHTML5(hotel, chnDefaultConfigs, dateTimeNow, LblVersion, Version);
                    }
                    else if (hotel.ChannelType == EChannelType.SynXis)
                    {
                        if (hotel.HotelType == EHotelType.AlmeVoPMS)
                            chImport = new CHN_SynXisImport(hotel, chnDefaultConfigs, dateTimeNow, LblVersion, Version); //Envía "chnDefaultConfigs"
                        else if (hotel.HotelType == EHotelType.AlmeVoCloudPMS)
                            chImport = new CHN_SynXisImportCloud(hotel, chnDefaultConfigs, dateTimeNow, LblVersion, Version); //Envía "chnDefaultConfigs"
                        else if (hotel.HotelType == EHotelType.AlmeVoHTML5)
                            chImport = new CHN_SynXisImportHTML5(hotel, chnDefaultConfigs, dateTimeNow, LblVersion, Version); //Envía "chnDefaultConfigs"
                    }

                    if (chImport != null)
                    {
                        // A null parse result is reported as a communication failure rather than
                        // an unexpected error.
                        channelReservationObject = chImport.GetReservationsXMLObject(reservationRetrieve);
                        if (channelReservationObject != null)
                            chImport.RetrieveInvividualReservations(channelReservationObject, true);
                        else
                            throw new ChannelCommunicationException("Invalid xml loaded");
                    }
                }
            }
            catch (ChannelCommunicationException)
            {
                exportResponse = (int)EErrorGlobal.ExternalChannelComunicationFailed;
            }
            catch (Exception)
            {
                exportResponse = (int)EErrorGlobal.UnexpectedError;
            }
            return exportResponse;
        }

        /// <summary>
        /// Processes one pending async reservation request per hotel-channel id returned by the
        /// data layer. ProccessAsyncReservation catches its own errors, so the loop continues after
        /// a failure.
        /// </summary>
        public void ProccessAsyncReservations(DateTime dateTimeNow, string serviceIdentifier)
        {
            //Entrega un lote de pedidos de exportacion a procesar para cada hotel
            try
            {
                CommonTraceLog.GeneralLog.TraceVerbose("ProccessAsyncReservations serviceIdentifier: " + serviceIdentifier);
                ManageAsyncReservationRequest dataAccess = new ManageAsyncReservationRequest();

                List<Guid> hotelData = dataAccess.GetPriorityAsyncReservationRequestByServiceIdentifier(EAsyncReservationRequestState.Pending, serviceIdentifier);
                CommonTraceLog.GeneralLog.TraceVerbose("Hotel channel requests count: " + hotelData.Count.ToString());

                foreach (Guid hotelChannelId in hotelData)
                {
                    ProccessAsyncReservation(dateTimeNow, hotelChannelId, EAsyncReservationRequestState.Pending);
                }
            }
            catch (Exception ex)
            {
                CommonTraceLog.GeneralLog.TraceError("Export Cloud Exception: ", ex);
            }
        }

        /// <summary>
        /// Triggers BookingRetrieve for a Booking hotel-channel that is active and pull-enabled.
        /// Classic PMS hotels use the prime class, and every other hotel type uses the cloud one.
        /// Errors are caught here and not passed to the caller.
        /// </summary>
        public void BookingSummaryRetrieve(Guid hotelChannelId)
        {
            int exportResponse = 0;
            try
            {
                DateTime dateTimeNow = DateTime.Now;
                ChannelConfigurationDefault chnDefaultConfigs = ChannelConfigurationDefault.GetConfigurationByChannelType(EChannelType.Booking);

                HotelChannel hotel = HotelChannel.GetByHotelChannelCode(hotelChannelId);

                if (hotel != null && hotel.Active && hotel.ReservationPull)
                {
                    ChannelImportBase chImport = null;

                    if (hotel.ChannelType == EChannelType.Booking)
                    {
                        if (hotel.HotelType == EHotelType.AlmeVoPMS)
                            chImport = new CHN_BookingRetrievePrime(hotel, chnDefaultConfigs, dateTimeNow, LblVersion, Version);
                        else
                            chImport = new CHN_BookingRetrieveCloud(hotel, chnDefaultConfigs, dateTimeNow, LblVersion, Version);
                    }

                    if (chImport != null)
                    {
                        chImport.BookingRetrieve();
                    }
                }
            }
            catch (ChannelCommunicationException)
            {
                exportResponse = (int)EErrorGlobal.ExternalChannelComunicationFailed;
            }
            catch (Exception)
            {
                exportResponse = (int)EErrorGlobal.UnexpectedError;
            }
        }
        
        /// <summary>
        /// Scheduled reservation pull for every active, pull-enabled hotel-channel of this
        /// reservation service. Each key is throttled by DelaySecCheckIDSBook. Failures are
        /// recorded as channel communication errors and produce internal and client emails on
        /// separate timers. Errors from BookingRetrieve are handled per hotel-channel, but
        /// exceptions while building an importer escape the method.
        /// </summary>
        public void GetAndExportIdsReservations(DateTime dateTimeNow, string serviceIdentifier)
        {
            List<HotelChannel> listActiveHotels = new List<HotelChannel>();
            try
            {
                // A load failure is logged and leaves the list empty, so the pass does nothing.
                listActiveHotels = HotelChannel.GetActiveHotelsByReservationServiceIdentifier(serviceIdentifier);
                CommonTraceLog.GeneralLog.TraceVerbose("Load hotels count: " + listActiveHotels.Count.ToString());
            }
            catch (Exception ex)
            {
                CommonTraceLog.GeneralLog.TraceError("Exception while reading TWNH_EHTL (sending reservations):", ex);
            }

            ChannelImportBase chPull = null;
            foreach (HotelChannel currentHotelChannel in listActiveHotels.Where(x => x.ReservationPull))
            {
                ChannelConfigurationDefault chnDefaultConfigs = ChannelConfigurationDefault.GetConfigurationByChannelType(currentHotelChannel.ChannelType);

                DateTime lastBookRetrieve = DateTime.MinValue;
                NotifyClientBookingRetrieveError hotelClientLastBookRetrieve = null;

                string keyBookRetrieve = currentHotelChannel.HotelChannelRelationCode.ToString() + "|" + currentHotelChannel.ChannelType.ToString() + "|" + currentHotelChannel.HotelCode.ToString();
                // Both dictionaries get their entry together, with LastOK set to now and no client
                // notification sent yet.
                if (!_hotelsLastBookRetrieve.TryGetValue(keyBookRetrieve, out lastBookRetrieve))
                {
                    lastBookRetrieve = dateTimeNow;
                    _hotelsLastBookRetrieve.Add(keyBookRetrieve, lastBookRetrieve);
                    _hotelsClientLastBookRetrieve.Add(keyBookRetrieve, new NotifyClientBookingRetrieveError() { LastOK = dateTimeNow, NotificationSended = false });
                }
                hotelClientLastBookRetrieve = _hotelsClientLastBookRetrieve[keyBookRetrieve];

                // New keys run immediately because their stored time equals now; others wait
                // DelaySecCheckIDSBook seconds. Example with 60 and a stored 10:00:00: a tick at
                // 10:00:40 is skipped, and one at 10:01:00 runs.
                if (dateTimeNow != lastBookRetrieve)
                    if (dateTimeNow < lastBookRetrieve.AddSeconds(DelaySecCheckIDSBook)) continue;

                chPull = null;

                ChannelConfigurationDefault chChannelConfig = ChannelConfigurationDefault.GetConfigurationByChannelType(currentHotelChannel.ChannelType);
                // Channel type picks the importer family and hotel type the variant; BookAssist
                // uses one class for every hotel type. Types not listed leave chPull null, so the
                // hotel-channel is skipped without any state change.
                if (currentHotelChannel.ChannelType == EChannelType.SynXis)
                {
                    if (currentHotelChannel.HotelType == EHotelType.AlmeVoPMS)
                        chPull = new CHN_SynXisImport(currentHotelChannel, chChannelConfig, dateTimeNow, LblVersion, Version); //Envía "chChannelConfig"
                    else if (currentHotelChannel.HotelType == EHotelType.AlmeVoCloudPMS)
                        chPull = new CHN_SynXisImportCloud(currentHotelChannel, chChannelConfig, dateTimeNow, LblVersion, Version); //Envía "chChannelConfig"
                    else if (currentHotelChannel.HotelType == EHotelType.AlmeVoHTML5)
                        chPull = new CHN_SynXisImportHTML5(currentHotelChannel, chChannelConfig, dateTimeNow, LblVersion, Version); //Envía "chChannelConfig"
                }
                else if (currentHotelChannel.ChannelType == EChannelType.BookAssist)
                {
                    chPull = new CHN_BookAssistImport(currentHotelChannel, chnDefaultConfigs, dateTimeNow, LblVersion, Version);
                }
                else if (currentHotelChannel.ChannelType == EChannelType.Expedia)
                {
                    if (currentHotelChannel.HotelType == EHotelType.AlmeVoPMS)
                        chPull = new CHN_ExpediaImportReservations(currentHotelChannel, chChannelConfig, dateTimeNow, LblVersion, Version);
                    else if (currentHotelChannel.HotelType == EHotelType.AlmeVoCloudPMS)
                        chPull = new CHN_ExpediaImportReservationsCloud(currentHotelChannel, chChannelConfig, dateTimeNow, LblVersion, Version);
                    else if (currentHotelChannel.HotelType == EHotelType.AlmeVoHTML5)
                        chPull = new CHN_ExpediaImportReservationsHTML5(currentHotelChannel, chChannelConfig, dateTimeNow, LblVersion, Version);
                }
                else if (currentHotelChannel.ChannelType == EChannelType.WebBooking)
                {
                    if (currentHotelChannel.HotelType == EHotelType.AlmeVoPMS)
                        chPull = new CHN_WebBookingImport(currentHotelChannel, dateTimeNow, LblVersion, Version);
                    else if (currentHotelChannel.HotelType == EHotelType.AlmeVoCloudPMS)
                        chPull = new CHN_WebBookingImportCloud(currentHotelChannel, dateTimeNow, LblVersion, Version);
                    else if (currentHotelChannel.HotelType == EHotelType.AlmeVoHTML5)
                        chPull = new CHN_WebBookingImportHTML5(currentHotelChannel, dateTimeNow, LblVersion, Version);
                }
                else if (currentHotelChannel.ChannelType == EChannelType.EGDS)
                {
                    if (currentHotelChannel.HotelType == EHotelType.AlmeVoPMS)
                        chPull = new CHN_EGDSPullPrime(currentHotelChannel, chChannelConfig, dateTimeNow, LblVersion, Version); //Envía "chChannelConfig"
                    else if (currentHotelChannel.HotelType == EHotelType.AlmeVoCloudPMS)
                        chPull = new CHN_EGDSPullCloud(currentHotelChannel, chChannelConfig, dateTimeNow, LblVersion, Version); //Envía "chChannelConfig"
                    else if (currentHotelChannel.HotelType == EHotelType.AlmeVoHTML5)
                        chPull = new CHN_EGDSPullHTML5(currentHotelChannel, chChannelConfig, dateTimeNow, LblVersion, Version); //Envía "chChannelConfig"
                }
                else if (currentHotelChannel.ChannelType == EChannelType.GuestCentric)
                {
                    if (currentHotelChannel.HotelType == EHotelType.AlmeVoPMS)
                        chPull = new CHN_GuestCentricImport(currentHotelChannel, chnDefaultConfigs, dateTimeNow, LblVersion, Version); //Envía "chnDefaultConfigs"
                    else if (currentHotelChannel.HotelType == EHotelType.AlmeVoCloudPMS)
                        chPull = new CHN_GuestCentricImportCloud(currentHotelChannel, chnDefaultConfigs, dateTimeNow, LblVersion, Version); //Envía "chnDefaultConfigs"
                    else if (currentHotelChannel.HotelType == EHotelType.AlmeVoHTML5)
                        chPull = new CHN_GuestCentricImportHTML5(currentHotelChannel, chnDefaultConfigs, dateTimeNow, LblVersion, Version); //Envía "chnDefaultConfigs"
                }
                else if (currentHotelChannel.ChannelType == EChannelType.Pegasus)
                {
                    if (currentHotelChannel.HotelType == EHotelType.AlmeVoPMS)
                        chPull = new CHN_PegasusImport(currentHotelChannel, dateTimeNow, LblVersion, Version);
                    else if (currentHotelChannel.HotelType == EHotelType.AlmeVoCloudPMS)
                        chPull = new CHN_PegasusImportCloud(currentHotelChannel, dateTimeNow, LblVersion, Version);
                    else if (currentHotelChannel.HotelType == EHotelType.AlmeVoHTML5)
                        chPull = new CHN_PegasusImportHTML5(currentHotelChannel, dateTimeNow, LblVersion, Version);
                }
                else if (currentHotelChannel.ChannelType == EChannelType.Cubilis)
                {
                    if (currentHotelChannel.HotelType == EHotelType.AlmeVoPMS)
                        chPull = new CHN_CubilisImport1(currentHotelChannel, chnDefaultConfigs, dateTimeNow, LblVersion, Version); //Envía "chnDefaultConfigs"
                    else if (currentHotelChannel.HotelType == EHotelType.AlmeVoCloudPMS)
                        chPull = new CHN_CubilisImportCloud_1(currentHotelChannel, chnDefaultConfigs, dateTimeNow, LblVersion, Version); //Envía "chnDefaultConfigs"
                    else if (currentHotelChannel.HotelType == EHotelType.AlmeVoHTML5)
                        chPull = new CHN_CubilisImportHTML5_1(currentHotelChannel, chnDefaultConfigs, dateTimeNow, LblVersion, Version); //Envía "chnDefaultConfigs"
                }
                else if (currentHotelChannel.ChannelType == EChannelType.SiteMinder)
                {
                    if (currentHotelChannel.HotelType == EHotelType.AlmeVoPMS)
                        chPull = new CHN_SiteMinderImport(currentHotelChannel, chChannelConfig, dateTimeNow, LblVersion, Version);
                    else if (currentHotelChannel.HotelType == EHotelType.AlmeVoCloudPMS)
                        chPull = new CHN_SiteMinderImportCloud(currentHotelChannel, chChannelConfig, dateTimeNow, LblVersion, Version);
                    else if (currentHotelChannel.HotelType == EHotelType.AlmeVoHTML5)
                        chPull = new CHN_SiteMinderImportHTML5(currentHotelChannel, chChannelConfig, dateTimeNow, LblVersion, Version);
                }
                else if (currentHotelChannel.ChannelType == EChannelType.Booking)
                {
                    if (currentHotelChannel.HotelType == EHotelType.AlmeVoPMS)
                        chPull = new CHN_BookingImport(currentHotelChannel, chnDefaultConfigs, dateTimeNow, LblVersion, Version); //Envía "chnDefaultConfigs"
                    else if (currentHotelChannel.HotelType == EHotelType.AlmeVoCloudPMS)
                        chPull = new CHN_BookingImportCloud(currentHotelChannel, chnDefaultConfigs, dateTimeNow, LblVersion, Version); //Envía "chnDefaultConfigs"
                    else if (currentHotelChannel.HotelType == EHotelType.AlmeVoHTML5)
                        chPull = new CHN_BookingImportHTML5(currentHotelChannel, chnDefaultConfigs, dateTimeNow, LblVersion, Version); //Envía "chnDefaultConfigs"
                }
                else if (currentHotelChannel.ChannelType == EChannelType.RateGain)
                {
                    if (currentHotelChannel.HotelType == EHotelType.AlmeVoPMS)
                        chPull = new CHN_RateGainImport(currentHotelChannel, chChannelConfig, dateTimeNow, LblVersion, Version);
                    else if (currentHotelChannel.HotelType == EHotelType.AlmeVoCloudPMS)
                        chPull = new CHN_RateGainImportCloud(currentHotelChannel, chChannelConfig, dateTimeNow, LblVersion, Version);
                    else if (currentHotelChannel.HotelType == EHotelType.AlmeVoHTML5)
                        chPull = new CHN_RateGainImportHTML5(currentHotelChannel, chChannelConfig, dateTimeNow, LblVersion, Version);
                }
                else if (currentHotelChannel.ChannelType == EChannelType.AvailPro)
                {
                    if (currentHotelChannel.HotelType == EHotelType.AlmeVoPMS)
                        chPull = new CHN_AvailProImport(currentHotelChannel, chnDefaultConfigs, dateTimeNow, LblVersion, Version); //Envía "chnDefaultConfigs"
                    else if (currentHotelChannel.HotelType == EHotelType.AlmeVoCloudPMS)
                        chPull = new CHN_AvailProImportCloud(currentHotelChannel, chnDefaultConfigs, dateTimeNow, LblVersion, Version); //Envía "chnDefaultConfigs"
                    else if (currentHotelChannel.HotelType == EHotelType.AlmeVoHTML5)
                        chPull = new CHN_AvailProImportHTML5(currentHotelChannel, chnDefaultConfigs, dateTimeNow, LblVersion, Version); //Envía "chnDefaultConfigs"
                }
                else if (currentHotelChannel.ChannelType == EChannelType.LanteDor)
                {
                    if (currentHotelChannel.HotelType == EHotelType.AlmeVoPMS)
                        chPull = new CHN_LantedorImport(currentHotelChannel, chChannelConfig, dateTimeNow, LblVersion, Version);
                    else if (currentHotelChannel.HotelType == EHotelType.AlmeVoCloudPMS)
                        chPull = new CHN_LantedorImportCloud(currentHotelChannel, chChannelConfig, dateTimeNow, LblVersion, Version);
                    else if (currentHotelChannel.HotelType == EHotelType.AlmeVoHTML5)
                        chPull = new CHN_LantedorImportHTML5(currentHotelChannel, chChannelConfig, dateTimeNow, LblVersion, Version);
                }
                else if (currentHotelChannel.ChannelType == EChannelType.Omnibees)
                {
                    if (currentHotelChannel.HotelType == EHotelType.AlmeVoPMS)
                        chPull = new CHN_Omnibees2014BPullPrime(currentHotelChannel, dateTimeNow, LblVersion, Version); //Omnibees-HTNG
                    else if (currentHotelChannel.HotelType == EHotelType.AlmeVoCloudPMS)
                        chPull = new CHN_Omnibees2014PullCloud(currentHotelChannel, dateTimeNow, LblVersion, Version); //Omnibees2014
                    else if (currentHotelChannel.HotelType == EHotelType.AlmeVoHTML5)
                        chPull = new CHN_Omnibees2014PullHTML5(currentHotelChannel, dateTimeNow, LblVersion, Version); //Omnibees2014
                }
                else if (currentHotelChannel.ChannelType == EChannelType.ParityRate)
                {
                    if (currentHotelChannel.HotelType == EHotelType.AlmeVoPMS)
                        chPull = new CHN_ParityRateImport(currentHotelChannel, dateTimeNow, LblVersion, Version);
                    else if (currentHotelChannel.HotelType == EHotelType.AlmeVoCloudPMS)
                        chPull = new CHN_ParityRateImportCloud(currentHotelChannel, dateTimeNow, LblVersion, Version);
                    else if (currentHotelChannel.HotelType == EHotelType.AlmeVoHTML5)
                        chPull = new CHN_ParityRateImportHTML5(currentHotelChannel, dateTimeNow, LblVersion, Version);
                }
                else if (currentHotelChannel.ChannelType == EChannelType.GenericOTA)
                {
                    if (currentHotelChannel.HotelType == EHotelType.AlmeVoPMS)
                        chPull = new CHN_GenericOTAPullPrime(currentHotelChannel, chChannelConfig, dateTimeNow, LblVersion, Version); //Envía "chChannelConfig"
                    else if (currentHotelChannel.HotelType == EHotelType.AlmeVoCloudPMS)
                        chPull = new CHN_GenericOTAPullCloud(currentHotelChannel, chChannelConfig, dateTimeNow, LblVersion, Version); //Envía "chChannelConfig"
                    else if (currentHotelChannel.HotelType == EHotelType.AlmeVoHTML5)
                        chPull = new CHN_GenericOTAPullHTML5(currentHotelChannel, chChannelConfig, dateTimeNow, LblVersion, Version); //Envía "chChannelConfig"
                }
                else if (currentHotelChannel.ChannelType == EChannelType.Airbnb)
                {
                    if (currentHotelChannel.HotelType == EHotelType.AlmeVoPMS)
                        chPull = new CHN_Airbnb(currentHotelChannel, dateTimeNow, LblVersion, Version);
                    else if (currentHotelChannel.HotelType == EHotelType.AlmeVoCloudPMS)
                        chPull = new CHN_AirbnbCloud(currentHotelChannel, dateTimeNow, LblVersion, Version);
                    else if (currentHotelChannel.HotelType == EHotelType.AlmeVoHTML5)
                        chPull = new CHN_AirbnbHTML5(currentHotelChannel, dateTimeNow, LblVersion, Version);
                }

                if (chPull != null)
                {
                    if (currentHotelChannel.ReservationPull)
                    {
                        try
                        {
                            // A successful pull moves the throttle time, records LastOK and
                            // re-arms the client email.
                            chPull.BookingRetrieve();
                            _hotelsLastBookRetrieve[keyBookRetrieve] = dateTimeNow;
                            hotelClientLastBookRetrieve.LastOK = dateTimeNow;
                            hotelClientLastBookRetrieve.NotificationSended = false;
                        }
                        catch (ChannelCommunicationException ccEx)
                        {
                            // The internal failure email uses the importer's own delay, and null
                            // means no internal email. Example with 900 and a stored 10:00 from
                            // the last success: failures at 10:05 and 10:10 stay silent and are
                            // retried on each tick after the throttle expires, since the stored
                            // time does not move. The failure at 10:15 records the error, emails
                            // and moves the stored time to 10:15.
                            int? delaySecSendEmailWhenFail = chPull.DelaySecSendEmailWhenFail();
                            if (delaySecSendEmailWhenFail.HasValue && dateTimeNow >= lastBookRetrieve.AddSeconds(delaySecSendEmailWhenFail.Value))
                            {
                                ManageChannelComunicationErrors dataAccess = new ManageChannelComunicationErrors();
                                dataAccess.InsertChannelComunicationError(new ChannelComunicationError(Guid.NewGuid(), currentHotelChannel.HotelChannelRelationCode.Value, ECommunicationType.Reservation, null, 2102.ToString() + " " + ccEx.Message));
                                
                                CommonTraceLog.GeneralLog.TraceVerbose("Enviar email de notificación {0}, hotel {1}", "ChannelCommunicationException", currentHotelChannel.ToString());
                                BuildEmailNotification.CreateEmailMessageErrorReservationChannelComunication(currentHotelChannel, ENotificationType.ToInternal, 2102.ToString() + " " + ccEx.Message, dateTimeNow);
                                _hotelsLastBookRetrieve[keyBookRetrieve] = dateTimeNow;
                            }

                            // The client email is independent of the internal one. It fires once
                            // when LastOK is at least DelaySecClientSendEmailWhenFail seconds old,
                            // and NotificationSended blocks repeats until a success clears it.
                            if (dateTimeNow >= hotelClientLastBookRetrieve.LastOK.AddSeconds(DelaySecClientSendEmailWhenFail) && !hotelClientLastBookRetrieve.NotificationSended)
                            {
                                BuildEmailNotification.CreateEmailMessageErrorReservationChannelComunication(currentHotelChannel, ENotificationType.ToClient, string.Empty, dateTimeNow);
                                hotelClientLastBookRetrieve.NotificationSended = true;
                            }
                        }
                        catch (ChannelResponseException cResEx)
                        {
                            // Response errors are recorded and emailed on every occurrence,
                            // without the delay checks. They also reset LastOK, which postpones
                            // the client email, while NotificationSended keeps its value.
                            ManageChannelComunicationErrors dataAccess = new ManageChannelComunicationErrors();
                            dataAccess.InsertChannelComunicationError(new ChannelComunicationError(Guid.NewGuid(), currentHotelChannel.HotelChannelRelationCode.Value, ECommunicationType.Reservation, null, 2102.ToString() + " " + cResEx.Message));

                            CommonTraceLog.GeneralLog.TraceVerbose("Enviar email de notificación {0}, hotel {1}", "ChannelResponseException", currentHotelChannel.ToString());
                            BuildEmailNotification.CreateEmailMessageErrorReservationChannelResponse(currentHotelChannel, 2102.ToString() + " " + cResEx.Message, dateTimeNow);
                            _hotelsLastBookRetrieve[keyBookRetrieve] = dateTimeNow;
                            hotelClientLastBookRetrieve.LastOK = dateTimeNow;
                        }
                        catch (Exception ex)
                        {
                            // Unexpected errors follow the same two timers as communication errors
                            // and differ only in the log label.
                            int? delaySecSendEmailWhenFail = chPull.DelaySecSendEmailWhenFail();
                            if (delaySecSendEmailWhenFail.HasValue && dateTimeNow >= lastBookRetrieve.AddSeconds(delaySecSendEmailWhenFail.Value))
                            {
                                ManageChannelComunicationErrors dataAccess = new ManageChannelComunicationErrors();
                                dataAccess.InsertChannelComunicationError(new ChannelComunicationError(Guid.NewGuid(), currentHotelChannel.HotelChannelRelationCode.Value, ECommunicationType.Reservation, null, 2102.ToString() + " " + ex.Message));

                                CommonTraceLog.GeneralLog.TraceVerbose("Enviar email de notificación {0}, hotel {1}", "ChannelUnexpectedException", currentHotelChannel.ToString());
                                BuildEmailNotification.CreateEmailMessageErrorReservationChannelComunication(currentHotelChannel, ENotificationType.ToInternal, 2102.ToString() + " " + ex.Message, dateTimeNow);
                                _hotelsLastBookRetrieve[keyBookRetrieve] = dateTimeNow;
                            }

                            if (dateTimeNow >= hotelClientLastBookRetrieve.LastOK.AddSeconds(DelaySecClientSendEmailWhenFail) && !hotelClientLastBookRetrieve.NotificationSended)
                            {
                                BuildEmailNotification.CreateEmailMessageErrorReservationChannelComunication(currentHotelChannel, ENotificationType.ToClient, string.Empty, dateTimeNow);
                                hotelClientLastBookRetrieve.NotificationSended = true;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Clears the exported-classifier tables for one hotel-channel through the data layer.
        /// Failures are only logged.
        /// </summary>
        public void ExportClassifiersCleanTables(Guid hotelChannelId)
        {
            try
            {
                CWNHExportedClassifiers exportedDataAccess = new CWNHExportedClassifiers();
                exportedDataAccess.CleanExportClassifiers(hotelChannelId);
            }
            catch (Exception ex)
            {
                CommonTraceLog.GeneralLog.TraceError("Export Classifiers Clean Tables Exception: ", ex);
            }
        }
        #endregion
    }
}
