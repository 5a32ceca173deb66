/*
 * Loads one channel's default configuration from table TWNH_CHCF into a property bag of endpoint
 * URLs, action names, timeouts, counts and credentials, and reads a version value from TWNH_PARA.
 * GetConfigurationByChannelType runs the fixed select with the channel type's integer value as the
 * bound echn_code, then maps the first returned row column by column through ordinal reads. The
 * select list and the ordinals in the mapper have to stay in the same order. Both readers open
 * their own Session and log any failure instead of throwing, returning null or an empty string.
 */
using System;
using System.Linq;
using System.Text;
using DataObjects;
using CommonTraceLog;
using System.Data;
using ExternalChannelsCommon;

namespace ExternalChannel.Data
{
    /// <summary>
    /// Instances carry no behaviour of their own; in the code here they are only built by
    /// GetConfigurationByChannelType, and every property keeps its default until that mapping runs.
    /// </summary>
    public class ChannelConfigurationDefault : DatabaseObject
    {
        #region Consultas
        /// <summary>
        /// The 65 columns are read by position 0 to 64, not by name, so inserting, removing or
        /// reordering a column shifts every later ordinal in the mapper and silently assigns values
        /// to the wrong properties; :echn_code is the only bind parameter.
        /// </summary>
        private static string _selectQuery = 
        "select DURL_RESE, DURL_CANC, DURL_RESC, DURL_MODC,   DACT_CANC, DACT_RESC, DACT_MODC, PRES_TOUT,   CRES_TOUT, PRES_COUT, DURL_AVAIL, DACT_AVAIL,   RPLY_AVAIL, AVAI_TOUT, AVAI_MDAY, AVAI_MBLQ,   DURL_REST, DACT_REST, RPLY_REST, REST_TOUT,   REST_MDAY, REST_MBLQ, DURL_PRIC, DACT_PRIC,   RPLY_PRIC, PRIC_TOUT, PRIC_MDAY, PRIC_MBLQ,   COMM_RETR, EXPO_ASYN, DCMS_TINI, DCMS_TFIN,   DCMS_PRIP, DCMS_AUTP, DURL_CPRO, CPRO_TOUT,   DURL_UPRO, UPRO_TOUT, DURL_FPRO, FPRO_TOUT,   DURL_GCLA, GCLA_TOUT, ECHN_USER, ECHN_PASS,    DURL_SYNC, SYNC_TOUT, DURL_CLAS, CLAS_TOUT,   DURL_MAPG, MAPG_TOUT, DURL_MAPC, MAPC_TOUT,   PULL_NOTT, DURL_GCHO, ECHN_CKEY, DURL_GCMO,   DURL_GCCC, DURL_GSUM, GSUM_TOUT, DACT_CLAS,   DACT_MAPC, DACT_MAPG, DURL_GSER, DURL_GMOD,   GSER_TOUT   from TWNH_CHCF where echn_code = :echn_code";

        public string UrlGetReservations
        {
            get;
            set;
        }
        public string UrlCancelationsConfirmation
        {
            get;
            set;
        }
        public string UrlReservationsConfirmation
        {
            get;
            set;
        }
        public string UrlModifyConfirmation
        {
            get;
            set;
        }
        public string ActionCancelationsConfirmation
        {
            get;
            set;
        }
        public string ActionReservationsConfirmation
        {
            get;
            set;
        }
        public string ActionModifyConfirmation
        {
            get;
            set;
        }
        /// <summary>
        /// Read with GetDecimal and cast to int, so a NULL in PRES_TOUT makes the whole load fail
        /// and return null rather than defaulting to zero.
        /// </summary>
        public int TimeOutPullReservations
        {
            get;
            set;
        }
        public int TimeOutConfirmationReservations
        {
            get;
            set;
        }
        /// <summary>
        /// Cantidad de veces a reintentar recuperar una reserva pasado un tiempo
        /// </summary>
        public int PullRetrieveReservationsCount
        {
            get;
            set;
        }

