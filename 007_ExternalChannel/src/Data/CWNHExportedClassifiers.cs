/*
 * Stores and tracks classifier export work in Oracle tables through the inherited Session, using
 * outer joins, ROWNUM and DECODE. A request row in twnh_cexp belongs to a hotel, and each
 * twnh_cexd detail row under it names one classifier type for one hotel-channel relation
 * (echh_id). The insert methods create or reuse these rows. GetDataToExport claims the oldest open
 * request by stamping cexp_ding, and the SetExportProcessState and UpdateExportRequestDetail
 * methods then record results, rolling detail states up into the request state. A second group of
 * methods keeps per-channel classifier payloads in TWNH_EXEN and last-modification dates per
 * classifier type in TWNH_ECLD.
 */
using DataObjects;
using ExternalChannel;
using ExternalChannel.Data;
using ExternalChannelsCommon;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using WebBusiness.Objects;
using GalreNex;
using ExternalChannelsCommon;
 

namespace ExternalChannel.Data
{
    /// <summary>
    /// Data access for classifier export requests and per-channel classifier data. Every public
    /// method opens its own Session scope, so each call runs independently.
    /// </summary>
    public class CWNHExportedClassifiers : DatabaseObject
    {
 
        public CWNHExportedClassifiers()
        {
        }        

        /// <summary>
        /// Queues classifier exports for the hotel found by hotelCode, and does nothing if no hotel
        /// is found. When hotelChannelIds is null or empty, the targets are all active channels of
        /// the hotel flagged for classifier export. The classifiers are filtered per channel type
        /// before detail rows are written. All inserts share one transaction.
        /// </summary>
        public void InsertClassifiersExportRequest(string hotelCode, EClassifiersType[] classifiers, List<Guid> hotelChannelIds, string pmsRequestId, DateTime dateTimeNow)
        {
            string querySql = "insert into twnh_cexp " + 
                "(cexp_id, hote_id, epms_call, cexp_stat, cexp_pmsi) " +
                "values (:cexp_id, :hote_id, :epms_call, :cexp_stat, :cexp_pmsi)";
            string querySqlDetails = "insert into TWNH_CEXD " + 
                "(cexd_id, cexp_id, echh_id, cexd_type, cexd_stat) " +
                "values (:cexd_id, :cexp_id, :echh_id, :cexd_type, :cexd_stat)";
            
            using (Session.DoOpen())
            {
                ClassifiersExportHotel hotel = new ClassifiersExportHotel(hotelCode);
                if (hotel.Hotel != null)
                {
                    Guid hotelId = hotel.Hotel.HotelId.Value;
                    Session.BeginTransaction();
                    try
                    {
                        string query;
                        ParameterCollection queryParameters = null;
                        // Builds one named bind variable per supplied id (:echh_id0, :echh_id1,
                        // ...) so the IN list stays parameterised. For example, two ids give "in
                        // (:echh_id0,:echh_id1)". The first parameter creates the collection
                        // through Set and the later ones are appended with Add.
                        if (hotelChannelIds != null && hotelChannelIds.Any())
                        {
                            List<string> idsNames = new List<string>();
                            for (int index = 0; index < hotelChannelIds.Count; index++)
                            {
                                string name = "echh_id" + index;
                                idsNames.Add(":" + name);
                                queryParameters = queryParameters == null
                                    ? ParameterCollection.Set(name, GuidExt.ToHex(hotelChannelIds[index]))
                                    : queryParameters.Add(name, GuidExt.ToHex(hotelChannelIds[index]));
                            }
                            string idsClausure = string.Join(",", idsNames);
                            query = "select echh.echh_id, echh.echn_code " + 
                                    " from twnh_echh echh " +
                                    " where echh.echh_id in (" + idsClausure + ")";
                        }
                        else
                        {
                            // With no explicit ids, the channel set comes from the hotel itself,
                            // limited to relations where both htls_acti and HTLS_CEXP are '1'.
                            query = "select echh_id, echh.echn_code " +
                                    " from twnh_hote hote, twnh_echh echh " +
                                    " where hote.hote_id = :hote_id and " +
                                    "    hote.hote_id = echh.hote_id and " +
                                    "    echh.htls_acti = '1' and " +
                                    "    echh.HTLS_CEXP = '1' ";
                            queryParameters = ParameterCollection.Set("hote_id", GuidExt.ToHex(hotelId));
                        }
                        // Finds the oldest open request for this hotel: not done, not claimed by
                        // an exporter (cexp_ding null), still NoValue, and created strictly before
                        // dateTimeNow. Any match is reused, so new details join a request that has
                        // not yet been picked up. A request stamped with exactly the same
                        // dateTimeNow is not matched because of the strict "<".
                        string querySqlCheck = "SELECT orig.cexp_id from (" +
                                          "  select cexp_id FROM twnh_cexp WHERE hote_id = :hote_id" +
                                          "  AND epms_call < :datetimenow " + 
                                          "  AND cexp_done IS NULL AND cexp_ding IS NULL AND cexp_stat = :cexp_stat order by epms_call asc) orig where rownum <= 1 ";
                        Guid? exportRequestPk = null;
                        // The inner query already limits the result to at most one row with rownum
                        // <= 1, so the loop assigns the key no more than once.
                        foreach (IDataRecord data in Session.BrowseData(querySqlCheck, ParameterCollection.Set("hote_id", hotelId.ToByteArray()).Add("datetimenow", dateTimeNow).Add("cexp_stat", (int)EExportRequestStatus.NoValue)))
                        {
                            exportRequestPk = new Guid((byte[])data.GetValue(0));
                        }
                        // No reusable request was found, so a fresh one is created in the NoValue
                        // state with epms_call set to dateTimeNow. That epms_call value is the
                        // sort key GetDataToExport later uses to pick the oldest request.
                        if (!exportRequestPk.HasValue)
                        {
                            exportRequestPk = Guid.NewGuid();
                            Session.ExecuteCommand(querySql,
                                    ParameterCollection.Set("cexp_id", exportRequestPk.Value.ToByteArray()).
                                    Add("hote_id", hotelId.ToByteArray()).
                                    Add("epms_call", dateTimeNow).
                                    Add("cexp_stat", (int)EExportRequestStatus.NoValue).
                                    Add("cexp_pmsi", pmsRequestId));
                        }
                        else
                            CommonTraceLog.GeneralLog.TraceInfo("Reuse classifier export request: {0}", GuidExt.ToHex(exportRequestPk.Value));

                        // Looks up an existing detail for the same request, classifier type and
                        // channel. This keeps a reused request from getting a second detail row
                        // for the same pair.
                        string querySqlExists = "select cexd_id from twnh_cexd where cexp_id = :cexp_id and cexd_type = :cexd_type and echh_id = :echh_id";
                        foreach (IDataRecord dataChannel in Session.BrowseData(query, queryParameters))
                        {
                            // Column 1 is the channel's echn_code, read as a decimal and cast to
                            // EChannelType. The hotel object uses it to keep only the requested
                            // classifiers that apply to that channel type.
                            EClassifiersType[] toFilter = hotel.GetClassifiersListByChannelType(classifiers, (EChannelType)(int)dataChannel.GetDecimal(1));
                            foreach (EClassifiersType classif in toFilter)
                            {
                                Guid hotelChannelRelationCode = new Guid((byte[])dataChannel.GetValue(0));
                                Guid? exportDetailRequestPk = null;
                                foreach (IDataRecord data in Session.BrowseData(querySqlExists, ParameterCollection.Set("cexp_id", exportRequestPk.Value.ToByteArray()).
                                    Add("cexd_type", (int)classif).
                                    Add("echh_id", hotelChannelRelationCode.ToByteArray())))
                                {
                                    exportDetailRequestPk = new Guid((byte[])data.GetValue(0));
                                }
                                // A detail is inserted only when none exists for this (request,
                                // type, channel). Otherwise the existing id is logged and left
                                // unchanged.
                                if (!exportDetailRequestPk.HasValue)
                                {
                                    exportDetailRequestPk = Guid.NewGuid();
                                    Session.ExecuteCommand(querySqlDetails,
                                            ParameterCollection.Set("cexd_id", exportDetailRequestPk.Value.ToByteArray()).
                                            Add("cexp_id", exportRequestPk.Value.ToByteArray()).
                                            Add("echh_id", hotelChannelRelationCode.ToByteArray()).
                                            Add("cexd_type", (int)classif).
                                            Add("cexd_stat", (int)EExportRequestStatus.NoValue));
                                }
                                else
                                    CommonTraceLog.GeneralLog.TraceInfo("Reuse classifier export detail type: {0}:({1}) requestID: {2}", classif.ToString(), ((int)classif).ToString(), GuidExt.ToHex(exportDetailRequestPk.Value));
                            }
                        }
                        // The commit happens only after every channel and classifier has been
                        // processed. An exception anywhere rolls back both the request insert and
                        // all detail inserts together.
                        Session.Commit();
                    }
                    catch (Exception)
                    {
                        Session.Rollback();
                    }
                }
            }

        }

