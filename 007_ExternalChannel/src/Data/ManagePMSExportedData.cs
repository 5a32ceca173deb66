using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Net.Mail;
using System.Net.Security;
using DataObjects;
using CommonTraceLog;
using ExternalChannelsCommon;

namespace ExternalChannel.Data {
    /// <summary>
    /// Implement CH's common database functionality
    /// </summary>
    public class ManagePMSExportedData : DatabaseObject {

        /// <summary>
        /// SQL fragment that selects lines finished with status 7, 21, 17, 18, 23 or 19 and a
        /// non-null exhh_done; these are the same values the synchronization count classes as
        /// exported, failed, cancelled and not configured, so a line is a history candidate only
        /// once it has reached one of those outcomes. The fragment uses the alias exhh, so every
        /// query it is appended to must alias twnh_exhh that way.
        /// </summary>
        private string _whereToHistory = @"(  (exhh.exhh_stat = 7 and exhh.exhh_done is not null) or  (exhh.exhh_stat = 21 and exhh.exhh_done is not null) or  (exhh.exhh_stat = 17 and exhh.exhh_done is not null) or  (exhh.exhh_stat = 18 and exhh.exhh_done is not null) or  (exhh.exhh_stat = 23 and exhh.exhh_done is not null) or   (exhh.exhh_stat = 19 and exhh.exhh_done is not null)  )     ";

        public ManagePMSExportedData() {
        }

        #region PMS2000 sincronizations

        /// <summary>
        /// Returns the synchronization requests in Pending state that are neither done nor already
        /// taken, stamping each with EXSY_DING in the same transaction so a concurrent or later
        /// call does not return it again. ProcessPendingChannelSynchronizationRequest clears the
        /// stamp when it finishes with a request.
        /// </summary>
        public List<PMSSynchronizeRequest> GetPendingChannelSynchronizeRequest(string serviceIdentifier) {
            using(DatabaseObject.Session.DoOpen()) {
                List<PMSSynchronizeRequest> pendingSynchronizeRequestList = new List<PMSSynchronizeRequest>();
                PMSSynchronizeRequest syncronizeRequest = null;
                DatabaseObject.Session.BeginTransaction();
                try {
                    // The outer join to twnh_svhhex keeps hotel channels that have no service row;
                    // the SERV_ID clause appended below then picks either one service's channels
                    // or, for an empty identifier, only channels whose SERV_ID is null, which
                    // includes those with no service row at all.
                    string command = "SELECT EXSY_ID,  exsy.ECHH_ID,  EXSY_CALL, EXSY_PMSI, EXSY_FROM, EXSY_TO  FROM twnh_exsy exsy, twnh_echh echh, twnh_svhhex svhhex" +
                                    "  WHERE     exsy.echh_id = echh.echh_id" +
                                    "      AND echh.echh_id = svhhex.echh_id(+)" +
                                    "      AND EXSY_DONE IS NULL" +
                                    "      AND EXSY_DING IS NULL" +
                                    "      AND EXSY_STAT = :EXSY_STAT ";
                    // Pending is bound as its integer value, the number stored in EXSY_STAT.
                    DataObjects.ParameterCollection pc = DataObjects.ParameterCollection.Set("EXSY_STAT", ((int)EChannelsynchronizationState.Pending));
                    // A null or empty identifier counts as no service; the serv_id parameter is
                    // added only on the branch whose SQL names it.
                    if(!String.IsNullOrEmpty(serviceIdentifier)) {
                        command += " and svhhex.SERV_ID = :serv_id";
                        pc.Add("serv_id", serviceIdentifier);
                    }
                    else
                        command += "AND svhhex.SERV_ID IS NULL";

                    string updateCommand = "update twnh_exsy set EXSY_DING = :EXSY_DING where EXSY_ID = :EXSY_ID ";
                    foreach(System.Data.IDataRecord r in Session.BrowseData(command, pc)) {
                        syncronizeRequest = new PMSSynchronizeRequest();
                        syncronizeRequest.SynchronizeId = new Guid((byte[])r.GetValue(0));
                        syncronizeRequest.HotelChannelId = new Guid((byte[])r.GetValue(1));
                        syncronizeRequest.SynchronizeRequestIdentifier = (r.GetValue(3) == DBNull.Value ? null : r.GetString(3));
                        // A null bound is turned into DateTime.MinValue before being wrapped, so
                        // DateFrom and DateTo always have a value here; callers must test for
                        // MinValue, not HasValue, to detect an open bound.
                        syncronizeRequest.DateFrom = new Nullable<DateTime>(r.GetValue(4) == DBNull.Value ? DateTime.MinValue : r.GetDateTime(4));
                        syncronizeRequest.DateTo = new Nullable<DateTime>(r.GetValue(5) == DBNull.Value ? DateTime.MinValue : r.GetDateTime(5));
                        pendingSynchronizeRequestList.Add(syncronizeRequest);
                        // Stamped with local time. The stamp is part of the open transaction, so a
                        // failure later in the batch rolls back every stamp and no request is
                        // returned.
                        DatabaseObject.Session.ExecuteCommand(updateCommand, DataObjects.ParameterCollection.Set("EXSY_DING", DateTime.Now).Add("EXSY_ID", syncronizeRequest.SynchronizeId.Value.ToByteArray()));
                    }
                    DatabaseObject.Session.Commit();
                }
                catch(Exception err) {
                    DatabaseObject.Session.Rollback();
                    pendingSynchronizeRequestList = null;
                    throw err;
                }
                return pendingSynchronizeRequestList;
            }
        }

        #region Channel connector level
        /// <summary>
        /// Returns channel confirmations in Pending state that are not yet taken, stamping
        /// EXCO_DING on each so later polls skip them. ProcessPendingChannelNotification clears the
        /// stamp when it sets a row to Processed, and CleanPendingChannelNotificationInProcess
        /// clears every stamp after an interrupted run.
        /// </summary>
        public List<ChannelConfirmation> GetPendingChannelNotifications() {
            using(DatabaseObject.Session.DoOpen()) {
                List<ChannelConfirmation> processList = new List<ChannelConfirmation>();
                ChannelConfirmation process = null;
                DatabaseObject.Session.BeginTransaction();
                try {
                    string selectCommand = "select EXCO_ID, CHMG_IDEN, EXCO_DUTC, EXCO_CHST, EXCO_STAT, EXCO_CHER, EXCO_DING from twnh_exco " +
                                            "where EXCO_DING is null and EXCO_STAT = :EXCO_STAT";
                    string updatingCommand = "update twnh_exco set EXCO_DING = :EXCO_DING where EXCO_ID = :EXCO_ID ";
                    foreach(System.Data.IDataRecord r in Session.BrowseData(selectCommand, DataObjects.ParameterCollection.Set("EXCO_STAT", (int)EChannelConfirmationState.Pending))) {
                        process = new ChannelConfirmation();
                        process.ChannelConfirmationId = new Guid((byte[])r.GetValue(0));
                        process.MessageIdentifier = (r.GetValue(1) == DBNull.Value ? null : r.GetString(1));
                        process.ExportDateUtc = (r.GetValue(2) == DBNull.Value ? DateTime.MinValue : r.GetDateTime(2));
                        // EXCO_CHST and EXCO_STAT are read without a null test, so every pending
                        // row must carry both; a null raises an exception, which rolls back the
                        // stamps of the whole batch and returns nothing.
                        process.ChannelResponse = (EChannelResponse)r.GetDecimal(3);
                        process.ChannelConfirmationState = (EChannelConfirmationState)r.GetDecimal(4);
                        process.ChannelError = (r.GetValue(5) == DBNull.Value ? null : r.GetString(5));
                        // The query only returns rows whose EXCO_DING is null, so InProcess is
                        // true for every confirmation returned; it reflects the row before the
                        // stamp written below.
                        process.InProcess = (r.GetValue(6) == DBNull.Value ? true : false);
                        processList.Add(process);
                        // Stamped in UTC, whereas EXSY_DING takes local time.
                        DatabaseObject.Session.ExecuteCommand(updatingCommand, DataObjects.ParameterCollection.Set("EXCO_DING", DateTime.UtcNow).Add("EXCO_ID", process.ChannelConfirmationId.ToByteArray()));
                    }
                    DatabaseObject.Session.Commit();
                }
                catch(Exception err) {
                    DatabaseObject.Session.Rollback();
                    processList = null;
                    throw err;
                }
                return processList;
            }
        }