        public string UrlExportAvailability
        {
            get;
            set;
        }

        public string ActionExportAvailability
        {
            get;
            set;
        }

        public string UrlAvailabilityReply
        {
            get;
            set;
        }

        /// <summary>
        /// Like the other non-nullable int properties, a fractional database value is truncated by
        /// the decimal-to-int cast, e.g. 12.9 becomes 12.
        /// </summary>
        public int TimeOutExportAvailability
        {
            get;
            set;
        }

        public int AvailabilityPeriodDaysCount
        {
            get;
            set;
        }

        public int AvailabilityMessageElementCount
        {
            get;
            set;
        }

        public string UrlExportRestrictions
        {
            get;
            set;
        }

        public string ActionExportRestrictions
        {
            get;
            set;
        }


        public string UrlRestrictionsReply
        {
            get;
            set;
        }
        //REST_TOUT
        public int TimeOutExportRestrictions
        {
            get;
            set;
        }

        public int RestrictionsPeriodDaysCount
        {
            get;
            set;
        }
        public int RestrictionsMessageElementCount
        {
            get;
            set;
        }


        public string UrlExportPrices
        {
            get;
            set;
        }

        public string ActionExportPrices
        {
            get;
            set;
        }


        public string UrlPricesReply
        {
            get;
            set;
        }
        //PRIC_TOUT
        public int TimeOutExportPrices
        {
            get;
            set;
        }

        public int PricesPeriodDaysCount
        {
            get;
            set;
        }
        public int PricesMessageElementCount
        {
            get;
            set;
        }

        public string BeginDepositStrOnDepositComments
        {
            get;
            set;
        }

        public string EndDepositStrOnDepositComments
        {
            get;
            set;
        }

        /// <summary>
        /// Nullable because DCMS_PRIP may be NULL in the table; the mapper turns DBNull into null
        /// instead of zero, so callers can tell "not configured" from position 0.
        /// </summary>
        public int? PricePositionOnDepositComments
        {
            get;
            set;
        }

        /// <summary>
        /// Same DBNull-to-null handling as PricePositionOnDepositComments, from column 33.
        /// </summary>
        public int? AuthorizationPositionOnDepositComments
        {
            get;
            set;
        }

        public string UrlCreateProfile
        {
            get;
            set;
        }
        public int TimeOutCreateProfile
        {
            get;
            set;
        }
        public string UrlUpdateProfile
        {
            get;
            set;
        }
        public int TimeOutUpdateProfile
        {
            get;
            set;
        }
        public string UrlFindProfile
        {
            get;
            set;
        }
        public int TimeOutFindProfile
        {
            get;
            set;
        }
        /// <summary>
        /// Filled from column 28 (COMM_RETR); it is the only mapped value without a trailing column
        /// comment in the initializer. A NULL there fails the whole load.
        /// </summary>
        public int MaxCommunicationRetry
        {
            get;
            set;
        }
        /// <summary>
        /// Filled from EXPO_ASYN at ordinal 29; non-nullable, so the column must hold a number for
        /// the load to succeed.
        /// </summary>
        public int ThreadExternalAsyncQuantity
        {
            get;
            set;
        }
        /// <summary>
        /// Null when ECHN_USER is NULL; it is paired with FixPasswordComunication from the adjacent
        /// column 43.
        /// </summary>
        public string FixUserComunication
        {
            get;
            set;
        }
        public string FixPasswordComunication
        {
            get;
            set;
        }
        /// <summary>
        /// Filled from ECHN_CKEY at ordinal 54, null when that column is NULL.
        /// </summary>
        public string CallerID
        {
            get;
            set;
        }

        public string UrlGetCurrencies
        {
            get;
            set;
        }
        public string UrlGetCreditCards
        {
            get;
            set;
        }

        public string UrlGetReservationModified
        {
            get;
            set;
        }