        /// <summary>
        /// Creates a brand-new request for a single hotel channel, without reusing an open request
        /// and without checking for existing details. One detail row is written for each classifier
        /// that remains after filtering with no channel type (null). No explicit transaction is
        /// begun, so each insert is executed on its own.
        /// </summary>
        public void InsertClassifiersExportRequestToChannel(HotelChannel hotelChannel, EClassifiersType[] classifiers, string pmsRequestId, DateTime dateTimeNow)
        {
            string querySql = "insert into twnh_cexp " +
                "(cexp_id, hote_id, epms_call, cexp_stat, cexp_pmsi) " +
                "values (:cexp_id, :hote_id, :epms_call, :cexp_stat, :cexp_pmsi)";
            string querySqlDetails = "insert into TWNH_CEXD " +
                "(cexd_id, cexp_id, echh_id, cexd_type, cexd_stat) " +
                "values (:cexd_id, :cexp_id, :echh_id, :cexd_type, :cexd_stat)";

            using (Session.DoOpen())
            {
                ClassifiersExportHotel hotel = new ClassifiersExportHotel(hotelChannel);
                if (hotel.HotelChannel != null)
                {
                    Guid hotelId = hotel.HotelChannel.HotelId;
                    try
                    {                        
                        Guid? exportRequestPk = Guid.NewGuid();
                        Session.ExecuteCommand(querySql,
                                ParameterCollection.Set("cexp_id", exportRequestPk.Value.ToByteArray()).
                                Add("hote_id", hotel.HotelChannel.HotelId.ToByteArray()).
                                Add("epms_call", dateTimeNow).
                                Add("cexp_stat", (int)EExportRequestStatus.NoValue).
                                Add("cexp_pmsi", pmsRequestId));                       
                        
                        // Passing null as the channel type leaves the filtering to
                        // ClassifiersExportHotel, which was built from the HotelChannel instead of
                        // a hotel code.
                        EClassifiersType[] toFilter = hotel.GetClassifiersListByChannelType(classifiers, null);
                        foreach (EClassifiersType classif in toFilter)
                        {
                            Guid? exportDetailRequestPk = Guid.NewGuid();
                            Session.ExecuteCommand(querySqlDetails,
                                    ParameterCollection.Set("cexd_id", exportDetailRequestPk.Value.ToByteArray()).
                                    Add("cexp_id", exportRequestPk.Value.ToByteArray()).
                                    Add("echh_id", hotelChannel.HotelChannelRelationCode.Value.ToByteArray()).
                                    Add("cexd_type", (int)classif).
                                    Add("cexd_stat", (int)EExportRequestStatus.NoValue));
                        }
                        
                    }
                    catch (Exception ex)
                    {
                        throw ex;
                    }
                }
            }

        }

