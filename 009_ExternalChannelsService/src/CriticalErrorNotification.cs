/*
 * Decides whether an exception is an Oracle error that means the database is unreachable, and if
 * so emails one HTML alert for each error code, service and trace activity. It also clears every
 * Oracle connection pool for a smaller group of codes. NotifyError drives the work: it first
 * checks the code against the disconnect list, then records a key in the shared dictionary so a
 * repeated error sends no second mail, builds the body with Html helpers, and finally checks the
 * pool list on its own.
 */
namespace ExternalChannelsService
{
    using CommonTraceLog;
    using ExternalChannel.Business;
    using ExternalChannel.Data;
    using System;
    using System.Collections.Generic;
    using System.Data.OracleClient;

    public class CriticalErrorNotification : ErrorNotificationBase
    {
        /// <summary>
        /// Keys look like "3113_MySvc_&lt;activity guid&gt;", and the value is the first message
        /// seen for that key; entries are never removed here.
        /// </summary>
        protected Dictionary<string, string> ErrorsByServiceIterationAndType = new Dictionary<string, string>();

        /// <summary>
        /// NotifyError reads the service name from this, so it must not be null.
        /// </summary>
        public CriticalErrorNotification(WindowsService runningService)
        {
            this.RunningService = runningService;
        }

        /// <summary>
        /// Anything that is not an OracleException counts as false.
        /// </summary>
        public bool IsDbDesconnect(Exception ex)
        {
            OracleException ex2 = ex as OracleException;
            if (ex2 != null)
            {
                return this.IsDbDesconnect(ex2.Code);
            }
            return false;
        }

        public bool IsDbDesconnect(int code)
        {
            switch (code)
            {
                case 1000:
                case 1012:
                case 1017:
                case 1033:
                case 1034:
                case 3113:
                case 3114:
                case 3135:
                case 12170:
                case 12500:
                case 12514:
                case 12518:
                case 12528:
                case 12537:
                case 12541:
                case 12560:
                case 12571:
                case 27101:
                    return true;
            }
            return false;
        }

        public bool IsDbCriticalPool(Exception ex)
        {
            OracleException ex2 = ex as OracleException;
            if (ex2 != null)
            {
                return this.IsDbCriticalPool(ex2.Code);
            }
            return false;
        }

        /// <summary>
        /// Each of these four codes is also in the disconnect list, so a pool-clearing error has
        /// already been through the email step.
        /// </summary>
        public bool IsDbCriticalPool(int code)
        {
            switch (code)
            {
                case 12170:
                case 12518:
                case 12528:
                case 12537:
                    return true;
            }
            return false;
        }

        public override void NotifyError(Exception ex)
        {
            GeneralLog.TraceVerbose("llego al metodo de notificacion de error", new object[0]);
            OracleException ex2 = ex as OracleException;
            if ((ex2 != null) && this.IsDbDesconnect(ex))
            {
                GeneralLog.TraceVerbose("es una excepcion de base de datos critica", new object[0]);
                // The key holds Trace.CorrelationManager.ActivityId, so the same code and service
                // inside a new activity sends a new mail.
                string key = ex2.Code.ToString() + "_" + this.RunningService.ServiceName + "_" + System.Diagnostics.Trace.CorrelationManager.ActivityId.ToString();
                if (!this.ErrorsByServiceIterationAndType.ContainsKey(key))
                {
                    this.ErrorsByServiceIterationAndType.Add(key, ex2.Message);
                    GeneralLog.TraceVerbose("enviar email de notificacion de error critico: {0}, key: {1}", new object[] { ex2.Message, key });
                    // Both the default and a configured title go through string.Format, so any {0}
                    // in a custom title also takes the service name.
                    string subject = string.IsNullOrEmpty(ExternalChannelsService.Properties.Settings.Default.CriticalNotificationTitle) ? "CHANNELS CRITICAL ERROR ({0}) - NEED INMEDIATE ACTION" : ExternalChannelsService.Properties.Settings.Default.CriticalNotificationTitle;
                    string service = string.Format(subject, this.RunningService.ServiceName);
                    string json = string.Empty;
                    json = json + Html.CreateRowTableInit();
                    json = json + Html.CreateRowTable1colError("Critical database error " + ex2.Message);
                    json = json + Html.CreateRowTableEmpty();
                    json = json + Html.CreateRowTable1colError("Please Check database service");
                    json = json + Html.CreateRowTableEmpty();
                    json = json + Html.CreateRowTable2col("Service name", this.RunningService.ServiceName, null, null);
                    // The connection string is shown with its Password key removed.
                    json = json + Html.CreateRowTable2col("database information", RemovePassword(ExternalChannelsService.Properties.Settings.Default.ConnectionString), null, null);
                    json = json + Html.CreateRowTableEnd();
                    GeneralLog.TraceVerbose(json, new object[0]);
                    ExternalChannel.Business.Emails.Email.SendMail(ExternalChannelsService.Properties.Settings.Default.CriticalNotifications, string.Empty, service, Html.CreateMailHeader(service), json);
                    GeneralLog.TraceVerbose("email enviado", new object[0]);
                }
            }
            // This check is separate from the email block, so the pools are cleared even when the
            // mail was skipped as a duplicate.
            if ((ex2 != null) && this.IsDbCriticalPool(ex))
            {
                OracleConnection.ClearAllPools();
            }
            else
            {
                // This branch runs for any exception outside the pool list, Oracle or not.
                GeneralLog.TraceVerbose("no es una excepcion de oracle", new object[0]);
            }
        }

        private static string RemovePassword(string connectionString)
        {
            try
            {
                // A null setting becomes an empty builder, which gives back an empty string.
                OracleConnectionStringBuilder builder = new OracleConnectionStringBuilder(connectionString ?? string.Empty);
                builder.Remove("Password");
                return builder.ConnectionString;
            }
            catch (ArgumentException)
            {
                return string.Empty;
            }
        }

        protected WindowsService RunningService { get; set; }
    }
}
