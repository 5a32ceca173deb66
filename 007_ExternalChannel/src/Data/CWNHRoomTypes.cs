/*
 * Reads channel room-type and rate-plan conversion rows from twnh_ecrtp and turns them into
 * RoomTypeRatePlan objects for one hotel-channel relation. Each public lookup appends its own
 * WHERE clause to the shared _selectRoomTypes column list and passes each row to
 * GetRoomTypeRatePlanFromRec. That method reads the fields by ordinal, then loads three lists of
 * tax and supplement codes with extra queries keyed by the row id. The two ChannelsCodes lookups
 * resolve one mapping from the channel room type, rate plan and meal plan codes, and can fall back
 * to rows flagged as default, while GetRoomTypes returns every row for the relation. Each public
 * method opens the session itself and logs, then rethrows, any exception.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Data;
using DataObjects;
using ExternalChannelsCommon;
using CommonTraceLog;
using System.Linq;

namespace ExternalChannel.Data
{
    public class CWNHRoomTypes : DatabaseObject
    {


        /// <summary>
        /// Shared column list read by position in GetRoomTypeRatePlanFromRec, so reordering, adding
        /// or removing a column here shifts every ordinal used there. Callers append their WHERE
        /// clause after the trailing space.
        /// </summary>
        const string _selectRoomTypes = "SELECT   ecrt.ecrtp_id,        ecrt.echh_id,         ecrt.echs_id,        ecrt.newh_roty,         ecrt.newh_oper,         ecrt.newh_rate,         echn_ecrt,         ecrt.newh_mope,         ecrt.echn_ecrp,         ecrt.newh_opna,         ecrt.newh_rana,         ecrt.newh_rona,         ecrt.newh_allo,         ecrt.newh_alna,         ecrt.newh_pack,         ecrt.newh_pkna,        ecrt.newh_enti,         ecrt.newh_enna,         ecrt.newh_unmo,         ecrt.echn_aocu,         ecrt.echn_cocu,         ecrt.echn_rurl,        ecrt.newh_agen,         ecrt.newh_agna,         ecrt.rese_tax, ecrt.rese_ftax, ecrt.rese_ttax,  ecrt.rese_osrv,         ecrt.rese_supl, ecrt.newh_divi, ecrt.newh_dina, ecrt.echn_ecmp,         ecrt.ecrtp_defa, ecrt.echn_rtna, ecrt.echn_rpna, ecrt.echn_mpna  FROM   twnh_ecrtp ecrt ";

        /// <summary>
        /// Builds one RoomTypeRatePlan from a row of _selectRoomTypes, then fills MappingTax with
        /// three code lists from child tables. It runs those queries through Session while the
        /// caller is still reading its own result, so it relies on the session the calling method
        /// opened.
        /// </summary>
        public static RoomTypeRatePlan GetRoomTypeRatePlanFromRec(IDataRecord reader)
        {
            // Ordinal 0 is the row id stored as raw bytes; new Guid throws unless it is 16 bytes
            // long, and the same id keys the three child queries below.
            Guid roomTypeConversionCode = new Guid((byte[])reader.GetValue(0));
            // A null relation or sub-channel column becomes a null Guid? instead of failing.
            Guid? HotelChannelRelation = reader.GetValue(1) != DBNull.Value ? new Guid((byte[])reader.GetValue(1)) : (Guid?)null;
            Guid? subChannel = reader.GetValue(2) != DBNull.Value ? new Guid((byte[])reader.GetValue(2)) : (Guid?)null;
            // Ordinals 3, 6 and 7 are read without a DBNull check, so a null in any of them makes
            // GetString throw.
            string ALMEVO_ROOM_TYPE = reader.GetString(3);
            string ALMEVO_ROOM_TYPE_NAME = reader.GetValue(11) == DBNull.Value ? null : reader.GetString(11);
            string ALMEVO_OCCUPANCY = reader.GetValue(4) == DBNull.Value ? null : reader.GetString(4);
            string ALMEVO_MEAL_PLAN = reader.GetValue(9) == DBNull.Value ? null : reader.GetString(9);
            string ALMEVO_RATE_PLAN = reader.GetValue(5) == DBNull.Value ? null : reader.GetString(5);
            string ALMEVO_OCCUP_NAME = reader.GetValue(10) == DBNull.Value ? null : reader.GetString(10);
            string CHANNEL_ROOM_TYPE = reader.GetString(6);
            string CHANNEL_RATE_PLAN = reader.GetString(7);
            string ChannelMealPlan = reader.GetValue(8) == DBNull.Value ? null : reader.GetString(8);
            string ChannelRoomURL = reader.GetValue(12) == DBNull.Value ? null : reader.GetString(12);
            string ALMEVO_RATE_PLAN_NAME = reader.GetValue(13) == DBNull.Value ? null : reader.GetString(13);
            string AlmevoMealPlanName = reader.GetValue(29) == DBNull.Value ? null : reader.GetString(29);
            string ChannelMealPlanName = reader.GetValue(30) == DBNull.Value ? null : reader.GetString(30);
            string chkRESE_POLI = reader.GetValue(14) == DBNull.Value ? null : reader.GetString(14);
            string chkRESE_TAX = reader.GetValue(15) == DBNull.Value ? null : reader.GetString(15);
            string chkRESE_FTAX = reader.GetValue(16) == DBNull.Value ? null : reader.GetString(16);
            string chkRESE_TTAX = reader.GetValue(17) == DBNull.Value ? null : reader.GetString(17);
            string chkRESE_OSRV = reader.GetValue(18) == DBNull.Value ? null : reader.GetString(18);
            int? chkNEWH_DIVI = reader.GetValue(19) == DBNull.Value ? null : (int?)reader.GetInt32(19);
            int? chkNEWH_UPGR = reader.GetValue(20) == DBNull.Value ? null : (int?)reader.GetInt32(20);
            string chkNEWH_DFCODES = reader.GetValue(21) == DBNull.Value ? null : reader.GetString(21);
            string chkNEWH_VERS = reader.GetValue(22) == DBNull.Value ? null : reader.GetString(22);
            string chkNEWH_MGPACK = reader.GetValue(23) == DBNull.Value ? null : reader.GetString(23);
            // Ordinals 24 to 28 are numeric; each is read as decimal, truncated to int and cast to
            // the enum, with no null check and no check that the value is a defined member, so 2.0
            // becomes member 2.
            ExternalChannelsCommon.EHotelChannelTaxesType RESE_TAX_EXT = (ExternalChannelsCommon.EHotelChannelTaxesType)(int)reader.GetDecimal(24);
            ExternalChannelsCommon.EHotelChannelTaxesType RESE_FTAX_EXT = (ExternalChannelsCommon.EHotelChannelTaxesType)(int)reader.GetDecimal(25);
            ExternalChannelsCommon.EHotelChannelTaxesType RESE_TTAX_EXT = (ExternalChannelsCommon.EHotelChannelTaxesType)(int)reader.GetDecimal(26);
            ExternalChannelsCommon.EHotelChannelTaxesType RESE_OSRV_EXT = (ExternalChannelsCommon.EHotelChannelTaxesType)(int)reader.GetDecimal(27);
            ExternalChannelsCommon.EHotelChannelTaxesType RESE_SUPL_EXT = (ExternalChannelsCommon.EHotelChannelTaxesType)(int)reader.GetDecimal(28);
            string DivisaHotel = reader.GetValue(31) == DBNull.Value ? null : reader.GetString(31);
            // Only a non-null column 32 equal to exactly "1" marks the row as default; "0", "Y" or
            // null all give false.
            bool isDefault = (reader.GetValue(32) != DBNull.Value && reader.GetString(32) == "1") ? true : false;
            string ChannelRoomTypeName = reader.GetValue(33) == DBNull.Value ? null : reader.GetString(33);
            string ChannelCurrencyCode = reader.GetValue(34) == DBNull.Value ? null : reader.GetString(34);
            string ChannelUnitCostCurrencyCode = reader.GetValue(35) == DBNull.Value ? null : reader.GetString(35);


            // Arguments are positional, so this list must follow the constructor's parameter
            // order.
            RoomTypeRatePlan RoomType = new RoomTypeRatePlan(roomTypeConversionCode, HotelChannelRelation, subChannel, ALMEVO_ROOM_TYPE,
                    ALMEVO_ROOM_TYPE_NAME, ALMEVO_OCCUPANCY, ALMEVO_MEAL_PLAN, ALMEVO_RATE_PLAN, ALMEVO_OCCUP_NAME,
                    CHANNEL_ROOM_TYPE, CHANNEL_RATE_PLAN, ChannelMealPlan, ChannelRoomURL, ALMEVO_RATE_PLAN_NAME, AlmevoMealPlanName, ChannelMealPlanName,
                    chkRESE_POLI, chkRESE_TAX, chkRESE_FTAX, chkRESE_TTAX, chkRESE_OSRV, chkNEWH_DIVI, chkNEWH_UPGR, chkNEWH_DFCODES,
                    chkNEWH_VERS, chkNEWH_MGPACK, RESE_TAX_EXT, RESE_FTAX_EXT, RESE_TTAX_EXT, RESE_OSRV_EXT, RESE_SUPL_EXT, DivisaHotel, isDefault, ChannelRoomTypeName, ChannelCurrencyCode, ChannelUnitCostCurrencyCode);

            string sql = "select NEWH_SSSP from TWNH_MPSP where ECRTP_ID = :ECRTP_ID";
            // Each list is created fresh before its query, so a row with no child records gets an
            // empty list, never null.
            RoomType.MappingTax.ReservationSupplements = new List<String>();
            // Supplement codes from TWNH_MPSP for this row id, kept in the order the database
            // returns them, duplicates included.
            foreach (IDataRecord readerpol in Session.BrowseData(sql, ParameterCollection.Set("ECRTP_ID", RoomType.RoomTypeRatePlanConversionCode.ToByteArray())))
            {
                RoomType.MappingTax.ReservationSupplements.Add(readerpol.GetString(0));

            }

            // Fixed-tax codes for the same row id, collected the same way.
            string selectNeTax = "select NEWH_FTAX from TWNH_ECFT where ecrtp_id = :ecrtp_id";
            RoomType.MappingTax.SpecificFixedTaxes = new List<String>();
            foreach (IDataRecord readerpol in Session.BrowseData(selectNeTax, ParameterCollection.Set("ecrtp_id", RoomType.RoomTypeRatePlanConversionCode.ToByteArray())))
            {
                RoomType.MappingTax.SpecificFixedTaxes.Add(readerpol.GetString(0));

            }


            // Other-service codes for the same row id, collected the same way.
            string selectNeOthTax = "select NEWH_OSRV from TWNH_ECRS where ecrtp_id = :ecrtp_id";
            RoomType.MappingTax.SpecificReservationOtherServices = new List<String>();
            foreach (IDataRecord readerpol in Session.BrowseData(selectNeOthTax, ParameterCollection.Set("ecrtp_id", RoomType.RoomTypeRatePlanConversionCode.ToByteArray())))
            {
                RoomType.MappingTax.SpecificReservationOtherServices.Add(readerpol.GetString(0));

            }


            return RoomType;
        }
        /// <summary>
        /// Loads every reservable mapping for the relation and sub-channel, scores each one against
        /// the requested codes in memory, and picks the best strict match. With defaultIfNoExist it
        /// can instead pick a looser or a default row; it returns null when nothing qualifies.
        /// </summary>
        public RoomTypeRatePlan GetIntegrationRoomTypeRatePlanByChannelsCodes(Guid hotelChannelId, Guid? subChannelId, string channelRoomTypeCode,
                                                                                string channelRatePlanCode, string channelMealPlan, bool defaultIfNoExist = false)
        {
            RoomTypeRatePlan roomTypeMapping = null;

            List<RoomTypeRatePlan> roomTypeMappings = new List<RoomTypeRatePlan>();


            using (Session.DoOpen())
            {
                try
                {

                    // Only rows with ecrtp_rese = '1' are candidates; the channel codes are not
                    // filtered in SQL here.
                    string select = _selectRoomTypes + " WHERE   echh_id = :echh_id and ecrtp_rese = '1'";

                    ParameterCollection prm = ParameterCollection.Set("echh_id", hotelChannelId.ToByteArray());


                    // A null sub-channel matches only rows whose echs_id is null, not rows of
                    // every sub-channel.
                    if (subChannelId != null)
                    {
                        select += " AND echs_id = :echs_id ";
                        prm.Add("echs_id", subChannelId.Value.ToByteArray());
                    }
                    else
                        select += " AND echs_id is null ";

                    foreach (IDataRecord reader in Session.BrowseData(select, prm))
                    {
                        roomTypeMapping = GetRoomTypeRatePlanFromRec(reader);
                        // Weight adds 4 for a room type match, 2 for rate plan and 1 for meal
                        // plan, so a row matching room type and meal plan but not rate plan gains
                        // 5. An empty requested code adds nothing for that part, and the
                        // comparisons are ordinal and case-sensitive.
                        if (!String.IsNullOrEmpty(channelRoomTypeCode))
                            roomTypeMapping.Weight += (channelRoomTypeCode == roomTypeMapping.ChannelRoomTypeCode ? 4 : 0);
                        if (!String.IsNullOrEmpty(channelRatePlanCode))
                            roomTypeMapping.Weight += (channelRatePlanCode == roomTypeMapping.ChannelRatePlan ? 2 : 0);
                        if (!String.IsNullOrEmpty(channelMealPlan))
                            roomTypeMapping.Weight += (channelMealPlan == roomTypeMapping.ChannelMealPlan ? 1 : 0);
                        roomTypeMappings.Add(roomTypeMapping);

                    }
                    if (roomTypeMappings != null && roomTypeMappings.Any())
                    {
                        // The weight order decides which row FirstOrDefault returns when several
                        // pass the same filter; OrderByDescending is stable, so rows of equal
                        // weight keep database order.
                        roomTypeMappings = roomTypeMappings.OrderByDescending(x => x.Weight).ToList();
                        // Strict match: the room type is equal, and for rate plan and meal plan
                        // each, either the values are equal or both the request and the row are
                        // empty. A request for rate "BAR" matches only rows with "BAR"; a request
                        // with no rate plan matches only rows without one.
                        roomTypeMapping = roomTypeMappings.FirstOrDefault(x => x.ChannelRoomTypeCode == channelRoomTypeCode &&
                                                                                ((!string.IsNullOrEmpty(channelRatePlanCode) && x.ChannelRatePlan == channelRatePlanCode) ||
                                                                                    string.IsNullOrEmpty(channelRatePlanCode) && string.IsNullOrEmpty(x.ChannelRatePlan)) &&
                                                                                ((!string.IsNullOrEmpty(channelMealPlan) && x.ChannelMealPlan == channelMealPlan) ||
                                                                                    string.IsNullOrEmpty(channelMealPlan) && string.IsNullOrEmpty(x.ChannelMealPlan)));
                        // Looser match: same room type, with a row's empty rate or meal plan
                        // acting as a wildcard. For room type A and rate BAR, row A/BAR (weight 6)
                        // is taken before row A/empty (weight 4) because of the sort.
                        if (roomTypeMapping == null && defaultIfNoExist)
                        {
                            roomTypeMapping = roomTypeMappings.FirstOrDefault(x => x.ChannelRoomTypeCode == channelRoomTypeCode &&
                                                                                ((string.IsNullOrEmpty(x.ChannelRatePlan) || x.ChannelRatePlan == channelRatePlanCode) &&
                                                                                    (string.IsNullOrEmpty(x.ChannelMealPlan) || x.ChannelMealPlan == channelMealPlan)));
                            if (roomTypeMapping != null)
                                roomTypeMapping.SelectAsDefaultByRoomType = true;
                            // Last resort ignores all codes and takes the first row flagged
                            // default; if no row is flagged, null is returned.
                            if (roomTypeMapping == null)
                            {
                                roomTypeMapping = roomTypeMappings.FirstOrDefault(x => x.IsDefault);
                                if (roomTypeMapping != null)
                                    roomTypeMapping.SelectAsDefault = true;
                            }
                        }

                    }


                }
                catch (Exception ex)
                {
                    // Logs, then rethrows so the caller still sees the failure; the using block
                    // still disposes the session.
                    GeneralLog.TraceError("Exception while reading roomtype conversions: ", ex);
                    throw ex;
                }
            }
            return roomTypeMapping;
        }

        /// <summary>
        /// Same lookup as the integration variant, but filtered in SQL with at most one row per
        /// query. When nothing is found and defaultIfNoExist is set, it tries a default row for the
        /// same channel room type, then any default row for the relation.
        /// </summary>
        public RoomTypeRatePlan GetRoomTypeRatePlanByChannelsCodes(Guid hotelChannelId, 
            Guid? subChannelId, 
            string channelRoomTypeCode, 
            string channelRatePlanCode, 
            string channelMealPlan, bool defaultIfNoExist = false)
        {
            RoomTypeRatePlan roomTypeMapping = null;

            using (Session.DoOpen())
            {
                try
                {

                // The room type must match exactly in SQL; unlike the integration lookup, nothing
                // is scored.
                string select = _selectRoomTypes + " WHERE   echh_id = :echh_id and ecrt.echn_ecrt = :echn_ecrt and ecrtp_rese = '1'";

                ParameterCollection prm = ParameterCollection.Set("echh_id", hotelChannelId.ToByteArray()).Add("echn_ecrt", channelRoomTypeCode);


                // An empty rate or meal plan becomes an IS NULL test, so it matches only rows with
                // no value stored.
                if (!string.IsNullOrEmpty(channelRatePlanCode))
                {
                    select += " AND ecrt.echn_ecrp = :echn_ecrp";
                    prm.Add("echn_ecrp", channelRatePlanCode);
                }
                else
                    select += " AND ecrt.echn_ecrp is null";

                if (!string.IsNullOrEmpty(channelMealPlan))
                {
                    select += " AND ecrt.echn_ecmp = :echn_ecmp";
                    prm.Add("echn_ecmp", channelMealPlan);
                }
                else
                    select += " AND ecrt.echn_ecmp is null";

                if (subChannelId != null)
                {
                    select += " AND echs_id = :echs_id ";
                    prm.Add("echs_id", subChannelId.Value.ToByteArray());
                }
                else
                    select += " AND echs_id is null ";

                    // rownum = 1 limits the result to one row; no ORDER BY decides which row that
                    // is when several match.
                    select += " and rownum = 1 ";

                foreach (IDataRecord reader in Session.BrowseData(select, prm))
                {
                    roomTypeMapping = GetRoomTypeRatePlanFromRec(reader);
                }

                // First fallback drops the rate and meal plan filters, requires ecrtp_defa = '1'
                // for the same channel room type and flags the row SelectAsDefaultByRoomType.
                if (roomTypeMapping == null && defaultIfNoExist)
                {
                    var selectDefaultRoomType = _selectRoomTypes + " WHERE  ecrtp_defa = '1' and echn_ecrt = :echn_ecrt and echh_id = :echh_id " +
                        " and ecrtp_rese = '1' and rownum = 1 ";
                        
                    // Parameters are rebuilt because this statement does not use the rate and meal
                    // plan parameters from the first query.
                    prm = ParameterCollection.Set("echh_id", hotelChannelId.ToByteArray()).Add("echn_ecrt", channelRoomTypeCode);

                    if (subChannelId != null)
                    { selectDefaultRoomType += " AND echs_id = :echs_id ";
                        prm.Add("echs_id", subChannelId.Value.ToByteArray()); }
                    else
                        selectDefaultRoomType += " AND echs_id is null ";

                    foreach (IDataRecord reader in Session.BrowseData(selectDefaultRoomType, prm))
                    {

                        roomTypeMapping = GetRoomTypeRatePlanFromRec(reader);
                        roomTypeMapping.SelectAsDefaultByRoomType = true;

                    }

                } 
                // Second fallback ignores the room type and takes any default row for the relation
                // and sub-channel, flagged SelectAsDefault; if this also finds nothing, null is
                // returned.
                if (roomTypeMapping == null && defaultIfNoExist)
                {
                    var selectDefaultRoomType = _selectRoomTypes + " WHERE  ecrtp_defa = '1' and echh_id = :echh_id " +
                        " and ecrtp_rese = '1' and rownum = 1 ";
                    prm = ParameterCollection.Set("echh_id", hotelChannelId.ToByteArray());

                    if (subChannelId != null)
                    {
                        selectDefaultRoomType += " AND echs_id = :echs_id ";
                        prm.Add("echs_id", subChannelId.Value.ToByteArray());
                    }
                    else
                        selectDefaultRoomType += " AND echs_id is null ";

                    foreach (IDataRecord reader in Session.BrowseData(selectDefaultRoomType, prm))
                    {

                        roomTypeMapping = GetRoomTypeRatePlanFromRec(reader);
                        roomTypeMapping.SelectAsDefault = true;

                    }

                } }
            catch (Exception ex)
                {
                    GeneralLog.TraceError("Exception while reading roomtype conversions: ", ex);
                    throw ex;
                }
            }
            return roomTypeMapping;

        }


        /// <summary>
        /// Returns every mapping for the relation across all sub-channels, reservable or not, with
        /// no fallback. An empty list means no rows; on failure the exception is rethrown, so the
        /// null set in the catch is never returned.
        /// </summary>
        public List<RoomTypeRatePlan> GetRoomTypes(Guid hotelChannelId)
        {

            RoomTypeRatePlan roomTypeMapping = null;

            List<RoomTypeRatePlan> roomTypeMappings = new List<RoomTypeRatePlan>();

            using (Session.DoOpen())
            {
                try
                {

                    string select = _selectRoomTypes + " WHERE  echh_id = :echh_id ";

                    ParameterCollection prm = ParameterCollection.Set("echh_id", hotelChannelId.ToByteArray());


                    foreach (IDataRecord reader in Session.BrowseData(select, prm))
                    {

                        roomTypeMappings.Add(GetRoomTypeRatePlanFromRec(reader));

                    }



                }
                catch (Exception ex)
                {
                    roomTypeMappings = null;
                    GeneralLog.TraceError("Exception while reading roomtype conversions: ", ex);
                    throw ex;
                }
            }
            return roomTypeMappings;

        }
    }
}
