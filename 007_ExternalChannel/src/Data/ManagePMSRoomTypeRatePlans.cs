/*
 * Reads, deletes and inserts rows of table twnh_ecrtp, each of which ties a channel room type and
 * rate plan to a set of PMS codes for one hotel channel (echh_id) and, optionally, one subchannel
 * (echs_id). Both read methods start from the shared select text, append filters with matching
 * bind parameters, and build a MappingRoomTypeRatePlan from each record by column position. One
 * delete method takes a nullable subchannel that chooses which rows to remove, and three thin
 * wrappers call it. Inserts write a whole list inside one transaction. Each public method opens
 * its own session scope, and read and delete failures are logged before being rethrown.
 */
namespace ExternalChannel.Data
{
    using DataObjects;
    using ExternalChannelsCommon;
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Linq;

    /// <summary>
    /// Works through the Session supplied by the DatabaseObject base class and keeps no per-call
    /// state, so one instance can serve repeated calls.
    /// </summary>
    public class ManagePMSRoomTypeRatePlans : DatabaseObject
    {
        /// <summary>
        /// Shared select used by both read methods. It ends with the echh_id bind, so callers can
        /// only append further " and ..." clauses. The (+) is the Oracle outer-join mark, so a row
        /// whose echs_id has no twnh_echs match is still returned. The CASE yields column "offs":
        /// echh_offs when the row has no subchannel, otherwise echs_offs, falling back to echh_offs
        /// when that is null. For example, echs_id set, echs_offs null and echh_offs '0' gives '0'.
        /// Records are read by position (0 to 37), so adding or reordering a column shifts every
        /// later index in both readers.
        /// </summary>
        string _ecrtpCommandText = " SELECT ecrt.echn_ecrt, ecrt.echn_ecrp, ecrt.newh_enti, ecrt.ecrtp_id, ecrt.echh_id, ecrt.echs_id, " +
                                      " ecrt.newh_roty, ecrt.newh_oper, ecrt.newh_rate,   ecrt.newh_mope,  ecrt.newh_opna, ecrt.newh_rana, " +
                                      " ecrt.newh_rona, ecrt.newh_allo, ecrt.newh_pack,  ecrt.echn_ecmp, ecrt.echn_mpna, ecrt.echn_rpty,  " +
                                      " ecrt.echn_mina, ecrt.echn_maxa, ecrt.echn_minc,  ecrt.echn_maxc, ecrt.echn_exta, ecrt.echn_extc,   " +
                                      "  case " +
                                      "          when ecrt.echs_id is null then echh.echh_offs " +
                                      "           else " +
                                      "              case " +
                                      "                  when echs.echs_offs is null then echh.echh_offs " +
                                      "                  else echs.echs_offs " +
                                      "              end " +
                                      "            end offs, " +
                                      " ecrt.newh_agen, ecrt.newh_agna, ecrt.newh_divi, ecrt.newh_dina,  ecrt.ecrtp_rese, ecrt.ecrtp_avail, " +
                                      " ecrt.ecrtp_exre, ecrt.ecrtp_pric,  ecrt.newh_enna, ecrt.newh_pkna, ecrt.newh_alna, ecrt.ECHN_RTNA, " +
                                      " ecrt.ECHN_RPNA " +
                                      " FROM  " +
                                      "  twnh_ecrtp ecrt, twnh_echh echh, twnh_echs echs " +
                                      " WHERE " +
                                      "   echh.echh_id = ecrt.echh_id " +
                                      "     and ecrt.echs_id = echs.echs_id(+)  " +
                                      "       and   ecrt.echh_id = :echh_id ";
        

        public ManagePMSRoomTypeRatePlans()
        {
        }

