/*
 * Registers Windows service instances in TWNH_SERV and records when each last ran. WindowsService
 * holds a service's name, identifier, configured time, enabled operations, version and type.
 * RegisterService matches rows by name: it updates each row with that serv_name, or inserts a new
 * one with a fresh Guid, and writes the row's id back into service.ServiceID.
 * RegisterServiceActivity then updates only the SERV_CALL column of the row keyed by ServiceID, so
 * it relies on that id being set first. Each method runs in its own transaction.
 */
using System;
using System.Data.SqlClient;

using CommonTraceLog;
using DataObjects;
using ExternalChannelsCommon;


namespace ExternalChannel.Data
{
    public class WindowsService
    {
        public Guid ServiceID { get; set; }
        public String ServiceName { get; set; }
        public String ServiceIdentifier { get; set; }
        /// <summary>
        /// Written to SERV_TIME as an integer.
        /// </summary>
        public int ConfiguredTime { get; set; }
        public String ServiceInformation { get; set; }
        /// <summary>
        /// Each Operation flag is stored as the string "1" when true and "0" when false.
        /// </summary>
        public bool OperationMapping { get; set; }
        public bool OperationPullReservation { get; set; }
        public bool OperationAsyncReservation { get; set; }
        public bool OperationCheckNotification { get; set; }
        public bool OperationExportData { get; set; }
        public bool OperationTripAdvisor { get; set; }
        /// <summary>
        /// LastServiceCall and ServiceLastModified are not used by the methods here; SERV_CALL and
        /// ECHH_LMOD both take the datetime argument instead.
        /// </summary>
        public DateTime LastServiceCall { get; set; }
        public DateTime ServiceLastModified { get; set; }
        public String ServiceVersion { get; set; }
        /// <summary>
        /// Stored in SERV_TYPE as its integer value.
        /// </summary>
        public EServiceType ServiceType { get; set; }        
    }

    public class ManageExternalChannelService : DatabaseObject
    {