        /// <summary>
        /// Decides whether a taken synchronization request can be closed, from the states of all
        /// export lines attached to it through twnh_exrq.EXSY_ID. While any line is still open the
        /// request is only released and null is returned, so the next
        /// GetPendingChannelSynchronizeRequest poll returns it again. Once closed, the request is
        /// stamped with its final state, lines are closed to match, and a
        /// ChannelSynchronizationMessage describing the exported element types and date ranges is
        /// returned.
        /// </summary>
        public ChannelSynchronizationMessage ProcessPendingChannelSynchronizationRequest(PMSSynchronizeRequest synchronizeRequest) {
            ChannelSynchronizationMessage channelSynchronizationMessage = null;
            // Single local timestamp used for every done column written below and for the
            // message's ExportDateUtc, so all rows closed by one call share the same time.
            DateTime actualTime = DateTime.Now;
            using(DatabaseObject.Session.DoOpen()) {
                DatabaseObject.Session.BeginTransaction();
                try {
                    List<Guid> dataRequestsIncluded = new List<Guid>();
                    // Stays Pending unless the count below classifies the request; Pending leads
                    // to the release branch at the end.
                    EChannelsynchronizationState globalState = EChannelsynchronizationState.Pending;
                    // One aggregate row over the request's lines: the total, and counts of lines
                    // that are open (status 6, 8 or 20 without exhh_done, 22 with exhh_done, or
                    // any line still carrying exhh_ding), exported (7 or 21, done), failed (17,
                    // done), cancelled (18 or 23, done) and not configured (19, done). The sums
                    // are independent, so a finished line that still carries exhh_ding counts both
                    // as open and in its outcome.
                    string selectCommand = "select  count(1) total,  sum (case " +
                                                      " when (exhh_stat = 6 and exhh_done is  null) then 1" +
                                                      " when(exhh_stat = 8 and exhh_done is  null) then 1" +
                                                      " when (exhh_stat = 20 and exhh_done is  null) then 1 " +
                                                      " when (exhh_stat = 22 and exhh_done is not null) then 1 " +
                                                      " when (exhh_ding is not null) then 1 " +
                                                      " else 0 end) pending " +
                                             ", sum (case " +
                                                      " when (exhh_stat = 7 and exhh_done is not null) then 1 " +
                                                      " when (exhh_stat = 21 and exhh_done is not null) then 1 " +
                                                      " else 0 end) exported" +
                                             ", sum (case " +
                                                      " when (exhh_stat = 17 and exhh_done is not null) then 1 " +
                                                      " else 0 end) fail" +
                                             ", sum (case " +
                                                      " when (exhh_stat = 18 and exhh_done is not null) then 1  when (exhh_stat = 23 and exhh_done is not null) then 1  else 0 end) cancel" +
                                             ", sum (case " +
                                                      " when (exhh_stat = 19 and exhh_done is not null) then 1 " +
                                                      " else 0 end) notconfigured " +
                                         " from twnh_exhh exhh, twnh_exrq exrq " +
                                         " where exrq.exrq_id = exhh.exrq_id " +
                                         " and  exrq.EXSY_ID = :EXSY_ID ";
                    // A COUNT without GROUP BY yields exactly one row, even when the request has
                    // no lines.
                    foreach(System.Data.IDataRecord r in Session.BrowseData(selectCommand, DataObjects.ParameterCollection.Set("EXSY_ID", synchronizeRequest.SynchronizeId.Value.ToByteArray()))) {
                        // The count is never null, unlike the sums read next.
                        Decimal total = r.GetDecimal(0);
                        // With no lines the sums are null and count as zero, so the request closes
                        // as exported.
                        Decimal pending = r.GetValue(1) == DBNull.Value ? 0 : r.GetDecimal(1);
                        Decimal exported = r.GetValue(2) == DBNull.Value ? 0 : r.GetDecimal(2);
                        Decimal fail = r.GetValue(3) == DBNull.Value ? 0 : r.GetDecimal(3);
                        Decimal cancel = r.GetValue(4) == DBNull.Value ? 0 : r.GetDecimal(4);
                        Decimal notconfigured = r.GetValue(5) == DBNull.Value ? 0 : r.GetDecimal(5);

                        // Priority order is everything exported, then any failure, any cancel, any
                        // not-configured line, then any open line. A single failure outweighs open
                        // lines: with total 5, exported 3, fail 1 and pending 1 the request
                        // becomes Fail. When none of the sums explain the total, for instance
                        // lines in a status no CASE branch lists, the loop breaks and the state
                        // stays Pending.
                        if(total == exported)
                            globalState = EChannelsynchronizationState.Exported;
                        else if(fail > 0)
                            globalState = EChannelsynchronizationState.Fail;
                        else if(cancel > 0)
                            globalState = EChannelsynchronizationState.Cancel;
                        else if(notconfigured > 0)
                            globalState = EChannelsynchronizationState.NotConfigured;
                        else if(pending > 0)
                            globalState = EChannelsynchronizationState.Pending;
                        else {
                            //Pending all request
                            break;
                        }
                    }
                    //Until all export request with 0 status are in any other status we don't-t do anything
                    if (globalState != EChannelsynchronizationState.Pending)
                    {
                        // Final state for the request: the stamp is cleared and exsy_done set, one
                        // of the conditions the history queries check for lines of a
                        // synchronization request.
                        string updateCommand = "update twnh_exsy set exsy_stat = :exsy_stat, exsy_ding = null, exsy_done = :exsy_done where exsy_id = :exsy_id";
                        Session.ExecuteCommand(updateCommand, DataObjects.ParameterCollection.Set("exsy_stat", (int)globalState).Add("exsy_done", actualTime).Add("exsy_id", synchronizeRequest.SynchronizeId.Value.ToByteArray()));
                        // For Exported the remaining work is the search for older covered lines in
                        // the else branch; the other closed states close this request's own open
                        // lines instead.
                        if (globalState != EChannelsynchronizationState.Exported)
                        {
                            // Fail and Cancel both close the remaining lines as
                            // EExportRequestStatus.Cancel and NotConfigured closes them as
                            // NotConfigured; None is only the starting value.
                            EExportRequestStatus status = EExportRequestStatus.None;
                            if (globalState == EChannelsynchronizationState.Fail || globalState == EChannelsynchronizationState.Cancel)
                                status = EExportRequestStatus.Cancel;
                            else if (globalState == EChannelsynchronizationState.NotConfigured)
                                status = EExportRequestStatus.NotConfigured;

                            // Closes every line of this request that is neither done nor taken
                            // with the status above and actualTime; lines still carrying exhh_ding
                            // are left alone.
                            string updateExportRequestCommand = "update twnh_exhh exhh1 set exhh_stat = :exhh_stat, exhh_ding = null, exhh_done = :exhh_done " +
                                " where exhh1.exhh_ding is null and exhh1.exhh_done is null and exists " +
                                " (select 1 from twnh_exhh exhh2, twnh_exrq exrq where exhh2.exrq_id = exrq.exrq_id and exrq.exsy_id = :exsy_id and exhh2.exhh_id = exhh1.exhh_id) ";
                            if (status != EExportRequestStatus.None)
                                Session.ExecuteCommand(updateExportRequestCommand, DataObjects.ParameterCollection.Set("exhh_stat", (int)status).Add("exhh_done", actualTime).Add("exsy_id", synchronizeRequest.SynchronizeId.Value.ToByteArray()));
                        }
                        else {
                            //Get synchronize message countents for dispo and rate
                            string selectCommand1 = "select distinct EXSY.ECHH_ID, EXSY.EXSY_CALL, trunc(EXRQ.EXRQ_FROM) EXRQ_FROM, trunc(exrq.exrq_to) exrq_to, EXHH.EXHH_TYPE, ECHH.EXPO_DAYS" +
                                                     " from twnh_exhh exhh, twnh_exrq exrq, twnh_exsy exsy, twnh_echh echh " +
                                                     " where echh.echh_id = exsy.echh_id and exsy.exsy_id = EXRQ.EXSY_ID and exrq.exrq_id = exhh.exrq_id " +
                                                     " and  exsy.EXSY_ID = :EXSY_ID ";

                            //Get export request ids for generate channel messages
                            string findPendingSAVToProcess = "select exhh.exhh_id, trunc(exrq.exrq_from) exrq_from, trunc(exrq.exrq_to) exrq_to " +
                                 " from twnh_exhh exhh, twnh_exrq exrq " +
                                 "     where exrq.exrq_id = exhh.exrq_id " +
                                 "     and exhh.echh_id = :echh_id " +
                                 "     and exhh.exhh_stat in (6,8)  " +
                                 "     and exhh.exhh_done IS NULL AND exhh.exhh_ding IS NULL " +
                                 "    and exrq.exrq_call < :exrq_call ";

                            // Closes a covered line as status 7 with actualTime and records in
                            // exsy_updt the synchronization request that closed it.
                            string updateCommand1 = "update twnh_exhh set exhh_done = :exhh_done, exhh_ding = null, exhh_stat = :exhh_stat, exsy_updt = :exsy_updt " +
                                " where exhh_id = :exhh_id ";
                            DateTime fromdate;
                            DateTime todate;
                            // For an exported request, each distinct combination of channel, call
                            // time, request range, element type and channel expiry days drives a
                            // search for older open lines of the same channel that this
                            // synchronization already covers. Lines closed here get exhh_done
                            // inside the same transaction, so a later row's search, which requires
                            // exhh_done to be null, does not pick them again.
                            foreach(System.Data.IDataRecord r in Session.BrowseData(selectCommand1, DataObjects.ParameterCollection.Set("EXSY_ID", synchronizeRequest.SynchronizeId.Value.ToByteArray()))) {
                                Guid hotelChannelIdentifier = new Guid((byte[])r.GetValue(0));
                                // A null request bound becomes MinValue. A null upper bound
                                // therefore fails the containment test below for every candidate,
                                // since candidate end dates are clamped to today or later; a null
                                // lower bound accepts any start.
                                DateTime syncDateFrom = r.GetValue(2) == DBNull.Value ? DateTime.MinValue : r.GetDateTime(2);
                                DateTime syncDateTo = r.GetValue(3) == DBNull.Value ? DateTime.MinValue : r.GetDateTime(3);

                                // EXSY_CALL, read without a null test; only lines whose request
                                // was called strictly before it are candidates.
                                DateTime syncDate = r.GetDateTime(1);
                                // ECHH.EXPO_DAYS; a null value becomes 0 through GetValueOrDefault
                                // below, giving a window that starts and ends today.
                                Nullable<double> expirationDays = r.GetValue(5) != DBNull.Value ? (Nullable<double>)r.GetDouble(5) : (Nullable<double>)null;
                                EExportElementType elementType = (EExportElementType)r.GetDecimal(4);
                                // Narrows the candidate lines to those of the same element type as
                                // the synchronised line; each row starts again from the base query.
                                string findPendingOfTypeToProcess = findPendingSAVToProcess;
                                // Availability maps to exhh_type 0, Prices to 1 and Restrictions
                                // to the group 2 to 10; for any other element type no clause is
                                // appended and open lines of every type qualify.
                                switch(elementType) {
                                    case EExportElementType.Availability: {
                                            findPendingOfTypeToProcess += " and exhh.exhh_type in (0)";
                                        }
                                        break;
                                    case EExportElementType.Prices: {
                                            findPendingOfTypeToProcess += " and exhh.exhh_type in (1)";
                                        }
                                        break;
                                    case EExportElementType.Restrictions: {
                                            findPendingOfTypeToProcess += " and exhh.exhh_type in (2,3,4,5,6,7,8,9,10)";
                                        } 
                                        break;
                                }
                                // Candidates are lines of the same hotel channel in status 6 or 8,
                                // neither done nor taken, whose request call time is earlier than
                                // this synchronization's EXSY_CALL.
                                foreach (System.Data.IDataRecord r1 in Session.BrowseData(findPendingOfTypeToProcess, DataObjects.ParameterCollection.Set("echh_id", hotelChannelIdentifier.ToByteArray()).Add("exrq_call", syncDate)))
                                {
                                    Guid exportRequestId = new Guid((byte[])r1.GetValue(0));
                                    DateTime from = r1.GetValue(1) == DBNull.Value ? DateTime.MinValue : r1.GetDateTime(1);
                                    DateTime to = r1.GetValue(2) == DBNull.Value ? DateTime.MinValue : r1.GetDateTime(2);
                                    // A candidate whose request had neither bound (both read as
                                    // MinValue) gets the window today to today plus the channel's
                                    // expiry days; with expo_days 30 and today the 1st, the window
                                    // is the 1st to the 31st. fromdate and todate only serve this
                                    // test and the computation inside it.
                                    fromdate = from.Date;
                                    todate = DateTime.MinValue;
                                    if (fromdate == todate.Date && to.Date == todate.Date)
                                    {
                                        from = actualTime.Date;
                                        todate = actualTime.Date.AddDays(expirationDays.GetValueOrDefault());
                                        to = todate.Date;
                                    }
                                    // Both bounds are then clamped so neither lies before today; a
                                    // request starting today plus 5 with a null end ends up from
                                    // today plus 5 to today.
                                    if (from.Date < actualTime.Date)
                                        from = actualTime.Date;

                                    if(to < actualTime.Date)
                                        to = actualTime.Date;

                                    // The line is closed only if its clamped window lies within
                                    // the synchronization's range: with a range of today to today
                                    // plus 60, a window of today to today plus 30 is covered,
                                    // while today plus 10 to today plus 70 is not.
                                    if(from.Date >= syncDateFrom.Date && to <= syncDateTo.Date) {
                                        Session.ExecuteCommand(updateCommand1, DataObjects.ParameterCollection.Set("exhh_stat", 7).Add("exhh_done", actualTime).Add("exsy_updt", synchronizeRequest.SynchronizeId.Value.ToByteArray()).Add("exhh_id", exportRequestId.ToByteArray()));
                                        // Collected so the returned message lists which older
                                        // lines this synchronization closed.
                                        dataRequestsIncluded.Add(exportRequestId);
                                    }
                                }
                            }
                        }
                        // Built for every closed state, not only Exported, and given a fresh
                        // ExportProcessID.
                        channelSynchronizationMessage = new ChannelSynchronizationMessage();
                        channelSynchronizationMessage.ExportProcessID = Guid.NewGuid();
                        channelSynchronizationMessage.SynchronizeId = synchronizeRequest.SynchronizeId;
                        // ExportDateUtc receives the local actualTime.
                        channelSynchronizationMessage.ExportDateUtc = actualTime;
                        channelSynchronizationMessage.ExportState = globalState;
                        channelSynchronizationMessage.HotelChannelRelationCode = synchronizeRequest.HotelChannelId.Value;

                        #region get driver cambios sav
                        // Any exception in the range lookup below is discarded: the state updates
                        // above still commit and the message is returned with whatever flags and
                        // ranges were set before the failure.
                        try
                        {
                            // Per element type, the earliest start and latest end: when the
                            // synchronization row's exsy_stat is 1 the lines' own exhh_from and
                            // exhh_to are used, otherwise the synchronization's exsy_from and
                            // exsy_to. The query runs after the status update above in the same
                            // transaction, so it sees the state just written.
                            string selectCommand2 = "select exhh.exhh_type, " +
                                                         "  min(case when (exsy.exsy_stat = 1) then exhh.exhh_from " +
                                                         "  else exsy.exsy_from end) date_from,  max(case when (exsy.exsy_stat = 1) then exhh.exhh_to " +
                                                         "  else exsy.exsy_to end) date_to " +
                                                   "   from twnh_exhh exhh, twnh_exrq exrq, twnh_exsy exsy " +
                                                   "    where exrq.exrq_id = exhh.exrq_id " +
                                                   "     and exrq.exsy_id = exsy.exsy_id " +
                                                   "     and  exsy.EXSY_ID = :EXSY_ID " +
                                                   "   group by exhh.exhh_type";
                            foreach (System.Data.IDataRecord r in Session.BrowseData(selectCommand2, DataObjects.ParameterCollection.Set("EXSY_ID", synchronizeRequest.SynchronizeId.Value.ToByteArray())))
                            {
                                // Types map to three flags: Availability, the ten restriction
                                // types, and Prices; any other type sets nothing.
                                EExportElementType exhh_type = (EExportElementType)r.GetDecimal(0);
                                if (exhh_type == EExportElementType.Availability)
                                {
                                    channelSynchronizationMessage.ExportAvailability = true;
                                    channelSynchronizationMessage.AvailabilityFrom = (r.GetValue(1) != DBNull.Value ? (Nullable<DateTime>)r.GetDateTime(1) : (Nullable<DateTime>)null);
                                    channelSynchronizationMessage.AvailabilityTo = (r.GetValue(2) != DBNull.Value ? (Nullable<DateTime>)r.GetDateTime(2) : (Nullable<DateTime>)null);
                                }
                                else if (exhh_type == EExportElementType.Restrictions || exhh_type == EExportElementType.Master || exhh_type == EExportElementType.Arrival || exhh_type == EExportElementType.Departure || exhh_type == EExportElementType.ArrivalMaxLOS || exhh_type == EExportElementType.ArrivalMinLOS || exhh_type == EExportElementType.DepartureMaxLOS || exhh_type == EExportElementType.DepartureMinLOS || exhh_type == EExportElementType.StayThroughMaxLOS || exhh_type == EExportElementType.StayThroughMinLOS)
                                {
                                    // Each restriction type is its own row of the grouped result,
                                    // so with several restriction types present the range of
                                    // whichever row is read last replaces the earlier ones; the
                                    // result has no ORDER BY.
                                    channelSynchronizationMessage.ExportRestrictions = true;
                                    channelSynchronizationMessage.RestrictionsFrom = (r.GetValue(1) != DBNull.Value ? (Nullable<DateTime>)r.GetDateTime(1) : (Nullable<DateTime>)null);
                                    channelSynchronizationMessage.RestrictionsTo = (r.GetValue(2) != DBNull.Value ? (Nullable<DateTime>)r.GetDateTime(2) : (Nullable<DateTime>)null);
                                }
                                else if (exhh_type == EExportElementType.Prices)
                                {
                                    channelSynchronizationMessage.ExportPrices = true;
                                    channelSynchronizationMessage.PricesFrom = (r.GetValue(1) != DBNull.Value ? (Nullable<DateTime>)r.GetDateTime(1) : (Nullable<DateTime>)null);
                                    channelSynchronizationMessage.PricesTo = (r.GetValue(2) != DBNull.Value ? (Nullable<DateTime>)r.GetDateTime(2) : (Nullable<DateTime>)null);
                                }
                            }

                            // Assigned only when lines were closed above; otherwise
                            // DataRequestIncluded stays as the new message set it.
                            if (dataRequestsIncluded.Any())
                                channelSynchronizationMessage.DataRequestIncluded = dataRequestsIncluded;
                        }
                        catch { }
                        #endregion
                    }
                    else {
                        // Still open: only the stamp is cleared so the request is offered again on
                        // the next poll, and the method returns null.
                        string updateCommand = "update twnh_exsy set exsy_ding = null where exsy_id = :exsy_id";
                        DatabaseObject.Session.ExecuteCommand(updateCommand, DataObjects.ParameterCollection.Set("exsy_id", synchronizeRequest.SynchronizeId.Value.ToByteArray()));
                    }
                    DatabaseObject.Session.Commit();
                }
                catch(Exception err) {
                    // Any failure outside the range lookup undoes the state and line updates
                    // together.
                    DatabaseObject.Session.Rollback();
                    channelSynchronizationMessage = null;
                    throw err;
                }
            }
            return channelSynchronizationMessage;
        }

        /// <summary>
        /// Applies one channel confirmation: finds the sent message with the confirmation's
        /// MessageIdentifier, sets it to Confirmed or Fail, and once every message of the same
        /// export process has an answer, settles the process, sets its export lines to 7 or 17 and
        /// returns the process as a ChannelExportMessage. If some messages are still unanswered, or
        /// no message matches, null is returned. In every case the confirmation is set to Processed
        /// and its EXCO_DING cleared, so it is not offered again.
        /// </summary>
        public ChannelExportMessage ProcessPendingChannelNotification(ChannelConfirmation channelConfirmation) {
            ChannelExportMessage channelExportMessage = null;
            using(DatabaseObject.Session.DoOpen()) {
                DatabaseObject.Session.BeginTransaction();
                try {
                    //restart channels notification values                    
                    string selectCommand = "select EXMG_ID, EXCH_ID, CHMG_IDEN, EXMG_DUTC, EXMG_STAT from twnh_exmg " +
                                            "where CHMG_IDEN = :CHMG_IDEN";
                    string updateCommand = "update twnh_exmg set EXMG_STAT = :EXMG_STAT where EXMG_ID = :EXMG_ID";
                    string updatingExportProcessCommand = "update twnh_exch set EXCH_STAT = :EXCH_STAT where EXCH_ID = :EXCH_ID";
                    ChannelMessage channelMessage = null;
                    EChannelExportState exportNewStat = EChannelExportState.SendToChannel;
                    // Only the first matching message is handled; the break at the end of the loop
                    // body stops after it.
                    foreach(System.Data.IDataRecord r in Session.BrowseData(selectCommand, DataObjects.ParameterCollection.Set("CHMG_IDEN", channelConfirmation.MessageIdentifier))) {
                        channelMessage = new ChannelMessage();
                        channelMessage.ChannelMessageId = new Guid((byte[])r.GetValue(0));
                        channelMessage.ExportProcessID = new Guid((byte[])r.GetValue(1));
                        channelMessage.MessageIdentifier = (r.GetValue(2) == DBNull.Value ? null : r.GetString(2));
                        channelMessage.ExportDateUtc = r.GetDateTime(3);
                        channelMessage.ExportState= (EChannelExportState)r.GetDecimal(4);                        
                        // A Confirmation response marks the message Confirmed; any other response
                        // marks it Fail.
                        Session.ExecuteCommand(updateCommand, DataObjects.ParameterCollection.Set("EXMG_ID", channelMessage.ChannelMessageId.ToByteArray()).Add("EXMG_STAT", (int)(channelConfirmation.ChannelResponse == EChannelResponse.Confirmation ? EChannelExportState.Confirmed : EChannelExportState.Fail)));
                        // Tally over all messages of the same export process, including the one
                        // just updated in this transaction. The aliases treat exmg_stat 1 as
                        // confirmed and 2 as fail, so these literals must stay equal to the stored
                        // values of EChannelExportState.Confirmed and Fail.
                        string validateCommand = "select count(1) total, sum (case exmg_stat when 0 then 1 else 0 end) send, " +
                            " sum (case exmg_stat when 1 then 1 else 0 end) confirmed, " +
                            " sum (case exmg_stat when 2 then 1 else 0 end) fail " +
                            "  from twnh_exmg where exch_id = :exch_id";
                        foreach(System.Data.IDataRecord r1 in Session.BrowseData(validateCommand, DataObjects.ParameterCollection.Set("EXCH_ID", channelMessage.ExportProcessID.ToByteArray()))) {
                            Decimal total = r1.GetDecimal(0);
                            Decimal confirmed = r1.GetDecimal(2);
                            Decimal fail = r1.GetDecimal(3);
                            // All confirmed gives Confirmed; all answered with at least one
                            // failure gives Fail; anything else stays SendToChannel. With 3
                            // messages, 3 confirmed is Confirmed, 2 confirmed and 1 failed is
                            // Fail, 2 confirmed and 1 unanswered is SendToChannel. The count row
                            // always exists, so the break only ends this single-row read.
                            exportNewStat = (total == confirmed ? EChannelExportState.Confirmed : (total == confirmed + fail && fail > 0 ? EChannelExportState.Fail : EChannelExportState.SendToChannel));
                            break;
                        }
                        // Only a settled process is written back and reported; while SendToChannel
                        // the method returns null and waits for the remaining confirmations.
                        if(exportNewStat != EChannelExportState.SendToChannel) {
                            Session.ExecuteCommand(updatingExportProcessCommand, DataObjects.ParameterCollection.Set("EXCH_ID", channelMessage.ExportProcessID.ToByteArray()).Add("EXCH_STAT", (int)exportNewStat));
                            string exportProcessCommand = "select EXCH_ID, EXCH_DUTC, EXCH_STAT, EXCH_AVAIL, AVAIL_FROM, AVAIL_TO, EXCH_REST, REST_FROM, REST_TO, EXCH_PRIC," +
                                "PRIC_FROM, PRIC_TO, ECHH_ID from twnh_exch where EXCH_ID = :EXCH_ID";
                            // The process row written by UpdateChannelMessageExportedData is read
                            // back into the returned message; it is read after the update above,
                            // so ExportState holds the settled state.
                            foreach(System.Data.IDataRecord r1 in Session.BrowseData(exportProcessCommand, DataObjects.ParameterCollection.Set("EXCH_ID", channelMessage.ExportProcessID.ToByteArray()))) {
                                //Only one response
                                channelExportMessage = new ChannelExportMessage();
                                channelExportMessage.ExportProcessID = new Guid((byte[])r1.GetValue(0));
                                channelExportMessage.ExportDateUtc = r1.GetDateTime(1);
                                channelExportMessage.ExportState = (EChannelExportState)r1.GetDecimal(2);
                                // Flag columns hold the strings "1" or "0" as written by
                                // UpdateChannelMessageExportedData; null or any other value reads
                                // as false.
                                channelExportMessage.ExportAvailability = r1.GetValue(3) == DBNull.Value ? false : r1.GetString(3) == "1" ? true : false;
                                channelExportMessage.AvailabilityFrom = (r1.GetValue(4) != DBNull.Value ? (Nullable<DateTime>)r1.GetDateTime(4) : (Nullable<DateTime>)null);
                                channelExportMessage.AvailabilityTo = (r1.GetValue(5) != DBNull.Value ? (Nullable<DateTime>)r1.GetDateTime(5) : (Nullable<DateTime>)null);
                                channelExportMessage.ExportRestrictions = r1.GetValue(6) == DBNull.Value ? false : r1.GetString(6) == "1" ? true : false;
                                channelExportMessage.RestrictionsFrom = (r1.GetValue(7) != DBNull.Value ? (Nullable<DateTime>)r1.GetDateTime(7) : (Nullable<DateTime>)null);
                                channelExportMessage.RestrictionsTo = (r1.GetValue(8) != DBNull.Value ? (Nullable<DateTime>)r1.GetDateTime(8) : (Nullable<DateTime>)null);
                                channelExportMessage.ExportPrices = r1.GetValue(9) == DBNull.Value ? false : r1.GetString(9) == "1" ? true : false;
                                channelExportMessage.PricesFrom = (r1.GetValue(10) != DBNull.Value ? (Nullable<DateTime>)r1.GetDateTime(10) : (Nullable<DateTime>)null);
                                channelExportMessage.PricesTo = (r1.GetValue(11) != DBNull.Value ? (Nullable<DateTime>)r1.GetDateTime(11) : (Nullable<DateTime>)null);
                                channelExportMessage.HotelChannelRelationCode = new Guid((byte[])r1.GetValue(12));
                                break;
                            }
                            // Export lines linked to the process through twnh_exsh, each with the
                            // synchronization request of its export request, if any.
                            string updateExportHotelDataCommand2 = "select exsh.EXHH_ID, exrq.exsy_id from twnh_exsh exsh, twnh_exhh exhh, twnh_exrq exrq where exsh.exhh_id = exhh.exhh_id and exrq.exrq_id = exhh.exrq_id and " +
                                " exsh.EXCH_ID = :EXCH_ID";
                            string updateCommand2 = "update twnh_exhh set exhh_stat = :exhh_stat where EXHH_ID = :EXHH_ID";
                            foreach (System.Data.IDataRecord r1 in Session.BrowseData(updateExportHotelDataCommand2, DataObjects.ParameterCollection.Set("EXCH_ID", channelMessage.ExportProcessID.ToByteArray()))){
                                Guid exportRequestId = new Guid((byte[])r1.GetValue(0));
                                // SynchronizeId is taken from the first linked line whose request
                                // belongs to a synchronization; later lines do not change it.
                                if (!channelExportMessage.SynchronizeId.HasValue && r1.GetValue(1) != DBNull.Value)
                                    channelExportMessage.SynchronizeId = new Guid((byte[])r1.GetValue(1));
                                channelExportMessage.DataRequestIncluded.Add(exportRequestId);
                                // Lines are set to 7 for a Confirmed process and 17 for a failed
                                // one, the values ProcessPendingChannelSynchronizationRequest
                                // counts as exported and failed once exhh_done is also set; only
                                // exhh_stat changes here.
                                Session.ExecuteCommand(updateCommand2, DataObjects.ParameterCollection.Set("EXHH_ID", exportRequestId.ToByteArray()).Add("exhh_stat", exportNewStat == EChannelExportState.Confirmed ? 7 : 17));
                            }
                        }
                        break;
                    }
                    // Set whether or not a message matched, so a confirmation for an unknown
                    // identifier is still consumed.
                    channelConfirmation.ChannelConfirmationState = EChannelConfirmationState.Processed;
                    string updatingCommand = "update twnh_exco set EXCO_STAT = :EXCO_STAT, EXCO_DING = null where EXCO_ID = :EXCO_ID";
                    DatabaseObject.Session.ExecuteCommand(updatingCommand, DataObjects.ParameterCollection.Set("EXCO_ID", channelConfirmation.ChannelConfirmationId.ToByteArray()).Add("EXCO_STAT", channelConfirmation.ChannelConfirmationState));
                    DatabaseObject.Session.Commit();
                }
                catch(Exception err) {
                    DatabaseObject.Session.Rollback();
                    channelExportMessage = null;
                    throw err;
                }
            }
            return channelExportMessage;
        }