        /// <summary>
        /// Returns the mappings of one hotel channel that match a PMS code combination exactly. For
        /// every code except ratePlanCode, a null or empty argument means "column must be null"
        /// rather than "any value", so agencyCode null matches only rows whose newh_agen is null.
        /// An empty list means no row matched. Errors are logged and rethrown.
        /// </summary>
        public List<MappingRoomTypeRatePlan> GetMappingRoomTypeRatePlanByPMSDataToExport(Guid hotelChannelCode, string entityCode,
                                                                       string agencyCode, string operatorCode,
                                                                       string allotmentCode, string virtualAvailabilityProjectionCode,
                                                                       string priceRateCode, string packageCode, string ratePlanCode,
                                                                       string roomTypeCode, bool? offShorePricesWhenApply, bool onlyExport = true)
        {
            List<MappingRoomTypeRatePlan> mappingRoomTypeRatePlans = new List<MappingRoomTypeRatePlan>();
            // The session scope covers both the query and the enumeration of its results, so
            // records are all read before the scope is disposed.
            using (Session.DoOpen())
            {
                try
                {
                    // Copied so that the appended filters never change the shared field.
                    string stSQL = _ecrtpCommandText;
                    // With onlyExport, a row is kept when any of ecrtp_avail, ecrtp_pric or
                    // ecrtp_exre is '1'. ecrtp_rese is not part of this test, so a row that only
                    // imports reservations is dropped.
                    if (onlyExport)
                    {
                        stSQL += " and (ecrt.ecrtp_avail = '1' or ecrt.ecrtp_pric = '1' or ecrt.ecrtp_exre = '1' )";
                    }

                    // Repeats the "offs" CASE from the select, because a select-list alias cannot
                    // be used in WHERE. A null argument adds no filter. True compares against '1'
                    // and false against '0', and that value is bound further down.
                    if (offShorePricesWhenApply.HasValue)
                    {
                        stSQL += " and   (        " +
                                    "  case " +
                                    "       when ecrt.echs_id is null then echh.echh_offs " +
                                    "           else " +
                                    "               case " +
                                    "                  when echs.echs_offs is null then echh.echh_offs " +
                                    "                  else echs.echs_offs " +
                                    "             end " +
                            "            end  " +
                            "  ) = :offs " ; 
                    }

                    // The bind names htls_enti and htls_agen differ from their column names. What
                    // matters is that each placeholder added here matches the name used in
                    // parameters.Add below.
                    if (!string.IsNullOrEmpty(entityCode))
                        stSQL += " AND ecrt.newh_enti = :htls_enti ";
                    else
                        stSQL += " AND ecrt.newh_enti is null ";

                    if (!string.IsNullOrEmpty(agencyCode))
                        stSQL += " AND ecrt.newh_agen = :htls_agen ";
                    else
                        stSQL += " AND ecrt.newh_agen is null ";

                    if (!string.IsNullOrEmpty(operatorCode))
                        stSQL += " AND ecrt.newh_oper = :newh_oper ";
                    else
                        stSQL += " AND ecrt.newh_oper is null";

                    if (!string.IsNullOrEmpty(allotmentCode))
                        stSQL += " AND ecrt.newh_allo = :newh_allo ";
                    else
                        stSQL += " AND ecrt.newh_allo is null";

                    if (!string.IsNullOrEmpty(virtualAvailabilityProjectionCode))
                        stSQL += " AND ecrt.newh_divi = :newh_divi ";
                    else
                        stSQL += " AND ecrt.newh_divi is null";

                    // A null or empty roomTypeCode restricts the result to rows with no PMS room
                    // type, not to rows of every room type.
                    if (!string.IsNullOrEmpty(roomTypeCode))
                        stSQL += " AND ecrt.newh_roty = :newh_roty ";
                    else
                        stSQL += " AND ecrt.newh_roty is null";
                    
                    // Unlike the other codes, an empty ratePlanCode adds no "is null" clause, so
                    // rows match whatever their newh_mope value.
                    if (!string.IsNullOrEmpty(ratePlanCode))
                        stSQL += " AND ecrt.newh_mope = :newh_mope ";

                    // Same null-or-equal rule as the codes above: an empty priceRateCode matches
                    // only rows whose newh_rate is null.
                    if (!string.IsNullOrEmpty(priceRateCode))
                        stSQL += "  AND ecrt.newh_rate = :newh_rate ";
                    else
                        stSQL += "  AND ecrt.newh_rate is null ";

                    if (!string.IsNullOrEmpty(packageCode))
                        stSQL += "  AND ecrt.newh_pack = :newh_pack ";
                    else
                        stSQL += "  AND ecrt.newh_pack is null ";



                    // parámetros obligatorios
                    ParameterCollection parameters =
                    ParameterCollection.Set("echh_id", hotelChannelCode.ToByteArray());

                    // Each parameter here is added under exactly the same IsNullOrEmpty condition
                    // as its SQL fragment above. If a condition is changed in one block and not
                    // the other, a placeholder is left without a value or a parameter goes unused.
                    if (!string.IsNullOrEmpty(entityCode))
                        parameters.Add("htls_enti", entityCode);

                    if (!string.IsNullOrEmpty(agencyCode))
                        parameters.Add("htls_agen", agencyCode);

                    if (!string.IsNullOrEmpty(operatorCode))
                        parameters.Add("newh_oper", operatorCode);

                    if (!string.IsNullOrEmpty(allotmentCode))
                        parameters.Add("newh_allo", allotmentCode);

                    if (!string.IsNullOrEmpty(virtualAvailabilityProjectionCode))
                        parameters.Add("newh_divi", virtualAvailabilityProjectionCode);

                    if (!string.IsNullOrEmpty(roomTypeCode))
                        parameters.Add("newh_roty", roomTypeCode);

                    if (!string.IsNullOrEmpty(ratePlanCode))
                        parameters.Add("newh_mope", ratePlanCode);

                    if (!string.IsNullOrEmpty(priceRateCode))
                        parameters.Add("newh_rate", priceRateCode);

                    if (!string.IsNullOrEmpty(packageCode))
                        parameters.Add("newh_pack", packageCode);

                    // Bound as "1" or "0", the same text form the CASE produces from the offs
                    // columns.
                    if (offShorePricesWhenApply.HasValue)
                        parameters.Add("offs", offShorePricesWhenApply.Value?"1":"0");

                    // Every bind value is passed as a parameter, and only fixed fragments are
                    // concatenated into the SQL text.
                    foreach (IDataRecord record in Session.BrowseData(stSQL, parameters))
                    {

                        // Position-to-column map: 0 echn_ecrt, 1 echn_ecrp, 2 newh_enti, 6
                        // newh_roty, 7 newh_oper, 8 newh_rate, 9 newh_mope, 10–12 operator, rate
                        // and room type names, 13 newh_allo, 14 newh_pack, 15–16 meal plan, 17
                        // echn_rpty, 18–23 occupancy limits and extras, 24 offs, 25–28 agency and
                        // newh_divi, 29–32 flags, 33–37 names. Flags become true only for the
                        // exact string "1", so null or any other text gives false. echn_rpty is
                        // read as a decimal and cast through int to the enum.
                        mappingRoomTypeRatePlans.Add(new MappingRoomTypeRatePlan()
                        {
                            ChannelRoomTypeCode = record.GetValue(0) == DBNull.Value ? null : record.GetString(0),
                            ChannelRoomTypeName = record.GetValue(36) == DBNull.Value ? null : record.GetString(36),
                            ChannelRatePlan = record.GetValue(1) == DBNull.Value ? null : record.GetString(1),
                            ChannelRatePlanName = record.GetValue(37) == DBNull.Value ? null : record.GetString(37),
                            ChannelMealPlanCode = record.GetValue(15) == DBNull.Value ? null : record.GetString(15),
                            ChannelMealPlanName = record.GetValue(16) == DBNull.Value ? null : record.GetString(16),
                            ChannelRatePriceType = record.GetValue(17) == DBNull.Value ? (ERatePriceType?)null : (ERatePriceType)(int)record.GetDecimal(17),
                            MinAdults = record.GetValue(18) == DBNull.Value ? (int?)null : record.GetInt32(18),
                            MaxAdults = record.GetValue(19) == DBNull.Value ? (int?)null : record.GetInt32(19),
                            MinChilds = record.GetValue(20) == DBNull.Value ? (int?)null : record.GetInt32(20),
                            MaxChilds = record.GetValue(21) == DBNull.Value ? (int?)null : record.GetInt32(21),
                            ExtraAdults = record.GetValue(22) == DBNull.Value ? (bool?)null : record.GetString(22) == "1",
                            ExtraChilds = record.GetValue(23) == DBNull.Value ? (bool?)null : record.GetString(23) == "1",
                            OffShorePricesWhenApply = ((record.GetValue(24) == DBNull.Value || record.GetString(24) != "1") ? false : true),
                            PMSEntityCode = record.GetValue(2) == DBNull.Value ? null : record.GetString(2),
                            PMSEntityName = record.GetValue(33) == DBNull.Value ? null : record.GetString(33),
                            PMSAgencyCode = record.GetValue(25) == DBNull.Value ? null : record.GetString(25),
                            PMSAgencyName = record.GetValue(26) == DBNull.Value ? null : record.GetString(26),
                            PMSOperatorCode = record.GetValue(7) == DBNull.Value ? null : record.GetString(7),
                            PMSOperatorName = record.GetValue(10) == DBNull.Value ? null : record.GetString(10),
                            PMSVirtualAvailabilityProjectionCode = record.GetValue(27) == DBNull.Value ? null : record.GetString(27),
                            PMSVirtualAvailabilityProjectionName = record.GetValue(28) == DBNull.Value ? null : record.GetString(28),
                            PMSRoomTypeCode = record.GetValue(6) == DBNull.Value ? null : record.GetString(6),
                            PMSRoomTypeName = record.GetValue(12) == DBNull.Value ? null : record.GetString(12),
                            PMSPriceRateCode = record.GetValue(8) == DBNull.Value ? null : record.GetString(8),
                            PMSPriceRateName = record.GetValue(11) == DBNull.Value ? null : record.GetString(11),
                            PMSRatePlan = record.GetValue(9) == DBNull.Value ? null : record.GetString(9),
                            PMSAllotmentCode = record.GetValue(13) == DBNull.Value ? null : record.GetString(13),
                            PMSAllotmentName = record.GetValue(35) == DBNull.Value ? null : record.GetString(35),
                            PMSPackageCode = record.GetValue(14) == DBNull.Value ? null : record.GetString(14),
                            PMSPackageName = record.GetValue(34) == DBNull.Value ? null : record.GetString(34),
                            ImportReservations = ((record.GetValue(29) == DBNull.Value || record.GetString(29) != "1") ? false : true),
                            ExportAvailability = ((record.GetValue(30) == DBNull.Value || record.GetString(30) != "1") ? false : true),
                            ExportRestrictions = ((record.GetValue(31) == DBNull.Value || record.GetString(31) != "1") ? false : true),
                            ExportPrices= ((record.GetValue(32) == DBNull.Value || record.GetString(32) != "1") ? false : true)
                        });
                    }
                }
                catch (Exception exc)
                {
                    // The list is set to null, but the method never returns it because the
                    // exception is thrown on.
                    CommonTraceLog.GeneralLog.TraceError("Exception while reading roomtype conversions: ", exc);
                    mappingRoomTypeRatePlans = null;
                    throw exc;
                }
            }
            return mappingRoomTypeRatePlans;
        }

