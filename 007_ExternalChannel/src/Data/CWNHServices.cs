/*
 * Stores and reads the rows of table twnh_ecsv, each of which maps a channel service to a PMS
 * section and service for one hotel-channel relation, keyed by that relation's Guid stored as a
 * byte array. Each method opens the inherited Session inside a using block, so the connection is
 * scoped to the call. The insert runs all rows in one transaction. The readers turn
 * single-character columns into enums through their first character, and "1"/"0" strings into
 * booleans. Read and delete failures are logged before being rethrown, and insert failures roll
 * back before being rethrown.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Web;
using DataObjects;
using ExternalChannelsCommon;

namespace ExternalChannel.Data
{
    /// <summary>
    /// Data access for the service mappings, built on the Session supplied by DatabaseObject.
    /// </summary>
    public class CWNHServices : DatabaseObject
    {
        #region Public methods
        /// <summary>
        /// Kaldır Method
        /// </summary>
        /// <returns>Bool  value</returns>
        public bool DeleteAllMappingServices(Guid hotelChannelCode)
        {
            // Because any failure is rethrown, a value that is returned is always true.
            bool OK = false;
            // Removes every mapping of the relation at once, and a relation with no rows deletes
            // nothing without error.
            string strSql = "delete from twnh_ecsv where echh_id = :echh_id ";
            string cwhere = string.Empty;

            using (Session.DoOpen())
            {
                try
                {
                    // The Guid is sent as its 16-byte ToByteArray form, the same form the readers
                    // turn back into a Guid with new Guid(byte[]).
                    Session.ExecuteCommand(strSql, ParameterCollection.Set("echh_id", hotelChannelCode.ToByteArray()));
                    OK = true;
                }
                catch (Exception ex)
                {
                    CommonTraceLog.GeneralLog.TraceError("Exception delting mappings", ex);
                    throw ex; // the exception must go to the outer space and be handled there
                }
            }
            return OK;
        }
     
        
        /// <summary>
        /// Add Method
        /// </summary>
        public void InsertServiceMappings(List<ServicePMSMapping> mappings)
        {
            // Thirteen named placeholders, and each one needs a matching Add in the parameter
            // chain below.
            const string strSql = "Insert into twnh_ecsv (ecsv_id, echh_id, newh_ecse, " +
                                    " newh_sena, newh_ecsv, " +
                                    " newh_svna, newh_tico, newh_mope, newh_diar, echn_ecsv, dist_mope, " +
                                    " echn_svna, ecsv_expo) " +
                                    " VALUES (:ecsv_id, :echh_id, :newh_ecse, " +
                                    " :newh_sena, :newh_ecsv, " +
                                    " :newh_svna, :newh_tico, :newh_mope, :newh_diar, :echn_ecsv, :dist_mope, " +
                                    " :echn_svna, :ecsv_expo)";

            using (Session.DoOpen())
            {
                // A null or empty list returns without starting a transaction, so nothing is
                // written.
                if (mappings != null && mappings.Any())
                {
                    // Wrapping the loop in a transaction makes the batch all-or-nothing: either
                    // every mapping is stored or none is.
                    Session.BeginTransaction();

                    try
                    {
                        foreach (ServicePMSMapping m in mappings)
                        {
                            // Each row gets a newly generated id, so any id already held by the
                            // mapping object is not written.
                            var ecsv_id = Guid.NewGuid();
                            // Nullable enums are stored as their underlying char, and a null value
                            // becomes a null parameter. AlmevoDaily maps true to "1", false to "0"
                            // and null to null. ExportToChannel is not nullable, so it is always
                            // "1" or "0".
                            Session.ExecuteCommand(strSql,
                                ParameterCollection.Set("ecsv_id", ecsv_id.ToByteArray())
                                    .Add("echh_id", m.HotelChannelRelationCode.ToByteArray())
                                    .Add("newh_ecse", m.AlmevoSectionCode)
                                    .Add("newh_sena", m.AlmevoSectionName)
                                    .Add("newh_ecsv", m.AlmevoServiceCode)
                                    .Add("newh_svna", m.AlmevoServiceName)
                                    .Add("newh_tico", m.AlmevoServiceAccountType == null
                                            ? (char?)null
                                            : (char)m.AlmevoServiceAccountType)
                                    .Add("newh_mope", m.AlmevoServicePensionMode == null
                                            ? (char?)null
                                            : (char)m.AlmevoServicePensionMode)
                                    .Add("newh_diar", m.AlmevoDaily == null
                                            ? (string)null
                                            : (m.AlmevoDaily.Value ? "1" : "0"))
                                    .Add("echn_ecsv", m.ChannelService)
                                    .Add("echn_svna", m.ChannelServiceName)
                                    .Add("dist_mope", m.AlmevoDistributionMealPlan == null
                                           ? (char?)null
                                           : (char)m.AlmevoDistributionMealPlan)
                                   .Add("ecsv_expo", m.ExportToChannel ? "1" : "0"));
                        }
                        // Commit runs only after every insert has succeeded.
                        Session.Commit();
                    }
                    catch (Exception ex)
                    {
                        // Undoes the rows already inserted in this batch before the exception
                        // leaves the method.
                        Session.Rollback();
                        throw ex; // the exception must go to the outer space and be handled there
                    }
                }
            }
        }
        #endregion Pubic methods

        /// <summary>
        /// Returns null when no row matches the relation and channel service. If several rows
        /// match, each one overwrites result, so the last row read is returned.
        /// </summary>
        public ServicePMSMapping GetServiceByChannelCode(Guid hotelChannelRelationCode, string channelService)
        {
            ServicePMSMapping result = null;

            using (Session.DoOpen())
            {
                try
                {
                    // The reads below depend on this column order: index 9 is echn_ecsv, 10 is
                    // dist_mope and 11 is echn_svna.
                    var strSql = "select ecsv_id, echh_id, newh_ecse, newh_sena, newh_ecsv, newh_svna, newh_tico, newh_mope, newh_diar, echn_ecsv, dist_mope, echn_svna, ecsv_expo " +
                                    "from twnh_ecsv where echh_id = :echh_id and echn_ecsv = :echn_ecsv";
                    var records = Session.BrowseData(strSql, ParameterCollection.Set("echh_id", hotelChannelRelationCode.ToByteArray()).Add("echn_ecsv", channelService));

                    foreach (IDataRecord record in records)
                    {
                        // ecsv_id is read without a DBNull check, so it must hold binary Guid
                        // bytes.
                        var ecsv_id = new Guid((byte[])record.GetValue(0));
                        // The WHERE clause fixes echh_id and echn_ecsv, so both are taken from the
                        // arguments rather than from columns 1 and 9.
                        var echh_id = hotelChannelRelationCode;
                        var newh_ecse = record.GetValue(2) == DBNull.Value ? null : record.GetString(2);
                        var newh_sena = record.GetValue(3) == DBNull.Value ? null : record.GetString(3);
                        var newh_ecsv = record.GetValue(4) == DBNull.Value ? null : record.GetString(4);
                        var newh_svna = record.GetValue(5) == DBNull.Value ? null : record.GetString(5);
                        // Only the first character of the stored text is cast to the enum, so a
                        // value starting with 'X' becomes (EAccountType)'X'. An empty string
                        // throws IndexOutOfRangeException, which the catch logs and rethrows.
                        var newh_tico = record.GetValue(6) == DBNull.Value ? (EAccountType?)null : (EAccountType)record.GetString(6)[0];
                        var newh_mope = record.GetValue(7) == DBNull.Value ? (PMSRatePlans?)null : (PMSRatePlans)record.GetString(7)[0];
                        // Only the exact text "1" gives true. Any other non-null value, such as
                        // "0", gives false, and DBNull gives null.
                        var newh_diar = record.GetValue(8) == DBNull.Value ? (bool?)null : record.GetString(8) == "1" ? true : false;
                        var echn_ecsv = channelService;
                        var echn_svna = record.GetValue(11) == DBNull.Value ? null : record.GetString(11);
                        var dist_mope = record.GetValue(10) == DBNull.Value ? (PMSRatePlans?)null : (PMSRatePlans)record.GetString(10)[0];
                        // A null export flag reads as false rather than null, because the
                        // constructor takes a plain bool here.
                        var ecsv_expo = record.GetValue(12) == DBNull.Value ? false : record.GetString(12) == "1";
                        

                        // The constructor takes echn_svna before dist_mope, which is the reverse
                        // of their column order in the select.
                        result = new ServicePMSMapping(ecsv_id, echh_id, newh_ecse, newh_sena, newh_ecsv, newh_svna, newh_tico, newh_mope, newh_diar, echn_ecsv, echn_svna, dist_mope, ecsv_expo);
                    }
                }
                catch (Exception ex)
                {
                    CommonTraceLog.GeneralLog.TraceError("Exception while reading channel services: ", ex);
                    throw ex;
                }
            }

            return result;
        }

        /// <summary>
        /// Returns every mapping of the relation, or an empty list when it has none. Unlike the
        /// single-row lookup, echn_ecsv is read from column 9.
        /// </summary>
        public List<ServicePMSMapping> GetAllServiceMapping(Guid hotelChannelCode)
        {
            List<ServicePMSMapping> reservationMapping = new List<ServicePMSMapping>();
            using (Session.DoOpen())
            {
                try
                {
                    const string strSql = "SELECT ecsv_id, echh_id, newh_ecse, newh_sena, newh_ecsv, newh_svna, newh_tico, newh_mope, newh_diar, echn_ecsv, dist_mope, echn_svna, ecsv_expo " +
                                            " FROM  twnh_ecsv " +
                                            " WHERE echh_id = :echh_id";

                    var par = ParameterCollection.Set("echh_id", hotelChannelCode.ToByteArray());

                    var records = Session.BrowseData(strSql, par);

                    foreach (IDataRecord record in records)
                    {
                        // Apart from echh_id, which comes from the argument, the row is converted
                        // the same way as in GetServiceByChannelCode, including the
                        // first-character enum casts and the "1" test for booleans.
                        reservationMapping.Add(new ServicePMSMapping(new Guid((byte[])record.GetValue(0)), // ecsv_id
                                                                    hotelChannelCode, // echh_id
                                                                    record.GetValue(2) == DBNull.Value ? null : record.GetString(2), // newh_ecse
                                                                    record.GetValue(3) == DBNull.Value ? null : record.GetString(3), // newh_sena
                                                                    record.GetValue(4) == DBNull.Value ? null : record.GetString(4), // newh_ecsv
                                                                    record.GetValue(5) == DBNull.Value ? null : record.GetString(5), // newh_svna
                                                                    record.GetValue(6) == DBNull.Value ? (EAccountType?)null : (EAccountType)record.GetString(6)[0], // newh_tico
                                                                    record.GetValue(7) == DBNull.Value ? (PMSRatePlans?)null : (PMSRatePlans)record.GetString(7)[0], // newh_mope
                                                                    record.GetValue(8) == DBNull.Value ? (bool?)null : record.GetString(8) == "1" ? true : false, // newh_diar
                                                                    record.GetValue(9) == DBNull.Value ? null : record.GetString(9), // echn_ecsv
                                                                    record.GetValue(11) == DBNull.Value ? null : record.GetString(11), // echn_svna
                                                                    record.GetValue(10) == DBNull.Value ? (PMSRatePlans?)null : (PMSRatePlans)record.GetString(10)[0], // dist_mope

                                                                    record.GetValue(12) == DBNull.Value 
                                                                    ? false : record.GetString(12) == "1"? true : false)); // ecsv_expo
                    }
                }
                catch (Exception ex)
                {
                    CommonTraceLog.GeneralLog.TraceError("Exception while reading services conversions: ", ex);
                    reservationMapping = null;
                    throw ex;
                }
            }
            return reservationMapping;
        }

        /// <summary>
        /// Returns only mappings flagged for export (ecsv_expo = '1') that match the given PMS
        /// section and service. A null or empty code does not drop its filter. Instead it requires
        /// that column to be null, so sectionCode "" with serviceCode "S1" yields "newh_ecse is
        /// null AND newh_ecsv = :newh_ecsv".
        /// </summary>
        public List<ServicePMSMapping> GetServiceMappingsByPMSDataToExport(Guid hotelChannelCode,string sectionCode, string serviceCode)
        {
            List<ServicePMSMapping> reservationMapping = new List<ServicePMSMapping>();
            using (Session.DoOpen())
            {
                try
                {
                    var strSql = "select ecsv_id, echh_id, newh_ecse, newh_sena, newh_ecsv, newh_svna, newh_tico, newh_mope, newh_diar, echn_ecsv, dist_mope, echn_svna, ecsv_expo" +
                                        " from twnh_ecsv " +
                                        " where echh_id = :echh_id and ecsv_expo = '1' ";

                    // condiciones cuando uno u otro esta vacio
                    if (!String.IsNullOrEmpty(sectionCode))
                        strSql += " AND newh_ecse = :newh_ecse ";
                    else
                        strSql += " AND newh_ecse is null ";

                    // Same rule for the service code: a value is compared, and a null or empty one
                    // matches only rows whose newh_ecsv is null.
                    if (!String.IsNullOrEmpty(serviceCode))
                        strSql += " AND newh_ecsv = :newh_ecsv ";
                    else
                        strSql += " AND newh_ecsv is null";

                    // A parameter is added only when its placeholder was appended above, so these
                    // conditions must stay identical to the ones that build the SQL.
                    var par = ParameterCollection.Set("echh_id", hotelChannelCode.ToByteArray());
                    if (!String.IsNullOrEmpty(sectionCode))
                        par.Add("newh_ecse", sectionCode);

                    if (!String.IsNullOrEmpty(serviceCode))
                        par.Add("newh_ecsv", serviceCode);

                    // Rows come back in whatever order the database returns them, since the query
                    // has no ORDER BY.
                    var records = Session.BrowseData(strSql, par);

                    foreach (IDataRecord record in records)
                    {
                        // Conversion matches GetAllServiceMapping, and every returned item has
                        // ExportToChannel true because the query filters on it.
                        reservationMapping.Add(new ServicePMSMapping(new Guid((byte[])record.GetValue(0)), // ecsv_id
                                                                    hotelChannelCode, // echh_id
                                                                    record.GetValue(2) == DBNull.Value ? null : record.GetString(2), // newh_ecse
                                                                    record.GetValue(3) == DBNull.Value ? null : record.GetString(3), // newh_sena
                                                                    record.GetValue(4) == DBNull.Value ? null : record.GetString(4), // newh_ecsv
                                                                    record.GetValue(5) == DBNull.Value ? null : record.GetString(5), // newh_svna
                                                                    record.GetValue(6) == DBNull.Value ? (EAccountType?)null : (EAccountType)record.GetString(6)[0], // newh_tico
                                                                    record.GetValue(7) == DBNull.Value ? (PMSRatePlans?)null : (PMSRatePlans)record.GetString(7)[0], // newh_mope
                                                                    record.GetValue(8) == DBNull.Value ? (bool?)null : record.GetString(8) == "1" ? true : false, // newh_diar
                                                                    record.GetValue(9) == DBNull.Value ? null : record.GetString(9), // echn_ecsv
                                                                    record.GetValue(11) == DBNull.Value ? null : record.GetString(11), // echn_svna
                                                                    record.GetValue(10) == DBNull.Value ? (PMSRatePlans?)null : (PMSRatePlans)record.GetString(10)[0], // dist_mope
                                                                    record.GetValue(12) == DBNull.Value
                                                                    ? false : record.GetString(12) == "1" ? true : false)); // ecsv_expo

                    }
                }
                catch (Exception ex)
                {
                    CommonTraceLog.GeneralLog.TraceError("Exception while reading services conversions: ", ex);
                    reservationMapping = null;
                    throw ex;
                }
            }
            return reservationMapping;
        }
    }
}