        public string UrlGetServices
        {
            get;
            set;
        }
        /// <summary>
        /// Read from the last column, ordinal 64 (GSER_TOUT), while its URL comes from ordinal 62;
        /// these two are not adjacent in the select.
        /// </summary>
        public int TimeoutGetServices
        {
            get;
            set;
        }
        public string UrlGetClassifiers
        {
            get;
            set;
        }
        public int TimeOutGetClassifiers
        {
            get;
            set;
        }

        
        public string UrlGetClassifiersHotels
        {
            get;
            set;
        }

        public string UrlPlanningSynchronization
        {
            get;
            set;
        }

        public int TimeOutPlanningSynchronization
        {
            get;
            set;
        }

        public string UrlSendClassifiers
        {
            get;
            set;
        }

        public int TimeoutSendClassifiers
        {
            get;
            set;
        }

        public string UrlAskMappings
        {
            get;
            set;
        }

        public int TimeoutAskMappings
        {
            get;
            set;
        }

        public string UrlConfirmMappings
        {
            get;
            set;
        }

        public int TimeoutConfirmMappings
        {
            get;
            set;
        }

        /// <summary>
        /// Nullable from PULL_NOTT (ordinal 52), so a NULL column yields null rather than a zero
        /// delay.
        /// </summary>
        public int? DelaySecSendEmailWhenPullFail
        {
            get;
            set;
        }

        public string UrlGetReservationsSummary
        {
            get;
            set;
        }

        public int TimeoutGetReservationsSummary
        {
            get;
            set;
        }


        public string ActionSendClassifiers
        {
            get;
            set;
        }

        public string ActionConfirmMappings
        {
            get;
            set;
        }

        public string ActionAskMappings
        {
            get;
            set;
        }
        #endregion

