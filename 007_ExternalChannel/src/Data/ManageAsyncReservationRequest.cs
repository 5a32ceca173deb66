/*
 * Keeps a queue of asynchronous reservation requests in TWNH_ARRQ, shared per hotel-channel
 * relation. Requests are inserted with a UTC timestamp. A worker ranks hotels with
 * GetPriorityAsyncReservationRequestByServiceIdentifier, claims one pending row by stamping
 * arrq_ding in GetReservationRequestToProcess, and releases it with SetReservationRequestState,
 * which clears arrq_ding and records the state and response. A non-null arrq_ding marks a row as
 * claimed and hides it from the claim query. CleanAsyncReservationsInProcessByServiceIdentifier
 * clears such marks for a service's hotels.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using DataObjects;
using System.Data;
using ExternalChannelsCommon;

namespace ExternalChannel.Data
{
    public class ManageAsyncReservationRequest : DatabaseObject
    {
        public ManageAsyncReservationRequest() { }

        /// <summary>
        /// Stores one incoming notification with a fresh Guid id and DateTime.UtcNow as its request
        /// date, which is the value the priority query later ranks by. arrq_stat and arrq_ding are
        /// not written here, so a new row starts with whatever the table supplies for them.
        /// </summary>
        public void InsertReservationRequest(System.Guid hotelChannelRelationCode, string channelNotificationIdentifier, string channelReplyTo, string channelNotification)
        {
            using (Session.DoOpen())
            {
                // The insert runs in its own transaction, so a failure is rolled back before the
                // exception is rethrown.
                Session.BeginTransaction();
                try
                {
                    CommonTraceLog.GeneralLog.TraceVerbose("ChannelNotification: {0}", channelNotification);

                    string sql = "insert into TWNH_ARRQ (ARRQ_ID, ARRQ_DATE, ECHH_ID, CHMG_IDEN, CHMG_REPLY, ARRQ_RREQ) values (:ARRQ_ID, :ARRQ_DATE, :ECHH_ID, :CHMG_IDEN, :CHMG_REPLY, :ARRQ_RREQ)";
                    Session.ExecuteCommand(sql,
                                           ParameterCollection
                                               .Set("ARRQ_ID", Guid.NewGuid().ToByteArray())
                                               .Add("ARRQ_DATE", DateTime.UtcNow)
                                               .Add("ECHH_ID", hotelChannelRelationCode.ToByteArray())
                                               .Add("CHMG_IDEN", channelNotificationIdentifier)
                                               .Add("CHMG_REPLY", channelReplyTo)
                                               .Add("ARRQ_RREQ", channelNotification)
                                           );
                    

                    Session.Commit();
                }
                catch (Exception ex)
                {
                    CommonTraceLog.GeneralLog.TraceError("InsertReservationRequest async", ex);
                    Session.Rollback();
                    throw ex;
                }
            }
        }

        /// <summary>
        /// Returns at most one unclaimed request for the hotel in the given status, and claims it
        /// before returning. The inner query has no ORDER BY, so rownum = 1 picks whichever
        /// matching row the database yields first rather than the oldest. Null means nothing was
        /// pending or another worker won the claim.
        /// </summary>
        public AsyncReservationRequest GetReservationRequestToProcess(System.DateTime dateTimeNow, EAsyncReservationRequestState status,Guid hotelChannelId)
        {
            AsyncReservationRequest asyncReservationRequest = null;
            using (Session.DoOpen())
            {
                try
                {
                    string sql = "select * from (select arrq_id, arrq_date, arrq_rreq, chmg_reply, chmg_iden, arrq_rres, echh_id, arrq_ding, arrq_stat from twnh_arrq WHERE arrq_ding is null and echh_id= :echh_id and arrq_stat = :arrq_stat) where rownum = 1";
                    ParameterCollection parameterCollection = ParameterCollection.Set("arrq_stat", (int)status);
                    parameterCollection.Add("echh_id", hotelChannelId.ToByteArray());
                    foreach (IDataRecord row in Session.BrowseData(sql, parameterCollection))
                    {
                        asyncReservationRequest = new AsyncReservationRequest()
                            {
                                AsyncReservationRequestId = new Guid((byte[])row.GetValue(0)),
                                RequestDate = row.GetDateTime(1),
                                ReservationRequest = (row.GetValue(2)==DBNull.Value ? null : row.GetString(2)),
                                HotelChannelRelationCode = new Guid((byte[])row.GetValue(6)),
                                MessageId = (row.GetValue(4)==DBNull.Value ? null : row.GetString(4)),
                                ReplayTo = (row.GetValue(3)==DBNull.Value ? null : row.GetString(3)),
                                ReservationResponse = (row.GetValue(5)==DBNull.Value ? null : row.GetString(5)),
                                AsyncReservationState = status
                            };
                    }

                    if (asyncReservationRequest != null)
                    {
                            CommonTraceLog.GeneralLog.TraceVerbose("voy a marcar este registro como q se está tratando");
                            // The 'arrq_ding is null' condition makes the claim conditional. If
                            // two workers read the same row, only the first update changes it, and
                            // the second sees zero rows affected.
                            string sqlUpdate = "UPDATE TWNH_ARRQ SET arrq_ding = :arrq_ding where arrq_id = :arrq_id and arrq_ding is null ";
                            // Only the claim update runs in a transaction; the read above happens
                            // outside it, which is why the affected-row count, not the read,
                            // decides ownership.
                            Session.BeginTransaction();
                            try
                            {
                                int marked = Session.ExecuteCommand(sqlUpdate, ParameterCollection
                                                                      .Set("arrq_ding", dateTimeNow)
                                                                      .Add("arrq_id", asyncReservationRequest.AsyncReservationRequestId.ToByteArray()));
                                Session.Commit();
                                // Another worker marked this row first, so it is not ours to process.
                                if (marked == 0)
                                    asyncReservationRequest = null;
                            }
                            catch (Exception ex3)
                            {
                                Session.Rollback();
                                throw ex3;
                            }

                    }
                    
                }
                catch (Exception ex)
                {
                    asyncReservationRequest = null;
                    CommonTraceLog.GeneralLog.TraceError("Exception while reading TWNH_ARRQ: ", ex);
                    throw ex;
                }

            }
            return asyncReservationRequest;
        }
        /// <summary>
        /// Clears arrq_ding on every claimed request whose hotel relation belongs to the given
        /// service, so those rows become visible to the claim query again. Returns true once the
        /// update commits. Any failure is rolled back and rethrown, so false is never returned.
        /// </summary>
        public bool CleanAsyncReservationsInProcessByServiceIdentifier(string serviceIdentifier)
        {
            CommonTraceLog.GeneralLog.TraceVerbose("CleanAsyncReservationsInProcessByServiceIdentifier start");
            bool ok = false;
            using (Session.DoOpen())
            {
                ParameterCollection parameterCollection = null;
                string sql = "UPDATE twnh_arrq arrqupd " +
                             "   SET arrq_ding = NULL " +
                             " WHERE arrqupd.arrq_ding IS NOT NULL " +
                             "       AND EXISTS " +
                               "             (SELECT 1 FROM twnh_arrq arrq, twnh_echh echh, twnh_svhh svhh ";

                // A given identifier keeps only hotels linked to that SERV_ID. A null or empty one
                // binds no parameters and selects hotels with no service assigned, meaning either
                // no twnh_svhh row through the (+) outer join or a null SERV_ID.
                if (!string.IsNullOrEmpty(serviceIdentifier))
                {
                    sql +=
                                   "                WHERE     arrq.echh_id = echh.echh_id " +
                                   "                      AND echh.echh_id = svhh.echh_id(+) " +
                                   "                     AND svhh.SERV_ID = :serv_id ";

                    parameterCollection = DataObjects.ParameterCollection.Set("serv_id", serviceIdentifier);
                }
                else
                    sql +=
                                   "                WHERE     arrq.echh_id = echh.echh_id " +
                                   "                      AND echh.echh_id = svhh.echh_id(+) " +
                                   "                      and svhh.SERV_ID IS NULL ";

               // Correlating arrqupd.arrq_id with arrq.arrq_id ties each updated row to the EXISTS
               // check for its own hotel.
               sql += "                                  AND arrqupd.arrq_id = arrq.arrq_id)";


                Session.BeginTransaction();
                try
                {
                    Session.ExecuteCommand(sql, parameterCollection);
                    ok = true;
                    Session.Commit();
                }
                catch (Exception ex)
                {
                    Session.Rollback();
                    CommonTraceLog.GeneralLog.TraceError("Error in CleanAsyncReservationsInProcessByServiceIdentifier: ", ex);
                    throw ex;
                }
            }
            CommonTraceLog.GeneralLog.TraceVerbose("CleanAsyncReservationsInProcessByServiceIdentifier end");
            return ok;
        }

        /// <summary>
        /// Lists hotel relations that have unclaimed requests in the given status for the service,
        /// ordered ascending by each hotel's newest request date. Example: hotel A's latest pending
        /// request is at 10:00 and hotel B's is at 09:00, which gives [B, A]. Older requests do not
        /// move a hotel forward, because only max(arrq_date) counts.
        /// </summary>
        public List<Guid> GetPriorityAsyncReservationRequestByServiceIdentifier(EAsyncReservationRequestState status,string serviceIdentifier)
        {
            CommonTraceLog.GeneralLog.TraceVerbose("GetPriorityAsyncReservationRequestByServiceIdentifier start");
            List<Guid> lastDateHotels = new List<Guid>();
            using (Session.DoOpen())
            {
                try
                {               
                    string sql1 = "select arrq.echh_id, max(arrq_date) calltime  " +
                                 "FROM twnh_arrq arrq, twnh_echh echh, twnh_svhh svhh ";

                    string sqlEnd =" GROUP BY arrq.echh_id    ORDER BY calltime asc  ";
                    
                    string sql2 = "where arrq.echh_id = echh.echh_id "+
                                 " and (arrq.arrq_ding is null and arrq.arrq_stat = :arrq_stat) " +
                                 " and echh.echh_id =  svhh.echh_id(+)";
                   
                    ParameterCollection parameterCollection = ParameterCollection.Set("arrq_stat", (int)status);

                    // Service filtering mirrors the cleanup. A given SERV_ID keeps only linked
                    // hotels, while null or empty keeps hotels without an assigned service.
                    if (!string.IsNullOrEmpty(serviceIdentifier))
                    {
                        sql2 += " and svhh.SERV_ID = :serv_id";
                        parameterCollection.Add("serv_id", serviceIdentifier);
                    }
                    else
                    {
                        sql2 += " and svhh.SERV_ID IS NULL";
                    }
                    
                    var sql = sql1 + sql2 + sqlEnd;
                    CommonTraceLog.GeneralLog.TraceVerbose("command: "+sql);

                    foreach (IDataRecord row in Session.BrowseData(sql, parameterCollection))
                    {
                        lastDateHotels.Add(new Guid((byte[])row.GetValue(0)));
                    }
                }
                catch (Exception ex)
                {
                    lastDateHotels.Clear();
                    CommonTraceLog.GeneralLog.TraceError("Exception while reading twnh_arrq: ", ex);
                    throw ex;
                }
            }
            CommonTraceLog.GeneralLog.TraceVerbose("GetPriorityAsyncReservationRequestByServiceIdentifier end");
            return lastDateHotels;
        }

        /// <summary>
        /// Finishes or requeues a claimed request. It clears arrq_ding to release the claim, stores
        /// the new state and the request's ReservationResponse, and sets arrq_done to dateTimeNow.
        /// For pendingPreNotification it leaves arrq_done null instead.
        /// </summary>
        public void SetReservationRequestState(AsyncReservationRequest asyncReservationRequest, System.DateTime dateTimeNow, EAsyncReservationRequestState status)
        {
            using (Session.DoOpen())
            {
                Session.BeginTransaction();
                try
                {
                    string sql = "UPDATE twnh_arrq SET arrq_ding = :arrq_ding, arrq_done = :arrq_done, arrq_stat = :arrq_stat, arrq_rres = :arrq_rres where arrq_id = :arrq_id ";

                    // Because arrq_ding becomes null, a row set back to a pending state can be
                    // claimed again by GetReservationRequestToProcess when that status is
                    // requested.
                    Session.ExecuteCommand(sql, ParameterCollection
                                                     .Set("arrq_ding", DBNull.Value)
                                                     .Add("arrq_done", status == EAsyncReservationRequestState.pendingPreNotification ? null : (DateTime?)dateTimeNow)
                                                     .Add("arrq_id", asyncReservationRequest.AsyncReservationRequestId.ToByteArray())
                                                     .Add("arrq_stat", (int)status)
                                                     .Add("arrq_rres", asyncReservationRequest.ReservationResponse)
                        );

                    Session.Commit();
                }
                catch (Exception ex)
                {
                    Session.Rollback();
                    CommonTraceLog.GeneralLog.TraceError("Exception while update twnh_arrq (update RQ table):", ex);
                    throw ex;
                }
            }
        }

    }
}
