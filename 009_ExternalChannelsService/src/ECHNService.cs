/*
 * Runs a Windows service whose start queues one long-lived worker on the thread pool, and whose
 * stop clears a volatile flag and then waits on an event that the worker sets when it finishes.
 * The worker reads its settings into an ExternalChannelCommunication object, registers a service
 * descriptor, and compares the database version with the one carried in the assembly file's
 * Comments; on a mismatch or an error the loop is skipped. Each cycle runs once DelaySecCheckNHReq
 * seconds have passed since the last one. It records service activity, then runs the channel
 * operations enabled by the Operations* switches, some of them on slower timers of their own. The
 * EmailProcessor singleton handles email: its error and notify events are traced here, and its
 * queue is restarted once its reported duration passes 15 minutes. Progress goes both to
 * GeneralLog trace categories and to a plain text file named by the LogFile setting.
 */
using System;
using System.Linq;
using System.ServiceProcess;
using System.Text;
using System.Threading;
using ExternalChannel;
using CommonTraceLog;
using System.Reflection;
using System.IO;
using ExternalChannelsService.Properties;
using NHEmails;
using System.Diagnostics;
using System.Management;

namespace ExternalChannelsService
{
    /// <summary>
    /// OnStart and OnStop run on the service-control thread, while ServiceWork runs on a pool
    /// thread; the two sides coordinate through _running, currentThread and _workFinished.
    /// </summary>
    internal class ECHNService : ServiceBase
    {

        /// <summary>
        /// Appends one line to the file named by the LogFile setting, prefixed with the local time
        /// from DateTime.Now.ToString() and a space. Every exception from the write is caught and
        /// dropped, so a logging failure never reaches the caller.
        /// </summary>
        private void WriteServiceLog(string message)
        {
            string localPath = Settings.Default.LogFile;
            message = DateTime.Now.ToString() + " " + message;
            try
            {
                // File.AppendAllText creates the file if it does not exist; each entry ends with
                // "\n" rather than Environment.NewLine.
                File.AppendAllText(localPath, (message + "\n"));
            }
            catch (System.Exception ex)
            {
            }
        }

        /// <summary>
        /// Loop switch for ServiceWork. It is set true when the worker starts, and cleared by
        /// OnStop or by a failed database version check. It is volatile so that the pool thread
        /// re-reads the value OnStop writes from another thread each time the loop tests it.
        /// </summary>
        private volatile bool _running = false;

        /// <summary>
        /// The thread that runs ServiceWork, captured when the worker starts so that OnStop can
        /// inspect its state and abort it after the wait times out.
        /// </summary>
        private System.Threading.Thread currentThread = null;

        /// <summary>
        /// Signalled when ServiceWork returns, so that OnStop can wait on it even on a pool thread.
        /// </summary>
        private readonly ManualResetEvent _workFinished = new ManualResetEvent(false);

        /// <summary>
        /// Designer container; the InitializeComponent shown here does not create it, so Dispose
        /// skips it while it is null.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Trace category names passed to GeneralLog.Tracing; each block of work below opens the
        /// one matching its operation, usually together with the current pass's Guid.
        /// </summary>
        private const string TRACEEMAILERROR = "TRACEEMAILERROR";
        private const string TRACEEMAILNOTIFY = "TRACEEMAILNOTIFY";
        private const string TRACEGENERAL = "TRACEGENERAL";
        private const string TRACERESERVATIONS = "TRACERESERVATIONS";
        private const string TRACEEXPORTDATA = "TRACEEXPORTDATA";
        private const string TRACEEXPORTCLASSIFIERS = "TRACEEXPORTCLASSIFIERS";
        private const string TRACEDELETEOLDRESERVATIONS = "TRACEDELETEOLDRESERVATIONS";
        private const string TRACEMAPPINGS = "TRACEMAPPINGS";
        private const string TRACEMOVEEXPORTTOHISTORY = "TRACEMOVEEXPORTTOHISTORY";
        private const string TRACENHEXPORTDATA = "TRACENHEXPORTDATA";
        private const string TRACENHREVIEWEXPRESS = "TRACENHREVIEWEXPRESS";
        private const string TRACENHCHECKREVIEWEXPRESS = "TRACENHCHECKREVIEWEXPRESS";
        private const string TRACENHREVIEWEXPRESSFICTITIOUS = "TRACENHREVIEWEXPRESSFICTITIOUS";
        private const string TRACECHECKCHANNELNOTIFICATIONS = "TRACECHECKCHANNELNOTIFICATIONS";
        private const string TRACERASYNCESERVATIONS = "TRACERASYNCESERVATIONS"; // ASYNCRONOUS RESERVATIONS SOLVING
        /// <summary>
        /// Constructor
        /// </summary>
        public ECHNService()
        {
            // Written to the plain file log before InitializeComponent runs, so this entry appears
            // even if later setup fails.
            WriteServiceLog("ECHNService Constructor");
            // Sets ServiceBase.ServiceName to the fixed designer value; ServiceWork asks Windows
            // for the installed name separately through GetServiceName.
            this.InitializeComponent();
        }


        /// <summary>
        /// Asks WMI, through the Win32_Service class, which installed service runs under the
        /// current process ID, and returns that service's Name. It returns an empty string when no
        /// service matches, for example when the process was not started by the service controller,
        /// or when anything in the lookup throws.
        /// </summary>
        protected string GetServiceName()
        {
            // the actual service name will be retrieved explicitly 

            string serviceName = string.Empty;

            // Any exception from the process lookup or the WMI query, such as a denied query,
            // lands in the catch below and yields the empty string.
            try
            {
                // get the instance of the current process and obtain its ID  
                int currentProcess =
                    Process.GetCurrentProcess().Id;

                //make a query object  
                ManagementObjectSearcher querySearch =
                    new ManagementObjectSearcher(
                        string.Format(
                            "SELECT Name " +
                            " FROM Win32_Service " +
                            "WHERE ProcessId='{0}'",
                            currentProcess));

                // Get() runs the query and only the first result is read; if several services
                // share this process, which name comes back depends on the order WMI returns them
                // in.
                foreach (ManagementObject mngntObj in querySearch.Get())
                {
                    serviceName = (string)mngntObj["Name"];
                    break; // just need the first one 
                }
            }
            catch (Exception ex)
            {

                //set the service name to empty string if anything goes wrong  
                serviceName = string.Empty;

            }

            return serviceName;

        }


        /// <summary>
        /// Debug mode, only for development only
        /// </summary>
        public void OnDebug()
        {
            // Development entry point. OnStart subscribes the email handlers and queues
            // ServiceWork on the thread pool; ServiceWork is then also run on this calling thread,
            // which stays inside its loop until _running turns false.
            this.OnStart(null);

            this.ServiceWork(null);

        }