        /// <summary>
        /// Records what was sent for one export process: one twnh_exch row with the exported flags
        /// and ranges, one twnh_exmg row per message sent, and one twnh_exsh row per export line
        /// included, all in one transaction. ProcessPendingChannelNotification and
        /// ProcessRequestToHistory later read these rows through EXCH_ID.
        /// </summary>
        public void UpdateChannelMessageExportedData(ChannelExportMessage channelExportMessage) {
            using(DatabaseObject.Session.DoOpen()) {
                DatabaseObject.Session.BeginTransaction();
                try {
                    string insertExportProcessCommand = "insert into twnh_exch (EXCH_ID, EXCH_DUTC, EXCH_STAT, " +
                            " EXCH_AVAIL, AVAIL_FROM, AVAIL_TO, " +
                            " EXCH_REST, REST_FROM, REST_TO, " +
                            " EXCH_PRIC, PRIC_FROM, PRIC_TO, ECHH_ID) values (:EXCH_ID, :EXCH_DUTC, :EXCH_STAT, " +
                            " :EXCH_AVAIL, :AVAIL_FROM, :AVAIL_TO, " +
                            " :EXCH_REST, :REST_FROM, :REST_TO, " +
                            " :EXCH_PRIC, :PRIC_FROM, :PRIC_TO, :ECHH_ID)";
                    string insertMessageProcessCommand = "insert into twnh_exmg (EXMG_ID, EXCH_ID, CHMG_IDEN, EXMG_DUTC, EXMG_STAT) values (:EXMG_ID, :EXCH_ID, :CHMG_IDEN, :EXMG_DUTC, :EXMG_STAT)";
                    string insertExportRequestProcessCommand = "insert into twnh_exsh (EXSH_ID, EXCH_ID, EXHH_ID) values (:EXSH_ID, :EXCH_ID, :EXHH_ID) ";
                    // Flags are stored as "1" or "0"; a missing ExportDateUtc falls back to the
                    // current UTC time.
                    DatabaseObject.Session.ExecuteCommand(insertExportProcessCommand, DataObjects.ParameterCollection.Set("EXCH_ID", channelExportMessage.ExportProcessID.ToByteArray()).Add("EXCH_DUTC", channelExportMessage.ExportDateUtc ?? DateTime.UtcNow).Add("EXCH_STAT", (int)channelExportMessage.ExportState).Add("EXCH_AVAIL", (channelExportMessage.ExportAvailability ? "1" : "0")).Add("AVAIL_FROM", (channelExportMessage.AvailabilityFrom != null ? (DateTime?)channelExportMessage.AvailabilityFrom : null)).Add("AVAIL_TO", (channelExportMessage.AvailabilityTo != null ? (DateTime?)channelExportMessage.AvailabilityTo : null)).Add("EXCH_REST", (channelExportMessage.ExportRestrictions ? "1" : "0")).Add("REST_FROM", (channelExportMessage.RestrictionsFrom != null ? (DateTime?)channelExportMessage.RestrictionsFrom : null)).Add("REST_TO", (channelExportMessage.RestrictionsTo != null ? (DateTime?)channelExportMessage.RestrictionsTo : null)).Add("EXCH_PRIC", (channelExportMessage.ExportPrices ? "1" : "0")).Add("PRIC_FROM", (channelExportMessage.PricesFrom != null ? (DateTime?)channelExportMessage.PricesFrom : null)).Add("PRIC_TO", (channelExportMessage.PricesTo != null ? (DateTime?)channelExportMessage.PricesTo : null)).Add("ECHH_ID", channelExportMessage.HotelChannelRelationCode.ToByteArray()));
                    foreach(ChannelMessage channelMessage in channelExportMessage.MessagesIncluded) {
                        // Each message must have ExportDateUtc set; .Value throws otherwise and
                        // the whole process insert is rolled back.
                        DatabaseObject.Session.ExecuteCommand(insertMessageProcessCommand, DataObjects.ParameterCollection.Set("EXMG_ID", channelMessage.ChannelMessageId.ToByteArray()).Add("EXCH_ID", channelExportMessage.ExportProcessID.ToByteArray()).Add("CHMG_IDEN", channelMessage.MessageIdentifier).Add("EXMG_DUTC", channelMessage.ExportDateUtc.Value).Add("EXMG_STAT", (int)channelMessage.ExportState));
                    }
                    // Each link row gets its own new id, so the same line id listed twice gives
                    // two link rows.
                    foreach(Guid exportRequestId in channelExportMessage.DataRequestIncluded) {
                        DatabaseObject.Session.ExecuteCommand(insertExportRequestProcessCommand, DataObjects.ParameterCollection.Set("EXSH_ID", System.Guid.NewGuid().ToByteArray()).Add("EXCH_ID", channelExportMessage.ExportProcessID.ToByteArray()).Add("EXHH_ID", exportRequestId.ToByteArray()));
                    }
                    DatabaseObject.Session.Commit();
                }
                catch(Exception err) {
                    CommonTraceLog.GeneralLog.TraceError("InsertChannelNotification", err);
                    DatabaseObject.Session.Rollback();
                    throw err;
                }
            }
        }

        /// <summary>
        /// Records a channel's answer for a message identifier. If a row for that identifier exists
        /// no new row is inserted; a row still Pending and not taken has its channel response
        /// EXCO_CHST replaced, while its error text keeps the first value. Without a row, a new
        /// Pending confirmation is inserted with the current UTC time for
        /// GetPendingChannelNotifications to pick up.
        /// </summary>
        public void InsertChannelNotification(string channelMessageIdentifier, EChannelResponse channelState, string channelError) {
            using(DatabaseObject.Session.DoOpen()) {
                DatabaseObject.Session.BeginTransaction();
                try {
                    Nullable<Guid> channelConfirmationId = null;
                    string findCommand = "select EXCO_ID,  EXCO_STAT, EXCO_DING from twnh_exco where CHMG_IDEN = :CHMG_IDEN ";
                    string updateCommand = "update twnh_exco set EXCO_CHST = :EXCO_CHST where EXCO_ID = :EXCO_ID";
                    string insertCommand = "insert into twnh_exco (EXCO_ID, CHMG_IDEN, EXCO_DUTC, EXCO_CHST, EXCO_STAT, EXCO_CHER) values (:EXCO_ID, :CHMG_IDEN, :EXCO_DUTC, :EXCO_CHST, :EXCO_STAT, :EXCO_CHER)";
                    foreach(System.Data.IDataRecord r in Session.BrowseData(findCommand, DataObjects.ParameterCollection.Set("CHMG_IDEN", channelMessageIdentifier))) {
                        channelConfirmationId = new Guid((byte[])r.GetValue(0));
                        // A row already taken or in another state is left unchanged by this call.
                        if(r.GetDecimal(1) == (int)EChannelConfirmationState.Pending && r.GetValue(2) == DBNull.Value)
                            DatabaseObject.Session.ExecuteCommand(updateCommand, DataObjects.ParameterCollection.Set("EXCO_CHST", (int)channelState).Add("EXCO_ID", channelConfirmationId.Value.ToByteArray()));
                    }
                    // channelConfirmationId is set by any matching row, whatever its state, so a
                    // repeated answer does not create a second row.
                    if(!channelConfirmationId.HasValue) {
                        DatabaseObject.Session.ExecuteCommand(insertCommand, DataObjects.ParameterCollection.Set("EXCO_ID", Guid.NewGuid().ToByteArray()).Add("CHMG_IDEN", channelMessageIdentifier).Add("EXCO_DUTC", DateTime.UtcNow).Add("EXCO_CHST", (int)channelState).Add("EXCO_STAT", (int)EChannelConfirmationState.Pending).Add("EXCO_CHER", channelError));
                    }
                    DatabaseObject.Session.Commit();
                }
                catch(Exception err) {
                    CommonTraceLog.GeneralLog.TraceError("InsertChannelNotification", err);
                    DatabaseObject.Session.Rollback();
                    throw err;
                }
            }
        }
        #endregion

