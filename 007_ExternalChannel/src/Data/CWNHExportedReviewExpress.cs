/*
 * Stores Review Express requests in two tables and moves them through a queue: requests tied to a
 * hotel channel go to twnh_tare, and those without one go to twnh_taref.
 * InsertReviewExpressRequest compares each incoming request with the rows already kept for the
 * same reservation and hotel channel, inactivates older pending rows, adjusts action and status,
 * and inserts a new row. That row has a null TARE_DONE only while it is Pending. GetDataToExport
 * and GetFictitiousDataToExport read pending rows with no TARE_DING, group them, and stamp
 * TARE_DING so a later read skips them. The SetExportProcessState methods then clear TARE_DING and
 * write TARE_DONE, state and channel response per row, and the two Check methods count rows called
 * within a recent interval.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using DataObjects;
using ExternalChannelsCommon;
using CommonTraceLog;
using CommonCulture;



namespace ExternalChannel.Data
{
    /// <summary>
    /// Keeps no fields and works through the inherited Session. GetRequestRelated,
    /// InactivatePendingRequest and InsertReviewExpressLine neither open the session nor begin a
    /// transaction, so they rely on a caller that has done both.
    /// </summary>
    public class CWNHExportedReviewExpress : DatabaseObject
    {

        public CWNHExportedReviewExpress()
        {

        }

        /// <summary>
        /// Retorna as requisições, para umas reserva / hotel channel, relacionadas à uma request informada por parâmetro
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        public List<ReviewExpressRequest> GetRequestRelated(ReviewExpressRequest request)
        {
            // Returned empty, not null, when the request has no hotel channel, so callers can
            // always enumerate the result and twnh_taref rows are never looked up here.
            List<ReviewExpressRequest> result = new List<ReviewExpressRequest>();

            if (request.HotelChannelId.HasValue)
            {
                // Matches on reservation code and hotel channel together. Ordering by TARE_DONE
                // descending with nulls last puts the most recently finished row first and
                // unfinished rows at the end, which decides which row FirstOrDefault picks as the
                // accepted one in InsertReviewExpressRequest.
                string query = " " +
                               "  SELECT TARE_ID, TARE_RQID, ECHH_ID, TARE_RCALL, TARE_PMSID, " +
                               "  TARE_ACTION, TARE_TYPE, TARE_EMAIL, START_DATE, " +
                               "  END_DATE, TARE_NACI, TARE_STATE, TARE_DING, " +
                               "  TARE_DONE, TARE_CHRS, TARE_REID, TARE_LANG " +
                               "   FROM twnh_tare tare " +
                               "   WHERE tare.TARE_PMSID = :TARE_PMSID " +
                               "         AND tare.ECHH_ID = :ECHH_ID " +
                               " ORDER BY tare.TARE_DONE desc nulls last";

                // The hotel channel Guid is bound in its byte array form, the same form in which
                // TARE_ID and ECHH_ID are read back through new Guid((Byte[])...).
                foreach (IDataRecord record in Session.BrowseData(query, DataObjects.ParameterCollection.Set("TARE_PMSID", (object)request.ReservationCode).Add("ECHH_ID", (object)request.HotelChannelId.Value.ToByteArray())))
                {
                    // The constructor takes columns in a different order than the SELECT list:
                    // TARE_REID (15) follows TARE_PMSID, and TARE_LANG (16) follows TARE_NACI.
                    // Numeric columns are read as decimal and cast through int to their enums,
                    // nullable text becomes null and nullable dates become an empty DateTime?. The
                    // two IDs, TARE_RCALL and the start and end dates have no DBNull check, so
                    // they must be present.
                    result.Add(new ReviewExpressRequest(new Guid((Byte[])record.GetValue(0)),
                                                        record.GetValue(1) == DBNull.Value ? null : record.GetString(1),//tare_rqid
                                                        new Guid?(new Guid((Byte[])record.GetValue(2))), //echh_id
                                                        record.GetDateTime(3),//tare_rcall
                                                        record.GetValue(4) == DBNull.Value ? null : record.GetString(4),//tare_pmsid
                                                        record.GetValue(15) == DBNull.Value ? null : record.GetString(15),//tare_reid
                                                        (EReviewExpressAction)((int)record.GetDecimal(5)),//tare_action
                                                        (EReviewExpressReservationType)((int)record.GetDecimal(6)),//tare_type
                                                        record.GetValue(7) == DBNull.Value ? null : record.GetString(7),//tare_email
                                                        record.GetDateTime(8),//start_date
                                                        record.GetDateTime(9),//end_date
                                                        record.GetValue(10) == DBNull.Value ? null : record.GetString(10),//tare_naci
                                                        record.GetValue(16) == DBNull.Value ? null : record.GetString(16),//tare_lang
                                                        (EReviewExpressStatus)((int)record.GetDecimal(11)),//tare_state
                                                        record.GetValue(12) == DBNull.Value ? new DateTime?() : record.GetDateTime(12),//tare_ding
                                                        record.GetValue(13) == DBNull.Value ? new DateTime?() : record.GetDateTime(13),//tare_done
                                                        record.GetValue(14) == DBNull.Value ? null : record.GetString(14)));//tare_chrs
                }
            }
            return result;
        }

        /// <summary>
        /// Inativa o pending correspondente as requests pendentes
        /// </summary>
        public void InactivatePendingRequest(List<ReviewExpressRequest> pendingRequests, DateTime dateTimeNow)
        {
            // Targets only twnh_tare, which matches GetRequestRelated, the source of the pending
            // list in InsertReviewExpressRequest, since it only reads that table.
            String query = "UPDATE twnh_tare SET TARE_DONE = :TARE_DONE, TARE_STATE = :TARE_STATE where TARE_ID = :TARE_ID ";
            // Every pending row gets the same dateTimeNow as TARE_DONE, the one timestamp
            // InsertReviewExpressRequest uses for the whole batch; an empty list issues no
            // command.
            foreach (ReviewExpressRequest item in pendingRequests)
            {
                // The in-memory status is changed too, so the caller's list shows the row as
                // inactive after the update.
                item.RequestStatus = EReviewExpressStatus.Inactive;

                // Setting TARE_DONE takes the row out of the set GetDataToExport reads, because
                // that query requires TARE_DONE to be null.
                Session.ExecuteCommand(query,
                                        DataObjects.ParameterCollection.Set("TARE_DONE", (object)dateTimeNow)
                                        .Add("TARE_ID", (object)item.LineRequestId.ToByteArray())
                                        .Add("TARE_STATE", (object)(int)EReviewExpressStatus.Inactive));
            }
        }

        /// <summary>
        /// Insere una request de Review Express na table twnh_tare ou na twnh_taref
        /// </summary>
        /// <param name="request"></param>
        /// <param name="dateTimeNow"></param>
        public void InsertReviewExpressLine(ReviewExpressRequest request, DateTime dateTimeNow)
        {
            // A fresh key is generated on every insert and written back to the request, so the
            // same object later addresses this row in SetExportProcessStateByLine.
            request.LineRequestId = Guid.NewGuid();
            String query = String.Empty;

            // The hotel channel decides the table: with one the row goes to TWNH_TARE, without one
            // to TWNH_TAREF, whose statement here has no ECHH_ID column.
            if (request.HotelChannelId.HasValue)
                query = " INSERT INTO TWNH_TARE ";
            else
                query = " INSERT INTO TWNH_TAREF ";

            query += "(TARE_ID, TARE_RQID, ";
            // ECHH_ID and its placeholder are appended at matching positions, so the column list
            // and the VALUES list stay aligned in both table variants.
            if (request.HotelChannelId.HasValue)
                query += "ECHH_ID,";

            query += "TARE_RCALL, TARE_PMSID, " +
                      " TARE_ACTION, TARE_TYPE, TARE_EMAIL, START_DATE, " +
                      " END_DATE, TARE_NACI, TARE_LANG, TARE_STATE, TARE_DONE, TARE_REID, TARE_CHRS) " +
                      " VALUES (:TARE_ID, :TARE_RQID, ";

            if (request.HotelChannelId.HasValue)
                query += ":ECHH_ID, ";

            query += ":TARE_RCALL, :TARE_PMSID, " +
                      " :TARE_ACTION, :TARE_TYPE, :TARE_EMAIL, :START_DATE, " +
                      " :END_DATE, :TARE_NACI, :TARE_LANG, :TARE_STATE, :TARE_DONE, :TARE_REID, :TARE_CHRS) ";


            // TARE_DING is left out of the insert; only the export reads stamp it later.
            DataObjects.ParameterCollection parameters = DataObjects.ParameterCollection.Set("TARE_ID", (object)request.LineRequestId.ToByteArray())
                                  .Add("TARE_RQID", (object)request.RequestId)
                                  .Add("TARE_RCALL", (object)dateTimeNow)
                                  .Add("TARE_PMSID", (object)request.ReservationCode)
                                  .Add("TARE_TYPE", (object)(int)request.ReservationType)
                                  .Add("TARE_EMAIL", (object)request.GuestEmail)
                                  .Add("START_DATE", (object)request.StardDate)
                                  .Add("END_DATE", (object)request.EndDate)
                                  .Add("TARE_NACI", (object)request.Country)
                                  .Add("TARE_LANG", (object)request.Language)
                                  .Add("TARE_ACTION", (object)(int)request.Action)
                                  .Add("TARE_STATE", (object)(int)request.RequestStatus)
                                  .Add("TARE_REID", (object)request.ReservationIdentifier)
                                  .Add("TARE_CHRS", (object)request.ChannelResponse);

            // Only a Pending row gets a null TARE_DONE, which is what the export queries select
            // on. For example, a Delete with no earlier accepted row is set Inactive by
            // InsertReviewExpressRequest, stored with TARE_DONE = dateTimeNow, and so never
            // exported.
            if (request.RequestStatus == EReviewExpressStatus.Pending)
                //Se está pendente, passa null
                parameters.Add("TARE_DONE", null);
            else
                //Sendo em qualquer outro estado...
                parameters.Add("TARE_DONE", (object)dateTimeNow);

            // ECHH_ID is bound only when the statement names it.
            if (request.HotelChannelId.HasValue)
                parameters.Add("ECHH_ID", (object)request.HotelChannelId.Value.ToByteArray());

            // Runs on the caller's open session and transaction; this method opens neither.
            Session.ExecuteCommand(query, parameters);
        }

        /// <summary>
        /// Configura as requisições que serão enviadas, ou seja,
        ///     >insere o pendente, caso seja ADD/DEDLETE, pois a mesma será enviada. e.x: DONE = dateTime.now ...caso seja Delete, insere a chamada para desativar...
        ///     >insere a chamada que será feita, ADD/UPDATE/REQUEST/DELETE, configurando corretamente toda a requisição. e.x: chamada com insert ñ pendente: ADD, chamada com insert pendente: UPDATE, chamada com insert pendente: UPDATE, chamad atual e únca, delete: DELETE, chamadas pendentes: desativar...
        /// </summary>
        /// <param name="pmsRequests"></param>
        public void InsertReviewExpressRequest(List<ReviewExpressRequest> pmsRequests, DateTime dateTimeNow)
        {
            List<ReviewExpressRequest> relatedRequests = null;
            ReviewExpressRequest oldRequest = null;
            List<ReviewExpressRequest> pendingRequests = null;

            // The session opened here is the one GetRequestRelated, InactivatePendingRequest and
            // InsertReviewExpressLine run on. A null or empty list opens it and does nothing else.
            using (Session.DoOpen())
                if (pmsRequests != null && pmsRequests.Count > 0)
                {
                    // One transaction covers the whole batch, so a failure on any request also
                    // rolls back the inactivations and inserts made for earlier ones. Because each
                    // insert happens before the next lookup in the same transaction, a later
                    // request for the same reservation and hotel channel finds a row just written
                    // as Pending and inactivates it.
                    Session.BeginTransaction();
                    try
                    {
                        // Sorts by the request type's own ordering before the loop. For each
                        // request, the first related row that is Send or has RequestDoing set
                        // counts as accepted, and related rows that are Pending and not done are
                        // inactivated. With no accepted row, a Delete is stored Inactive and any
                        // other action becomes Insert; with an accepted Delete, the request is
                        // stored Inactive. Requests without a hotel channel have no related rows,
                        // so they always take the first branch. Example: an accepted Insert exists
                        // and a new Insert arrives, so it is stored as Modify.
                        pmsRequests.Sort();
                        //Percorre todas requisições
                        foreach (ReviewExpressRequest request in pmsRequests)
                        {
                            //Pega todas requests de uma reserva, em um hotel
                            relatedRequests = GetRequestRelated(request);
                            //Pega a request que já foi aceita, se houver...
                            oldRequest = relatedRequests.Where(x => x.RequestStatus == EReviewExpressStatus.Send || x.RequestDoing.HasValue).FirstOrDefault();
                            //Pega a request que está pendente (caso tenha mais de uma chamada, como update por e.x), se houver...
                            pendingRequests = relatedRequests.Where(x => !x.RequestDone.HasValue && x.RequestStatus == EReviewExpressStatus.Pending).ToList();
                            //Caso haja(a quantidade será no máximo 1), desativa a mesma...
                            InactivatePendingRequest(pendingRequests, dateTimeNow);

                            //Caso não há nenhuma request que já foi enviada...
                            if (oldRequest == null)
                            {
                                //Caso seja delete, esta requisão já está inativa...
                                if (request.Action == EReviewExpressAction.Delete)
                                    request.RequestStatus = EReviewExpressStatus.Inactive;
                                else
                                    //Sendo, envia uma requisição ADD
                                    request.Action = EReviewExpressAction.Insert;
                            }
                            else
                            {
                                //Caso a request que foi aceita seja DELETE...
                                if (oldRequest.Action == EReviewExpressAction.Delete)
                                    //Deixa a atual inativa...
                                    request.RequestStatus = EReviewExpressStatus.Inactive;
                                else
                                {
                                    // The new row inherits the channel response of the accepted
                                    // one; this happens for every action unless the accepted row
                                    // was a Delete.
                                    request.ChannelResponse = oldRequest.ChannelResponse;
                                    //Caso já houve um anterior, altera a ação pra UPDATE
                                    if (request.Action == EReviewExpressAction.Insert)
                                        request.Action = EReviewExpressAction.Modify;
                                }
                            }

                            //Insere as requisições
                            InsertReviewExpressLine(request, dateTimeNow);
                        }

                        //Processa normalmente
                        Session.Commit();
                    }
                    catch (Exception ex)
                    {
                        // The error is logged before rollback, and the exception is rethrown so
                        // the caller sees the failure after the batch writes are undone.
                        CommonTraceLog.GeneralLog.TraceError("Error writning on TWNH_TARE/TWNH_TAREF: ", ex);
                        Session.Rollback();
                        throw ex;
                    }
                }
        }


        /// <summary>
        /// Altera a situação de uma requisição, na table TWNH_TARE indicando que ela foi processada pela aplicação
        /// Seta também um possível erro que tenha ocorrido no envio da Review Express.
        /// </summary>
        /// <param name="request"></param>
        /// <param name="dateTimeNow"></param>
        public void SetExportProcessStateByLine(ReviewExpressRequest request, System.DateTime dateTimeNow)
        {
            // Opens the session and commits by itself, so it can be called alone. The
            // SetExportProcessState methods also call it inside a transaction they have already
            // begun.
            using (Session.DoOpen())
            {
                Session.BeginTransaction();
                try
                {
                    string query = string.Empty;
                    // Uses the same table rule as the insert. A request read by
                    // GetFictitiousDataToExport has an empty hotel channel, so it is updated in
                    // twnh_taref.
                    if (request.HotelChannelId.HasValue)
                        query = "UPDATE twnh_tare SET TARE_DING = :TARE_DING, TARE_CHRS = :TARE_CHRS, TARE_DONE = :TARE_DONE, TARE_STATE = :TARE_STATE where TARE_ID = :TARE_ID ";
                    else
                        query = "UPDATE twnh_taref SET TARE_DING = :TARE_DING, TARE_CHRS = :TARE_CHRS, TARE_DONE = :TARE_DONE, TARE_STATE = :TARE_STATE where TARE_ID = :TARE_ID ";

                    // Clearing TARE_DING and setting TARE_DONE to dateTimeNow finishes the row:
                    // both export reads need TARE_DONE null, so the row is not read again whatever
                    // state is written. State and channel response come from the request as given.
                    Session.ExecuteCommand(query,
                                                DataObjects.ParameterCollection.Set("TARE_DONE", (object)dateTimeNow)
                                                                                .Add("TARE_ID", (object)request.LineRequestId.ToByteArray())
                                                                                .Add("TARE_DING", (object)DBNull.Value)
                                                                                .Add("TARE_CHRS", (object)request.ChannelResponse)
                                                                                .Add("TARE_STATE", (object)(int)request.RequestStatus));
                    Session.Commit();
                }
                catch (Exception ex)
                {
                    // A failure leaves the row unchanged, is logged, and is rethrown to the
                    // caller.
                    Session.Rollback();
                    CommonTraceLog.GeneralLog.TraceError("Exception while update TWNH_TARE/TWNH_TAREF: ", ex);
                    throw ex;
                }
            }
        }

        /// <summary>
        /// Altera a situação de uma requisição, na table twnh_tare ou na twnh_taref indicando que ela foi processada pela aplicação.
        /// Seta também um possível erro que tenha ocorrido no envio da Review Express.
        /// </summary>
        /// <param name="reviewExpressDict"></param>
        /// <param name="dateTimeNow"></param>
        public void SetExportProcessState(Dictionary<Guid, Dictionary<EReviewExpressAction, List<ReviewExpressRequest>>> reviewExpressDict, System.DateTime dateTimeNow, EReviewExpressStatus status, string error)
        {
            // Walks every hotel and every action group and gives each request the passed status
            // and error. Each row is then written through SetExportProcessStateByLine, which opens
            // and commits its own transaction inside the one begun here.
            using (Session.DoOpen())
            {
                Session.BeginTransaction();
                try
                {
                    foreach (Dictionary<EReviewExpressAction, List<ReviewExpressRequest>> reviewActionExpressDict in reviewExpressDict.Values)
                    {
                        foreach (List<ReviewExpressRequest> requests in reviewActionExpressDict.Values)
                        {
                            foreach (ReviewExpressRequest request in requests)
                            {
                                // Requests are changed in memory before their rows are written, so
                                // the caller's dictionary shows the new status and error even if a
                                // later write throws and is rolled back.
                                request.RequestStatus = status;
                                request.ChannelResponse = error;

                                SetExportProcessStateByLine(request, dateTimeNow);
                            }
                        }
                    }
                    Session.Commit();
                }
                catch (Exception ex)
                {
                    Session.Rollback();
                    // Nothing is logged here; a row-level failure has already been logged by
                    // SetExportProcessStateByLine before it reaches this handler.
                    throw ex;
                }
            }
        }


        /// <summary>
        /// Altera a situação de uma lista de requisições, na table twnh_tare ou na twnh_taref indicando que ela foi processada pela aplicação
        /// Seta também um possível erro que tenha ocorrido no envio da Review Express.
        /// </summary>
        /// <param name="reviewExpressDictByAction"></param>
        /// <param name="dateTimeNow"></param>
        public void SetExportProcessState(Dictionary<EReviewExpressAction, List<ReviewExpressRequest>> reviewExpressDictByAction, System.DateTime dateTimeNow, EReviewExpressStatus status, string error)
        {
            // Same as the hotel-grouped overload, but takes the action-only shape that
            // GetFictitiousDataToExport returns; every request gets the passed status and error.
            using (Session.DoOpen())
            {
                Session.BeginTransaction();
                try
                {
                    foreach (List<ReviewExpressRequest> requests in reviewExpressDictByAction.Values)
                    {
                        foreach (ReviewExpressRequest request in requests)
                        {
                            request.RequestStatus = status;
                            request.ChannelResponse = error;

                            SetExportProcessStateByLine(request, dateTimeNow);
                        }
                    }
                    Session.Commit();
                }
                catch (Exception ex)
                {
                    Session.Rollback();
                    throw ex;
                }
            }
        }

        /// <summary>
        /// Unlike the SetExportProcessState overloads, it does not touch status or channel
        /// response. Each request is written with the values already set on it, so the caller sets
        /// them per request beforehand.
        /// </summary>
        public void SetExportProcessStateByAction(Dictionary<EReviewExpressAction, List<ReviewExpressRequest>> reviewExpressDictByAction, System.DateTime dateTimeNow)
        {
            using (Session.DoOpen())
            {
                Session.BeginTransaction();
                try
                {
                    foreach (List<ReviewExpressRequest> requests in reviewExpressDictByAction.Values)
                    {
                        foreach (ReviewExpressRequest request in requests)
                        {
                            SetExportProcessStateByLine(request, dateTimeNow);
                        }
                    }
                    Session.Commit();
                }
                catch (Exception ex)
                {
                    Session.Rollback();
                    throw ex;
                }
            }
        }


        public bool CheckReviewExpressWithoutActivity(int TripAdvisorReviewExpressInterval, Guid hotelChannelId)
        {
            // Holds whether the count below is above zero. The method returns its negation, so
            // true means no recent row exists for this hotel channel.
            bool allActivityWithoutActivity = true;
            using (Session.DoOpen())
            {
                try
                {
                    // Adding :lapse to TARE_RCALL uses Oracle date arithmetic, where a number adds
                    // days. For example, with an interval of 2, a row called one day ago reaches
                    // one day past sysdate and is counted, while one called three days ago is not.
                    string query = " select count(1) activity from twnh_tare tare where tare.echh_id = :echh_id and TARE.TARE_RCALL + :lapse >  sysdate  ";

                    foreach (IDataRecord record in Session.BrowseData(query, DataObjects.ParameterCollection.Set("echh_id", (object)hotelChannelId.ToByteArray()).Add("lapse", (object)TripAdvisorReviewExpressInterval)))
                    {
                        // A count query yields one row, so only the first record is read before
                        // the loop stops.
                        allActivityWithoutActivity = record.GetDecimal(0) > (decimal)0;
                        break;
                    }
                }
                catch (Exception)
                {
                    // Any error makes the method return false, the same answer as when recent
                    // activity exists.
                    allActivityWithoutActivity = true;
                }
            }
            return !allActivityWithoutActivity;
        }

        /// <summary>
        /// Counts the recent rows of both tables together. If neither table has one, the count is
        /// zero and the method returns true.
        /// </summary>
        public bool CheckReviewExpressWithoutActivityAll(int TripAdvisorReviewExpressInterval)
        {
            bool allActivityWithoutActivity = true;
            using (Session.DoOpen())
            {
                try
                {
                    // UNION ALL keeps every row of both tables, so the count covers requests with
                    // and without a hotel channel, using the same day-based comparison against
                    // sysdate.
                    string query = " select count(1) activity from (select tare.TARE_RCALL from twnh_tare tare union all select taref.TARE_RCALL from twnh_taref taref) t where t.TARE_RCALL + :lapse >  sysdate  ";

                    foreach (IDataRecord record in Session.BrowseData(query, DataObjects.ParameterCollection.Set("lapse", (object)TripAdvisorReviewExpressInterval)))
                    {
                        allActivityWithoutActivity = record.GetDecimal(0) > (decimal)0;
                        break;
                    }
                }
                catch (Exception)
                {
                    // Any error makes the method return false, as if activity had been found.
                    allActivityWithoutActivity = true;
                }
            }
            return !allActivityWithoutActivity;
        }


        /// <summary>
        /// Retorna todos os dados das tabelas twnh_tare com status "pending". As informações são recuperadas da hotel_channel_hotel (echh_id, id hotel no channel). Através do master channel (echn_code) é possivel recupera o File_cnfg no controller que permitirá configurar a Review Express para cada hotel presente na table THNH_TARE.
        /// </summary>
        /// <param name="dateTimeNow"></param>
        /// <param name="status"></param>
        /// <returns>Dictionary<Hotel, Acctions, List<Request>></returns>
        public Dictionary<Guid, Dictionary<EReviewExpressAction, List<ReviewExpressRequest>>> GetDataToExport(DateTime dateTimeNow, EReviewExpressStatus status)
        {
            ReviewExpressRequest request = null;
            // The outer key is the hotel channel and the inner key the action; each list holds
            // requests in the order they were read.
            Dictionary<Guid, Dictionary<EReviewExpressAction, List<ReviewExpressRequest>>> reviewExpressDict = new Dictionary<Guid, Dictionary<EReviewExpressAction, List<ReviewExpressRequest>>>();
            Dictionary<EReviewExpressAction, List<ReviewExpressRequest>> reviewActionExpressDict = new Dictionary<EReviewExpressAction, List<ReviewExpressRequest>>();
            List<ReviewExpressRequest> requests = new List<ReviewExpressRequest>();

            using (Session.DoOpen())
            {
                try
                {
                    // Selects rows that are neither finished nor yet picked up and that are in the
                    // given state. The ORDER BY makes each action list come out sorted by
                    // reservation code.
                    string query = "SELECT TARE_ID, TARE_RQID, ECHH_ID, TARE_RCALL, TARE_PMSID, " +
                          "  TARE_ACTION, TARE_TYPE, TARE_EMAIL, START_DATE, " +
                          "  END_DATE, TARE_NACI, TARE_STATE, TARE_DING, " +
                          "  TARE_DONE, TARE_CHRS, TARE_REID, TARE_LANG " +
                          "   FROM twnh_tare tare " +
                          "   WHERE " +
                          "    tare.tare_done IS NULL " +
                          "         AND tare.TARE_DING IS NULL " +
                          "         AND tare.TARE_STATE = :TARE_STATE " +
                          " ORDER BY tare.TARE_PMSID";

                    string update = "UPDATE twnh_tare SET TARE_DING = :TARE_DING where TARE_ID = :TARE_ID ";

                    // The status is bound as the decimal of its integer value, matching how
                    // TARE_STATE is read back with GetDecimal.
                    foreach (IDataRecord record in Session.BrowseData(query, DataObjects.ParameterCollection.Set("TARE_STATE", (object)(decimal)(int)status)))
                    {
                        // Mapped as in GetRequestRelated. ECHH_ID is converted without a DBNull
                        // check, so every row read must carry one; InsertReviewExpressLine writes
                        // it on every twnh_tare insert.
                        request = new ReviewExpressRequest(new Guid((Byte[])record.GetValue(0)),
                                                            record.GetValue(1) == DBNull.Value ? null : record.GetString(1),//tare_rqid
                                                            new Guid?(new Guid((Byte[])record.GetValue(2))), //echh_id
                                                            record.GetDateTime(3),//tare_rcall
                                                            record.GetValue(4) == DBNull.Value ? null : record.GetString(4),//tare_pmsid
                                                            record.GetValue(15) == DBNull.Value ? null : record.GetString(15),//tare_reid
                                                            (EReviewExpressAction)((int)record.GetDecimal(5)),//tare_action
                                                            (EReviewExpressReservationType)((int)record.GetDecimal(6)),//tare_type
                                                            record.GetValue(7) == DBNull.Value ? null : record.GetString(7),//tare_email
                                                            record.GetDateTime(8),//start_date
                                                            record.GetDateTime(9),//end_date
                                                            record.GetValue(10) == DBNull.Value ? null : record.GetString(10),//tare_naci
                                                            record.GetValue(16) == DBNull.Value ? null : record.GetString(16),//tare_lang
                                                            (EReviewExpressStatus)((int)record.GetDecimal(11)),//tare_state
                                                            record.GetValue(12) == DBNull.Value ? new DateTime?() : record.GetDateTime(12),//tare_ding
                                                            record.GetValue(13) == DBNull.Value ? new DateTime?() : record.GetDateTime(13),//tare_done
                                                            record.GetValue(14) == DBNull.Value ? null : record.GetString(14));//tare_chrs


                        // When the key is absent, TryGetValue sets the out variable to null, and
                        // the null check relies on that. Example: rows for hotel H with actions
                        // Insert, Insert, Modify build {H: {Insert: [r1, r2], Modify: [r3]}}.
                        reviewExpressDict.TryGetValue(request.HotelChannelId.Value, out reviewActionExpressDict);
                        if (reviewActionExpressDict == null)
                        {
                            //não existem...
                            reviewActionExpressDict = new Dictionary<EReviewExpressAction, List<ReviewExpressRequest>>();
                            reviewExpressDict.Add(request.HotelChannelId.Value, reviewActionExpressDict);
                        }

                        // The same lookup-or-create step, applied to the action list inside the
                        // hotel's dictionary.
                        reviewActionExpressDict.TryGetValue(request.Action, out requests);
                        if (requests == null)
                        {
                            //não existem...
                            requests = new List<ReviewExpressRequest>();
                            reviewActionExpressDict.Add(request.Action, requests);
                        }
                        requests.Add(request);
                    }

                    //Atualiza todos para processando...

                    Session.BeginTransaction();
                    try
                    {
                        // TARE_DING is stamped only after the whole result has been read and
                        // grouped, all in one transaction. As a result, these rows are not
                        // returned by a later call, and they stay excluded once
                        // SetExportProcessStateByLine sets TARE_DONE.
                        foreach (Dictionary<EReviewExpressAction, List<ReviewExpressRequest>> reviewActionExpressListByHotel in reviewExpressDict.Values)
                            foreach (List<ReviewExpressRequest> requestsByAction in reviewActionExpressListByHotel.Values)
                                foreach (ReviewExpressRequest r in requestsByAction)
                                    Session.ExecuteCommand(update, DataObjects.ParameterCollection.Set("TARE_DING", (object)dateTimeNow).Add("TARE_ID", (object)r.LineRequestId.ToByteArray()));

                        Session.Commit();
                    }
                    catch (Exception ex)
                    {
                        // A failed stamp is undone and rethrown to the outer handler, which logs
                        // it.
                        Session.Rollback();
                        throw ex;
                    }
                }
                catch (Exception ex)
                {
                    // The dictionary is dropped and the exception rethrown, so the caller never
                    // receives a partly stamped result.
                    reviewExpressDict = null;
                    CommonTraceLog.GeneralLog.TraceError("Exception while reading TWNH_TARE : ", ex);
                    throw ex;
                }
            }
            return reviewExpressDict;
        }

        /// <summary>
        /// Retorna todos os dados das tabelas twnh_taref com status "pending". Estas informações não possuem vínculo com nenhum hotel
        /// </summary>
        /// <param name="dateTimeNow"></param>
        /// <param name="status"></param>
        /// <returns>Dictionary<Acctions, List<Request>></returns>
        public Dictionary<EReviewExpressAction, List<ReviewExpressRequest>> GetFictitiousDataToExport(DateTime dateTimeNow, EReviewExpressStatus status)
        {
            ReviewExpressRequest request = null;
            // Grouped by action only, since twnh_taref rows carry no hotel channel.
            Dictionary<EReviewExpressAction, List<ReviewExpressRequest>> reviewExpressDict = new Dictionary<EReviewExpressAction, List<ReviewExpressRequest>>();
            List<ReviewExpressRequest> requests = new List<ReviewExpressRequest>();

            using (Session.DoOpen())
            {
                try
                {
                    // Column 2 is a literal null so that column positions match the twnh_tare
                    // query and the same mapping indexes apply.
                    string query = " " +
                                   "  SELECT TARE_ID, TARE_RQID, null, TARE_RCALL, TARE_PMSID, " +
                                   "  TARE_ACTION, TARE_TYPE, TARE_EMAIL, START_DATE, " +
                                   "  END_DATE, TARE_NACI, TARE_STATE, TARE_DING, " +
                                   "  TARE_DONE, TARE_CHRS, TARE_REID, TARE_LANG " +
                                   "   FROM twnh_taref tare " +
                                   "   WHERE " +
                                   "    tare.tare_done IS NULL " +
                                   "         AND tare.TARE_DING IS NULL " +
                                   "         AND tare.TARE_STATE = :TARE_STATE " +
                                   " ORDER BY tare.TARE_PMSID";

                    string update = "UPDATE twnh_taref SET TARE_DING = :TARE_DING where TARE_ID = :TARE_ID ";

                    reviewExpressDict = new Dictionary<EReviewExpressAction, List<ReviewExpressRequest>>();
                    foreach (IDataRecord record in Session.BrowseData(query, DataObjects.ParameterCollection.Set("TARE_STATE", (object)(decimal)(int)status)))
                    {
                        // The hotel channel is set to no value rather than read from column 2,
                        // which makes later updates of these requests target twnh_taref.
                        request = new ReviewExpressRequest(new Guid((Byte[])record.GetValue(0)),
                                                            record.GetValue(1) == DBNull.Value ? null : record.GetString(1),//tare_rqid
                                                            new Guid?(), //echh_id
                                                            record.GetDateTime(3),//tare_rcall
                                                            record.GetValue(4) == DBNull.Value ? null : record.GetString(4),//tare_pmsid
                                                            record.GetValue(15) == DBNull.Value ? null : record.GetString(15),//tare_reid
                                                            (EReviewExpressAction)((int)record.GetDecimal(5)),//tare_action
                                                            (EReviewExpressReservationType)((int)record.GetDecimal(6)),//tare_type
                                                            record.GetValue(7) == DBNull.Value ? null : record.GetString(7),//tare_email
                                                            record.GetDateTime(8),//start_date
                                                            record.GetDateTime(9),//end_date
                                                            record.GetValue(10) == DBNull.Value ? null : record.GetString(10),//tare_naci
                                                            record.GetValue(16) == DBNull.Value ? null : record.GetString(16),//tare_lang
                                                            (EReviewExpressStatus)((int)record.GetDecimal(11)),//tare_state
                                                            record.GetValue(12) == DBNull.Value ? new DateTime?() : record.GetDateTime(12),//tare_ding
                                                            record.GetValue(13) == DBNull.Value ? new DateTime?() : record.GetDateTime(13),//tare_done
                                                            record.GetValue(14) == DBNull.Value ? null : record.GetString(14));//tare_chrs


                        // The same lookup-or-create step as in GetDataToExport, with the action as
                        // the only key.
                        reviewExpressDict.TryGetValue(request.Action, out requests);
                        if (requests == null)
                        {
                            //não existem...
                            requests = new List<ReviewExpressRequest>();
                            reviewExpressDict.Add(request.Action, requests);
                        }
                        requests.Add(request);
                    }

                    //Atualiza todos para processando...
                    Session.BeginTransaction();
                    try
                    {
                        // Stamps TARE_DING on every grouped twnh_taref row in one transaction
                        // after reading ends, so the next call skips them.
                        foreach (List<ReviewExpressRequest> requestsByAction in reviewExpressDict.Values)
                            foreach (ReviewExpressRequest r in requestsByAction)
                                Session.ExecuteCommand(update, DataObjects.ParameterCollection.Set("TARE_DING", (object)dateTimeNow).Add("TARE_ID", (object)r.LineRequestId.ToByteArray()));

                        Session.Commit();
                    }
                    catch (Exception ex)
                    {
                        Session.Rollback();
                        throw ex;
                    }
                }
                catch (Exception ex)
                {
                    // On any failure no dictionary is returned; the error is logged and rethrown.
                    reviewExpressDict = null;
                    CommonTraceLog.GeneralLog.TraceError("Exception while reading TWNH_TAREF : ", ex);
                    throw ex;
                }
            }
            return reviewExpressDict;
        }
    }
}