        /// <summary>
        /// A null subchannel applies no echs_id filter, so every mapping of the hotel channel is
        /// removed, both general and subchannel rows.
        /// </summary>
        public bool DeleteAllMappingRoomTypeRatePlan(Guid hotelChannelCode)
        {
            return DeleteMappingRoomTypeRatePlan(hotelChannelCode, null);
        }

        /// <summary>
        /// Guid.Empty is the marker that DeleteMappingRoomTypeRatePlan turns into "echs_id is
        /// null", which removes only rows that have no subchannel.
        /// </summary>
        public bool DeleteGeneralMappingRoomTypeRatePlan(Guid hotelChannelCode)
        {
            return DeleteMappingRoomTypeRatePlan(hotelChannelCode, Guid.Empty);
        }

        /// <summary>
        /// Passing Guid.Empty here behaves like DeleteGeneralMappingRoomTypeRatePlan, because the
        /// marker is checked before any subchannel comparison.
        /// </summary>
        public bool DeleteSubchannelMappingRoomTypeRatePlan(Guid hotelChannelCode, Guid subchannelCode)
        {
            return DeleteMappingRoomTypeRatePlan(hotelChannelCode, subchannelCode);
        }

        /// <summary>
        /// Deletes rows of one hotel channel. A null subchannelCode removes all of them, Guid.Empty
        /// removes those whose echs_id is null, and any other value removes those of that
        /// subchannel. It either returns true or throws after logging, and deleting zero rows still
        /// returns true.
        /// </summary>
        public bool DeleteMappingRoomTypeRatePlan(Guid hotelChannelCode, Guid? subchannelCode)
        {
            bool result = false;

            string stSQL = "delete from twnh_ecrtp where echh_id = :echh_id ";
            string stSQLWhere = string.Empty;
            // Guids are bound as their byte arrays, the same form InsertMappingsRoomTypeRatePlan
            // writes, so comparisons match stored values.
            ParameterCollection collection = ParameterCollection.Set("echh_id", hotelChannelCode.ToByteArray());

            if (subchannelCode.HasValue)
            {
                // Checked first, so Guid.Empty is never sent as an echs_id value.
                if (subchannelCode.Value == Guid.Empty)
                {
                    stSQLWhere += " and echs_id is null ";
                }
                else if (subchannelCode.HasValue)
                {
                    stSQLWhere += " and echs_id = :echs_id ";
                    collection.Add("echs_id", subchannelCode.Value.ToByteArray());
                }

            }

            using (Session.DoOpen())
            {
                try
                {
                    // The base statement and the optional subchannel clause are joined only here,
                    // after the parameter collection has been completed.
                    Session.ExecuteCommand(stSQL + stSQLWhere, collection);
                    result = true;
                }
                catch (Exception exc)
                {
                    CommonTraceLog.GeneralLog.TraceError("Exception delting mappings", exc);
                    throw exc;
                }
            }
            return result;
        }