        /// <summary>
        /// Sets SERV_CALL for the row whose SERV_ID equals service.ServiceID. Nothing here checks
        /// how many rows were updated. Any error is logged, rolled back and rethrown to the caller.
        /// </summary>
        public static void RegisterServiceActivity(WindowsService service, DateTime datetime)
        {
            using (Session.DoOpen())
            {
                Session.BeginTransaction();
                try
                {
                    const string QUERY = "update TWNH_SERV set SERV_CALL = :SERV_CALL " +
                                        "where   SERV_ID = :SERV_ID";
                    Session.ExecuteCommand(QUERY, ParameterCollection.Set("SERV_ID", service.ServiceID.ToByteArray())
                                                                       .Add("SERV_CALL", datetime));
                	Session.Commit();
                }
                catch (Exception ex)
                {
                    CommonTraceLog.GeneralLog.TraceError("RegisterServiceActivity", ex);
                    Session.Rollback();
                    throw ex;
                }

            }
        }
        /// <summary>
        /// Unlike RegisterServiceActivity, this method swallows errors after logging and rolling
        /// back, so a caller cannot tell whether registration succeeded. service.ServiceID may
        /// still have been changed, because it is assigned before the commit.
        /// </summary>
        public static void RegisterService(WindowsService service, DateTime datetime)
        {
            using (Session.DoOpen())
            {
                // Logged on every call, before the transaction starts.
                CommonTraceLog.GeneralLog.TraceInfo("entro al DoOpen");

                Session.BeginTransaction();
                try
                {
                    // Remains null only when no row with this serv_name exists, which is what
                    // chooses the insert path below.
                    Guid? locationId = null;

                    const string QUERY_SERVICE = "SELECT serv_id " +
                                                "      FROM twnh_serv WHERE serv_name = :serv_name ";

                    const string UPDATE_SERVICE = "update TWNH_SERV set SERV_IDEN = :SERV_IDEN, " +
                                        "SERV_TIME = :SERV_TIME, " +
                                        "SERV_INFO = :SERV_INFO, " +
                                        " OPER_MAPP = :OPER_MAPP, " +
                                        " OPER_RESE = :OPER_RESE, " +
                                        " OPER_ASRE = :OPER_ASRE, " +
                                        " OPER_CNOT = :OPER_CNOT, " +
                                        " OPER_EXPO = :OPER_EXPO, " +
                                        " OPER_TADV = :OPER_TADV, " +
                                        " SERV_CALL = :SERV_CALL, " +
                                        " ECHH_LMOD = :ECHH_LMOD, " +
                                        " SERV_TYPE = :SERV_TYPE, " +
                                        " SERV_VERS = :SERV_VERS " +
                                        " where   SERV_ID = :SERV_ID";

                    const string INSERT_SERVICE =
                                        "INSERT INTO TWNH_SERV " +
                                            "(SERV_ID, " +
                                             "SERV_NAME, " +
                                             "SERV_IDEN, " +
                                             "SERV_TIME, " +
                                             "SERV_INFO, " +
                                             "OPER_MAPP, " +
                                             "OPER_RESE, " +
                                             "OPER_ASRE, " +
                                             "OPER_CNOT, " +
                                             "OPER_EXPO, " +
                                             "OPER_TADV, " +
                                             "SERV_CALL, " +
                                             "SERV_TYPE, " +
                                             "SERV_VERS, " +
                                             "ECHH_LMOD" +
                            "   ) " +
                            "VALUES (:SERV_ID, " +
                            "       :SERV_NAME, " +
                            "       :SERV_IDEN, " +
                            "       :SERV_TIME, " +
                            "       :SERV_INFO, " +
                            "       :OPER_MAPP, " +
                            "       :OPER_RESE, " +
                            "       :OPER_ASRE, " +
                            "       :OPER_CNOT, " +
                            "       :OPER_EXPO, " +
                            "       :OPER_TADV, " +
                            "       :SERV_CALL, " +
                            "       :SERV_TYPE, " +
                            "       :SERV_VERS, " +
                            "       :ECHH_LMOD" +
                            " ) ";

                    // Built before the lookup with every column except SERV_ID; SERV_ID is added
                    // only on the insert path, once a new id has been generated. The values match
                    // those used by the update, so both paths store the same data.
                    ParameterCollection insertParameters = ParameterCollection.Set("SERV_IDEN", service.ServiceIdentifier)
                                                                              .Add("SERV_NAME", service.ServiceName)
                                                                              .Add("SERV_TIME", service.ConfiguredTime)
                                                                              .Add("SERV_INFO", service.ServiceInformation)
                                                                              .Add("OPER_MAPP", service.OperationMapping ? "1" : "0")
                                                                              .Add("OPER_RESE", service.OperationPullReservation ? "1" : "0")
                                                                              .Add("OPER_ASRE", service.OperationAsyncReservation ? "1" : "0")
                                                                              .Add("OPER_CNOT", service.OperationCheckNotification ? "1" : "0")
                                                                              .Add("OPER_EXPO", service.OperationExportData ? "1" : "0")
                                                                              .Add("OPER_TADV", service.OperationTripAdvisor ? "1" : "0")
                                                                              .Add("SERV_CALL", datetime)
                                                                              .Add("SERV_TYPE", (int)service.ServiceType)
                                                                              .Add("SERV_VERS", service.ServiceVersion)
                                                                              .Add("ECHH_LMOD", datetime)
                                                                              ;
                    // The update runs inside the loop over the lookup results, on the same open
                    // session and transaction. If several rows share the name, each one is updated
                    // and ServiceID ends up holding the id of the last row read.
                    foreach (System.Data.IDataRecord reader in Session.BrowseData(QUERY_SERVICE, ParameterCollection.Set("serv_name", service.ServiceName)))
                    {
                        locationId = new Guid((byte[])reader.GetValue(0));
                        // SERV_NAME is not in this statement, because it is the key the row was
                        // found by. SERV_CALL and ECHH_LMOD both receive the same datetime.
                        Session.ExecuteCommand(UPDATE_SERVICE, ParameterCollection.Set("SERV_ID", locationId.Value.ToByteArray())
                                                                       .Add("SERV_IDEN", service.ServiceIdentifier)
                                                                       .Add("SERV_TIME", service.ConfiguredTime)
                                                                       .Add("SERV_INFO", service.ServiceInformation)
                                                                       .Add("OPER_MAPP", (service.OperationMapping ? "1" : "0"))
                                                                       .Add("OPER_RESE", service.OperationPullReservation ? "1" : "0")
                                                                       .Add("OPER_ASRE", service.OperationAsyncReservation ? "1" : "0")
                                                                       .Add("OPER_CNOT", service.OperationCheckNotification ? "1" : "0")
                                                                       .Add("OPER_EXPO", service.OperationExportData ? "1" : "0")
                                                                       .Add("OPER_TADV", service.OperationTripAdvisor ? "1" : "0")
                                                                       .Add("SERV_CALL", datetime)
                                                                       .Add("SERV_TYPE", (int)service.ServiceType)
                                                                       .Add("SERV_VERS", service.ServiceVersion)
                                                                       .Add("ECHH_LMOD", datetime)
                                                                       );
                        // The existing row's id is copied back so that later
                        // RegisterServiceActivity calls target this row.
                        service.ServiceID = locationId.Value;
                    }

                    // No row matched by name, so a new row is inserted under a freshly generated
                    // id.
                    if (locationId == null)
                    {
                        service.ServiceID = Guid.NewGuid();
                        insertParameters.Add("SERV_ID", service.ServiceID.ToByteArray());
                        Session.ExecuteCommand(INSERT_SERVICE, insertParameters);
                    }


                	// A single commit covers whichever of the update or insert ran.
                	Session.Commit();
                }
                catch (Exception ex)
                {
                    CommonTraceLog.GeneralLog.TraceError("RegisterService", ex);
                    Session.Rollback();
                }

            }
        }
    }
}
