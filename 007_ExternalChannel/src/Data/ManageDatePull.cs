/*
 * Keeps the date of the last successful reservation pull for each hotel-channel relation in
 * twnh_pull. GetLastSucessPull reads that date and falls back to a default when there is none.
 * UpdateLastSuccessPull stores it with a MERGE upsert. Both methods log database errors and
 * rethrow them; the update also rolls back first.
 */
using System;
using System.Linq;

using CommonTraceLog;

using DataObjects;

namespace ExternalChannel.Data
{
    public class ManageDatePull : DatabaseObject
    {
        /// <summary>
        /// Gets the date of the last successful pull.
        /// </summary>
        /// <param name="hotelChannel">Hotel channel relation to check.</param>
        /// <returns>Date of the last successful pull.</returns>
        public DateTime GetLastSucessPull(HotelChannel hotelChannel)
        {
            DateTime? ret = null;

            using (Session.DoOpen())
                try
                {
                    const string QUERY = 
@"select 
    pull_date
from 
    twnh_pull
where 
    echh_id = :echh_id";

                    // HotelChannelRelationCode is nullable and .Value is read without a check, so
                    // a missing code throws here and is logged and rethrown by the catch.
                    foreach (System.Data.IDataRecord reader in Session.BrowseData(QUERY
                            , ParameterCollection.Set("echh_id", hotelChannel.HotelChannelRelationCode.Value.ToByteArray())))
                    {
                        ret = reader.GetValue(0) == DBNull.Value ? (DateTime?)null : reader.GetDateTime(0);
                        // Only the first row is used.
                        break;
                    }

                    // With no row or a null pull_date, the result is the activation date truncated
                    // to midnight (10:30 on its day becomes 00:00 that day), or today's date when
                    // there is no activation date.
                    if (!ret.HasValue)
                        ret = hotelChannel.ActivationDate == null ? DateTime.Now.Date : hotelChannel.ActivationDate.Value.Date;
                }
                catch (Exception ex)
                {
                    CommonTraceLog.GeneralLog.TraceError("Exception while read pull date: ", ex);
                    ret = null;
                    throw ex;
                }

            return ret.Value;
        }

        /// <summary>
        /// Returns true after the commit; any failure is rethrown, so false is never returned.
        /// </summary>
        public bool UpdateLastSuccessPull(HotelChannel hotelChannel, DateTime lastDate)
        {
            bool result = false;

            // The MERGE, using Oracle's DUAL, updates pull_date when a row for echh_id exists and
            // otherwise inserts one, so each relation keeps a single row. A new pull_id is
            // generated on every call but only used by the insert branch.
            const string QUERY =

 @"MERGE INTO   twnh_pull  
       USING   DUAL 
    ON   (echh_id = :echh_id) 
  WHEN MATCHED THEN 
       UPDATE SET 
       pull_date= :pull_date 
 WHEN NOT MATCHED THEN 
      INSERT    ( 
    pull_id, 
    echh_id,  
    pull_date 
   )  
     VALUES   ( 
 :pull_id, 
:echh_id, 
:pull_date  
 )  ";

            using (Session.DoOpen())
            {
                Session.BeginTransaction();
                try
                {
                    Session.ExecuteCommand(QUERY,
                        ParameterCollection.Set("echh_id", hotelChannel.HotelChannelRelationCode.Value.ToByteArray())
                                        .Add("pull_date", lastDate)
										.Add("pull_id", Guid.NewGuid().ToByteArray()));

                    Session.Commit();
                    result = true;
                }
                catch (Exception ex)
                {
                    Session.Rollback();
                    CommonTraceLog.GeneralLog.TraceError("Exception updating pull information", ex);
                    throw ex;
                }
            }

            return result;
        }
    }
}