        /// <summary>
        /// Inserts each mapping as a new row with a freshly generated ecrtp_id, so the same list
        /// inserted twice yields duplicate mappings with different ids. A null or empty list does
        /// nothing and opens no transaction. Any failure rolls back every row of the call.
        /// </summary>
        public void InsertMappingsRoomTypeRatePlan(List<MappingRoomTypeRatePlan> mappings)
        {

            // The VALUES placeholders have the same names as their columns, and each one must be
            // supplied in the chain below.
            string stSQL = "Insert into TWNH_ECRTP (ecrtp_id, echh_id, echs_id,  echn_ecrt, echn_rtna,  echn_ecrp, echn_rpna," +
                " newh_enti, newh_enna, newh_oper, newh_opna,  newh_allo, newh_alna, newh_roty, newh_rona,  newh_rate, newh_rana, " +
                " newh_pack, newh_pkna,  newh_mope, echn_rpty,  ecrtp_rese, ecrtp_avail, ecrtp_pric, ecrtp_exre,  echn_mina, echn_maxa, " +
                " echn_minc,  echn_maxc, echn_exta, echn_extc,  newh_agen, newh_agna, newh_divi, newh_dina, echn_ecmp, echn_mpna ) Values " +
                 " (:ecrtp_id, :echh_id, :echs_id,  :echn_ecrt, :echn_rtna,  :echn_ecrp, :echn_rpna, :newh_enti, :newh_enna, :newh_oper, :newh_opna,  " +
                 " :newh_allo, :newh_alna, :newh_roty, :newh_rona,  :newh_rate, :newh_rana, :newh_pack, :newh_pkna,  :newh_mope, :echn_rpty,  " +
                 " :ecrtp_rese, :ecrtp_avail, :ecrtp_pric, :ecrtp_exre,  :echn_mina, :echn_maxa, :echn_minc,  :echn_maxc, :echn_exta, " +
                 " :echn_extc,  :newh_agen, :newh_agna, :newh_divi, :newh_dina, :echn_ecmp, :echn_mpna) ";


            using (Session.DoOpen())
            {
                if (mappings != null && mappings.Any())
                {
                    // One transaction for the whole list, ended by Commit after the last row or by
                    // Rollback on the first failure.
                    Session.BeginTransaction();

                    try
                    {
                        foreach (MappingRoomTypeRatePlan item in mappings)
                        {
                            // Each row gets its own id, which GetMappingRoomTypeRatePlan can later
                            // filter by.
                            Guid var_mapping = Guid.NewGuid();

                            // A null SubChannelCode is stored as a null echs_id, which the delete
                            // and offs logic treat as a general mapping. Only the channel room
                            // type and rate plan names are cut to their first 3000 characters, so
                            // a 3500-character name is stored as 3000. Every other name goes in at
                            // full length. Booleans are stored as "1" or "0", nullable ones as
                            // null when unset, and the enum as its int value.
                            // OffShorePricesWhenApply is not written because offs comes from
                            // twnh_echh and twnh_echs.
                            Session.ExecuteCommand(stSQL, ParameterCollection.Set("ecrtp_id", var_mapping.ToByteArray())
                                                                               .Add("echh_id", item.HotelChannelCode.ToByteArray())
                                                                               .Add("echs_id", item.SubChannelCode.HasValue ? item.SubChannelCode.Value.ToByteArray() : null)
                                                                               .Add("echn_ecrt", item.ChannelRoomTypeCode)
                                                                               .Add("echn_rtna", !string.IsNullOrEmpty(item.ChannelRoomTypeName) && item.ChannelRoomTypeName.Length > 3000 ? item.ChannelRoomTypeName.Substring(0, 3000) : item.ChannelRoomTypeName)
                                                                               .Add("echn_ecrp", item.ChannelRatePlan)
                                                                               .Add("echn_rpna", !string.IsNullOrEmpty(item.ChannelRatePlanName) && item.ChannelRatePlanName.Length > 3000 ? item.ChannelRatePlanName.Substring(0, 3000) : item.ChannelRatePlanName)
                                                                               .Add("newh_enti", item.PMSEntityCode)
                                                                               .Add("newh_enna", item.PMSEntityName)
                                                                               .Add("newh_agen", item.PMSAgencyCode)
                                                                               .Add("newh_agna", item.PMSAgencyName)
                                                                               .Add("newh_oper", item.PMSOperatorCode)
                                                                               .Add("newh_opna", item.PMSOperatorName)
                                                                               .Add("newh_allo", item.PMSAllotmentCode)
                                                                               .Add("newh_alna", item.PMSAllotmentName)
                                                                               .Add("newh_divi", item.PMSVirtualAvailabilityProjectionCode)
                                                                               .Add("newh_dina", item.PMSVirtualAvailabilityProjectionName)
                                                                               .Add("newh_roty", item.PMSRoomTypeCode)
                                                                               .Add("newh_rona", item.PMSRoomTypeName)
                                                                               .Add("newh_rate", item.PMSPriceRateCode)
                                                                               .Add("newh_rana", item.PMSPriceRateName)
                                                                               .Add("newh_pack", item.PMSPackageCode)
                                                                               .Add("newh_pkna", item.PMSPackageName)
                                                                               .Add("newh_mope", item.PMSRatePlan)
                                                                               .Add("ecrtp_rese", item.ImportReservations ? "1" : "0")
                                                                               .Add("ecrtp_avail", item.ExportAvailability ? "1" : "0")
                                                                               .Add("ecrtp_pric", item.ExportPrices ? "1" : "0")
                                                                               .Add("ecrtp_exre", item.ExportRestrictions ? "1" : "0")
                                                                               .Add("echn_rpty", item.ChannelRatePriceType.HasValue ? (int?)item.ChannelRatePriceType.Value : null)
                                                                               .Add("echn_mina", item.MinAdults.HasValue ? (int?)(item.MinAdults) : null)
                                                                               .Add("echn_maxa", item.MaxAdults.HasValue ? (int?)(item.MaxAdults) : null)
                                                                               .Add("echn_minc", item.MinChilds.HasValue ? (int?)(item.MinChilds) : null)
                                                                               .Add("echn_maxc", item.MaxChilds.HasValue ? (int?)(item.MaxChilds) : null)
                                                                               .Add("echn_exta", item.ExtraAdults.HasValue ? (item.ExtraAdults.Value ? "1" : "0") : null)
                                                                               .Add("echn_extc", item.ExtraChilds.HasValue ? (item.ExtraChilds.Value ? "1" : "0") : null)
                                                                               .Add("echn_ecmp", item.ChannelMealPlanCode)
                                                                               .Add("echn_mpna", item.ChannelMealPlanName));
                        }
                        // Reached only after every row was inserted without an exception.
                        Session.Commit();
                    }
                    catch (Exception exc)
                    {
                        // Undoes the rows already inserted in this call before the exception goes
                        // to the caller. No log entry is written here, unlike in the read and
                        // delete methods.
                        Session.Rollback();
                        throw exc;
                    }
                }
            }
        }