        /// <summary>
        /// Claims the oldest open export request with the given status and loads its details
        /// grouped by channel. It returns null when nothing matches or when another caller claimed
        /// the same request first. A request is open when cexp_done and cexp_ding are both null and
        /// its hotel has HOTE_VALI = 1.
        /// </summary>
        public ClassifierExportRequest GetDataToExport(DateTime dateTimeNow, EExportRequestStatus status, string serviceIdentifier = null)
        {
            ClassifierExportRequest result = null;
            ClassifierExportDetail classifierLine = null;
            using (Session.DoOpen())
            {
                try
                {
                    string querySql = "select * from (select cexp.cexp_id, cexp.hote_id, hote.hote_type, cexp.epms_call, cexp.cexp_done, cexp.cexp_ding, cexp.cexp_pmsi  from twnh_cexp cexp, twnh_hote hote, twnh_svho svho ";
                    // svho is joined with (+), an Oracle outer join. Because of this, "SERV_ID IS
                    // NULL" also matches hotels with no twnh_svho row at all, while a given
                    // serviceIdentifier matches only hotels linked to that service.
                    string where =    "  where cexp.cexp_done is null    and cexp.cexp_ding is null     and cexp.cexp_stat = :cexp_stat    and hote.hote_id = cexp.hote_id    and cexp.hote_id = svho.hote_id(+) and hote.HOTE_VALI = 1 ";

                    // Detail rows are ordered by echh_id, and the hotel summary is outer-joined so
                    // that a detail still appears when its channel's hotel summary row is missing.
                    // Column 6, htls_cexp, decides ExportData.
                    string querySqlDetails = "select cexd.cexd_id, cexd.cexp_id, cexd.echh_id, cexd.cexd_type, cexd.cexd_stat, cexd.date_upda, echh.htls_cexp, hote.HOTE_VALI, hote.HOTE_EXTN" +
                                              "  from twnh_cexd cexd, twnh_echh echh, HotelHotelSummary hote" +
                                              "  where cexd.cexp_id = :cexp_id" +
                                              "  and CEXD.ECHH_ID = ECHH.ECHH_ID AND echh.hote_id = hote.hote_id(+) and echh.cmdi_code = hote.cmdi_code(+)" +
                                              "  order by cexd.echh_id";

                    ParameterCollection parameters = ParameterCollection.Set("cexp_stat", (int)status);
                    if (!string.IsNullOrEmpty(serviceIdentifier))
                    {
                        where += " and svho.SERV_ID = :serv_id";
                        parameters.Add("serv_id", serviceIdentifier);
                    }
                    else
                        where += " and svho.SERV_ID IS NULL";
                    querySql += where;
                    // Sorting by epms_call inside the subquery and then taking rownum = 1 outside
                    // picks the single oldest matching request. Applying rownum inside would pick
                    // an arbitrary row before sorting.
                    querySql += "   order by cexp.epms_call)   where rownum = 1";

                    List<ClassifierExportDetail> details = null;
                    foreach (IDataRecord data in Session.BrowseData(querySql, parameters))
                    {
                        Guid classifierRequestPk = new Guid((byte[])data.GetValue(0));
                        Guid hotelId = new Guid((byte[])data.GetValue(1));
                        // hote_type is a text column. The numeric code of its first character
                        // becomes the EHotelType value; for example, a value starting with 'A'
                        // gives 65.
                        EHotelType hotelType = (EHotelType)(int)data.GetString(2)[0];
                        DateTime epmsCall = data.GetDateTime(3);
                        DateTime? cexpDone = data.GetValue(4) != DBNull.Value ? (DateTime?)data.GetDateTime(4) : null;
                        DateTime? cexpDing = data.GetValue(5) != DBNull.Value ? (DateTime?)data.GetDateTime(5) : null;
                        
                        // A null cexp_pmsi is replaced with a newly generated id in hex form, so
                        // the returned request always carries a PMS request id.
                        result = new ClassifierExportRequest(classifierRequestPk, hotelId, hotelType, epmsCall, cexpDone, cexpDing, status, data.GetValue(6) == DBNull.Value ? GuidExt.ToHex(Guid.NewGuid()) : data.GetString(6));
                        foreach (IDataRecord detail in Session.BrowseData(querySqlDetails, ParameterCollection.Set("cexp_id", result.ClassifierExportRequestCode.ToByteArray())))
                        {
                            classifierLine = new ClassifierExportDetail(new Guid((byte[])detail.GetValue(0)),
                                                                            result.ClassifierExportRequestCode,
                                                                            new Guid((byte[])detail.GetValue(2)),
                                                                            (EClassifiersType)(int)detail.GetDecimal(3),
                                                                            (EExportRequestStatus)(int)detail.GetDecimal(4));
                            // TryGetValue sets details to null when the channel is not yet a key.
                            // That resets the variable carried over from the previous row, so a
                            // new list is created and registered for each new echh_id.
                            result.ExportDetails.TryGetValue(classifierLine.HotelChannelRelationCode, out details);
                            if (details == null)
                            {
                                details = new List<ClassifierExportDetail>();
                                result.ExportDetails.Add(classifierLine.HotelChannelRelationCode, details);
                            }
                            details.Add(classifierLine);
                            // ExportData becomes true as soon as any detail's channel has
                            // htls_cexp = '1', and once true it is not re-evaluated for later
                            // rows.
                            if (!result.ExportData)
                            {
                                result.ExportData = (detail.GetValue(6) != DBNull.Value && detail.GetString(6) == "1") ? true : false;
                            }
                        }
                    }
                    if (result != null)
                    {
                        Session.BeginTransaction();
                        try
                        {
                            // The "cexp_ding is null" condition makes the claim atomic. When two
                            // callers read the same request, only one update affects a row, and
                            // the other sees marked == 0.
                            querySql = "UPDATE twnh_cexp SET cexp_ding = :cexp_ding where cexp_id = :cexp_id and cexp_ding is null ";
                            int marked = Session.ExecuteCommand(querySql, ParameterCollection.Set("cexp_ding", dateTimeNow).Add("cexp_id", result.ClassifierExportRequestCode.ToByteArray()));
                            Session.Commit();
                            // Another worker marked this request first, so it is not ours to export.
                            if (marked == 0)
                                result = null;
                        }
                        catch (Exception ex)
                        {
                            Session.Rollback();
                            throw ex;
                        }
                    }
                }
                catch (Exception ex)
                {
                    result = null;
                    CommonTraceLog.GeneralLog.TraceError("Exception while reading TWNH_CEXP (NH update RQ table): ", ex);
                    throw ex;
                }
            }   
            return result;
        }
        /// <summary>
        /// Records one detail's outcome and then recomputes the parent request's overall state from
        /// all of its details. Both calls open their own sessions and transactions inside this
        /// outer transaction.
        /// </summary>
        public void SetExportProcessState(Guid classifierLine, Guid classifierRequest, DateTime dateTimeNow, EExportRequestStatus state)
        {
            using (Session.DoOpen())
            {
                Session.BeginTransaction();
                try
                { 
                    UpdateExportRequestDetail(classifierLine, state, dateTimeNow);
                    SetFinishExportProcessState(classifierRequest, dateTimeNow);
                    Session.Commit();
                }
                catch (Exception ex)
                {
                    Session.Rollback();
                    CommonTraceLog.GeneralLog.TraceError("Exception while updating TWNH_CEXP/TWNH_CEXD (NH update RQ table): ", ex);
                    throw ex;
                }
            }
        }
        /// <summary>
        /// Sets the status and update time of a single detail row, identified by its cexd_id.
        /// </summary>
        public void UpdateExportRequestDetail(Guid classifierLine, EExportRequestStatus status, DateTime dateTimeNow)
        {
            using (Session.DoOpen())
            {
                Session.BeginTransaction();
                try
                {
                    string querySql = "update twnh_cexd set cexd_stat = :cexd_stat," +
                                     "date_upda = :date_upda where cexd_id = :cexd_id ";
                    Session.ExecuteCommand(querySql, ParameterCollection.Set("cexd_stat", (int)status).
                                                                Add("date_upda", dateTimeNow).
                                                                Add("cexd_id", classifierLine.ToByteArray()));
                    Session.Commit();
                }
                catch (Exception ex)
                {
                    Session.Rollback();
                    CommonTraceLog.GeneralLog.TraceError("Exception while reading TWNH_CEXD (NH update RQ table): ", ex);
                    throw ex;
                }
            }
        }
        /// <summary>
        /// Writes the final state of a request. Clearing cexp_ding releases the claim made by
        /// GetDataToExport. cexp_done is set to dateTimeNow except when state is None, where it is
        /// written as null. In that case the request is neither done nor claimed, so it becomes
        /// eligible for pickup again if its cexp_stat matches what a later GetDataToExport asks
        /// for.
        /// </summary>
        public void SetExportProcessState(Guid exportRequestCode, DateTime dateTimeNow, EExportRequestStatus state)
        {
            using (Session.DoOpen())
            {
                Session.BeginTransaction();
                try
                {
                    string querySql = "UPDATE twnh_cexp SET cexp_ding = :cexp_ding, cexp_done = :cexp_done, cexp_stat = :cexp_stat where cexp_id = :cexp_id ";
                    int result = Session.ExecuteCommand(querySql, ParameterCollection.Set("cexp_ding", (object)DBNull.Value).Add("cexp_done", state == EExportRequestStatus.None ? null : (DateTime?)dateTimeNow).Add("cexp_id", exportRequestCode.ToByteArray()).Add("cexp_stat", (int)state));
                    Session.Commit();
                }
                catch (Exception ex)
                {
                    Session.Rollback();
                    CommonTraceLog.GeneralLog.TraceError("Exception while reading TWNH_CEXP (NH update RQ table): ", ex);
                    throw ex;
                }
            }
        }
        /// <summary>
        /// Counts a request's details by status and derives the request state from the counts. The
        /// branches are tested in order and the first match wins. If the request has no details,
        /// the query returns no row and the state is left unchanged. Errors are logged and rolled
        /// back here, not rethrown.
        /// </summary>
        public void SetFinishExportProcessState(Guid exportRequestCode, DateTime dateTimeNow)
        {
            using (Session.DoOpen())
            {
                Session.BeginTransaction();
                try
                {
                    // Result columns by position: 0 epms_call, 1 total, 2 exported, 3 pending
                    // (Pending + NoValueAll + NoValue), 4 fail, 5 cancel, 6 cancelOnInsert, 7
                    // cancelByUser. Each DECODE adds 1 for a matching status and 0 otherwise.
                    string query =  "SELECT  epms_call, " +
                                        "       SUM(1) allRecords, " +
                                        " SUM (DECODE (cexd.cexd_stat, :exported, 1, 0))  exported, " +
                                        " SUM (DECODE (cexd.cexd_stat, :pdte, 1, 0)) + " +
                                        " SUM (DECODE (cexd.cexd_stat, :pdteall, 1, 0)) + " +
                                        " SUM (DECODE (cexd.cexd_stat, :novalue, 1, 0)) pdte, " +
                                        " SUM (DECODE (cexd.cexd_stat, :fail, 1, 0)) fail,  " +
                                        " SUM (DECODE (cexd.cexd_stat, :cancel, 1, 0)) cancel,  " +
                                        " SUM (DECODE (cexd.cexd_stat, :cancelOnInsert, 1, 0)) cancelOnInsert,  " +
                                        " SUM (DECODE (cexd.cexd_stat, :cancelByUser, 1, 0)) cancelByUser  " +
                                        " FROM twnh_cexd cexd, twnh_cexp cexp " +
                                            " WHERE cexp.cexp_id = cexd.cexp_id " +
                                            "  AND cexp.cexp_id = :cexp_id " +
                                        " GROUP BY epms_call";
                    string allstate = string.Empty;
                    foreach (IDataRecord data in Session.BrowseData(query, ParameterCollection.Set("cexp_id", exportRequestCode.ToByteArray()).Add("pdte", (int)EExportDetailRequestStatus.Pending).Add("exported", (int)EExportDetailRequestStatus.Exported).Add("novalue", (int)EExportDetailRequestStatus.NoValue).Add("pdteall", (int)EExportDetailRequestStatus.NoValueAll).Add("fail", (int)EExportDetailRequestStatus.Fail).Add("cancelOnInsert", (int)EExportDetailRequestStatus.CancelOnInsert).Add("cancelByUser", (int)EExportDetailRequestStatus.CancelByUser).Add("cancel", (int)EExportDetailRequestStatus.Cancel)))
                    {
                        // Example: four details, all CancelOnInsert, give total 4 and column 6 =
                        // 4, so the request becomes CancelOnInsert. When every detail was
                        // cancelled by the user, the next branch gives CancelledByUser.
                        if (data.GetDecimal(1) == data.GetDecimal(6))
                        {
                            SetExportProcessState(exportRequestCode, dateTimeNow, EExportRequestStatus.CancelOnInsert);
                        }
                        else if (data.GetDecimal(1) == data.GetDecimal(7))
                        {
                            SetExportProcessState(exportRequestCode, dateTimeNow, EExportRequestStatus.CancelledByUser);
                        }
                        else if (data.GetDecimal(1) == data.GetDecimal(5) +
                                                       data.GetDecimal(7) +
                                                       data.GetDecimal(6))
                        {
                            SetExportProcessState(exportRequestCode, dateTimeNow, EExportRequestStatus.Cancel);
                        }                        
                        else if (data.GetDecimal(1) == data.GetDecimal(2) + 
                                                       data.GetDecimal(5) +
                                                       data.GetDecimal(7) +
                                                       data.GetDecimal(6))
                        {
                            SetExportProcessState(exportRequestCode, dateTimeNow, EExportRequestStatus.Exported);
                        }
                        else if (data.GetDecimal(4) > 0)
                        {
                            SetExportProcessState(exportRequestCode, dateTimeNow, EExportRequestStatus.Fail);
                        }
                        else if (data.GetDecimal(3) > 0)
                        {
                            SetExportProcessState(exportRequestCode, dateTimeNow, EExportRequestStatus.Pending);                            
                        }
                    }                    
                    Session.Commit();
                }
                catch (Exception ex)
                {
                    Session.Rollback();
                    CommonTraceLog.GeneralLog.TraceError("Exception while reading TWNH_EEXP (NH update RQ table): ", ex);
                }
            }
        }
        /// <summary>
        /// Sets status and update time on the detail that matches the request, channel and
        /// classifier type. It runs within the session scope without beginning a transaction.
        /// </summary>
        public void UpdateExportRequestDetail(EClassifiersType tableType, Guid hotelChannelRelationCode, Guid requestExportPk, EExportRequestStatus status, DateTime dateTimeNow)
        {
            using (Session.DoOpen())
            {
                string querySql = "update twnh_cexd set cexd_stat = :cexd_stat," +
                                 "date_upda = :date_upda where cexp_id = :cexp_id and echh_id = :echh_id and  cexd_type = :cexd_type";
                Session.ExecuteCommand(querySql, ParameterCollection.Set("cexd_stat", (int)status).
                                                                Add("date_upda", dateTimeNow).
                                                                Add("echh_id", hotelChannelRelationCode.ToByteArray()).
                                                                Add("cexp_id", requestExportPk.ToByteArray()).
                                                                Add("cexd_type", (int)tableType));
            }
        }