        /// <summary>
        /// Start service
        /// </summary>
        /// <param name="args">Arguments</param>
        protected override void OnStart(string[] args)
        {
            // Starts queue processing on the EmailProcessor singleton; OnStop stops it, and
            // ServiceWork restarts it when its reported duration passes 15 minutes.
            EmailProcessor.Instance.ProcessMailQueue();           
            // Routes email errors and send notifications from the singleton to the two trace
            // handlers below; each call of OnStart adds the delegates with +=.
            EmailProcessor.Instance.OnError += Instance_OnError;
            EmailProcessor.Instance.OnEmailNotify += Instance_OnEmailNotify;

            WriteServiceLog("EOnStart");
            // Cleared before the work item is queued, so that OnStop waits for this run of
            // ServiceWork to finish rather than finding a signal left set by an earlier run.
            _workFinished.Reset();
            // OnStart returns at once, as the service controller requires, while ServiceWork runs
            // its loop on a thread-pool thread; the state object it receives is null.
            ThreadPool.QueueUserWorkItem(this.ServiceWork);
        }

        /// <summary>
        /// Notify handler for EmailProcessor: it serializes the request as UTF-8 XML into the
        /// TRACEEMAILNOTIFY category.
        /// </summary>
        void Instance_OnEmailNotify(EmailRequest emailRequest, EmailProcessor processor)
        {
            using (GeneralLog.Tracing(TRACEEMAILNOTIFY))
            {
                // Any exception from serializing or tracing is swallowed, so this handler never
                // throws back into the email processor.
                try
                {
                    GeneralLog.TraceVerbose(string.Format("Send email: {0}", emailRequest.ToXml(System.Text.Encoding.UTF8)));
                }
                catch { }
            }
        }

        /// <summary>
        /// Error handler for EmailProcessor: it always traces the exception under TRACEEMAILERROR.
        /// Exceptions raised inside this handler are not caught here.
        /// </summary>
        void Instance_OnError(Exception error, EmailProcessor processor)
        {         
            using (GeneralLog.Tracing(TRACEEMAILERROR))
            {
                GeneralLog.TraceError("Error on Mail: ", error);

                // The email is dumped as UTF-8 XML only when the processor still holds a current
                // email and the error is not a FormatException.
                if (processor.CurrentEmail != null && !(error is FormatException))
                {
                    GeneralLog.TraceVerbose("Error sending email to: " + processor.CurrentEmail.ToXml(System.Text.Encoding.UTF8));
                }
            }
        }