        /// <summary>
        /// Insert in data base a export request
        /// </summary>
        /// <param name="rqExport">export request</param>
        /// <param name="dateTimeNow">now</param>
        /// <param name="hotelChannel">the request is asigned to that channel</param>
        public void InsertExportRequest1(PMSExportRequest rqExport, DateTime dateTimeNow, HotelChannel hotelChannel, Nullable<Guid> syncExportRequestId) {
            // exrq_mhis stores "0" when EraseHistory is set and "1" otherwise;
            // GetExportRequestToProcess2 reads "1" as MantainHistory. Both bounds are cut to the
            // date and a null bound stays null.
            string insertCommand = @" INSERT INTO twnh_exrq (exrq_id, hote_id, exrq_call, exrq_pmsi, exrq_from, exrq_to, exrq_mhis, exsy_id) " +
                 @" VALUES (:exrq_id, :hote_id, :exrq_call, :exrq_pmsi, :exrq_from, :exrq_to, :exrq_mhis, :exsy_id)";
            Guid exportRequestId = System.Guid.NewGuid();
            DatabaseObject.Session.ExecuteCommand(insertCommand, DataObjects.ParameterCollection.Set("exrq_id", exportRequestId.ToByteArray())
                .Add("hote_id", hotelChannel.HotelId.ToByteArray()).Add("exrq_call", dateTimeNow).Add("exrq_pmsi", rqExport.PMSRequestId)
                .Add("exrq_from", (Nullable<DateTime>)(rqExport.DateFrom.HasValue ? rqExport.DateFrom.Value.Date : rqExport.DateFrom)).Add("exrq_to", rqExport.DateTo.HasValue ? rqExport.DateTo.Value.Date : rqExport.DateTo)
                .Add("exrq_mhis", rqExport.EraseHistory ? "0" : "1").Add("exsy_id", syncExportRequestId.HasValue ? syncExportRequestId.Value.ToByteArray() : null));


            string insertCommand1 = @"INSERT INTO twnh_exhh (exhh_id, exrq_id, echh_id, exhh_type, " +
                    @" exhh_stat, exhh_done)
                VALUES(:exhh_id, :exrq_id, :echh_id, :exhh_type, " +
                    @" :exhh_stat, :exhh_done)";
            string insertCommand2 = "INSERT INTO twnh_exdd (exdd_id, exhh_id, pms_enti, pms_enna, pms_agen, pms_agna, pms_oper, pms_opna, " +
                @" pms_rate, pms_rana, pms_allo, pms_alna, pms_room, pms_rona, " +
                @" pms_mope, pms_pack, pms_pkna, pms_secc, pms_sena, pms_serv, pms_svna, pms_divi, pms_dina) " +
                 @" VALUES (:exdd_id, :exhh_id, :pms_enti, :pms_enna, :pms_agen, :pms_agna, :pms_oper, :pms_opna, " +
                @" :pms_rate, :pms_rana, :pms_allo, :pms_alna, :pms_room, :pms_rona, :pms_mope, :pms_pack, :pms_pkna, " +
                 @" :pms_secc, :pms_sena, :pms_serv, :pms_svna, :pms_divi, :pms_dina)";

            // Every line takes echh_id from the hotelChannel argument, for each channel request in
            // the export request.
            foreach(PMSChannelRequest channelRequest in rqExport.PMSChannelRequests) {
                foreach(PMSDataRequest rqRel in channelRequest.PMSDataRequests) {
                    // A line is stored only if the channel exports its type or exports it on a
                    // change of another type: availability when availability export is not None or
                    // a price or restriction change triggers it; prices when price export is on or
                    // an availability or restriction change triggers it; restriction types when
                    // the restriction setting is a non-empty string or a change triggers it. Other
                    // data types are dropped.
                    if ((rqRel.PMSDataType == EExportElementType.Availability && (hotelChannel.ExportAvailability != EExportAvailabilityType.None || hotelChannel.ChangePricesExportAvailabilty || hotelChannel.ChangeRestrictionsExportAvailability)) ||
                        (rqRel.PMSDataType == EExportElementType.Prices && (hotelChannel.ExportPrices || hotelChannel.ChangeAvailabilityExportPrice || hotelChannel.ChangeRestrictionsExportPrices)) ||
                        (rqRel.IsGeneralorSpecificRestriction && ((!String.IsNullOrEmpty(hotelChannel.ExportRestrictions) || hotelChannel.ChangeAvailabilityExportRestrictions) || hotelChannel.ChangePricesExportRestrictions))) {
                        //insertamos datos pms up time donde hacer las peticiones
                        Guid dataRequestId = System.Guid.NewGuid();
                        DatabaseObject.Session.ExecuteCommand(insertCommand1, DataObjects.ParameterCollection.Set("exhh_id", dataRequestId.ToByteArray())
                            .Add("exrq_id", exportRequestId.ToByteArray()).Add("echh_id", hotelChannel.HotelChannelRelationCode.Value.ToByteArray())
                            .Add("exhh_type", (int)rqRel.PMSDataType).Add("exhh_stat", (int)rqRel.PMSExportRequestStatus).Add("exhh_done", (rqRel.PMSExportRequestStatus != EExportRequestStatus.None && rqRel.PMSExportRequestStatus != EExportRequestStatus.Pending && rqRel.PMSExportRequestStatus != EExportRequestStatus.PendingAll ? (Nullable<DateTime>)dateTimeNow : null)));
                        // One twnh_exdd row per PMS data item, tied to the line; a null or empty
                        // list leaves the line without detail rows.
                        if (rqRel.PMSDataList != null && rqRel.PMSDataList.Count > 0) {
                            foreach(PMSData c in rqRel.PMSDataList)
                                DatabaseObject.Session.ExecuteCommand(insertCommand2, DataObjects.ParameterCollection.Set("exdd_id", System.Guid.NewGuid().ToByteArray()).Add("exhh_id", dataRequestId.ToByteArray())
                                    .Add("pms_enti", c.EntityCode).Add("pms_enna", c.EntityName)
                                    .Add("pms_agen", c.AgencyCode).Add("pms_agna", c.AgencyName)
                                    .Add("pms_oper", c.OperatorCode).Add("pms_opna", c.OperatorName)
                                    .Add("pms_rate", c.PriceRateCode).Add("pms_rana", c.PriceRateName)
                                    .Add("pms_allo", c.AllotmentCode).Add("pms_alna", c.AllotmentName)
                                    .Add("pms_room", c.RoomTypeCode).Add("pms_rona", c.RoomTypeName)
                                    .Add("pms_mope", c.RatePlan)
                                    .Add("pms_pack", c.PackageCode).Add("pms_pkna", c.PackageName)
                                    .Add("pms_secc", c.SectionCode).Add("pms_sena", c.SectionName)
                                    .Add("pms_serv", c.ServiceCode).Add("pms_svna", c.ServiceName)
                                    .Add("pms_divi", c.VirtualAvailabilityProjectionCode).Add("pms_dina", c.VirtualAvailabilityProjectionName));
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Stores a batch of export requests in one transaction: for each entry with atomic
        /// requests it resolves the hotel channel, optionally writes a synchronization request,
        /// then writes each atomic request through the other overload. A null or empty list does
        /// nothing; any failure rolls back the whole batch.
        /// </summary>
        public void InsertExportRequest1(List<ExportRequestGeneric> rqExportList, DateTime dateTimeNow)
        {
            using (DatabaseObject.Session.DoOpen())
            {
                HotelChannel hotelChannel = null;
                Guid exportRequestId = System.Guid.NewGuid();
               
                string insertCommand = "INSERT INTO twnh_exsy (" +
                                            "  EXSY_ID, ECHH_ID, EXSY_CALL, EXSY_PMSI, EXSY_FROM, EXSY_TO, EXSY_STAT, EXSY_DONE)" +
                                        "  VALUES (:EXSY_ID, :ECHH_ID, :EXSY_CALL, :EXSY_PMSI, :EXSY_FROM, :EXSY_TO, :EXSY_STAT, :EXSY_DONE)";

                if (rqExportList != null && rqExportList.Any())
                {
                    DatabaseObject.Session.BeginTransaction();
                    try
                    {
                        foreach (ExportRequestGeneric requestExport in rqExportList.Where(x => x.AtomicExportRequestList != null && x.AtomicExportRequestList.Any()))
                        {
                            // The channel is resolved from the first channel request of the first
                            // atomic request only; that entry must exist and carry a
                            // HotelChannelId, as the indexers and .Value throw otherwise.
                            hotelChannel = HotelChannel.GetByHotelChannelCode(requestExport.AtomicExportRequestList[0].PMSChannelRequests[0].HotelChannelId.Value);
                            // Entries of unknown, inactive or non-exporting channels are skipped
                            // without error.
                            if (hotelChannel != null && hotelChannel.Active && hotelChannel.ExportAlmeVoData)
                            {
                                if (requestExport.SynchronizeRequest != null)
                                {
                                    exportRequestId = System.Guid.NewGuid();
                                    // A fresh EXSY_ID per entry links all its atomic requests to
                                    // this synchronization; EXSY_DONE is set to now unless the
                                    // state is Pending.
                                    DatabaseObject.Session.ExecuteCommand(insertCommand, DataObjects.ParameterCollection.Set("EXSY_ID", exportRequestId.ToByteArray())
                                        .Add("ECHH_ID", hotelChannel.HotelChannelRelationCode.Value.ToByteArray())
                                        .Add("EXSY_CALL", dateTimeNow)
                                        .Add("EXSY_PMSI", requestExport.SynchronizeRequest.SynchronizeRequestIdentifier)
                                        .Add("EXSY_FROM", requestExport.SynchronizeRequest.DateFrom)
                                        .Add("EXSY_TO", requestExport.SynchronizeRequest.DateTo)
                                        .Add("EXSY_STAT", (int)requestExport.SynchronizeRequest.SynchronizationState)
                                        .Add("EXSY_DONE", (requestExport.SynchronizeRequest.SynchronizationState != EChannelsynchronizationState.Pending ? (Nullable<DateTime>)dateTimeNow : (Nullable<DateTime>)null)));
                                }
                                foreach (PMSExportRequest pmsRequestExport in requestExport.AtomicExportRequestList)
                                {
                                    // Atomic requests get the new synchronization id only when the
                                    // entry has a SynchronizeRequest; otherwise they are
                                    // standalone requests with a null exsy_id.
                                    InsertExportRequest1(pmsRequestExport, dateTimeNow, hotelChannel, (requestExport.SynchronizeRequest != null ? exportRequestId : (Nullable<Guid>)null));
                                }
                            }
                        }
                        DatabaseObject.Session.Commit();
                    }
                    catch (Exception error)
                    {
                        DatabaseObject.Session.Rollback();
                        throw error;
                    }
                }
            }
        }

        /// <summary>
        /// Closes a taken export request: every line in ExportRequestByType and every related line
        /// in DataRequestIncluded gets the status, a cleared exhh_ding and the date range of its
        /// type, through SetExportLineProcessState without any status guard.
        /// </summary>
        public void SetExportProcessState(ExportRequestInProcess exportRequest, EExportRequestStatus status) {
            using(DatabaseObject.Session.DoOpen()) {
                //Set Status in database
                DatabaseObject.Session.BeginTransaction();
                try {
                    // Reads a related line's exhh_type, used to find the DataRequest whose range
                    // that line receives.
                    string updateCommand = "select exhh_id, exhh_type FROM twnh_exhh  WHERE exhh_id= :exhh_id";
                    DataRequest dataRequest;
                    foreach(DataRequest dr in exportRequest.ExportRequestByType.Values) {
                        SetExportLineProcessState(dr.DataRequestId, dr.From.Date, dr.To.Date, status);
                    }
                    dataRequest = null;
                    foreach(Guid dataRequestId in exportRequest.DataRequestIncluded) {
                        // Reset per line: if the line is missing or its type has no entry,
                        // TryGetValue leaves null and the line is written with null exhh_from and
                        // exhh_to. A related Prices line of a request whose Prices range is the
                        // 1st to the 10th gets exhh_from the 1st and exhh_to the 10th.
                        dataRequest = null;
                        foreach(System.Data.IDataRecord r in Session.BrowseData(updateCommand, DataObjects.ParameterCollection.Set("exhh_id", dataRequestId.ToByteArray()))) {
                            exportRequest.ExportRequestByType.TryGetValue((EExportElementType)r.GetDecimal(1), out dataRequest);
                        }
                        SetExportLineProcessState(dataRequestId, dataRequest?.From.Date, dataRequest?.To.Date, status);
                    }
                    DatabaseObject.Session.Commit();
                }
                catch(Exception globalError) {
                    DatabaseObject.Session.Rollback();
                    CommonTraceLog.GeneralLog.TraceError("Exception while update TWNH_EXHH (update RQ table):", globalError);
                    throw globalError;
                }
            }
        }

        /// <summary>
        /// Writes one line's status: clears exhh_ding, sets exhh_done to now for any status other
        /// than None and Pending, and stores the status and the date parts of the range. Returns
        /// the number of rows changed, which is 0 when the id is unknown or the optional guard
        /// rejects the current status.
        /// </summary>
        public int SetExportLineProcessState(Guid exportLineRequestId, DateTime? dateFrom, DateTime? dateTo, EExportRequestStatus status, params EExportRequestStatus[] statusToUpdate)
        {
            int rowNumber = 0;
            DateTime actualTime = DateTime.Now;
            using (DatabaseObject.Session.DoOpen())
            {
                //Set Status in database
                DatabaseObject.Session.BeginTransaction();
                try
                {
                    string updateCommand = "UPDATE twnh_exhh SET exhh_ding = :exhh_ding, exhh_done = :exhh_done, exhh_stat = :exhh_stat, exhh_from = :exhh_from, exhh_to = :exhh_to where exhh_id = :exhh_id ";
                    // Unlike in InsertExportRequest1, PendingAll gets an exhh_done stamp here;
                    // only None and Pending leave it null.
                    DataObjects.ParameterCollection pc = DataObjects.ParameterCollection.Set("exhh_ding", DBNull.Value).Add("exhh_done", (status == EExportRequestStatus.None || status == EExportRequestStatus.Pending ? (Nullable<DateTime>)null : actualTime)).Add("exhh_id", exportLineRequestId.ToByteArray()).Add("exhh_stat", (int)status).Add("exhh_from", dateFrom?.Date).Add("exhh_to", dateTo?.Date);
                    // With statuses given, the update applies only if the line's current exhh_stat
                    // equals one of them; two statuses append " and ( exhh_stat = :exhh_stat1 or
                    // exhh_stat = :exhh_stat2)" with one parameter per status.
                    if (statusToUpdate != null && statusToUpdate.Any())
                    {
                        int count = 1;
                        string equallyStatus = string.Empty;
                        foreach (EExportRequestStatus eStatus in statusToUpdate)
                        {
                            if (count > 1)
                                equallyStatus += " or ";
                            equallyStatus += " exhh_stat = :exhh_stat" + count.ToString();
                            pc.Add(":exhh_stat" + count.ToString(), (int)eStatus);
                            count++;
                        }
                        updateCommand += " and (" + equallyStatus + ")";
                    }
                    rowNumber = DatabaseObject.Session.ExecuteCommand(updateCommand, pc);
                    DatabaseObject.Session.Commit();
                }
                catch (Exception globalError)
                {
                    DatabaseObject.Session.Rollback();
                    rowNumber = 0;
                    CommonTraceLog.GeneralLog.TraceError("Exception while update TWNH_EXHH (update RQ table):", globalError);
                    throw globalError;
                }
            }
            return rowNumber;
        }

        /// <summary>
        /// Clears lexrq_ding on every line, with no channel or service filter, releasing all lines
        /// taken by GetExportRequestToMoveToHistory so lines left taken by an interrupted run are
        /// offered for history again.
        /// </summary>
        public bool CleanExportRequestToHistoryInProcess()
        {
            CommonTraceLog.GeneralLog.TraceVerbose("CleanExportRequestInProcessByServiceIdentifier start");
            bool value = false;
            using (DatabaseObject.Session.DoOpen())
            {
                DataObjects.ParameterCollection pc = null;
                string updateCommand = "UPDATE twnh_exhh exhhupd " +
                        "  SET lexrq_ding = NULL " +
                        "  WHERE lexrq_ding IS NOT NULL ";
                DatabaseObject.Session.BeginTransaction();
                try
                {
                    DatabaseObject.Session.ExecuteCommand(updateCommand, pc);
                    value = true;
                    DatabaseObject.Session.Commit();
                }
                catch (Exception err)
                {
                    DatabaseObject.Session.Rollback();
                    CommonTraceLog.GeneralLog.TraceError("Error in CleanExportRequestInProcessByServiceIdentifier: ", err);
                    throw err;
                }
            }
            CommonTraceLog.GeneralLog.TraceVerbose("CleanExportRequestInProcessByServiceIdentifier end");
            return value;
        }

        /// <summary>
        /// Clears exhh_ding, set by GetExportRequestToProcess2, on lines of hotel channels served
        /// by the given service, or of channels with no service when the identifier is null or
        /// empty, so those lines can be picked again. Returns true once committed; failures are
        /// logged and rethrown.
        /// </summary>
        public bool CleanExportRequestInProcessByServiceIdentifier(string serviceIdentifier) {
            CommonTraceLog.GeneralLog.TraceVerbose("CleanExportRequestInProcessByServiceIdentifier start");
            bool value = false;
            using(DatabaseObject.Session.DoOpen()) {
                DataObjects.ParameterCollection pc = null;
                // The EXISTS subquery reaches twnh_svhhex through an outer join, the same service
                // filter GetExportPriorityHotelChannelRequestByServiceIdentifier applies when
                // listing pending work.
                string updateCommand = "UPDATE twnh_exhh exhhupd " +
                        "  SET exhh_ding = NULL " +
                        "  WHERE EXHHUPD.EXHH_DING IS NOT NULL " +
                        "       AND EXISTS " +
                        "              (SELECT 1 FROM twnh_exhh exhh, twnh_exrq exrq, twnh_svhhex svhhex " +
                                                       "               WHERE     exrq.exrq_id = exhh.exrq_id " +
                        "                      AND exhh.echh_id = svhhex.echh_id(+) ";
                if(!String.IsNullOrEmpty(serviceIdentifier)) {
                    updateCommand += "                     AND svhhex.SERV_ID = :serv_id ";
                    pc = DataObjects.ParameterCollection.Set("serv_id", serviceIdentifier);
                }
                else
                    updateCommand += " and svhhex.SERV_ID IS NULL ";

                // Correlates the subquery with the updated row by exhh_id.
                updateCommand += "                                  AND exhhupd.exhh_id = EXHH.EXHH_ID)";
                DatabaseObject.Session.BeginTransaction();
                try {
                    DatabaseObject.Session.ExecuteCommand(updateCommand, pc);
                    value = true;
                    DatabaseObject.Session.Commit();
                }
                catch(Exception err) {
                    DatabaseObject.Session.Rollback();
                    CommonTraceLog.GeneralLog.TraceError("Error in CleanExportRequestInProcessByServiceIdentifier: ", err);
                    throw err;
                }
            }
            CommonTraceLog.GeneralLog.TraceVerbose("CleanExportRequestInProcessByServiceIdentifier end");
            return value;
        }

        /// <summary>
        /// Clears EXCO_DING on every confirmation, whatever its state, so confirmations taken by
        /// GetPendingChannelNotifications are offered again.
        /// </summary>
        public bool CleanPendingChannelNotificationInProcess() {
            CommonTraceLog.GeneralLog.TraceVerbose("CleanPendingChannelNotificationInProcess start");
            bool value = false;
            using(DatabaseObject.Session.DoOpen()) {
                DataObjects.ParameterCollection pc = null;
                string updateCommand = "UPDATE TWNH_EXCO excoupd " +
                        "  SET EXCO_DING = NULL " +
                        "  WHERE excoupd.EXCO_DING IS NOT NULL ";
                DatabaseObject.Session.BeginTransaction();
                try {
                    DatabaseObject.Session.ExecuteCommand(updateCommand, pc);
                    value = true;
                    DatabaseObject.Session.Commit();
                }
                catch(Exception err) {
                    DatabaseObject.Session.Rollback();
                    CommonTraceLog.GeneralLog.TraceError("Error in CleanPendingChannelNotificationInProcess: ", err);
                    throw err;
                }
            }
            CommonTraceLog.GeneralLog.TraceVerbose("CleanPendingChannelNotificationInProcess end");
            return value;
        }

        /// <summary>
        /// Purges archived rows older than each channel's expo_days in twnh_eclg; channels with
        /// expo_days of 0 or less keep their history. twnh_lexch rows go first because they are
        /// found by joining twnh_lexrq, which the second delete removes.
        /// </summary>
        public void ClearExportHistoryByDate(DateTime dateTimeNow)
        {
            using (DatabaseObject.Session.DoOpen())
            {
                DatabaseObject.Session.BeginTransaction();
                try
                {
                    // Age is the whole number of days between midnight of dateTimeNow and
                    // exrq_call: with expo_days 30, a call 31 days before at 15:00 gives 30.375,
                    // truncated to 30, and is kept; 32 days before at 15:00 gives 31 and is
                    // deleted.
                    string deleteCommand = "delete from twnh_lexrq where lexrq_id in (" +
                    "     select lexrq1.lexrq_id " +
                    "     from twnh_lexrq lexrq1, twnh_eclg eclg1 " +
                    "     where lexrq1.echh_id = eclg1.echh_id " +
                    "     and trunc(:actualDate - lexrq1.exrq_call) > eclg1.expo_days " +
                    "     and eclg1.expo_days > 0 " +
                    "      )";

                    string deleteCommand2 = " delete from twnh_lexch where lexch_id in (select lexch1.lexch_id " +
                    "     from twnh_lexrq lexrq1, twnh_eclg eclg1, twnh_lexch lexch1 " +
                    "     where lexrq1.echh_id = eclg1.echh_id " +
                    "     and lexch1.echh_id = eclg1.echh_id " +
                    "     and lexch1.exhh_id = lexrq1.exhh_id" +
                    "    and trunc(:actualDate - lexrq1.exrq_call) > eclg1.expo_days " +
                    "     and eclg1.expo_days > 0 " +
                    "     )  ";
                    DatabaseObject.Session.ExecuteCommand(deleteCommand2, DataObjects.ParameterCollection.Set("actualDate", dateTimeNow.Date));
                    DatabaseObject.Session.ExecuteCommand(deleteCommand, DataObjects.ParameterCollection.Set("actualDate", dateTimeNow.Date));
                    DatabaseObject.Session.Commit();
                }
                catch (Exception err)
                {
                    DatabaseObject.Session.Rollback();
                    CommonTraceLog.GeneralLog.TraceError("Exception while pass export request to history", err);
                    throw err;
                }
            }
        }
        #region PMS data
        /// <summary>
        /// Lists hotel channels with history-ready lines not yet taken, oldest exhh_done first,
        /// limited to the given count. Lines of standalone requests qualify at once, lines of a
        /// synchronization request only after it is closed (exsy_stat not 0 and exsy_done set). A
        /// count of 0 or less returns an empty list without querying.
        /// </summary>
        public List<Guid> GetHotelChannelsMoveExportToHistory(int hotelChannelCountOnExportRequestToHistory)
        {
            CommonTraceLog.GeneralLog.TraceVerbose("GetHotelChannelsMoveExportToHistory start");
            List<Guid> hotelChannelIdList = new List<Guid>();
            using (DatabaseObject.Session.DoOpen())
            {
                try
                {
                    // One row per channel with its earliest finishing time; UNION ALL keeps
                    // duplicates, which the GROUP BY folds.
                    string selectCommand = "SELECT echh_id, MIN (exhh_done) done " +
                     "     FROM (" +
                     "     select exhh.echh_id, EXHH.EXHH_DONE " +
                     "             from twnh_exrq exrq, twnh_exhh exhh " +
                     "             where exrq.exrq_id = exhh.exrq_id " +
                     "              and exrq.exsy_id is null " +
                     "             and " + _whereToHistory + @"
                           and  exhh.lexrq_ding is null
                         union all " +
                     "         select exhh.echh_id, EXHH.EXHH_DONE " +
                     "             from twnh_exrq exrq, twnh_exhh exhh, twnh_exsy exsy " +
                     "             where exrq.exrq_id = exhh.exrq_id and exrq.exsy_id = exsy.exsy_id " +
                     "             and exsy.exsy_stat <> 0 and exsy.exsy_done is not null" +
                     "            and " + _whereToHistory + @"
                           and  exhh.lexrq_ding is null 
                             )" +
                     "             GROUP BY echh_id " +
                     " ORDER BY done ASC " ;

                    CommonTraceLog.GeneralLog.TraceVerbose("hotelChannelCountOnExportRequestToHistory =  " + hotelChannelCountOnExportRequestToHistory.ToString());

                    // ROWNUM is applied in an outer query so the limit takes the first channels
                    // after sorting, not before.
                    if (hotelChannelCountOnExportRequestToHistory > 0)
                    {
                        selectCommand =
                                    "select * from ( " +
                                    selectCommand +
                                    " ) where rownum <= " + hotelChannelCountOnExportRequestToHistory.ToString();

                        CommonTraceLog.GeneralLog.TraceVerbose("selectCommand =  " + selectCommand);

                        foreach (System.Data.IDataRecord r in Session.BrowseData(selectCommand))
                        {
                            hotelChannelIdList.Add(new Guid((byte[])r.GetValue(0)));
                        }
                    }
                    CommonTraceLog.GeneralLog.TraceVerbose("hotelChannelIdList.count =  " + hotelChannelIdList.Count.ToString());
                }
                catch (Exception err)
                {
                    CommonTraceLog.GeneralLog.TraceError("Exception while reading twnh_exrq: ", err);
                    hotelChannelIdList.Clear();
                    throw err;
                }
            }
            CommonTraceLog.GeneralLog.TraceVerbose("GetHotelChannelsMoveExportToHistory end");
            return hotelChannelIdList;
        }

        /// <summary>
        /// Lists hotel channels with lines in the given status, neither done nor taken, restricted
        /// to the service's channels or to channels without a service. For synchronization work the
        /// channel with the newest request comes first, for standalone work the one with the
        /// oldest, the same orders GetExportRequestToProcess2 uses to pick a line within a channel.
        /// </summary>
        public List<Guid> GetExportPriorityHotelChannelRequestByServiceIdentifier(EExportRequestStatus status, string serviceIdentifier, bool isSynchronize) {
            CommonTraceLog.GeneralLog.TraceVerbose("GetExportPriorityHotelChannelRequestByServiceIdentifier start");
            List<Guid> hotelChannelIdList = new List<Guid>();
            using(DatabaseObject.Session.DoOpen()) {
                try {
                    string selectCommand = String.Empty;
                    string appendCommand = String.Empty;
                    string filterCommand = " where EXRQ.EXRQ_ID = exhh.exrq_id and " +
                           "  (exhh_done IS NULL AND exhh_ding IS NULL and " +
                            "    exhh_stat = :exhh_stat) ";
                    if(isSynchronize) {
                        selectCommand = selectCommand + "select exhh.echh_id, max(exrq_call) calltime ";
                        selectCommand = selectCommand + " from twnh_exrq exrq, twnh_exhh exhh ";
                        filterCommand = filterCommand + "      and exrq.exsy_id is not null";                        
                        appendCommand = appendCommand + "       group by exhh.echh_id " +
                            "        ORDER BY calltime desc " +
                            "  ";
                    }
                    else {
                        selectCommand = selectCommand + "select exhh.echh_id, min(exrq_call) calltime ";
                        selectCommand = selectCommand + " from twnh_exrq exrq, twnh_exhh exhh ";
                        filterCommand = filterCommand + "      and exrq.exsy_id is null";
                        appendCommand = appendCommand + "       group by exhh.echh_id " +
                            "        ORDER BY calltime asc " +
                            "  ";
                    }
                    // Outer join so channels without a twnh_svhhex row still appear and match the
                    // SERV_ID IS NULL branch.
                    filterCommand = filterCommand + " AND exhh.echh_id = svhhex.echh_id(+) ";
                    DataObjects.ParameterCollection pc = DataObjects.ParameterCollection.Set("exhh_stat", (int)status);
                    if(!String.IsNullOrEmpty(serviceIdentifier)) {
                        filterCommand += " and svhhex.SERV_ID = :serv_id";
                        pc.Add("serv_id", serviceIdentifier);
                    }
                    else {
                        filterCommand += " and svhhex.SERV_ID IS NULL";
                    }
                    // The service table is appended to the FROM list here, after the select text
                    // built above.
                    string commandqqqqq = selectCommand + ", twnh_svhhex svhhex" + filterCommand + appendCommand;
                    CommonTraceLog.GeneralLog.TraceVerbose("command: " + commandqqqqq);

                    foreach (System.Data.IDataRecord r in Session.BrowseData(commandqqqqq, pc))
                    {
                        hotelChannelIdList.Add(new Guid((byte[])r.GetValue(0)));
                    }
                }
                catch(Exception err) {
                    CommonTraceLog.GeneralLog.TraceError("Exception while reading twnh_exrq: ", err);
                    hotelChannelIdList.Clear();
                    throw err;
                }
            }
            CommonTraceLog.GeneralLog.TraceVerbose("GetExportPriorityHotelChannelRequestByServiceIdentifier end");
            return hotelChannelIdList;
        }

        /// <summary>
        /// Expands one detail row of an export line into the channel's mapping rows in twnh_ecrtp
        /// that apply to the element type. With a section or service code, availability gets the
        /// channel's exported sections and services from twnh_ecsv and every other type gets an
        /// empty list. Without them each code must match exactly and each empty code requires a
        /// null column, so a row with only room type R matches mappings with room R and all other
        /// codes null.
        /// </summary>
        private List<PMSData> GetDataExdd(Guid hotelChannelId, EExportElementType exportType, PMSData pmsDataOrg) {
            string masterCommand = "select distinct ecrtp.newh_enti, " +
                                          "ecrtp.newh_oper, " +
                                          "ecrtp.newh_rate, " +
                                          "ecrtp.newh_pack, " +
                                          "ecrtp.newh_allo, " +
                                          "ecrtp.newh_roty, " +
                                          "ecrtp.newh_mope, " +
                                          "ecrtp.newh_agen, " +
                                          "ecrtp.newh_divi, ";
            // For prices the offset comes from the linked twnh_echs row when present and non-null,
            // otherwise from the channel's echh_offs; the other types select nulls in the same
            // places so every column index read below stays the same (offset at 9, limits at 10 to
            // 16, names at 21 to 28).
            if(exportType == EExportElementType.Prices) {
                masterCommand += " case " +
                                 "    when ecrtp.echs_id is null then echh.echh_offs " +
                                 "    else  " +
                                 "       case  " +
                                 "          when echs.echs_offs is null then echh.echh_offs  " +
                                 "          else echs.echs_offs " +
                                 "       end " +
                                 "    end offs, ";

                masterCommand += "ecrtp.echn_mina, ecrtp.echn_minc, ecrtp.echn_maxa, ecrtp.echn_maxc, ecrtp.echn_exta, ecrtp.echn_extc, ecrtp.echn_rpty, ";
            }
            else {
                masterCommand += " null offs, ";
                masterCommand += "null echn_mina, null echn_minc, null echn_maxa, null echn_maxc, null echn_exta, null echn_extc, null echn_rpty,";
            }
            masterCommand += @" ecrtp.ecrtp_rese, " +
                "   ecrtp.ecrtp_avail, " +
                "   ecrtp.ecrtp_exre, " +
                "   ecrtp.ecrtp_pric," +
                " ecrtp.newh_enna, ecrtp.newh_agna, ecrtp.newh_opna, ecrtp.newh_alna, ecrtp.newh_rana, ecrtp.newh_pkna, ecrtp.newh_rona, ecrtp.newh_dina ";
            masterCommand += " from twnh_ecrtp ecrtp, twnh_echh echh, twnh_echs echs " +
                            " where echh.echh_id = ecrtp.echh_id and ecrtp.echs_id = echs.echs_id(+) " +
                            " and ecrtp.echh_id = :echh_id ";
            // Only mappings enabled for the type are returned: ecrtp_avail for availability,
            // ecrtp_pric for prices and ecrtp_exre for every other type.
            if(exportType == EExportElementType.Availability)
                masterCommand += "and ecrtp_avail = '1' ";
            else {
                if(exportType == EExportElementType.Prices)
                    masterCommand += "and ecrtp_pric = '1' ";
                else
                    masterCommand += "and ecrtp_exre = '1' ";
            }
            List<PMSData> pmsdataList = new List<PMSData>();
            // Section or service codes take this branch even for prices or restrictions, which
            // then return an empty list.
            if(!String.IsNullOrEmpty(pmsDataOrg.SectionCode) || !String.IsNullOrEmpty(pmsDataOrg.ServiceCode)) {
                string selectCommand = "select newh_ecse, newh_ecsv, NEWH_SENA, NEWH_SVNA from twnh_ecsv where echh_id = :echh_id and ecsv_expo = '1' ";
                if(exportType == EExportElementType.Availability) {
                    foreach(System.Data.IDataRecord rs in DatabaseObject.Session.BrowseData(selectCommand, DataObjects.ParameterCollection.Set("echh_id", hotelChannelId.ToByteArray()))) {
                        PMSData pmsData = new PMSData() {
                            SectionCode = (rs.GetValue(0) == DBNull.Value ? null : rs.GetString(0)),
                            ServiceCode = (rs.GetValue(1) == DBNull.Value ? null : rs.GetString(1)),
                            SectionName = (rs.GetValue(2) == DBNull.Value ? null : rs.GetString(2)),
                            ServiceName = (rs.GetValue(3) == DBNull.Value ? null : rs.GetString(3)), 
                            OffShorePricesWhenApply = null
                        };
                        pmsdataList.Add(pmsData);
                    }
                }
            }
            else {
                DataObjects.ParameterCollection pc = DataObjects.ParameterCollection.Set("echh_id", hotelChannelId.ToByteArray());
                //filter needed
                masterCommand += (!String.IsNullOrEmpty(pmsDataOrg.EntityCode) ? " and ecrtp.newh_enti = :pms_enti " : " and ecrtp.newh_enti is null ");
                masterCommand += (!String.IsNullOrEmpty(pmsDataOrg.AgencyCode) ? " and ecrtp.newh_agen = :pms_agen " : " and ecrtp.newh_agen is null ");
                masterCommand += (!String.IsNullOrEmpty(pmsDataOrg.OperatorCode) ? " and ecrtp.newh_oper = :pms_oper " : " and ecrtp.newh_oper is null ");
                masterCommand += (!String.IsNullOrEmpty(pmsDataOrg.PriceRateCode) ? "and ecrtp.newh_rate = :pms_rate " : " and ecrtp.newh_rate is null ");
                masterCommand += (!String.IsNullOrEmpty(pmsDataOrg.PackageCode) ? " and ecrtp.newh_pack = :pms_pack " : " and ecrtp.newh_pack is null ");
                masterCommand += (!String.IsNullOrEmpty(pmsDataOrg.AllotmentCode) ? " and ecrtp.newh_allo = :pms_allo " : " and ecrtp.newh_allo is null ");
                masterCommand += (!String.IsNullOrEmpty(pmsDataOrg.VirtualAvailabilityProjectionCode) ? " and ecrtp.newh_divi = :pms_divi " : " and ecrtp.newh_divi is null ");
                masterCommand += (!String.IsNullOrEmpty(pmsDataOrg.RoomTypeCode) ? " and ecrtp.newh_roty = :pms_room " : " and ecrtp.newh_roty is null ");
                masterCommand += (!String.IsNullOrEmpty(pmsDataOrg.RatePlan) ? " and ecrtp.newh_mope = :pms_mope " : " and ecrtp.newh_mope is null ");
                if(!String.IsNullOrEmpty(pmsDataOrg.EntityCode))
                    pc.Add("pms_enti", pmsDataOrg.EntityCode);
                if(!String.IsNullOrEmpty(pmsDataOrg.AgencyCode))
                    pc.Add("pms_agen", pmsDataOrg.AgencyCode);
                if(!String.IsNullOrEmpty(pmsDataOrg.OperatorCode))
                    pc.Add("pms_oper", pmsDataOrg.OperatorCode);
                if(!String.IsNullOrEmpty(pmsDataOrg.PriceRateCode))
                    pc.Add("pms_rate", pmsDataOrg.PriceRateCode);
                if(!String.IsNullOrEmpty(pmsDataOrg.PackageCode))
                    pc.Add("pms_pack", pmsDataOrg.PackageCode);
                if(!String.IsNullOrEmpty(pmsDataOrg.AllotmentCode))
                    pc.Add("pms_allo", pmsDataOrg.AllotmentCode);
                if(!String.IsNullOrEmpty(pmsDataOrg.VirtualAvailabilityProjectionCode))
                    pc.Add("pms_divi", pmsDataOrg.VirtualAvailabilityProjectionCode);
                if(!String.IsNullOrEmpty(pmsDataOrg.RoomTypeCode))
                    pc.Add("pms_room", pmsDataOrg.RoomTypeCode);
                if(!String.IsNullOrEmpty(pmsDataOrg.RatePlan))
                    pc.Add("pms_mope", pmsDataOrg.RatePlan);

                // DISTINCT folds repeated mappings. An offset of "1" reads as true and any other
                // non-null value as false; limits are read as integers and ERatePriceType from a
                // decimal.
                foreach(System.Data.IDataRecord rs in DatabaseObject.Session.BrowseData(masterCommand, pc)) {
                    PMSData pmsData = new PMSData() {
                        EntityCode = (rs.GetValue(0) == DBNull.Value ? null : rs.GetString(0)),
                        EntityName = (rs.GetValue(21) == DBNull.Value ? null : rs.GetString(21)),
                        AgencyCode = (rs.GetValue(7) == DBNull.Value ? null : rs.GetString(7)),
                        AgencyName = (rs.GetValue(22) == DBNull.Value ? null : rs.GetString(22)),
                        OperatorCode = (rs.GetValue(1) == DBNull.Value ? null : rs.GetString(1)),
                        OperatorName = (rs.GetValue(23) == DBNull.Value ? null : rs.GetString(23)),
                        AllotmentCode = (rs.GetValue(4) == DBNull.Value ? null : rs.GetString(4)),
                        AllotmentName = (rs.GetValue(24) == DBNull.Value ? null : rs.GetString(24)),
                        PriceRateCode = (rs.GetValue(2) == DBNull.Value ? null : rs.GetString(2)),
                        PriceRateName = (rs.GetValue(25) == DBNull.Value ? null : rs.GetString(25)),
                        PackageCode = (rs.GetValue(3) == DBNull.Value ? null : rs.GetString(3)),
                        PackageName = (rs.GetValue(26) == DBNull.Value ? null : rs.GetString(26)),
                        RoomTypeCode = (rs.GetValue(5) == DBNull.Value ? null : rs.GetString(5)),
                        RoomTypeName = (rs.GetValue(27) == DBNull.Value ? null : rs.GetString(27)),
                        RatePlan = (rs.GetValue(6) == DBNull.Value ? null : rs.GetString(6)),
                        OffShorePricesWhenApply = (rs.GetValue(9) == DBNull.Value ? (Nullable<bool>)null : rs.GetString(9) == "1" ? true : false),
                        VirtualAvailabilityProjectionCode = (rs.GetValue(8) == DBNull.Value ? null : rs.GetString(8)),
                        VirtualAvailabilityProjectionName = (rs.GetValue(28) == DBNull.Value ? null : rs.GetString(28)),
                        MinAdults = (rs.GetValue(10) == DBNull.Value ? (Nullable<int>)null : rs.GetInt32(10)),
                        MinChilds = (rs.GetValue(11) == DBNull.Value ? (Nullable<int>)null : rs.GetInt32(11)),
                        MaxAdults = (rs.GetValue(12) == DBNull.Value ? (Nullable<int>)null : rs.GetInt32(12)),
                        MaxChilds = (rs.GetValue(13) == DBNull.Value ? (Nullable<int>)null : rs.GetInt32(13)),
                        ExtraAdults = (rs.GetValue(14) == DBNull.Value ? (Nullable<bool>)null : rs.GetString(14) == "1"),
                        ExtraChilds = (rs.GetValue(15) == DBNull.Value ? (Nullable<bool>)null : rs.GetString(15) == "1"),
                        ChannelRatePriceType = (rs.GetValue(16) == DBNull.Value ? (Nullable<ERatePriceType>)null : (ERatePriceType)rs.GetDecimal(16)) 
                    };
                    pmsdataList.Add(pmsData);
                }
            }
            return pmsdataList;
        }


        /// <summary>
        /// Takes for history the one export request of the channel whose eligible line finished
        /// earliest, gathers all its eligible lines not yet taken, and stamps them with lexrq_ding
        /// = dateTimeNow so other runs skip them. Returns null when the channel has nothing
        /// eligible; ProcessRequestToHistory then archives the returned lines.
        /// </summary>
        public MoveExportRequestInProcess GetExportRequestToMoveToHistory(DateTime dateTimeNow , Guid hotelChannelId)
        {
            MoveExportRequestInProcess exportRequestInProcess = null;
            using (DatabaseObject.Session.DoOpen())
            {
                try {
                    string selectCommand = string.Empty;
                    selectCommand += "select * from (";
                     // Same two sources as GetHotelChannelsMoveExportToHistory but for one
                     // channel; ordering by exhh_done before ROWNUM = 1 returns the request owning
                     // the oldest finished line.
                     selectCommand +=  " select * from ( " +
                     "      select exrq.exrq_id, exhh.echh_id, EXHH.EXHH_DONE, null exsy_id, exrq.exrq_call " +
                     "     from twnh_exrq exrq, twnh_exhh exhh " +
                     "     where exrq.exrq_id = exhh.exrq_id and exhh.echh_id = :echh_id " +
                     "     and exrq.exsy_id is null " +
                     "     and " + _whereToHistory + @"
                           and  exhh.lexrq_ding is null 
                     union all " +
                     " select exrq.exrq_id, exhh.echh_id, EXHH.EXHH_DONE, exrq.exsy_id, exrq.exrq_call " +
                     "     from twnh_exrq exrq, twnh_exhh exhh, twnh_exsy exsy " +
                     "     where exrq.exrq_id = exhh.exrq_id and exrq.exsy_id = exsy.exsy_id and exhh.echh_id = :echh_id " +
                     "     and exsy.exsy_stat <> 0 and exsy.exsy_done is not null" +
                     "     and " + _whereToHistory + @"
                           and  exhh.lexrq_ding is null ) " +
                     " order by exhh_done ) " +
                     " where rownum = 1 ";
                    // Lines of the request that are still open or already taken are not returned;
                    // the request row itself stays until ProcessRequestToHistory finds it has no
                    // lines left.
                    string selectCommand2 = @" select exhh.exhh_id from twnh_exhh exhh " +
                     @"  where  exhh.exrq_id = :exrq_id 
                           and " + _whereToHistory + @"
                           and  exhh.lexrq_ding is null ";
                    // At most one row comes back, so at most one request is built.
                    foreach(System.Data.IDataRecord r in DatabaseObject.Session.BrowseData(selectCommand, DataObjects.ParameterCollection.Set("echh_id", hotelChannelId.ToByteArray()))) {
                        CommonTraceLog.GeneralLog.TraceVerbose("buscar datos relacionados con ese pedido de exportacion");
                        MoveExportRequestInProcess exportRequestToHistoryInProcess = new MoveExportRequestInProcess();
                        exportRequestToHistoryInProcess.ExportRequestId = new Guid((byte[])r.GetValue(0));
                        exportRequestToHistoryInProcess.HotelChannelRelationCode = new Guid((byte[])r.GetValue(1));
                        exportRequestToHistoryInProcess.SynchronizeId = (r.GetValue(3) != DBNull.Value ? (Nullable<Guid>)new Guid((byte[])r.GetValue(3)) : (Nullable<Guid>)null);
                        exportRequestToHistoryInProcess.ExportRequestCall = r.GetDateTime(4);
                        exportRequestInProcess = exportRequestToHistoryInProcess;
                        foreach (System.Data.IDataRecord r1 in DatabaseObject.Session.BrowseData(selectCommand2, DataObjects.ParameterCollection.Set("exrq_id", exportRequestInProcess.ExportRequestId.ToByteArray())))
                        {
                            exportRequestInProcess.DataRequestIncluded.Add(new Guid((byte[])r1.GetValue(0)));
                        }
                    }
                    // The stamp is written in its own transaction after the reads, and only for
                    // the lines collected.
                    if (exportRequestInProcess != null)
                    {
                        CommonTraceLog.GeneralLog.TraceVerbose("voy a marcar este registro como q se está tratando");
                        string insertCommand2 = "UPDATE twnh_exhh SET lexrq_ding = :lexrq_ding where exhh_id = :exhh_id ";
                        DatabaseObject.Session.BeginTransaction();
                        try
                        {
                            foreach (var dataRequestIncludedId in exportRequestInProcess.DataRequestIncluded)
                            {
                                DatabaseObject.Session.ExecuteCommand(insertCommand2, DataObjects.ParameterCollection.Set("lexrq_ding", dateTimeNow).Add("exhh_id", dataRequestIncludedId.ToByteArray()));
                            }
                            DatabaseObject.Session.Commit();
                        }
                        catch (Exception globalError)
                        {
                            DatabaseObject.Session.Rollback();
                            throw globalError;
                        }
                    }
                }catch(Exception err) {
                    exportRequestInProcess = null;
                    CommonTraceLog.GeneralLog.TraceError("Exception while reading TWNH_EXRQ: ", err);
                    throw err;
                }
            }
            return exportRequestInProcess;
        }

        /// <summary>
        /// Archives and removes the lines taken by GetExportRequestToMoveToHistory in one
        /// transaction: each line with its details is copied to TWNH_LEXRQ when the days rule
        /// allows, then its twnh_exdd rows and the line are deleted; the export request and its
        /// synchronization request are deleted once nothing refers to them; finally the export
        /// processes linked to the first line are copied to TWNH_LEXCH under the same rule and
        /// deleted with their confirmations.
        /// </summary>
        public void ProcessRequestToHistory(MoveExportRequestInProcess exportRequestToHistoryInProcess, Nullable<int> logExportDays)
        {
            DateTime actualTime = DateTime.Now;
            using (DatabaseObject.Session.DoOpen())
            {
                DatabaseObject.Session.BeginTransaction();
                try
                {
                    // One history row per detail row: the join to twnh_exdd is an inner join, so a
                    // line without detail rows is not copied; the synchronization columns come
                    // through an outer join and are null for standalone requests.
                    string selectCommand = "insert into TWNH_LEXRQ (lexrq_id, exsy_id, echh_id, exsy_call, "+
                " exsy_pmsi, "+
		        " exsy_done, exsy_ding, exsy_stat,"+
		        "  exsy_from, exsy_to, exrq_id, hote_id,"+
		        " exrq_call, exrq_pmsi, exrq_from, exrq_to,"+
		        " exhh_id, exhh_type, exhh_ding, exhh_done,"+
		        " exhh_stat, exhh_from, exhh_to, pms_info, "+
		        "  pms_conf, exsy_updt, exdd_id, pms_enti,"+
		        "  pms_enna, pms_oper, pms_opna, pms_rate," +
                " pms_rana , pms_pack, pms_pkna, pms_allo,"+
		        " pms_alna, pms_room, pms_rona, pms_mope, "+
		        " pms_secc, pms_sena, pms_serv, pms_svna, pms_agen, pms_agna)"+
		        " select sys_guid(), exsy.exsy_id, exhh.echh_id, exsy.exsy_call, "+
		        " exsy.exsy_pmsi, "+
		        " exsy.exsy_done, exsy.exsy_ding, exsy.exsy_stat, " +
                @"  exsy.exsy_from, exsy.exsy_to, exrq.exrq_id, exrq.hote_id, " +
		        " exrq.exrq_call, exrq.exrq_pmsi, trunc(exrq.exrq_from) exrq_from, trunc(exrq.exrq_to) exrq_to, " +
		        " exhh.exhh_id, exhh.exhh_type, exhh.exhh_ding, exhh.exhh_done, " +
		        " exhh.exhh_stat, exhh.exhh_from, exhh.exhh_to, exhh.pms_info, " +
		        "  exhh.pms_conf, exhh.exsy_updt,exdd.exdd_id, exdd.pms_enti, " +
		        "  exdd.pms_enna, exdd.pms_oper, exdd.pms_opna, exdd.pms_rate, " +
                " exdd.pms_rana , exdd.pms_pack, exdd.pms_pkna, exdd.pms_allo, " +
		        " exdd.pms_alna, exdd.pms_room, exdd.pms_rona, exdd.pms_mope, " +
		        " exdd.pms_secc, exdd.pms_sena, exdd.pms_serv, exdd.pms_svna,  " +
		        "  exdd.pms_agen, exdd.pms_agna " +
		        " from twnh_exsy exsy, twnh_exrq exrq, twnh_exhh exhh, twnh_exdd exdd " +
                " where exdd.exhh_id = exhh.exhh_id " +
                " and exhh.exrq_id = exrq.exrq_id and exrq.exsy_id = exsy.exsy_id(+) "+
		        " and exhh.exhh_id = :exhh_id";
                    // Delete order below is details, then the line, then the request and
                    // synchronization rows only once empty.
                    string deleteCommand = "delete from twnh_exdd where exhh_id = :exhh_id";
                    string deleteCommand1 = "delete from twnh_exhh where exhh_id = :exhh_id";
                    string selectCommand3 = "select count(1) from twnh_exhh where exrq_id = :exrq_id";
                    string deleteCommand2 = "delete from twnh_exrq where exrq_id = :exrq_id";
                    string selectCommand2 = "select count(1) from twnh_exrq where exsy_id = :exsy_id";
                    string deleteCommand3 = "delete from twnh_exsy where exsy_id = :exsy_id";
                    decimal count = 0;

                    // Only export processes with exch_stat other than 0 are archived and deleted.
                    string selectCommand4 = "select EXSH.EXCH_ID from twnh_exsh exsh, twnh_exch exch where EXSH.EXCH_ID = exch.exch_id and EXCH.EXCH_STAT <> 0 " +
                                            "and exsh.exhh_id = :exhh_id ";

                    string backUpIdentifier = "INSERT INTO TWNH_LEXCH (LEXCH_ID, EXCH_ID, EXCH_DUTC, " +
                            "  EXCH_STAT, EXCH_AVAIL, AVAIL_FROM, " +
                            "  AVAIL_TO, EXCH_REST, REST_FROM, " +
                            "  REST_TO, EXCH_PRIC, PRIC_FROM, " +
                            "  PRIC_TO, ECHH_ID, EXMG_ID, " +
                            "  CHMG_IDEN, EXMG_DUTC, EXMG_STAT, " +
                            "  EXSH_ID, EXHH_ID, EXCO_ID, " +
                            "  EXCO_DUTC, EXCO_CHST, EXCO_STAT, " +
                            "  EXCO_CHER) " +
                            "  SELECT SYS_GUID () lexch_id,  " +
                            "       exch.exch_id, exch_dutc, exch_stat,  " +
                            "       exch_avail, avail_from, " +
                            "       avail_to,  " +
                            "       exch_rest,   rest_from,  " +
                            "       rest_to, " +
                            "       exch_pric,  pric_from,  " +
                            "       pric_to, " +
                            "       echh_id, exmg_id, exmg.chmg_iden, " +
                            "       exmg_dutc,  exmg_stat,  exsh_id, " +
                            "       exhh_id, exco_id, exco_dutc, " +
                            "       exco_chst, exco_stat, exco_cher " +
                            "  FROM twnh_exsh exsh, twnh_exch exch, " +
                            " twnh_exmg exmg, twnh_exco exco " +
                            " WHERE " +
                            "    exsh.exch_id = exch.exch_id " +
                            "       AND exmg.exch_id = exch.exch_id " +
                            "       AND exmg.chmg_iden = exco.chmg_iden(+) " +
                            "       AND exch.exch_id = :exch_id " +
                            "       AND exch.exch_stat <> 0 ";

                    string backUpIdentifier2 = "delete from twnh_exco where chmg_iden in (select chmg_iden from twnh_exmg exmg where exmg.exch_id = :exch_id)";
                    string backUpIdentifier3 = "delete from twnh_exch where exch_id = :exch_id";

                    //incluir en historico peticiones logradas
                    foreach (Guid dataRequestIncludedId in exportRequestToHistoryInProcess.DataRequestIncluded)
                    {
                        //voy a mirar que no pase dias con el tema de log
                        if (logExportDays == null || (logExportDays != null && logExportDays.Value > 0 && exportRequestToHistoryInProcess.ExportRequestCall.Date >= actualTime.Date.AddDays(logExportDays.Value * -1)))
                        {
                            // Copying depends only on the request's call date: with logExportDays
                            // null every line is copied; with 7 and today the 20th, a call on the
                            // 13th or later is copied and one on the 12th is not; 0 or less copies
                            // nothing. The deletes below run in every case.
                            DatabaseObject.Session.ExecuteCommand(selectCommand, DataObjects.ParameterCollection.Set("exhh_id", dataRequestIncludedId.ToByteArray()));
                        }
                        // Details are deleted before the line they reference, after the copy has
                        // read them.
                        DatabaseObject.Session.ExecuteCommand(deleteCommand, DataObjects.ParameterCollection.Set("exhh_id", dataRequestIncludedId.ToByteArray()));
                        DatabaseObject.Session.ExecuteCommand(deleteCommand1, DataObjects.ParameterCollection.Set("exhh_id", dataRequestIncludedId.ToByteArray()));
                    }
                    // count(1) comes back as a decimal, hence the cast; the request is deleted
                    // only when no line still refers to it.
                    count = (decimal)DatabaseObject.Session.GetValue(selectCommand3, DataObjects.ParameterCollection.Set("exrq_id", exportRequestToHistoryInProcess.ExportRequestId.ToByteArray()));
                    if (count == 0)
                        DatabaseObject.Session.ExecuteCommand(deleteCommand2, DataObjects.ParameterCollection.Set("exrq_id", exportRequestToHistoryInProcess.ExportRequestId.ToByteArray()));
                    // The synchronization request goes only after its last export request is gone.
                    if (exportRequestToHistoryInProcess.SynchronizeId.HasValue)
                    {
                        count = (decimal)DatabaseObject.Session.GetValue(selectCommand2, DataObjects.ParameterCollection.Set("exsy_id", exportRequestToHistoryInProcess.SynchronizeId.Value.ToByteArray()));
                        if (count == 0)
                            DatabaseObject.Session.ExecuteCommand(deleteCommand3, DataObjects.ParameterCollection.Set("exsy_id", exportRequestToHistoryInProcess.SynchronizeId.Value.ToByteArray()));
                    }
                    if (exportRequestToHistoryInProcess.DataRequestIncluded != null && exportRequestToHistoryInProcess.DataRequestIncluded.Any())
                    {
                        // Processes are looked up from the first included line only, through
                        // twnh_exsh, which is not joined to twnh_exhh and so still answers after
                        // that line's deletion above.
                        foreach (System.Data.IDataRecord r in DatabaseObject.Session.BrowseData(selectCommand4, DataObjects.ParameterCollection.Set("exhh_id", exportRequestToHistoryInProcess.DataRequestIncluded.FirstOrDefault().ToByteArray())))
                        {
                            Guid exchId = new Guid((byte[])r.GetValue(0));
                            if (!logExportDays.HasValue || (logExportDays.HasValue && logExportDays.Value > 0 && exportRequestToHistoryInProcess.ExportRequestCall.Date >= actualTime.Date.AddDays(logExportDays.Value * -1)))
                            {
                                // The history copy joins every message of the process and, through
                                // an outer join on chmg_iden, its confirmation if any.
                                DatabaseObject.Session.ExecuteCommand(backUpIdentifier, DataObjects.ParameterCollection.Set("exch_id", exchId.ToByteArray()));
                            }
                            // Confirmations of the process's messages are deleted before the
                            // process row.
                            DatabaseObject.Session.ExecuteCommand(backUpIdentifier2, DataObjects.ParameterCollection.Set("exch_id", exchId.ToByteArray()));
                            DatabaseObject.Session.ExecuteCommand(backUpIdentifier3, DataObjects.ParameterCollection.Set("exch_id", exchId.ToByteArray()));
                        }
                    }
                    DatabaseObject.Session.Commit();
                }
                catch (Exception err)
                {
                    DatabaseObject.Session.Rollback();
                    CommonTraceLog.GeneralLog.TraceError("Exception while pass export request to history", err);
                    throw err;
                }
            }
        }

        /// <summary>
        /// Picks one pending export line and builds the work for it: the oldest (standalone) or
        /// newest (synchronization) line by request call time among lines in the given status that
        /// are neither done nor taken, optionally for one channel. All open lines of its request
        /// become DataRequests by type, with details expanded through GetDataExdd; open lines of
        /// other standalone requests whose types and details fit are added to DataRequestIncluded.
        /// Every gathered line is stamped with exhh_ding before returning; null means nothing was
        /// pending.
        /// </summary>
        public ExportRequestInProcess GetExportRequestToProcess2(DateTime dateTimeNow, EExportRequestStatus status, Guid hotelChannelId, bool isSynchronize) {
            ExportRequestInProcess exportRequestInProcess = null;
            using(DatabaseObject.Session.DoOpen()) {
                try {
                    string selectCommand = "SELECT exrq_id, exhh_id, echh_id, exrq_pmsi, exrq_from, exrq_to, exrq_mhis, exsy_id " +
                                                " FROM ( select exrq.exrq_id, exhh_id, echh_id, exrq_call, exrq_pmsi, trunc(exrq_from) exrq_from, trunc(exrq_to) exrq_to, exrq_mhis, exrq.exsy_id " +
                                                " from twnh_exrq exrq, twnh_exhh exhh " +
                                                "    where EXRQ.EXRQ_ID = exhh.exrq_id and " +
                                                "     (exhh_done IS NULL AND exhh_ding IS NULL and " +
                                                "        exhh_stat = :exhh_stat) ";
                    // Guid.Empty means any channel; the parameter is added below under the same
                    // test.
                    if(hotelChannelId != Guid.Empty)
                        selectCommand += " and echh_id= :echh_id ";
                    // Synchronization work takes the newest request first and standalone work the
                    // oldest.
                    if(isSynchronize) {
                        selectCommand += "      and exrq.exsy_id is not null";
                        selectCommand += " ORDER BY exrq_call desc ";
                    }
                    else {
                        selectCommand += "      and exrq.exsy_id is null";
                        selectCommand += " ORDER BY exrq_call asc ";
                    }
                    selectCommand += "          )  WHERE rownum = 1";

                    // Open lines of the picked request and channel in status 6 or 8, whatever
                    // status was passed in.
                    string selectCommand1 = "select exhh_id, exrq_id, echh_id, exhh_stat,exhh_type FROM twnh_exhh " +
                                    " WHERE exhh_done IS NULL AND exhh_ding IS NULL " +
                                    "       and ( exhh_stat = 6 or exhh_stat = 8) " +
                                    " and exrq_id = :exrq_id and echh_id = :echh_id";

                    string selectCommand2 = "select exdd_id, exhh_id, pms_enti, pms_oper, pms_rate, pms_pack, pms_allo, pms_room, pms_mope, pms_secc, pms_serv, pms_agen, pms_divi, "+
                        " PMS_ENNA, PMS_OPNA, PMS_RANA, PMS_PKNA, PMS_ALNA, PMS_RONA, PMS_SENA, PMS_SVNA, PMS_AGNA, PMS_DINA from twnh_exdd where exhh_id = :exhh_id ";

                    // Per open line of other standalone requests of the same channel, a 0/1 flag
                    // for each exhh_type from 0 to 11.
                    string commRelEx = @"    select exhh.exrq_id, exhh.echh_id, exhh.exhh_stat, 
         (case when (exhh_type = 0) then 1 else 0 end) disp, 
         (case when (exhh_type = 1) then 1 else 0 end) prec,
         (case when (exhh_type = 2) then 1 else 0 end) rest, 
           (CASE WHEN (exhh_type = 3) THEN 1 ELSE 0 END) mast, 
          (CASE WHEN (exhh_type = 4) THEN 1 ELSE 0 END) arrival, 
          (CASE WHEN (exhh_type = 5) THEN 1 ELSE 0 END) departure, 
          (CASE WHEN (exhh_type = 6) THEN 1 ELSE 0 END) stayMinLOS, 
          (CASE WHEN (exhh_type = 7) THEN 1 ELSE 0 END) stayMaxLOS, 
          (CASE WHEN (exhh_type = 8) THEN 1 ELSE 0 END) arrivalMinLOS, 
          (CASE WHEN (exhh_type = 9) THEN 1 ELSE 0 END) arrivalMaxLOS, 
          (CASE WHEN (exhh_type = 10) THEN 1 ELSE 0 END) departureMinLOS, 
          (CASE WHEN (exhh_type = 11) THEN 1 ELSE 0 END) departureMaxLOS 
     FROM twnh_exhh exhh, twnh_exrq exrq 
     WHERE exrq.exrq_id = exhh.exrq_id AND exhh_done IS NULL AND exhh_ding IS NULL  
     and ( exhh_stat = 6 or exhh_stat = 8) 
     and exhh.exrq_id <> :exrq_id and echh_id = :echh_id 
      and exrq.exsy_id is null";
                    // Inserted into the inner query when the picked request has both bounds: other
                    // requests then qualify only with both bounds set and their range inside the
                    // picked one.
                    string comm1000 = " and exrq.exrq_from is not null and " +
                                                        " trunc(exrq.exrq_from) >= :exrq_from " +
                                                        " and exrq.exrq_to is not null and trunc(exrq.exrq_to) <= :exrq_to ";
                    // Per other request, the twelve type counts are concatenated into elementtype,
                    // one character per type, so position k holds the number of open lines of type
                    // k-1.
                    string comm1000Ex = @" select twnh_exrq.exrq_id, notsolved.echh_id, trunc(exrq_from), trunc(exrq_to) from twnh_exrq,(
 select  exrq_id, echh_id, sum(disp)||sum(prec)||sum(rest) ||  SUM (mast) || SUM(arrival) || SUM(departure) || SUM(stayMinLOS) || SUM(stayMaxLOS) || SUM(arrivalMinLOS) ||  SUM(arrivalMaxLOS) || SUM(departureMinLOS) || SUM(departureMaxLOS) elementtype from (";
                    // Keeps a request only if elementtype has '1' at every position where the mask
                    // :findelementtype has '1': the left sum counts shared '1' positions and must
                    // equal the number of '1's in the mask. With mask "110000000000",
                    // "111000000000" matches (2 = 2) and "100000000000" does not (1 ≠ 2); a
                    // request with two open lines of a needed type shows '2' there and does not
                    // match.
                    string commRelEx2 = @"  ) 
 group by exrq_id, echh_id) notsolved
 where twnh_exrq.exrq_id = notsolved.exrq_id and (CASE
      WHEN (SUBSTR (elementtype, 1, 1) = '1' AND SUBSTR (:findelementtype, 1, 1) = '1')
         THEN
            1
      ELSE
         0
   END) + 
  (CASE
      WHEN (SUBSTR (elementtype, 2, 1) = '1' AND SUBSTR (:findelementtype, 2, 1) = '1')
         THEN
            1
      ELSE
         0
   END) +
  (CASE
      WHEN (SUBSTR (elementtype, 3, 1) = '1' AND SUBSTR (:findelementtype, 3, 1) = '1')
         THEN
            1
      ELSE
         0
   END) +
   (CASE
      WHEN (SUBSTR (elementtype, 4, 1) = '1' AND SUBSTR (:findelementtype, 4, 1) = '1')
         THEN
            1
      ELSE
         0
   END) +
   (CASE
      WHEN (SUBSTR (elementtype, 5, 1) = '1' AND SUBSTR (:findelementtype, 5, 1) = '1')
         THEN
            1
      ELSE
         0
   END) +
   (CASE
      WHEN (SUBSTR (elementtype, 6, 1) = '1' AND SUBSTR (:findelementtype, 6, 1) = '1')
         THEN
            1
      ELSE
         0
   END) +
   (CASE
      WHEN (SUBSTR (elementtype, 7, 1) = '1' AND SUBSTR (:findelementtype, 7, 1) = '1')
         THEN
            1
      ELSE
         0
   END) +
   (CASE
      WHEN (SUBSTR (elementtype, 8, 1) = '1' AND SUBSTR (:findelementtype, 8, 1) = '1')
         THEN
            1
      ELSE
         0
   END) +
   (CASE
      WHEN (SUBSTR (elementtype, 9, 1) = '1' AND SUBSTR (:findelementtype, 9, 1) = '1')
         THEN
            1
      ELSE
         0
   END) +
   (CASE
      WHEN (SUBSTR (elementtype, 10, 1) = '1' AND SUBSTR (:findelementtype, 10, 1) = '1')
         THEN
            1
      ELSE
         0
   END) +
   (CASE
      WHEN (SUBSTR (elementtype, 11, 1) = '1' AND SUBSTR (:findelementtype, 11, 1) = '1')
         THEN
            1
      ELSE
         0
   END) +
   (CASE
      WHEN (SUBSTR (elementtype, 12, 1) = '1' AND SUBSTR (:findelementtype, 12, 1) = '1')
         THEN
            1
      ELSE
         0
   END) 
  =  
	(case when (substr(:findelementtype, 1, 1) = '1') then 1 else 0 end) +
	(case when (substr(:findelementtype, 2, 1) = '1') then 1 else 0 end) +
    (case when (substr(:findelementtype, 3, 1) = '1') then 1 else 0 end) +
    (case when (substr(:findelementtype, 4, 1) = '1') then 1 else 0 end) +
    (case when (substr(:findelementtype, 5, 1) = '1') then 1 else 0 end) +
    (case when (substr(:findelementtype, 6, 1) = '1') then 1 else 0 end) +
    (case when (substr(:findelementtype, 7, 1) = '1') then 1 else 0 end) +
    (case when (substr(:findelementtype, 8, 1) = '1') then 1 else 0 end) +
    (case when (substr(:findelementtype, 9, 1) = '1') then 1 else 0 end) +
    (case when (substr(:findelementtype, 10, 1) = '1') then 1 else 0 end) +
    (case when (substr(:findelementtype, 11, 1) = '1') then 1 else 0 end) +
    (case when (substr(:findelementtype, 12, 1) = '1') then 1 else 0 end) 
 ";

                    // Two forms of the related-request query: without and with the range clause.
                    string commRelEx1 = comm1000Ex + commRelEx + commRelEx2;
                    string commRelEx12 = comm1000Ex + commRelEx + comm1000 + commRelEx2;

                    DataRequest dataRequest = null;
                    PMSData pmsData = null;
                    string key = string.Empty;
                    DataObjects.ParameterCollection pc = DataObjects.ParameterCollection.Set("exhh_stat", (int)status);
                    if(hotelChannelId != Guid.Empty)
                        pc.Add("echh_id", hotelChannelId.ToByteArray());

                    CommonTraceLog.GeneralLog.TraceVerbose("determinar pedido a satisfacer, command: " + selectCommand);
                    // ROWNUM = 1 in the query yields at most one picked line.
                    foreach(System.Data.IDataRecord r in DatabaseObject.Session.BrowseData(selectCommand, pc)) {
                        CommonTraceLog.GeneralLog.TraceVerbose("buscar datos relacionados con ese pedido de exportacion");
                        exportRequestInProcess = new ExportRequestInProcess();
                        exportRequestInProcess.ExportRequestId = new Guid((byte[])r.GetValue(0));
                        // ExportRequestChannelId receives the picked line's exhh_id.
                        exportRequestInProcess.ExportRequestChannelId = new Guid((byte[])r.GetValue(1));
                        exportRequestInProcess.HotelChannelRelationCode = new Guid((byte[])r.GetValue(2));
                        exportRequestInProcess.PMSRequestId = (r.GetValue(3) == DBNull.Value ? null : r.GetString(3));
                        // A null request start becomes MinValue and a null end MaxValue, so an
                        // open range covers everything in the comparisons below.
                        exportRequestInProcess.From = (r.GetValue(4) != DBNull.Value ? r.GetDateTime(4).Date : DateTime.MinValue);
                        exportRequestInProcess.To = (r.GetValue(5) != DBNull.Value ? r.GetDateTime(5).Date : DateTime.MaxValue);
                        // exrq_mhis is read without a null test; InsertExportRequest1 writes "0"
                        // or "1".
                        exportRequestInProcess.MantainHistory = (r.GetString(6) == "1");
                        exportRequestInProcess.SynchronizeId = (r.GetValue(7) != DBNull.Value ? (Nullable<Guid>)new Guid((byte[])r.GetValue(7)) : (Nullable<Guid>)null);
                        // Twelve-character mask with a '1' at each exhh_type of the picked
                        // request's open lines; lines of types 0 and 1 give "110000000000". A type
                        // outside 0 to 11 would index past the mask and abort the call.
                        string typeStr = "000000000000";
                        int lineSelected = -1;
                        #region not mandatory datas
                        foreach(System.Data.IDataRecord r1 in DatabaseObject.Session.BrowseData(selectCommand1, DataObjects.ParameterCollection.Set("exrq_id", exportRequestInProcess.ExportRequestId.ToByteArray()).Add("echh_id", exportRequestInProcess.HotelChannelRelationCode.ToByteArray()))) {
                            dataRequest = new DataRequest();
                            dataRequest.PMSDataList = new Dictionary<string, PMSData>();
                            dataRequest.DataRequestId = new Guid((byte[])r1.GetValue(0));
                            dataRequest.From = exportRequestInProcess.From;
                            dataRequest.To = exportRequestInProcess.To;

                            // Keyed by element type with Add, so a request must carry at most one
                            // open line per type; a second one throws and nothing is stamped.
                            exportRequestInProcess.ExportRequestByType.Add((EExportElementType)r1.GetDecimal(4), dataRequest);
                            lineSelected = (int)r1.GetDecimal(4);
                            char[] zz = typeStr.ToCharArray();
                            zz[lineSelected] = '1';
                            typeStr = new string(zz);
                            //take all pms data list
                            List<PMSData> allPMSDatasLists = new List<PMSData>();

                            // Each detail row is expanded into mapping rows by GetDataExdd;
                            // duplicates are then dropped by PMSDataStr key while filling
                            // PMSDataList.
                            foreach(System.Data.IDataRecord r2 in DatabaseObject.Session.BrowseData(selectCommand2, DataObjects.ParameterCollection.Set("exhh_id", dataRequest.DataRequestId.ToByteArray()))) {
                                pmsData = new PMSData();
                                pmsData.EntityCode = (r2.GetValue(2) == DBNull.Value ? null : r2.GetString(2));
                                pmsData.EntityName = (r2.GetValue(13) == DBNull.Value ? null : r2.GetString(13));
                                pmsData.AgencyCode = (r2.GetValue(11) == DBNull.Value ? null : r2.GetString(11));
                                pmsData.AgencyName = (r2.GetValue(21) == DBNull.Value ? null : r2.GetString(21));
                                pmsData.OperatorCode = (r2.GetValue(3) == DBNull.Value ? null : r2.GetString(3));
                                pmsData.OperatorName = (r2.GetValue(14) == DBNull.Value ? null : r2.GetString(14));
                                pmsData.AllotmentCode = (r2.GetValue(6) == DBNull.Value ? null : r2.GetString(6));
                                pmsData.AllotmentName = (r2.GetValue(17) == DBNull.Value ? null : r2.GetString(17));
                                pmsData.PriceRateCode = (r2.GetValue(4) == DBNull.Value ? null : r2.GetString(4));
                                pmsData.PriceRateName = (r2.GetValue(15) == DBNull.Value ? null : r2.GetString(15));
                                pmsData.PackageCode = (r2.GetValue(5) == DBNull.Value ? null : r2.GetString(5));
                                pmsData.PackageName = (r2.GetValue(16) == DBNull.Value ? null : r2.GetString(16));
                                pmsData.RoomTypeCode = (r2.GetValue(7) == DBNull.Value ? null : r2.GetString(7));
                                pmsData.RoomTypeName = (r2.GetValue(18) == DBNull.Value ? null : r2.GetString(18));
                                pmsData.RatePlan = (r2.GetValue(8) == DBNull.Value ? null : r2.GetString(8));
                                pmsData.SectionCode = (r2.GetValue(9) == DBNull.Value ? null : r2.GetString(9));
                                pmsData.SectionName = (r2.GetValue(19) == DBNull.Value ? null : r2.GetString(19));
                                pmsData.ServiceCode = (r2.GetValue(10) == DBNull.Value ? null : r2.GetString(10));
                                pmsData.ServiceName = (r2.GetValue(20) == DBNull.Value ? null : r2.GetString(20));
                                pmsData.VirtualAvailabilityProjectionCode = (r2.GetValue(12) == DBNull.Value ? null : r2.GetString(12));
                                pmsData.VirtualAvailabilityProjectionName = (r2.GetValue(22) == DBNull.Value ? null : r2.GetString(22));

                                //optional datas logic
                                allPMSDatasLists.AddRange(GetDataExdd(exportRequestInProcess.HotelChannelRelationCode, (EExportElementType)r1.GetDecimal(4), pmsData));
                            }

                            foreach(PMSData pmsdata in allPMSDatasLists) {
                                key = pmsdata.PMSDataStr;
                                if(!dataRequest.PMSDataList.ContainsKey(key))
                                    dataRequest.PMSDataList.Add(key, pmsdata);
                            }
                        }
                        #endregion
                        #region no strong links
                        //tenemos una explotacion/precios con datos de exportacion pendiente
                        //miramos si hay otra/s que dependa mandatory datas( exrq_from exrq_to), tenga la misma cantidad de elementos en  exdd
                        //y todos estos campos contiendan en la anterior
                        string findRelatedCommand = commRelEx1;
                        // The related-request query excludes the picked request itself and every
                        // request tied to a synchronization.
                        DataObjects.ParameterCollection relatedParameters = DataObjects.ParameterCollection.Set("echh_id", exportRequestInProcess.HotelChannelRelationCode.ToByteArray()).Add("exrq_id", exportRequestInProcess.ExportRequestId.ToByteArray()).Add("findelementtype", typeStr);
                        // The range clause is used only when both stored bounds are non-null; a
                        // request with an open bound matches related requests on types alone.
                        if((r.GetValue(4) != DBNull.Value) && (r.GetValue(5) != DBNull.Value)) {
                            relatedParameters.Add("exrq_from", exportRequestInProcess.From.Date).Add("exrq_to", exportRequestInProcess.To.Date);
                            findRelatedCommand = commRelEx12;
                        }
                        foreach(System.Data.IDataRecord r1 in DatabaseObject.Session.BrowseData(findRelatedCommand, relatedParameters)) {
                            // Null related bounds become MinValue and MaxValue, which widen the
                            // target range if the related request is taken in.
                            DateTime fromtd = r1.GetValue(2) == DBNull.Value ? DateTime.MinValue : r1.GetDateTime(2);
                            DateTime totd = r1.GetValue(3) == DBNull.Value ? DateTime.MaxValue : r1.GetDateTime(3);
                            // Only lines whose type is set in the mask are fetched, through
                            // substr(mask, exhh_type + 1, 1) = '1'.
                            foreach(System.Data.IDataRecord r2 in DatabaseObject.Session.BrowseData(selectCommand1 + " and substr(:findelementtype,(exhh_type+ 1),1) = '1' ", DataObjects.ParameterCollection.Set("exrq_id", new Guid((byte[])r1.GetValue(0)).ToByteArray()).Add("echh_id", exportRequestInProcess.HotelChannelRelationCode.ToByteArray()).Add("findelementtype", typeStr))) {
                                Guid relatedDataRequestId = new Guid((byte[])r2.GetValue(0));
                                //take all pms data list
                                List<PMSData> allPMSDatasLists = new List<PMSData>();

                                foreach(System.Data.IDataRecord r3 in DatabaseObject.Session.BrowseData(selectCommand2, DataObjects.ParameterCollection.Set("exhh_id", relatedDataRequestId.ToByteArray()))) {
                                    pmsData = new PMSData();
                                    pmsData.EntityCode = (r3.GetValue(2) == DBNull.Value ? null : r3.GetString(2));
                                    pmsData.EntityName = (r3.GetValue(13) == DBNull.Value ? null : r3.GetString(13));
                                    pmsData.AgencyCode = (r3.GetValue(11) == DBNull.Value ? null : r3.GetString(11));
                                    pmsData.AgencyName = (r3.GetValue(21) == DBNull.Value ? null : r3.GetString(21));
                                    pmsData.OperatorCode = (r3.GetValue(3) == DBNull.Value ? null : r3.GetString(3));
                                    pmsData.OperatorName = (r3.GetValue(14) == DBNull.Value ? null : r3.GetString(14));
                                    pmsData.AllotmentCode = (r3.GetValue(6) == DBNull.Value ? null : r3.GetString(6));
                                    pmsData.AllotmentName = (r3.GetValue(17) == DBNull.Value ? null : r3.GetString(17));
                                    pmsData.PriceRateCode = (r3.GetValue(4) == DBNull.Value ? null : r3.GetString(4));
                                    pmsData.PriceRateName = (r3.GetValue(15) == DBNull.Value ? null : r3.GetString(15));
                                    pmsData.PackageCode = (r3.GetValue(5) == DBNull.Value ? null : r3.GetString(5));
                                    pmsData.PackageName = (r3.GetValue(16) == DBNull.Value ? null : r3.GetString(16));
                                    pmsData.RoomTypeCode = (r3.GetValue(7) == DBNull.Value ? null : r3.GetString(7));
                                    pmsData.RoomTypeName = (r3.GetValue(18) == DBNull.Value ? null : r3.GetString(18));
                                    pmsData.RatePlan = (r3.GetValue(8) == DBNull.Value ? null : r3.GetString(8));
                                    pmsData.SectionCode = (r3.GetValue(9) == DBNull.Value ? null : r3.GetString(9));
                                    pmsData.SectionName = (r3.GetValue(19) == DBNull.Value ? null : r3.GetString(19));
                                    pmsData.ServiceCode = (r3.GetValue(10) == DBNull.Value ? null : r3.GetString(10));
                                    pmsData.ServiceName = (r3.GetValue(20) == DBNull.Value ? null : r3.GetString(20));
                                    pmsData.VirtualAvailabilityProjectionCode = (r3.GetValue(12) == DBNull.Value ? null : r3.GetString(12));
                                    pmsData.VirtualAvailabilityProjectionName = (r3.GetValue(22) == DBNull.Value ? null : r3.GetString(22));

                                    //optional datas logic
                                    allPMSDatasLists.AddRange(GetDataExdd(exportRequestInProcess.HotelChannelRelationCode, (EExportElementType)r2.GetDecimal(4), pmsData));
                                }

                                // The related line is compared with the picked line of the same
                                // type.
                                exportRequestInProcess.ExportRequestByType.TryGetValue((EExportElementType)r2.GetDecimal(4), out dataRequest);
                                if(dataRequest != null) {
                                    // Included when every mapping of the related line is already
                                    // in the picked line's PMSDataList, so a related line with no
                                    // expanded mappings is included too. The picked range is then
                                    // widened: with From the 5th and To MaxValue, a related range
                                    // of the 3rd to the 9th moves From to the 3rd.
                                    bool haveData = true;
                                    foreach(PMSData pmsdata in allPMSDatasLists) {
                                        key = pmsdata.PMSDataStr;
                                        if(!dataRequest.PMSDataList.ContainsKey(key)) {
                                            haveData = false;
                                            break;
                                        }
                                    }

                                    //if mandatory data are contained by alternative request add 
                                    if(haveData) {
                                        if((fromtd.Date < dataRequest.From.Date)) dataRequest.From = fromtd.Date;
                                        if((totd.Date > dataRequest.To.Date)) dataRequest.To = totd.Date;
                                        exportRequestInProcess.DataRequestIncluded.Add(relatedDataRequestId);
                                    }else{
                                        // Otherwise, outside Pending status, a related line with
                                        // exactly the same range is merged: its missing mappings
                                        // are added to PMSDataList and it is included. Other
                                        // related lines are left for a later call.
                                        if(status != EExportRequestStatus.Pending && fromtd.Date.Equals(dataRequest.From.Date) && totd.Date.Equals(dataRequest.To.Date)) {
                                            foreach(PMSData pmsdata in allPMSDatasLists) {
                                                key = pmsdata.PMSDataStr;
                                                if(!dataRequest.PMSDataList.ContainsKey(key))
                                                    dataRequest.PMSDataList.Add(key, pmsdata);
                                            }
                                            exportRequestInProcess.DataRequestIncluded.Add(relatedDataRequestId);
                                        }
                                    }
                                }
                            }
                        }

                        relatedParameters.Clear();
                        #endregion
                        CommonTraceLog.GeneralLog.TraceVerbose("tengo el pedido de exportacion que voy a analizar formado");
                    }
                    // The stamps are written in a separate transaction after all reads; a failure
                    // rolls them back and the exception propagates.
                    if (exportRequestInProcess != null)
                    {
                        CommonTraceLog.GeneralLog.TraceVerbose("voy a marcar este registro como q se está tratando");
                        string insertCommand = "UPDATE twnh_exhh SET exhh_ding = :exhh_ding where exhh_id = :exhh_id ";
                        DatabaseObject.Session.BeginTransaction();
                        try
                        {
                            // Per-type lines and related lines are stamped with the same
                            // dateTimeNow.
                            foreach ( DataRequest dataRequest2 in exportRequestInProcess.ExportRequestByType.Values){
                                DatabaseObject.Session.ExecuteCommand(insertCommand, DataObjects.ParameterCollection.Set("exhh_ding", dateTimeNow).Add("exhh_id", dataRequest2.DataRequestId.ToByteArray()));
                            }
                            foreach (Guid dataRequestIncluded in exportRequestInProcess.DataRequestIncluded)
                            {
                                DatabaseObject.Session.ExecuteCommand(insertCommand, DataObjects.ParameterCollection.Set("exhh_ding", dateTimeNow).Add("exhh_id", dataRequestIncluded.ToByteArray()));
                            }
                            DatabaseObject.Session.Commit();
                        }
                        catch (Exception globalError)
                        {
                            DatabaseObject.Session.Rollback();
                            throw globalError;
                        }
                    }
                }catch(Exception err) {
                    exportRequestInProcess = null;
                    CommonTraceLog.GeneralLog.TraceError("Exception while reading TWNH_EXRQ: ", err);
                    throw err;
                }
            }
            return exportRequestInProcess;
        }

        /// <summary>
        /// Opens one session around the loop so each per-item call runs with it already open; each
        /// item is traced with its position, starting at 1, before being passed on.
        /// </summary>
        public void UpdateExportedData(List<PMSDataInfo> exportedDataList, Guid hotelChannelRelationCode, DateTime dateTimeNow,  Guid requestId, bool channelSideMappings) {
            using (DatabaseObject.Session.DoOpen())
            {
                CommonTraceLog.GeneralLog.TraceVerbose(string.Format("Voy al procesar {0} lineas:", exportedDataList.Count));
                int count = 0;
                foreach (PMSDataInfo pmsDataInfo in exportedDataList)
                {
                    ++count;
                    CommonTraceLog.GeneralLog.TraceVerbose(string.Format("Linea {0}, ChannelRatePlanCode {1}, PMSEntityCode:{2}, PMSAgencyCode: {3}, PMSOperatorCode: {4}, PMSAllotmentCode: {5}, PMSVirtualAvailabilityProjectionCode: {6},  PMSPackageCode: {7}, PMSRatePlanCode: {8}, FromDate: {9}, ToDate: {10}", count, pmsDataInfo, !String.IsNullOrEmpty(pmsDataInfo.ChannelRatePlanCode) ? pmsDataInfo.ChannelRatePlanCode : "null", !String.IsNullOrEmpty(pmsDataInfo.PMSEntityCode) ? pmsDataInfo.PMSEntityCode : "null", !String.IsNullOrEmpty(pmsDataInfo.PMSAgencyCode) ? pmsDataInfo.PMSAgencyCode : "null", !String.IsNullOrEmpty(pmsDataInfo.PMSOperatorCode) ? pmsDataInfo.PMSOperatorCode : "null", !String.IsNullOrEmpty(pmsDataInfo.PMSAllotmentCode) ? pmsDataInfo.PMSAllotmentCode : "null", !String.IsNullOrEmpty(pmsDataInfo.PMSVirtualAvailabilityProjectionCode) ? pmsDataInfo.PMSVirtualAvailabilityProjectionCode : "null", !String.IsNullOrEmpty(pmsDataInfo.PMSPackageCode) ? pmsDataInfo.PMSPackageCode : "null", !String.IsNullOrEmpty(pmsDataInfo.PMSRatePlanCode) ? pmsDataInfo.PMSRatePlanCode : "null", pmsDataInfo.FromDate.ToShortDateString(), pmsDataInfo.ToDate.ToShortDateString()));
                UpdateExportedDataByDataDatePeriod(pmsDataInfo, hotelChannelRelationCode, dateTimeNow,  requestId, channelSideMappings);
                }
            }
        }


        public void UpdateExportedDataByDataDatePeriod(PMSDataInfo pmsDataInfo, Guid hotelChannelRelationCode, DateTime dateTimeNow, Guid requestId, bool channelSideMappings) {
            
        }
        #endregion

        #endregion

	}
}