        /// <summary>
        /// Loads the TWNH_EXEN rows whose NEWH_CODE is in the given list, binding each code as
        /// :NEWH_CODE0, :NEWH_CODE1, and so on. The list is enumerated once to build parameters and
        /// again by the returned query.
        /// </summary>
        public IEnumerable<ClassifierDataToChannel> GetClassifiersByEntityCode(IEnumerable<string> classifiersCodesList)
        {
            List<ClassifierDataToChannel> classifiers = new List<ClassifierDataToChannel>();
            
            ParameterCollection parameters = null;
            List<string> codesNames = new List<string>();
            int index = 0;
            // The index increments after each use, so names start at NEWH_CODE0 and follow the
            // enumeration order of the codes.
            foreach (string code in classifiersCodesList)
            {
                string name = "NEWH_CODE" + index++;
                codesNames.Add(":" + name);
                parameters = parameters == null ? ParameterCollection.Set(name, code) : parameters.Add(name, code);
            }
            string cSQ = string.Join(",", codesNames);

            string sqlCommand = "SELECT * from TWNH_EXEN where NEWH_CODE in (" + cSQ + ")";
            using (Session.DoOpen())
            {
                try
                {
                    foreach (IDataRecord data in (parameters == null ? Session.BrowseData(sqlCommand) : Session.BrowseData(sqlCommand, parameters)))
                    {
                        // SELECT * is read by position, assuming the column order EXEN_ID,
                        // ECHH_ID, NEWH_CODE, NEWH_LMOD, NEWH_DATA, ECHN_ECCD, EXEN_STAT, which
                        // matches the insert in InsertClassifiersWithPMSInformation. A null
                        // ECHN_ECCD becomes an empty string, and EXEN_STAT comes back as a decimal
                        // before it is cast to the state enum.
                        ClassifierDataToChannel classif = new ClassifierDataToChannel(new Guid((byte[])data.GetValue(0)),
                                                               new Guid((byte[])data.GetValue(1)),
                                                               (string)data.GetValue(2),
                                                               data.GetDateTime(3),
                                                               (string)data.GetValue(4),
                                                               data.GetValue(5) == DBNull.Value ? string.Empty : (string)data.GetValue(5),
                                                               (EExportClassifiersState)(int)(decimal)data.GetValue(6));
                        classifiers.Add(classif);
                    }
                }
                catch (Exception)
                {
                    Session.Rollback();
                }
            }
            // The filter is a deferred LINQ query. It is evaluated each time the result is
            // enumerated, and it keeps only rows whose EntityCode exactly equals one of the
            // supplied codes using ordinal string equality.
            IEnumerable<ClassifierDataToChannel> @selected = from x in classifiers
                                                             where classifiersCodesList.Any(y => y == x.EntityCode)
                                                             select x;
            return @selected;
        }