        /// <summary>
        /// Worker queued by OnStart. It builds the service descriptor and
        /// ExternalChannelCommunication from settings, registers the service and checks database
        /// versions. It then runs operation cycles until _running is false, and finally sets
        /// _workFinished for OnStop.
        /// </summary>
        private void ServiceWork(object t)
        {
            ExternalChannelCommunication eCHNCommunication = null;
            // One Guid for the whole run tags the startup and shutdown traces; each loop pass gets
            // its own loopGuid.
            Guid runningGuid = Guid.NewGuid();

            // The operation switches are read once into locals here, so a configuration change
            // takes effect only when ServiceWork starts again.
            bool operationsExportData = Settings.Default.OperationsExportData ;
            bool operationsMappings = Settings.Default.OperationsMappings;
            bool operationsReservations = Settings.Default.OperationsReservations;
            bool operationsAsyncReservations = Settings.Default.OperationsAsyncReservations;
            bool operationsTripAdvisor = Settings.Default.OperationsTripAdvisor;
            bool operationsCheckChannelNotification = Settings.Default.OperationsCheckChannelNotification;

            Assembly asm = Assembly.GetExecutingAssembly();
            string serviceVersion = asm.GetName().Version.ToString();
            // Empty when the WMI lookup finds no service for this process or fails.
            string serviceName = GetServiceName();

            // Describes this service instance: name, identifier, version, operation switches and
            // the DelaySecCheckNHReq cycle time. The same object is registered at startup, passed
            // to RegisterServiceActivity every cycle, and handed to CriticalErrorNotification.
            ExternalChannel.Data.WindowsService windowsService = new ExternalChannel.Data.WindowsService()
                                        {ServiceName = serviceName,
                                            ServiceIdentifier = Settings.Default.ServiceIdentifier,
                                                ServiceVersion = serviceVersion, OperationMapping = operationsMappings, 
                                                    OperationPullReservation = operationsReservations,
                                                    OperationAsyncReservation = operationsAsyncReservations,
                                                    OperationCheckNotification = operationsCheckChannelNotification,
                                                    OperationExportData = operationsExportData,
                                                    OperationTripAdvisor = operationsTripAdvisor,
                                                    ConfiguredTime = Settings.Default.DelaySecCheckNHReq,
                                                    ServiceType = ExternalChannelsCommon.EServiceType.General};

            var warningNotification = new CriticalErrorNotification(windowsService);
            // Installs the notifier on the static GeneralLog before the first trace of this run.
            GeneralLog.ErrorNotification = warningNotification;
            

            // Startup block traced under TRACEGENERAL with the run's Guid; everything up to
            // service registration happens inside it, and ServiceWork does not catch an exception
            // thrown here.
            using (GeneralLog.Tracing(TRACEGENERAL, runningGuid))
            {
                GeneralLog.TraceVerbose("ServiceWork");

                GeneralLog.TraceVerbose("serviceName: " + serviceName);

                WriteServiceLog("ServiceWork");

                // Marks the worker as running and records its thread for OnStop.
                _running = true;
                currentThread = Thread.CurrentThread;

                // The managed thread ID in the plain log identifies the pool thread that OnStop
                // may later have to abort.
                WriteServiceLog("Thread: " + currentThread.ManagedThreadId);

                // LOG DE LOS SWITCHS OPERACIONALES
                GeneralLog.TraceVerbose(string.Format("Reservation operations: {0}", Settings.Default.OperationsReservations));
                GeneralLog.TraceVerbose(string.Format("Export operations: {0}", Settings.Default.OperationsExportData));
                GeneralLog.TraceVerbose(string.Format("Mappings operations: {0}", Settings.Default.OperationsMappings));
                GeneralLog.TraceVerbose(string.Format("TripAdvisor operations: {0}", Settings.Default.OperationsTripAdvisor));

                // These delays are in seconds; the loop reads its pacing back from
                // eCHNCommunication properties such as DelaySecCheckNHReq rather than from these
                // locals.
                int delaySecCheckNHReq = Settings.Default.DelaySecCheckNHReq;
                int delaySecCheckIDSBook = Settings.Default.DelaySecCheckIDSBook;
                int delaySecCheckIDSBookWhenFail = Settings.Default.DelaySecCheckIDSBookWhenFail;
                int delaySecSendEmailWhenFail = Settings.Default.DelaySecSendEmailWhenFail;
                int delaySecTaxesMappings = Settings.Default.DelaySecCheckChannelsMappings;
                int delaySecSendEmailWhenMappingsFail = Settings.Default.DelaySecSendEmailWhenMappingsFail;

                string OracleFullName = Settings.Default.OracleFullName;
                // Database connection details passed through to ExternalChannelCommunication;
                // nothing in this class opens a connection itself.
                string connString = Settings.Default.ConnectionString;

                // SMTP account and transport settings, passed positionally to the constructor
                // below.
                string email_account = Settings.Default.email_account;
                string email_user = Settings.Default.email_user;
                string email_pass = Settings.Default.email_pass;

                string email_server = Settings.Default.email_server;
                bool email_smtpSSL = Settings.Default.email_smtpSSL;
                int email_connTimeOut = Settings.Default.email_connTimeOut;
                int email_smtpPort = Settings.Default.email_smtpPort;
                int email_cdoSendUsingPort = Settings.Default.email_cdoSendUsingPort;
                int email_cdoBasic = Settings.Default.email_cdoBasic;
                string urlMailBase = Settings.Default.urlMailBase;


                string WSPublicKey = Settings.Default.WSPublicKey;

                string URLWSServer = Settings.Default.URLWSServer;

                int WSAlmeVoTimeOut = Settings.Default.WSAlmeVoTimeOut;

                // Only this timeout is traced among the web-service settings, so the trace
                // confirms the value the service actually loaded.
                GeneralLog.TraceVerbose(string.Format("WSAlmeVoTimeOut: {0}", Settings.Default.WSAlmeVoTimeOut.ToString()));

                int cloudTimeout = Settings.Default.CloudTimeout;
                string cloudPublicKey = Settings.Default.CloudPublicKey;

                double daysToExport = Settings.Default.DaysToExport;

                // Per-channel copy addresses, passed to the constructor in the same order they are
                // read here.
                string expediaEmailCopy = Settings.Default.ExpediaEmailCopy;
                string bookingEmailCopy = Settings.Default.BookingEmailCopy;
                string synXisEmailCopy = Settings.Default.SynXisEmailCopy;
                string bookAssistEmailCopy = Settings.Default.BookAssistEmailCopy;
                string webBookingEmailCopy = Settings.Default.WebBookingEmailCopy;
                string EGDSEmailCopy = Settings.Default.EGDSEmailCopy;
                string GuestCentricEmailCopy = Settings.Default.GuestCentricEmailCopy;
                string pegasusEmailCopy = Settings.Default.PegasusEmailCopy;
                string cubilisEmailCopy = Settings.Default.CubilisEmailCopy;

                // The same LogFile path that WriteServiceLog appends to is also handed to
                // ExternalChannelCommunication, together with the WriteLog and
                // SaveDateTimeInfoToLog flags.
                string logFile = Settings.Default.LogFile;
                bool writeLog = Settings.Default.WriteLog;
                bool saveDateTimeInfoToLog = Settings.Default.SaveDateTimeInfoToLog;

                string bookAssistCallerID = Settings.Default.BookAssist_Caller_ID;
                string bookAssistURLReservationPull = Settings.Default.ExternalChannel_BookassistHotelReservationOTAInterface;
                string bookAssistURLInventoryUpdate = Settings.Default.ExternalChannel_BookassistHotelInventoryInterface;

                string expediaURLBr = Settings.Default.URLExpediaBR;
                string expediaURLAr = Settings.Default.URLExpediaAR;
                string expediaURLBc = Settings.Default.URLExpediaBC;

                string webBookingURLReservationPull = Settings.Default.UrlWebBookingGetReservations;
                string webBookingURLReservationConfirmation = Settings.Default.UrlWebBookingSendReservationsConfirmation;
                string webBookingURLReservationModify = Settings.Default.UrlWebBookingGetReservations;
                string webBookingURLReservationCancellation = Settings.Default.UrlWebBookingSendCancelationsConfirmation;

                // Each group of channel URLs is bracketed by messages in both logs, so the plain
                // log shows how far loading got before any failure.
                WriteServiceLog("Load EGDS properties");
                GeneralLog.TraceVerbose("Load EGDS properties");
                string EGDSUrlReservationPull = Settings.Default.UrlEGDSGetReservations;
                string EGDSUrlReservationConfirmation = Settings.Default.UrlEGDSSendReservationsConfirmation;
                string EGDSUrlReservationModify = Settings.Default.UrlEGDSSendModifyConfirmation;
                string EGDSUrlReservationCancellation = Settings.Default.UrlEGDSSendCancelationsConfirmation;
                string EGDSUrlExportClassifiers = Settings.Default.UrlEGDSSendExportClassifiers;
                string EGDSUrlMappings = Settings.Default.UrlEGDSGetMappings;
                string EGDSUrlMappingsConfirmation = Settings.Default.UrlEGDSMappingsConfirmation;
                string EGDSUrlAvailability = Settings.Default.UrlEGDSExportAvailability;
                string EGDSUrlPrice = Settings.Default.UrlEGDSExportPrices;
                string EGDSUrlConsultPrices = Settings.Default.UrlEGDSConsultPrices;
                WriteServiceLog("Finish load EGDS properties");
                GeneralLog.TraceVerbose("Finish load EGDS properties");


                WriteServiceLog("Load GuestCentric properties");
                GeneralLog.TraceVerbose("Load GuestCentric properties");
                string guestCentricURLReservationPull = Settings.Default.UrlGuestCentricReservations;
                string guestCentricURLExportData = Settings.Default.UrlGuestCentricExportData;
                GeneralLog.TraceVerbose("Finish load GuestCentric properties");
                WriteServiceLog("Finish load GuestCentric properties");

                string pegasusUrlReservationPull = Settings.Default.UrlPegasusGetReservations;
                string pegasusUrlReservationResponse = Settings.Default.UrlPegasusReservationResponse;
                string cubilisUrlReservationPull = Settings.Default.UrlCubilisGetReservations;
                string cubilisUrlExportData = Settings.Default.UrlCubilisSendExportData;
                string bookingURLReservationPullBR = Settings.Default.URLBookingBR;
                string bookingURLReservationPullBMR = Settings.Default.URLBookingBMR;
                string bookingURLReservationPullROOM = Settings.Default.URLBookingROOM;
                string bookingURLReservationPullCURR = Settings.Default.URLBookingCURR;

                string bookingAvailabilityUpdateUrl = Settings.Default.URLBookingExportAvailability;
                string bookingRatesUpdateUrl = Settings.Default.URLBookingExportPrices;


                GeneralLog.TraceVerbose("Config Properties Loaded");
                WriteServiceLog("Config Properties Loaded");
                // Records the resolved log path and Oracle name in the plain file, which is
                // readable even when GeneralLog tracing is not set up.
                WriteServiceLog("logFile = " + logFile);
                WriteServiceLog("OracleFullName = " + OracleFullName);
                GeneralLog.TraceVerbose("OracleFullName = " + OracleFullName);
                GeneralLog.TraceVerbose("Service version = " + serviceVersion);

                // The constructor takes every value by position, so the argument order must match
                // its parameter list exactly; swapping two values of the same type, such as two
                // URLs or two delays, still compiles. An empty ServiceIdentifier is replaced by
                // "ExternalChannelsService" for the instance name only. The operation calls below
                // still pass Settings.Default.ServiceIdentifier unchanged, whether empty or not.
                eCHNCommunication = new ExternalChannelCommunication(string.IsNullOrEmpty(Settings.Default.ServiceIdentifier)?"ExternalChannelsService":Settings.Default.ServiceIdentifier,
                    serviceVersion, delaySecCheckNHReq, delaySecCheckIDSBook, delaySecCheckIDSBookWhenFail, delaySecSendEmailWhenFail, Settings.Default.DelaySecClientSendEmailWhenFail, delaySecTaxesMappings, delaySecSendEmailWhenMappingsFail,Settings.Default.DelaySecCheckPlanningSynchronization, Settings.Default.DelaySecSendEmailWhenPlanningSynchronizationFail,
                    email_account, email_user, email_pass,
                    email_server, email_smtpSSL, email_connTimeOut, email_smtpPort, email_cdoSendUsingPort, email_cdoBasic,
                    urlMailBase,
                     WSPublicKey, daysToExport,
                    Settings.Default.HotelEmailCopy, expediaEmailCopy, 
                    bookingEmailCopy, synXisEmailCopy, 
                    bookAssistEmailCopy, webBookingEmailCopy,
                    EGDSEmailCopy, GuestCentricEmailCopy,
                    pegasusEmailCopy, cubilisEmailCopy,
                    OracleFullName,
                    connString, 
                    URLWSServer, WSAlmeVoTimeOut,
                    Settings.Default.WSAsyncTimeOut,
                    logFile, writeLog, saveDateTimeInfoToLog, null,
                    bookAssistCallerID, bookAssistURLReservationPull, bookAssistURLInventoryUpdate,
                    expediaURLBr, expediaURLAr, expediaURLBc,
                    webBookingURLReservationPull, webBookingURLReservationConfirmation,
                    webBookingURLReservationModify, webBookingURLReservationCancellation,
                    EGDSUrlReservationPull, EGDSUrlReservationConfirmation,
                    EGDSUrlReservationModify, EGDSUrlReservationCancellation,
                    EGDSUrlExportClassifiers, EGDSUrlMappings, EGDSUrlMappingsConfirmation,
                    EGDSUrlAvailability, EGDSUrlPrice, EGDSUrlConsultPrices,
                    guestCentricURLReservationPull, guestCentricURLExportData,
                    Settings.Default.UrlGuestCentricGetClassifiers, Settings.Default.GuestCentricKey, Settings.Default.MaxGuestCentricMessageAvailabilityElementCount,
                    pegasusUrlReservationPull, pegasusUrlReservationResponse,
                    cloudTimeout, cloudPublicKey,
                    cubilisUrlReservationPull, cubilisUrlExportData,
                    Settings.Default.UrlCubilisGetClassifiers,
                    Settings.Default.MaxEGDSMessageAvailabilityElementCount, Settings.Default.MaxEGDSMessagePriceElementCount,
                    Settings.Default.MaxExpediaMessageElementCount,
                    Settings.Default.ExpediaExportTimeOut, Settings.Default.URLExpediaPARR,
                    Settings.Default.WSAsyncQuantity,
                    Settings.Default.MaxEGDSAvailabilityPeriodDaysCount, Settings.Default.MaxEGDSPricePeriodDaysCount,
                    Settings.Default.EGDSExportCommunicationRetry, Settings.Default.EGDSAsyncExportQuantityDefault,
                    Settings.Default.DaysToReservationImport,
                    Settings.Default.MaxExpediaAvailabilityPeriodDaysCount,
                    Settings.Default.ExpediaExportCommunicationRetry,
                    Settings.Default.ExpediaAsyncQuantity);
                // The Set... calls from here on add channel settings that the constructor does not
                // cover; all of them run before the version check and the first cycle.
                eCHNCommunication.SetTripAdvisorReviewExpressConfiguration(Settings.Default.TripAdvisorReviewExpressKey, Settings.Default.UrlReviewExpress,
                    Settings.Default.UrlReviewExpressOptIn, Settings.Default.TripAdvisorLocationIdTestes,
                     Settings.Default.TripAdvisorMappingFilePath,
                     Settings.Default.TripAdvisorFTP, Settings.Default.TripAdvisorFTPUsername, 
                     Settings.Default.TripAdvisorFTPPassword, Settings.Default.TripAdvisorRemoteDirectortyFTP);
                eCHNCommunication.SetTripAdvisorCheckReviewExpressConfiguration(Settings.Default.TripAdvisorReviewExpressInterval, Settings.Default.DelayCheckTripAdvisorReviewExpress, Settings.Default.TripAdvisorReviewExpressCountry,
                    Settings.Default.TripAdvisorReviewExpressEmail, Settings.Default.TripAdvisorReviewExpressLanguage);
                // The loop later reads eCHNCommunication.DelayClearAllExportToHistoryByDate to
                // pace the clearing of export history by date.
                eCHNCommunication.SetExportRequestLogConfigurations(Settings.Default.DelayClearAllExportToHistoryByDate, Settings.Default.HotelChannelCountOnExportRequestToHistory);
                // The Pegasus reservation pull and response URLs are passed again here, after
                // already going to the constructor.
                eCHNCommunication.SetPegasusUrlsConfiguration(Settings.Default.UrlPegasusGetReservations,
                    Settings.Default.UrlPegasusReservationResponse,
                    Settings.Default.UrlPegasusSendExportData,
                    Settings.Default.PegasusUser,
                    Settings.Default.PegasusPassword,
                    Settings.Default.PegasusSystemID,
                    Settings.Default.PegasusExportTimeOut,
                    Settings.Default.PegasusExportCommunicationRetry);

                eCHNCommunication.SetOmnibeesExportTimeout(Settings.Default.OmnibeesExportTimeOut);

                eCHNCommunication.SetOmnibeesUrlsConfiguration(
                    Settings.Default.UrlOmnibeesGetReservations,
                    Settings.Default.UrlOmnibeesConfirmReservations,
                    Settings.Default.UrlOmnibeesExportData,
                    Settings.Default.UrlOmnibeesGetClassifiers,
                    Settings.Default.MaxOmnibeesAvailabilityPeriodDaysCount,
                    Settings.Default.MaxOmnibeesPricePeriodDaysCount,
                    Settings.Default.OmnibeesUserCodePush,
                    Settings.Default.OmnibeesUserCodePull);

                eCHNCommunication.SetParityRateConfiguration(
                    Settings.Default.UrlParityRateGetReservations, Settings.Default.UrlParityRateGetReservationsRoomCloud,
                    Settings.Default.UrlParityRateConfirmReservations, Settings.Default.UrlParityRateConfirmReservationsRoomCloud,
                    Settings.Default.UrlParityRateGetClassifiers, Settings.Default.UrlParityRateGetClassifiersRoomCloud,
                    Settings.Default.ParityRateUser, Settings.Default.ParityRateUserRoomCloud,
                    Settings.Default.ParityRatePassword,Settings.Default.ParityRatePasswordRoomCloud,
                    Settings.Default.ParityRateKey,Settings.Default.ParityRateKeyRoomCloud,
                    Settings.Default.UrlParityRateExportData,
                    Settings.Default.UrlParityRateExportDataRoomCloud,
                    Settings.Default.ParityRateExportAvailabilityTimeOut,
                    Settings.Default.ParityRateExportPriceTimeOut,
                    Settings.Default.MaxParityRateMessageAvailabilityElementCount,
                    Settings.Default.MaxParityRateMessagePriceElementCount);

                eCHNCommunication.SetTravelClickConfiguration(
                    Settings.Default.UrlTravelClickSendExport,
                    Settings.Default.UrlTravelClickSendExportAction,
                    Settings.Default.UrlTravelClickExportReply,
                    Settings.Default.UrlTravelClickResponseReservationReplyDefault,
                    Settings.Default.UrlTravelClickResponseReservationActionDefault,
                    Settings.Default.UrlTravelClickResponseReservationDefault,
                    Settings.Default.TravelClickExportTimeOut);

                // Number of records and number of threads used when exporting channel classifier
                // data.
                eCHNCommunication.SetChannelClassifiersExportDataToChannelConfiguration(
                    Settings.Default.ExportDataToChannelNumberOfRecordsToProcess,
                    Settings.Default.ExportDataToChannelNumberOfThreads
                    );


                // A static, process-wide setting on ExternalChannel.GeneralConfiguration, assigned
                // once per ServiceWork run.
                ExternalChannel.GeneralConfiguration.ConnectionKeepAliveTime = Settings.Default.ConnectionKeepAliveTime;

                GeneralLog.TraceVerbose("ExternalChannelCommunication loaded");
                WriteServiceLog("ExternalChannelCommunication loaded");
                // A registration failure is traced and swallowed; the loop still starts, and
                // RegisterServiceActivity is attempted on every cycle.
                try
                {
                    GeneralLog.TraceVerbose("voy a registrar el servicio = " + serviceName);
                    ExternalChannel.Data.ManageExternalChannelService.RegisterService(windowsService, DateTime.Now);
                    GeneralLog.TraceVerbose("RegisterService = " + serviceName);
                }
                catch (System.Exception ex) 
                {
                    GeneralLog.TraceError("Error registering service", ex);
                }
            }
            // All the timers start at the current time, so nothing runs at once. With
            // DelaySecCheckNHReq = 60, the first cycle starts between about 60 and 90 seconds
            // after this point, because the loop polls with 30-second sleeps.
            DateTime lastServiceActivityExport = DateTime.Now;
            DateTime lastServiceActivityLog = DateTime.Now;
            DateTime lastServiceActivity = DateTime.Now;
            DateTime lastServiceActivityCleanExportHistory = DateTime.Now;
            // One-shot flags read below: the first time their operation runs in this ServiceWork
            // run, its Clean...InProcess call is made and the flag is cleared. The assignment
            // follows the call, so if the clean-up throws, the flag stays true and the clean-up is
            // retried next cycle.
            bool reenterExportOnErrorCase = true;
            bool reenterTransferExportToHistoryOnErrorCase = true;
            bool reenterGetAndExportIdsReservationsOnErrorCase = true;
            bool reenterProccessAsyncReservationsOnErrorCase = true;
            bool reenterCheckChannelNotificationOnErrorCase = true;


            // Runs after construction because it asks eCHNCommunication for the database version;
            // it returns false on a mismatch or on any exception.
            bool dbListo = AreDatabaseVersionsCompatible(runningGuid, eCHNCommunication);

            // With incompatible versions the loop body never runs: ServiceWork traces its stop and
            // sets _workFinished, but nothing here stops the process.
            if (!dbListo) _running = false;
            while (_running)
            {
                    // A fresh Guid for each pass tags every trace of that pass.
                    var loopGuid = Guid.NewGuid();
                try
                {
                    // One timestamp for the whole cycle: every gate below compares against it, and
                    // every timer that fires is set to it.
                    DateTime now = DateTime.Now;

                    // Main gate: a cycle runs only when more than DelaySecCheckNHReq seconds have
                    // passed since the last one started; otherwise the else branch sleeps 30
                    // seconds. Example: with a 120-second delay and a cycle that started at
                    // 10:00:00, passes before 10:02:00 only sleep, and the next cycle starts on
                    // the first pass after that time.
                    if (now > lastServiceActivityLog.AddSeconds(eCHNCommunication.DelaySecCheckNHReq))
                    {
                        using (GeneralLog.Tracing(TRACEGENERAL, loopGuid))
                        {
                            // Set at the start of the cycle, not at its end. A long cycle
                            // therefore uses up part of the wait before the next one. A cycle that
                            // throws still counts as run, so a failing operation is retried only
                            // after the full delay.
                            lastServiceActivityLog = now;
                            // PARA CONTROLAR LA OPERATIVIDAD DEL SERVICIO
                            try
                            {
                                GeneralLog.TraceVerbose("RegisterServiceActivity = " + serviceName);
                                // Activity record written every cycle with the cycle time; its
                                // failure is traced and does not stop the operations that follow.
                                ExternalChannel.Data.ManageExternalChannelService.RegisterServiceActivity(windowsService, now);
                            }
                            catch (System.Exception ex) 
                            {
                                GeneralLog.TraceError("Error registering service", ex);
                            }

                            // The mappings step runs in a fixed order: export classifiers,
                            // retrieve mappings, retrieve planning synchronization, then export
                            // classifier data to channels. An exception in any of these jumps to
                            // the outer catch and skips everything after it in this cycle.
                            if (operationsMappings)
                            {
                                GeneralLog.TraceVerbose("Analize operationsMappings");
                                using (GeneralLog.Tracing(TRACEEXPORTCLASSIFIERS, loopGuid))
                                {
                                    GeneralLog.TraceVerbose("Service version = " + serviceVersion);

                                    GeneralLog.TraceVerbose("ExportClassifiers");
                                    // lastServiceActivityLog equals now at this point, so each
                                    // operation receives the cycle's start time.
                                    eCHNCommunication.ExportClassifiers(lastServiceActivityLog, Settings.Default.ServiceIdentifier);
                                    GeneralLog.TraceVerbose("ExportClassifiers end");

                                }
                                using (GeneralLog.Tracing(TRACEMAPPINGS, loopGuid))
                                {

                                    GeneralLog.TraceVerbose("Service version = " + serviceVersion);

                                    GeneralLog.TraceVerbose("MappingsRetrieve start");
                                    eCHNCommunication.MappingsRetrieve(lastServiceActivityLog, Settings.Default.ServiceIdentifier);
                                    GeneralLog.TraceVerbose("MappingsRetrieve end");

                                    GeneralLog.TraceVerbose("Service version = " + serviceVersion);

                                    GeneralLog.TraceVerbose("PlanningSynchronizationRetrieve start");
                                    eCHNCommunication.PlanningSynchronizationRetrieve(lastServiceActivityLog, Settings.Default.ServiceIdentifier);
                                    GeneralLog.TraceVerbose("PlanningSynchronizationRetrieve end");
                                }

                                // A second block under the same TRACEEXPORTCLASSIFIERS category,
                                // running after mappings and planning have been retrieved in this
                                // cycle.
                                using (GeneralLog.Tracing(TRACEEXPORTCLASSIFIERS, loopGuid))
                                {
                                    GeneralLog.TraceVerbose("Service version = " + serviceVersion);

                                    GeneralLog.TraceVerbose("ExportClassifiers");
                                    eCHNCommunication.ExportClassifiersDataToChannels(lastServiceActivityLog, Settings.Default.ServiceIdentifier);
                                    GeneralLog.TraceVerbose("ExportClassifiers end");

                                }


                                // ESTA OPCION DE MOVER TODO EL HISTORICO HAY QUE HACERLA SOLO EN EL SERVICIO GENERAL, NO EN LOS OTROS
                                if (string.IsNullOrEmpty(Settings.Default.ServiceIdentifier))
                                {
                                    // Reached only when ServiceIdentifier is empty, so instances
                                    // that have an identifier never move or clear export history.
                                    GeneralLog.TraceVerbose("Request to history process");

                                    using (GeneralLog.Tracing(TRACEMOVEEXPORTTOHISTORY, loopGuid))
                                    {
                                        GeneralLog.TraceVerbose("Request to history process");

                                        if (reenterTransferExportToHistoryOnErrorCase)
                                        {
                                            // Runs before the first history move of this
                                            // ServiceWork run; see the one-shot flags above.
                                            eCHNCommunication.CleanExportRequestToHistoryInProcess();
                                            reenterTransferExportToHistoryOnErrorCase = false;
                                        }

                                        GeneralLog.TraceVerbose("Service version = " + serviceVersion);

                                        GeneralLog.TraceVerbose("Move to history start");
                                        // Runs on every cycle of the general instance,
                                        // independently of the date-based clearing below.
                                        eCHNCommunication.MoveAllExportToHistory(lastServiceActivityLog);
                                        GeneralLog.TraceVerbose("Move to history end");

                                        // Clearing by date runs on its own timer inside the cycle:
                                        // with DelayClearAllExportToHistoryByDate = 86400, it runs
                                        // on the first cycle more than a day after startup or
                                        // after the last clearing.
                                        if (now > lastServiceActivityCleanExportHistory.AddSeconds(eCHNCommunication.DelayClearAllExportToHistoryByDate))
                                        {
                                            GeneralLog.TraceVerbose("Clear export request history by date start");
                                            eCHNCommunication.ClearAllExportToHistoryByDate(lastServiceActivityLog);
                                            // The timer is updated only after the clearing
                                            // returns, so a clearing that throws is tried again on
                                            // the next cycle.
                                            lastServiceActivityCleanExportHistory = now;
                                            GeneralLog.TraceVerbose("Clear export request history by date end");
                                        }

                                        GeneralLog.TraceVerbose("Request to history process end");
                                    }

                                    GeneralLog.TraceVerbose("Request to history process end");
                                }
                                GeneralLog.TraceVerbose("Analize operationsMappings end");
                            }
                            else GeneralLog.TraceVerbose("Analize operationsMappings not apply");


                            if (operationsReservations)
                            {
                                GeneralLog.TraceVerbose("Analize operationsReservations end");
                                // Reservations have a second gate on DelaySecCheckIDSBookWhenFail,
                                // which is checked only when a cycle runs. With a 60-second cycle
                                // and a 300-second reservation delay, reservations are pulled
                                // roughly every fifth cycle.
                                if (now > lastServiceActivity.AddSeconds(eCHNCommunication.DelaySecCheckIDSBookWhenFail))
                                {

                                    using (GeneralLog.Tracing(TRACERESERVATIONS, loopGuid))
                                    {
                                        GeneralLog.TraceVerbose("Service version = " + serviceVersion);

                                        GeneralLog.TraceVerbose("GetReservations start");
                                        WriteServiceLog("GetAndExportIdsReservations");
                                        // The timer is set before the call, unlike the history
                                        // clearing, so a pull that throws is not retried until the
                                        // reservation delay has passed again.
                                        lastServiceActivity = now;
                                        eCHNCommunication.GetAndExportIdsReservations(lastServiceActivity, Settings.Default.ServiceIdentifier);
                                        GeneralLog.TraceVerbose("GetReservations end");
                                    }
                                }
                                GeneralLog.TraceVerbose("Analize operationsReservations end");
                            }
                            else GeneralLog.TraceVerbose("Analize operationsReservations not apply");


                            // Asynchronous reservations run on every cycle, with no timer of their
                            // own.
                            if (operationsAsyncReservations)
                            {
                                GeneralLog.TraceVerbose("Analize operationsAsyncReservations");
                                using (GeneralLog.Tracing(TRACERASYNCESERVATIONS, loopGuid))
                                {
                                    if (reenterProccessAsyncReservationsOnErrorCase)
                                    {
                                        // This clean-up is scoped by ServiceIdentifier, whereas
                                        // the channel-notification clean-up below takes no
                                        // identifier.
                                        eCHNCommunication.CleanAsyncReservationsInProcess(Settings.Default.ServiceIdentifier);
                                        reenterProccessAsyncReservationsOnErrorCase = false;
                                    }

                                    GeneralLog.TraceVerbose("Service version = " + serviceVersion);

                                    GeneralLog.TraceVerbose("ProccessAsyncReservations start");
                                    eCHNCommunication.ProccessAsyncReservations(lastServiceActivityLog, Settings.Default.ServiceIdentifier);
                                    GeneralLog.TraceVerbose("ProccessAsyncReservations end");
                                }
                                GeneralLog.TraceVerbose("Analize operationsAsyncReservations end");
                            }
                            else GeneralLog.TraceVerbose("Analize operationsAsyncReservations not apply");

                            // Channel notifications are checked on every cycle, after the one-time
                            // clean-up of this run.
                            if (operationsCheckChannelNotification)
                            {
                                GeneralLog.TraceVerbose("Analize operationsCheckChannelNotification");
                                using (GeneralLog.Tracing(TRACECHECKCHANNELNOTIFICATIONS, loopGuid))
                                {
                                    if (reenterCheckChannelNotificationOnErrorCase)
                                    {
                                        eCHNCommunication.CleanChannelNotificationInProcess();
                                        reenterCheckChannelNotificationOnErrorCase = false;
                                    }

                                    GeneralLog.TraceVerbose("Service version = " + serviceVersion);

                                    GeneralLog.TraceVerbose("CheckChannelNotification start");
                                    eCHNCommunication.CheckChannelNotification(lastServiceActivityLog);
                                    GeneralLog.TraceVerbose("CheckChannelNotification end");
                                }
                                GeneralLog.TraceVerbose("Analize operationsCheckChannelNotification end");
                            }
                            else GeneralLog.TraceVerbose("Analize operationsCheckChannelNotification not apply");


                            // Export runs in five calls on every cycle. First all cloud data with
                            // the flag false, then with true; the traces call these export and
                            // synchronize. Next comes a channel-notification synchronization, then
                            // pending data with false and then true. An exception in any call
                            // skips the rest for this cycle.
                            if (operationsExportData)
                            {
                                GeneralLog.TraceVerbose("Analize operationsExportData");
                                using (GeneralLog.Tracing(TRACEEXPORTDATA, loopGuid))
                                {
                                    if (reenterExportOnErrorCase)
                                    {
                                        // Scoped by ServiceIdentifier, and run once per
                                        // ServiceWork run before the first export.
                                        eCHNCommunication.CleanExportRequestInProcess(Settings.Default.ServiceIdentifier);
                                        reenterExportOnErrorCase = false;
                                    }
                                    GeneralLog.TraceVerbose("Service version = " + serviceVersion);

                                    GeneralLog.TraceVerbose("ExportAllCloudData start");
                                    eCHNCommunication.ExportAllCloudData(lastServiceActivityLog, Settings.Default.ServiceIdentifier, false);
                                    GeneralLog.TraceVerbose("ExportAllCloudData end");
                                    GeneralLog.TraceVerbose("SynchronizeAllCloudData start");
                                    eCHNCommunication.ExportAllCloudData(lastServiceActivityLog, Settings.Default.ServiceIdentifier, true);
                                    GeneralLog.TraceVerbose("SynchronizeAllCloudData end");
                                    GeneralLog.TraceVerbose("SynchronizationChannelNotification start");
                                    eCHNCommunication.SynchronizationChannelNotification(lastServiceActivityLog, Settings.Default.ServiceIdentifier);
                                    GeneralLog.TraceVerbose("SynchronizationChannelNotification end");

                                    GeneralLog.TraceVerbose("ExportAllPendingCloudData start");
                                    eCHNCommunication.ExportAllPendingCloudData(lastServiceActivityLog, Settings.Default.ServiceIdentifier, false);
                                    GeneralLog.TraceVerbose("ExportAllPendingCloudData end");
                                    GeneralLog.TraceVerbose("SynchronizeAllPendingCloudData start");
                                    eCHNCommunication.ExportAllPendingCloudData(lastServiceActivityLog, Settings.Default.ServiceIdentifier, true);
                                    GeneralLog.TraceVerbose("SynchronizeAllPendingCloudData end");
                                }
                                GeneralLog.TraceVerbose("Analize operationsExportData end");
                            }
                            else GeneralLog.TraceVerbose("Analize operationsExportData not apply");

                            // TripAdvisor: the review-express check and the mapping update are
                            // gated by DelayCheckTripAdvisorReviewExpress, measured from
                            // lastServiceActivityExport; the two export calls below run on every
                            // cycle.
                            if (operationsTripAdvisor)
                            {
                                GeneralLog.TraceVerbose("Analize operationsTripAdvisor");
                                if (now > lastServiceActivityExport.AddSeconds(eCHNCommunication.DelayCheckTripAdvisorReviewExpress))
                                {
                                    using (GeneralLog.Tracing(TRACENHCHECKREVIEWEXPRESS, loopGuid))
                                    {
                                        GeneralLog.TraceVerbose("Service version = " + serviceVersion);

                                        GeneralLog.TraceVerbose("CheckReviewExpress start");
                                        WriteServiceLog("CheckReviewExpress start");
                                        // The timer is set before the check call, so a check that
                                        // throws waits the full delay before its next attempt.
                                        lastServiceActivityExport = now;
                                        eCHNCommunication.CheckTripAdvisorReviewExpress(lastServiceActivityLog);
                                        GeneralLog.TraceVerbose("CheckReviewExpress end");
                                        WriteServiceLog("CheckReviewExpress end");

                                        GeneralLog.TraceVerbose("UpdateTripAdvisorReviewExpressMappings start");
                                        // Runs right after the check, inside the same gate, so
                                        // mappings are updated only on cycles where the check also
                                        // ran.
                                        eCHNCommunication.UpdateTripAdvisorReviewExpressMappings(lastServiceActivityLog);
                                        GeneralLog.TraceVerbose("UpdateTripAdvisorReviewExpressMappings end");
                                    }
                                }

                                // Export of review-express data, done on every cycle whether or
                                // not the gated check above ran.
                                using (GeneralLog.Tracing(TRACENHREVIEWEXPRESS, loopGuid))
                                {
                                    GeneralLog.TraceVerbose("Service version = " + serviceVersion);

                                    GeneralLog.TraceVerbose("ExportReviewExpress start");
                                    WriteServiceLog("ExportReviewExpress start");
                                    eCHNCommunication.ExportTripAdvisorReviewExpress(lastServiceActivityLog);
                                    GeneralLog.TraceVerbose("ExportReviewExpress end");
                                    WriteServiceLog("ExportReviewExpress end");

                                }
                                // The second export pass, under its own trace category, runs after
                                // the first on every cycle.
                                using (GeneralLog.Tracing(TRACENHREVIEWEXPRESSFICTITIOUS, loopGuid))
                                {
                                    GeneralLog.TraceVerbose("Service version = " + serviceVersion);

                                    GeneralLog.TraceVerbose("ExportReviewExpressFictitious start");
                                    WriteServiceLog("ExportReviewExpress start");
                                    eCHNCommunication.ExportTripAdvisorReviewExpressFictitious(lastServiceActivityLog);
                                    GeneralLog.TraceVerbose("ExportReviewExpressFictitious end");
                                    WriteServiceLog("ExportReviewExpressFictitious end");

                                }

                                GeneralLog.TraceVerbose("Analize operationsTripAdvisor end");
                            }
                            else GeneralLog.TraceVerbose("Analize operationsTripAdvisor not apply");



                            // Email watchdog; its exceptions are traced under TRACEEMAILERROR and
                            // do not end the cycle.
                            try
                            {
                                GeneralLog.TraceVerbose("Analizar si hace mucho tiempo que el email no funciona");
                                TimeSpan currentDuration = EmailProcessor.Instance.Duration();
                                // TotalMinutes includes fractions, so 15 minutes and 1 second
                                // already passes this test; processing is then stopped and the
                                // queue started again.
                                if (currentDuration.TotalMinutes > 15)
                                {
                                    EmailProcessor.Instance.StopProcessingEmail();
                                    EmailProcessor.Instance.ProcessMailQueue();
                                }

                                GeneralLog.TraceVerbose("Analizar si hace mucho tiempo que el email no funciona end");
                            }
                            catch (Exception ex)
                            {

                                using (GeneralLog.Tracing(TRACEEMAILERROR, loopGuid))
                                {
                                    GeneralLog.TraceError("Restating email cicle exception ", ex);
                                }
                            }
                            // Marks the end of a completed cycle; a cycle that threw never reaches
                            // this trace.
                            GeneralLog.TraceVerbose("Termino este ciclo");
                        }
                    }
                    else
                    {
                        // Not due yet, so the loop waits 30 seconds and tests again. A stop
                        // request is noticed within about 30 seconds while the loop sleeps, but
                        // only after a running cycle has finished.
                        Thread.Sleep(30000);
                    }
                        
                }
                catch (Exception ex)
                {

                    // Every exception thrown by a cycle lands here and is traced, and the loop
                    // continues; the timers keep the values they already received. The next pass
                    // finds no cycle due and sleeps. A failure while tracing is swallowed as well,
                    // so nothing escapes the loop.
                    try
                    {
                        using (GeneralLog.Tracing(TRACEGENERAL, loopGuid))
                        {
                            GeneralLog.TraceError("Service exception ", ex);
                            
                        }
                    }
                    catch (Exception ex2) { }


                   
                }


            }


            // Final trace after the loop ends; its failure is ignored so that _workFinished is
            // still set.
            try
            {
                using (GeneralLog.Tracing(TRACEGENERAL, runningGuid))
                {
                    GeneralLog.TraceVerbose("Service stoped (ServiceWork)");
                    
                }
            }
            catch (Exception ex2) { }
            // Releases the WaitOne in OnStop; it is reached after the loop whether the loop ended
            // through OnStop or through a failed version check.
            _workFinished.Set();
        }