        /// <summary>
        /// Returns a new object built from the first row matching the channel type, or null when no
        /// row matches or when anything fails during the query or the mapping.
        /// </summary>
        public static ChannelConfigurationDefault GetConfigurationByChannelType(EChannelType channelType)
        {
            // The enum is cast to its integer value because the query compares echn_code against
            // that number.
            ParameterCollection parameters = ParameterCollection.Set("echn_code", (int)channelType);
            ChannelConfigurationDefault result = null;
            // The session is released when the block ends, including after an exception that the
            // inner catch has already handled.
            using (Session.DoOpen())
            {
                try
                {
                    foreach (IDataRecord record in Session.BrowseData(_selectQuery, parameters))
                    {
                        // String columns are checked for DBNull and become null. Non-nullable int
                        // columns go through GetDecimal plus a cast, which throws on NULL or on a
                        // value outside the int range; the catch below then turns that into a null
                        // result.
                        result = new ChannelConfigurationDefault
                        {
                            UrlGetReservations = record.GetValue(0) == DBNull.Value? null : record.GetString(0), //DURL_RESE
                            UrlCancelationsConfirmation = record.GetValue(1) == DBNull.Value ? null : record.GetString(1),//DURL_CANC
                            UrlReservationsConfirmation = record.GetValue(2) == DBNull.Value ? null : record.GetString(2),//DURL_RESC
                            UrlModifyConfirmation = record.GetValue(3) == DBNull.Value ? null : record.GetString(3),//DURL_MODC
                            ActionCancelationsConfirmation = record.GetValue(4) == DBNull.Value ? null : record.GetString(4),//DACT_CANC
                            ActionReservationsConfirmation = record.GetValue(5) == DBNull.Value ? null : record.GetString(5),//DACT_RESC
                            ActionModifyConfirmation = record.GetValue(6) == DBNull.Value ? null : record.GetString(6),//DACT_MODC
                            TimeOutPullReservations = (int)record.GetDecimal(7),//PRES_TOUT
                            TimeOutConfirmationReservations = (int)record.GetDecimal(8),//CRES_TOUT
                            PullRetrieveReservationsCount = (int)record.GetDecimal(9),//PRES_COUT
                            UrlExportAvailability = record.GetValue(10) == DBNull.Value ? null : record.GetString(10),//DURL_AVAIL
                            ActionExportAvailability = record.GetValue(11) == DBNull.Value ? null : record.GetString(11),//DACT_AVAIL
                            UrlAvailabilityReply = record.GetValue(12) == DBNull.Value ? null : record.GetString(12),//RPLY_AVAIL
                            TimeOutExportAvailability = (int)record.GetDecimal(13),//AVAI_TOUT
                            AvailabilityPeriodDaysCount = (int)record.GetDecimal(14),//AVAI_MDAY
                            AvailabilityMessageElementCount = (int)record.GetDecimal(15),//AVAI_MBLQ
                            UrlExportRestrictions = record.GetValue(16) == DBNull.Value ? null : record.GetString(16),//DURL_REST
                            ActionExportRestrictions = record.GetValue(17) == DBNull.Value ? null : record.GetString(17),//DACT_REST
                            UrlRestrictionsReply = record.GetValue(18) == DBNull.Value ? null : record.GetString(18),//RPLY_REST
                            TimeOutExportRestrictions = (int)record.GetDecimal(19),//REST_TOUT
                            RestrictionsPeriodDaysCount = (int)record.GetDecimal(20),//REST_MDAY
                            RestrictionsMessageElementCount = (int)record.GetDecimal(21),//REST_MBLQ
                            UrlExportPrices = record.GetValue(22) == DBNull.Value ? null : record.GetString(22),//DURL_PRIC
                            ActionExportPrices = record.GetValue(23) == DBNull.Value ? null : record.GetString(23),//DACT_PRIC
                            UrlPricesReply = record.GetValue(24) == DBNull.Value ? null : record.GetString(24),//RPLY_PRIC
                            TimeOutExportPrices = (int)record.GetDecimal(25),//PRIC_TOUT
                            PricesPeriodDaysCount = (int)record.GetDecimal(26),//PRIC_MDAY
                            PricesMessageElementCount = (int)record.GetDecimal(27),//PRIC_MBLQ
                            MaxCommunicationRetry = (int)record.GetDecimal(28),
                            ThreadExternalAsyncQuantity = (int)record.GetDecimal(29),//EXPO_ASYN
                            BeginDepositStrOnDepositComments = record.GetValue(30) == DBNull.Value ? null : record.GetString(30),//DCMS_TINI
                            EndDepositStrOnDepositComments = record.GetValue(31) == DBNull.Value ? null : record.GetString(31),//DCMS_TFIN
                            PricePositionOnDepositComments = record.GetValue(32) == DBNull.Value ? null : new int?((int)record.GetDecimal(32)),//DCMS_PRIP
                            AuthorizationPositionOnDepositComments = record.GetValue(33) == DBNull.Value ? null : new int?((int)record.GetDecimal(33)),//DCMS_AUTP
                            UrlCreateProfile =  record.GetValue(34) == DBNull.Value ? null : record.GetString(34),//DURL_CPRO
                            TimeOutCreateProfile = (int)record.GetDecimal(35),//CPRO_TOUT
                            UrlUpdateProfile = record.GetValue(36) == DBNull.Value ? null : record.GetString(36),//DURL_UPRO
                            TimeOutUpdateProfile = (int)record.GetDecimal(37),//UPRO_TOUT
                            UrlFindProfile = record.GetValue(38) == DBNull.Value ? null : record.GetString(38),//DURL_FPRO
                            TimeOutFindProfile = (int)record.GetDecimal(39),//FPRO_TOUT
                            UrlGetClassifiers = record.GetValue(40) == DBNull.Value ? null : record.GetString(40),//DURL_GCLA
                            TimeOutGetClassifiers = (int)record.GetDecimal(41),//GCLA_TOUT
                            FixUserComunication = record.GetValue(42) == DBNull.Value ? null : record.GetString(42),//ECHN_USER
                            FixPasswordComunication = record.GetValue(43) == DBNull.Value ? null : record.GetString(43),//ECHN_PASS
                            UrlPlanningSynchronization = record.GetValue(44) == DBNull.Value ? null : record.GetString(44),//DURL_SYNC
                            TimeOutPlanningSynchronization = (int)record.GetDecimal(45),//SYNC_TOUT
                            UrlSendClassifiers = record.GetValue(46) == DBNull.Value ? null : record.GetString(46),//DURL_CLAS
                            TimeoutSendClassifiers = (int)record.GetDecimal(47),//CLAS_TOUT
                            UrlAskMappings = record.GetValue(48) == DBNull.Value ? null : record.GetString(48),//DURL_MAPG
                            TimeoutAskMappings = (int)record.GetDecimal(49),//MAPG_TOUT
                            UrlConfirmMappings = record.GetValue(50) == DBNull.Value ? null : record.GetString(50),//DURL_MAPC
                            TimeoutConfirmMappings = (int)record.GetDecimal(51),//MAPC_TOUT
                            DelaySecSendEmailWhenPullFail = record.GetValue(52) == DBNull.Value ? null : new int?((int)record.GetDecimal(52)),//PULL_NOTT
                            UrlGetClassifiersHotels = record.GetValue(53) == DBNull.Value ? null : record.GetString(53),//DURL_GCHO
                            CallerID = record.GetValue(54) == DBNull.Value ? null : record.GetString(54),//ECHN_CKEY
                            UrlGetCurrencies = record.GetValue(55) == DBNull.Value ? null : record.GetString(55),//DURL_GCMO
                            UrlGetCreditCards = record.GetValue(56) == DBNull.Value ? null : record.GetString(56),//DURL_GCCC
                            UrlGetReservationsSummary = record.GetValue(57) == DBNull.Value ? null : record.GetString(57),//DURL_GSUM
                            TimeoutGetReservationsSummary = (int)record.GetDecimal(58),//GSUM_TOUT
                            ActionSendClassifiers = record.GetValue(59) == DBNull.Value ? null : record.GetString(59),//DACT_CLAS
                            ActionConfirmMappings = record.GetValue(60) == DBNull.Value ? null : record.GetString(60),//DACT_MAPC
                            ActionAskMappings = record.GetValue(61) == DBNull.Value ? null : record.GetString(61),//DACT_MAPG
                            UrlGetServices = record.GetValue(62) == DBNull.Value ? null : record.GetString(62),//DURL_GSER
                            UrlGetReservationModified = record.GetValue(63) == DBNull.Value ? null : record.GetString(63),//DURL_GMOD
                            TimeoutGetServices = (int)record.GetDecimal(64),//GSER_TOUT
                        };
                        // Stops after the first row, so if several rows share the same echn_code,
                        // only the first one the query returns is used.
                        break;
                    }
                }
                catch (Exception ex)
                {
                    // Explicitly resets the result so any failure, including one raised while the
                    // enumeration is closed after the break, gives callers null rather than an
                    // object.
                    result = null;
                    GeneralLog.TraceError(ex);
                }
            }
            // Callers must handle null for both "no configuration row" and "read failed"; the two
            // cases are not distinguished.
            return result;
        }

        /// <summary>
        /// Returns PARA_VERS from the first TWNH_PARA row. Although it is an instance method, it
        /// uses no instance state.
        /// </summary>
        public string GetDatabaseVersion()
        {
            try
            {
                // No filter or ordering, so with several rows, whichever row the database returns
                // first wins.
                string sgl = "SELECT PARA_VERS FROM TWNH_PARA";
                using (Session.DoOpen())
                {
                    // Returning from inside the loop still disposes the enumeration and the
                    // session. A NULL PARA_VERS makes GetString throw, so that case also ends in
                    // the empty string.
                    foreach (var dr in Session.BrowseData(sgl))
                        return dr.GetString(0);
                }
            }
            catch (Exception ex)
            {
                GeneralLog.TraceError(ex);
            }
            // Reached when the table has no rows or an exception was logged, so an empty string
            // means "unknown" to callers.
            return string.Empty;
        }
    }
}