        /// <summary>
        /// Returns up to numberOfRecordsToProcess TWNH_EXEN rows for one channel in the given
        /// state. Rows are mapped exactly as in GetClassifiersByEntityCode, and each retrieved row
        /// is traced at verbose level.
        /// </summary>
        public IEnumerable<ClassifierDataToChannel> GetClassifiersByChannelId(Guid channelId, EExportClassifiersState status, int numberOfRecordsToProcess)
        {
            CommonTraceLog.GeneralLog.TraceVerbose("Executing GetClassifiersByChannelId method to get all classifiers from DB with parameters channelId[{0}]; status[{1}]; numberOfRecordsToProcess[{2}]", GuidExt.ToHex(channelId), (decimal)(int)status, numberOfRecordsToProcess);
            List<ClassifierDataToChannel> classifiers = new List<ClassifierDataToChannel>();

            // In Oracle, ROWNUM is assigned before ORDER BY in the same query block. The limit
            // therefore selects N matching rows first, and only those N are then sorted by
            // NEWH_CODE.
            string sqlCommand = "SELECT * FROM TWNH_EXEN WHERE ECHH_ID = :ECHH_ID AND EXEN_STAT = :EXEN_STAT AND ROWNUM <= :NUMBER_OF_RECORDS_TO_PROCESS ORDER BY NEWH_CODE ASC";
            ParameterCollection parameters = DataObjects.ParameterCollection.Set("ECHH_ID", GuidExt.ToHex(channelId)).Add("EXEN_STAT", (decimal)(int)status).Add("NUMBER_OF_RECORDS_TO_PROCESS", numberOfRecordsToProcess);

            CommonTraceLog.GeneralLog.TraceVerbose("Trying to execute the following sql command[{0}]", sqlCommand);
            using (Session.DoOpen())
            {
                try
                {
                    foreach (IDataRecord data in Session.BrowseData(sqlCommand, parameters))
                    {
                        ClassifierDataToChannel classif = new ClassifierDataToChannel(new Guid((byte[])data.GetValue(0)),
                                                               new Guid((byte[])data.GetValue(1)),
                                                               (string)data.GetValue(2),
                                                               data.GetDateTime(3),
                                                               (string)data.GetValue(4),
                                                               data.GetValue(5) == DBNull.Value ? string.Empty : (string)data.GetValue(5),
                                                               (EExportClassifiersState)(int)(decimal)data.GetValue(6));
                        CommonTraceLog.GeneralLog.TraceVerbose("Retrieved classifier: ID[{0}]; HotelChannelRelationCode[{1}]; EntityCode[{2}]; ChannelCodeInSynXis[{3}]; ClassifierJsonData[{4}];", classif.ID, classif.HotelChannelRelationCode, classif.EntityCode, classif.ChannelCodeInSynXis, classif.ClassifierJsonData);
                        classifiers.Add(classif);
                    }
                }
                catch (Exception ex)
                {
                    CommonTraceLog.GeneralLog.TraceError("Error calling GetClassifiersByChannelId method, error:", ex);
                    Session.Rollback();
                }
            }
            CommonTraceLog.GeneralLog.TraceVerbose("Retrieved [{0}] records from DB.", classifiers.Count);
            return classifiers;
        }