        /// <summary>
        /// Compares the database version the service expects with the one eCHNCommunication
        /// reports. The expected version is the text after the last ':' in the assembly file's
        /// Comments field. For example, Comments "Release: 4.12" gives " 4.12" with its leading
        /// space, and that string must match the database string exactly. Comments without any ':'
        /// are used whole.
        /// </summary>
        private bool AreDatabaseVersionsCompatible(Guid runningGuid, ExternalChannelCommunication eCHNCommunication)
        {
            bool areCompatibles = false;
            try
            {
                Assembly asm = Assembly.GetExecutingAssembly();
                var asmVersion = FileVersionInfo.GetVersionInfo(asm.Location);
                // A null Comments value makes Split throw, and the empty catch below turns that
                // into false.
                var splittedAuthors = asmVersion.Comments.Split(new[] { ':' });
                string serviceDatabaseVersion = splittedAuthors.LastOrDefault();

                string databaseVersion = eCHNCommunication.GetDatabaseVersion();

                // Ordinal, case-sensitive string comparison. The split value is never null, so a
                // null from GetDatabaseVersion also counts as a mismatch.
                if (databaseVersion != serviceDatabaseVersion)
                {
                    areCompatibles = false;
                    using (GeneralLog.Tracing(TRACEGENERAL, runningGuid))
                    {
                        // Uses ServiceBase.ServiceName, the designer name set in
                        // InitializeComponent, not the WMI name that ServiceWork looked up.
                        GeneralLog.TraceVerbose("Service [" + ServiceName + "] has stopped due to incompatible db versions [Assembly:" + serviceDatabaseVersion + "][DB:" + databaseVersion + "]");
                    }
                }
                else
                {
                    areCompatibles = true;
                }
            }
            catch (System.Exception ex) 
            {
            }
            return areCompatibles;
        }





        /// <summary>
        /// Stops email processing, clears _running, then waits up to 60 seconds (60000 ms) for
        /// ServiceWork to set _workFinished; if the loop has not finished by then, its thread is
        /// aborted. A pool thread that has finished ServiceWork goes back to the pool rather than
        /// reaching Stopped. In that case _workFinished is already set and WaitOne returns at once.
        /// </summary>
        protected override void OnStop()
        {
            EmailProcessor.Instance.StopProcessingEmail();
            _running = false;
            WriteServiceLog("Service stoped (OnStop)");
            if (currentThread.ThreadState != System.Threading.ThreadState.Stopped)
            {
                if (!_workFinished.WaitOne(60000))
                    currentThread.Abort();
            }


        }



        #region Código generado por el Diseñador de componentes


        /// <summary>
        /// Disposes the designer container when it exists, then lets ServiceBase release its own
        /// resources.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Sets the ServiceBase name to the fixed value that log messages such as the
        /// version-mismatch trace use.
        /// </summary>
        private void InitializeComponent()
        {
            this.ServiceName = "NHEchnService";
        }

        #endregion
    }
}