        /// <summary>
        /// Returns the mappings of one hotel channel, with no code or export filter. A null
        /// mappingId returns all of them, and a given id returns at most that one row. A channel
        /// with no rows gives an empty list. Errors are logged and rethrown.
        /// </summary>
        public List<MappingRoomTypeRatePlan> GetMappingRoomTypeRatePlan(Guid hotelChannelCode, Guid? mappingId)
        {
            List<MappingRoomTypeRatePlan> mappingRoomTypeRatePlan = new List<MappingRoomTypeRatePlan>();
            using (Session.DoOpen())
            {
                try
                {
                    string stSQL = _ecrtpCommandText;

                    // parámetros obligatorios
                    ParameterCollection parameters =
                        ParameterCollection.Set("echh_id", hotelChannelCode.ToByteArray());
                    
                    // ecrtp_id is bound as bytes, matching the form written by
                    // InsertMappingsRoomTypeRatePlan.
                    if (mappingId.HasValue)
                    {
                        stSQL += " and ecrt.ecrtp_id = :ecrtp_id";
                        parameters.Add("ecrtp_id", mappingId.Value.ToByteArray());
                    }

                    foreach (IDataRecord record in Session.BrowseData(stSQL, parameters))
                    {

                        // Same position-to-property mapping as in
                        // GetMappingRoomTypeRatePlanByPMSDataToExport. Both depend on the column
                        // order of the shared select, so a change there has to be mirrored in both
                        // places.
                        mappingRoomTypeRatePlan.Add(new MappingRoomTypeRatePlan()
                        {
                            ChannelRoomTypeCode = record.GetValue(0) == DBNull.Value ? null : record.GetString(0),
                            ChannelRoomTypeName = record.GetValue(36) == DBNull.Value ? null : record.GetString(36),
                            ChannelRatePlan = record.GetValue(1) == DBNull.Value ? null : record.GetString(1),
                            ChannelRatePlanName = record.GetValue(37) == DBNull.Value ? null : record.GetString(37),
                            ChannelMealPlanCode = record.GetValue(15) == DBNull.Value ? null : record.GetString(15),
                            ChannelMealPlanName = record.GetValue(16) == DBNull.Value ? null : record.GetString(16),
                            ChannelRatePriceType = record.GetValue(17) == DBNull.Value ? (ERatePriceType?)null : (ERatePriceType)(int)record.GetDecimal(17),
                            MinAdults = record.GetValue(18) == DBNull.Value ? (int?)null : record.GetInt32(18),
                            MaxAdults = record.GetValue(19) == DBNull.Value ? (int?)null : record.GetInt32(19),
                            MinChilds = record.GetValue(20) == DBNull.Value ? (int?)null : record.GetInt32(20),
                            MaxChilds = record.GetValue(21) == DBNull.Value ? (int?)null : record.GetInt32(21),
                            ExtraAdults = record.GetValue(22) == DBNull.Value ? (bool?)null : record.GetString(22) == "1",
                            ExtraChilds = record.GetValue(23) == DBNull.Value ? (bool?)null : record.GetString(23) == "1",
                            OffShorePricesWhenApply = ((record.GetValue(24) == DBNull.Value || record.GetString(24) != "1") ? false : true),
                            PMSEntityCode = record.GetValue(2) == DBNull.Value ? null : record.GetString(2),
                            PMSEntityName = record.GetValue(33) == DBNull.Value ? null : record.GetString(33),
                            PMSAgencyCode = record.GetValue(25) == DBNull.Value ? null : record.GetString(25),
                            PMSAgencyName = record.GetValue(26) == DBNull.Value ? null : record.GetString(26),
                            PMSOperatorCode = record.GetValue(7) == DBNull.Value ? null : record.GetString(7),
                            PMSOperatorName = record.GetValue(10) == DBNull.Value ? null : record.GetString(10),
                            PMSVirtualAvailabilityProjectionCode = record.GetValue(27) == DBNull.Value ? null : record.GetString(27),
                            PMSVirtualAvailabilityProjectionName = record.GetValue(28) == DBNull.Value ? null : record.GetString(28),
                            PMSRoomTypeCode = record.GetValue(6) == DBNull.Value ? null : record.GetString(6),
                            PMSRoomTypeName = record.GetValue(12) == DBNull.Value ? null : record.GetString(12),
                            PMSPriceRateCode = record.GetValue(8) == DBNull.Value ? null : record.GetString(8),
                            PMSPriceRateName = record.GetValue(11) == DBNull.Value ? null : record.GetString(11),
                            PMSRatePlan = record.GetValue(9) == DBNull.Value ? null : record.GetString(9),
                            PMSAllotmentCode = record.GetValue(13) == DBNull.Value ? null : record.GetString(13),
                            PMSAllotmentName = record.GetValue(35) == DBNull.Value ? null : record.GetString(35),
                            PMSPackageCode = record.GetValue(14) == DBNull.Value ? null : record.GetString(14),
                            PMSPackageName = record.GetValue(34) == DBNull.Value ? null : record.GetString(34),
                            ImportReservations = ((record.GetValue(29) == DBNull.Value || record.GetString(29) != "1") ? false : true),
                            ExportAvailability = ((record.GetValue(30) == DBNull.Value || record.GetString(30) != "1") ? false : true),
                            ExportRestrictions = ((record.GetValue(31) == DBNull.Value || record.GetString(31) != "1") ? false : true),
                            ExportPrices = ((record.GetValue(32) == DBNull.Value || record.GetString(32) != "1") ? false : true)
                        });
                    }
                }
                catch (Exception exc)
                {
                    CommonTraceLog.GeneralLog.TraceError("Exception while reading roomtype conversions: ", exc);
                    mappingRoomTypeRatePlan = null;
                    throw exc;
                }
            }
            return mappingRoomTypeRatePlan;
        }

        /// <summary>
        /// Same as GetMappingRoomTypeRatePlan with no id, so it returns every mapping of the hotel
        /// channel.
        /// </summary>
        public List<MappingRoomTypeRatePlan> GetAllMappingRoomTypeRatePlan(Guid hotelChannelCode)
        {
            return GetMappingRoomTypeRatePlan(hotelChannelCode, null);
        }
    }
}