        /// <summary>
        /// Lists each active channel (HTLS_ACTI = 1) that has at least one TWNH_EXEN row in the
        /// given state, returning each channel once. The service filter works the same way as in
        /// GetDataToExport: with no serviceIdentifier, hotels without a twnh_svho row are included
        /// because of the outer join.
        /// </summary>
        public IEnumerable<Guid> GetChannelIdsThatHadModifications(DateTime dateTimeNow, EExportClassifiersState status, string serviceIdentifier)
        {
            List<Guid> channelIdsWithClassifiers = new List<Guid>();
            string sqlCommand = @"SELECT DISTINCT EXEN.ECHH_ID " +
                                @"FROM TWNH_EXEN EXEN, TWNH_ECHH ECHH, TWNH_SVHO SVHO " +
                                @"WHERE EXEN.EXEN_STAT = :EXEN_STAT " + 
                                @"AND EXEN.ECHH_ID = ECHH.ECHH_ID " +
                                @"AND (ECHH.HTLS_ACTI = 1) " +
                                @"AND ECHH.HOTE_ID = SVHO.HOTE_ID(+) ";
            ParameterCollection parameters = ParameterCollection.Set("EXEN_STAT", (int)status);
            if (!string.IsNullOrEmpty(serviceIdentifier))
            {
                sqlCommand += " and SVHO.SERV_ID = :SERV_ID";
                parameters.Add("SERV_ID", serviceIdentifier);
            }
            else
                sqlCommand += " and SVHO.SERV_ID IS NULL";
            using (Session.DoOpen())
            {
                try
                {
                    foreach (IDataRecord data in Session.BrowseData(sqlCommand, parameters))
                        channelIdsWithClassifiers.Add(new Guid((byte[])data.GetValue(0)));
                }
                catch (Exception)
                {
                    Session.Rollback();
                }
            }
            return channelIdsWithClassifiers;
        }

        /// <summary>
        /// Inserts one TWNH_EXEN row for each dictionary entry, with the key as NEWH_CODE and the
        /// value as NEWH_DATA, in a single transaction. Every new row starts as Pending with no
        /// channel code, and its modification date is today's local date with no time part.
        /// hotelChannelRelationCode must have a value, because .Value is read for each row.
        /// </summary>
        public void InsertClassifiersWithPMSInformation(Guid? hotelChannelRelationCode, Dictionary<string, string> classifiersJsonObj)
        {
            string sqlCommand = @"INSERT INTO TWNH_EXEN (EXEN_ID, ECHH_ID, NEWH_CODE, NEWH_LMOD, NEWH_DATA, ECHN_ECCD, EXEN_STAT) ";
            sqlCommand += @"VALUES (:EXEN_ID, :ECHH_ID, :NEWH_CODE, :NEWH_LMOD, :NEWH_DATA, :ECHN_ECCD, :EXEN_STAT)";

            using (Session.DoOpen())
            {
                Session.BeginTransaction();
                try
                {
                    foreach (var classifier in classifiersJsonObj)
                    {
                        Session.ExecuteCommand(sqlCommand, ParameterCollection.Set("EXEN_ID", GuidExt.ToHex(System.Guid.NewGuid())).
                                                                    Add("ECHH_ID", GuidExt.ToHex(hotelChannelRelationCode.Value)).
                                                                    Add("NEWH_CODE", classifier.Key).
                                                                    Add("NEWH_LMOD", DateTime.Now.Date).
                                                                    Add("NEWH_DATA", classifier.Value).
                                                                    Add("ECHN_ECCD", null).
                                                                    Add("EXEN_STAT", (int)EExportClassifiersState.Pending));
                    }
                    Session.Commit();
                }
                catch (Exception)
                {
                    Session.Rollback();
                }
            }
        }

        /// <summary>
        /// Replaces the data of existing rows by NEWH_CODE alone and sets them back to Pending so
        /// they are exported again. Because the channel is not part of the WHERE clause, the update
        /// touches every channel's row that has that code. All entries are applied in one
        /// transaction.
        /// </summary>
        public void UpdateClassifiersWithPMSInformation(Dictionary<string, string> classifiersJsonObj)
        {
            string sqlCommand = @"UPDATE TWNH_EXEN ";
            sqlCommand += @"SET NEWH_LMOD = :NEWH_LMOD, NEWH_DATA = :NEWH_DATA, EXEN_STAT = :EXEN_STAT ";
            sqlCommand += @"WHERE NEWH_CODE = :NEWH_CODE ";

            using (Session.DoOpen())
            {
                Session.BeginTransaction();
                try
                {
                    foreach (var classifier in classifiersJsonObj)
                    {
                        Session.ExecuteCommand(sqlCommand, ParameterCollection.Set("NEWH_LMOD", DateTime.Now.Date).
                                                                        Add("NEWH_DATA", classifier.Value).
                                                                        Add("EXEN_STAT", (int)EExportClassifiersState.Pending).
                                                                        Add("NEWH_CODE", classifier.Key));
                    }
                    Session.Commit();
                }
                catch (Exception)
                {
                    Session.Rollback();
                }
            }
        }

        /// <summary>
        /// Stores the code the external system assigned (ECHN_ECCD) on every row with the given
        /// entity code, marks those rows Exported, and stamps today's date.
        /// </summary>
        public void UpdateClassifierWithSynXisInformation(string entityCode, string hotelChannelIdInSynXis, EExportClassifiersState status)
        {
            string sqlCommand = @"UPDATE TWNH_EXEN ";
            sqlCommand += @"SET NEWH_LMOD = :NEWH_LMOD, ECHN_ECCD = :ECHN_ECCD, EXEN_STAT = :EXEN_STAT ";
            sqlCommand += @"WHERE NEWH_CODE = :NEWH_CODE ";

            using (Session.DoOpen())
            {
                Session.BeginTransaction();
                try
                {
                    Session.ExecuteCommand(sqlCommand, ParameterCollection.Set("NEWH_LMOD", DateTime.Now.Date).
                                                                    Add("ECHN_ECCD", hotelChannelIdInSynXis).
                                                                    Add("EXEN_STAT", (int)EExportClassifiersState.Exported).
                                                                    Add("NEWH_CODE", entityCode));
                    Session.Commit();
                }
                catch (Exception)
                {
                    Session.Rollback();
                }
            }
        }

        /// <summary>
        /// Records the last PMS modification date for one classifier type on one channel in
        /// TWNH_ECLD under a newly generated id. It does not check for an existing row;
        /// UpdateClassifiersLastModificationDateFromPMS changes an existing one.
        /// </summary>
        public void InsertClassifiersLastModificationDateFromPMS(Guid? hotelChannelRelationCode, EClassifiersType type, DateTime lastDateUpdate)
        {
            string sqlCommand = @"INSERT INTO TWNH_ECLD (ECLD_ID, ECHH_ID, NEWH_TYCL, NEWH_LMOD) ";
            sqlCommand += @"VALUES (:ECLD_ID, :ECHH_ID, :NEWH_TYCL, :NEWH_LMOD)";

            using (Session.DoOpen())
            {
                Session.BeginTransaction();
                try
                {
                    Session.ExecuteCommand(sqlCommand, ParameterCollection.Set("ECLD_ID", GuidExt.ToHex(System.Guid.NewGuid())).
                                                                    Add("ECHH_ID", GuidExt.ToHex(hotelChannelRelationCode.Value)).
                                                                    Add("NEWH_TYCL", (int)type).
                                                                    Add("NEWH_LMOD", lastDateUpdate));
                    Session.Commit();
                }
                catch (Exception)
                {
                    Session.Rollback();
                }
            }
        }

        /// <summary>
        /// Overwrites the stored date for the (channel, classifier type) pair. If no such row
        /// exists, no row is affected and nothing is inserted.
        /// </summary>
        public void UpdateClassifiersLastModificationDateFromPMS(Guid? hotelChannelRelationCode, EClassifiersType type, DateTime lastDateUpdate)
        {
            string sqlCommand = @"UPDATE TWNH_ECLD ";
            sqlCommand += @"SET NEWH_LMOD = :NEWH_LMOD ";
            sqlCommand += @"WHERE ECHH_ID = :ECHH_ID AND NEWH_TYCL = :NEWH_TYCL";

            using (Session.DoOpen())
            {
                Session.BeginTransaction();
                try
                {
                    Session.ExecuteCommand(sqlCommand, ParameterCollection.Set("ECHH_ID", GuidExt.ToHex(hotelChannelRelationCode.Value)).
                                                                    Add("NEWH_TYCL", (int)type).
                                                                    Add("NEWH_LMOD", lastDateUpdate));
                    Session.Commit();
                }
                catch (Exception)
                {
                    Session.Rollback();
                }
            }
        }

        /// <summary>
        /// Removes all exported-classifier rows and all last-modification dates for one channel in
        /// a single transaction, so the two tables are either both cleared or both left as they
        /// were.
        /// </summary>
        public void CleanExportClassifiers(Guid hotelChannelId)
        {
            using (Session.DoOpen())
            {
                Session.BeginTransaction();
                try
                {
                    Session.ExecuteCommand("DELETE FROM TWNH_EXEN WHERE ECHH_ID = :ECHH_ID", ParameterCollection.Set("ECHH_ID", GuidExt.ToHex(hotelChannelId)));
                    Session.ExecuteCommand("DELETE FROM TWNH_ECLD WHERE ECHH_ID = :ECHH_ID", ParameterCollection.Set("ECHH_ID", GuidExt.ToHex(hotelChannelId)));
                    Session.Commit();
                }
                catch (Exception)
                {
                    Session.Rollback();
                }
            }
        }

        /// <summary>
        /// Returns the stored last-modification record for the channel and classifier type. It
        /// returns null when none exists or when reading fails. If several rows match, the last one
        /// read wins.
        /// </summary>
        public ClassifierLastModificationDate GetLastModifiedDateByChannelAndClassifier(Guid? hotelChannelRelationCode, EClassifiersType type)
        {
            ClassifierLastModificationDate result = null;
            string sqlCommand = @"SELECT * FROM TWNH_ECLD WHERE ECHH_ID = :ECHH_ID AND NEWH_TYCL = :NEWH_TYCL";
            using (Session.DoOpen())
            {
                try
                {
                    DataObjects.ParameterCollection parameters = ParameterCollection.Set("ECHH_ID", GuidExt.ToHex(hotelChannelRelationCode.Value)).Add("NEWH_TYCL", (int)type);
                    foreach (IDataRecord data in Session.BrowseData(sqlCommand, parameters))
                    {
                        // NEWH_TYCL is read with GetInt32 and cast directly to EClassifiersType,
                        // which pairs with the (int)type value written by the insert.
                        result = new ClassifierLastModificationDate(new Guid((byte[])data.GetValue(0)),
                                                                    new Guid((byte[])data.GetValue(1)),
                                                                    (EClassifiersType)data.GetInt32(2),
                                                                    data.GetDateTime(3));
                    }
                    return result;
                }
                catch (Exception)
                {
                    return null;
                }
            }
        }         
    }
}
