/*
 * Looks up how a channel pax type and age band map to a price pax type for one hotel-channel
 * relation. PriceByPaxTypeMapping is a plain holder for one mapping row. The static lookup in
 * PriceByGuestTypeMappingsManagement fills it from the first row of a scored query, using the
 * per-thread session inherited from DatabaseObject. Unlike the Hotel lookups, database errors here
 * are logged and then rethrown to the caller.
 */
namespace ExternalChannel.Data
{
    using System;
    using System.Data;

    using DataObjects;

    using ExternalChannelsCommon;

    /// <summary>
    /// Plain holder for one mapping row; the ages are kept as strings exactly as stored.
    /// </summary>
    public class PriceByPaxTypeMapping
    {
        public Guid PriceByPaxTypeConversionCode { get; set; }

        public Guid HotelChannelRelationCode { get; set; }

        public string ChannelMinAge { get; set; }

        public string ChannelMaxAge { get; set; }

        public string AlmevoPricePaxTypeCode { get; set; }

        public string AlmevoPricePaxTypeName { get; set; }

        public string ChannelPaxTypeCode { get; set; }

        public string ChannelPaxTypeName { get; set; }

        public EPMSPaxType? AlmevoPaxType { get; set; }

        /// <summary>
        /// The argument order differs from the property order: the two price pax type values come
        /// before the channel pax type values, and the ages come after them, so callers must pass
        /// them in this order.
        /// </summary>
        public PriceByPaxTypeMapping(Guid priceByPaxTypeConversionCode, Guid hotelChannelRelationCode, string almevoPricePaxTypeCode, string almevoPricePaxTypeName, string channelPaxTypeCode, string channelPaxTypeName, string channelMinAge, string channelMaxAge, EPMSPaxType? paxType)
        {
            this.PriceByPaxTypeConversionCode = priceByPaxTypeConversionCode;
            this.HotelChannelRelationCode = hotelChannelRelationCode;
            this.AlmevoPricePaxTypeCode = almevoPricePaxTypeCode;
            this.AlmevoPricePaxTypeName = almevoPricePaxTypeName;
            this.ChannelPaxTypeCode = channelPaxTypeCode;
            this.ChannelPaxTypeName = channelPaxTypeName;
            this.ChannelMinAge = channelMinAge;
            this.ChannelMaxAge = channelMaxAge;
            this.AlmevoPaxType = paxType;
        }
    }

    public class PriceByGuestTypeMappingsManagement : DatabaseObject
    {
        /// <summary>
        /// All lookup work is static; an instance carries no state.
        /// </summary>
        public PriceByGuestTypeMappingsManagement()
        {
        }



        /// <summary>
        /// Return the price by pax type mapping that best overlaps the passed pax type ages.
        /// The score of the overlap is given as follows: +1 if the min age is the same; +1 if the max 
        /// age is the same.
        /// </summary>
        /// <param name="hotelChannelRelationCode">Channel Hotel Relation</param>
        /// <param name="channelPaxType">The channel Pax Type</param>
        /// <param name="channelMinAge">The channel Min Age</param>
        /// <param name="channelMaxAge">The chanel Max Age</param>
        /// <returns> Price by pax Type mapping</returns>
        public static PriceByPaxTypeMapping GetPriceByGuestTypeMappingByChannelInformation(Guid hotelChannelRelationCode, string channelPaxType, string channelMinAge, string channelMaxAge)
        {
            // Stays null when no row passes the filters.
            PriceByPaxTypeMapping priceByGuestTypeConversion = null;

            using (Session.DoOpen())
            {
                try
                {
                    // A row qualifies when its stored min and max ages each equal the requested
                    // value or are null, and peso adds 1 per exact match, so exact rows sort
                    // first. Example: asking for 2 to 11, a row 2/11 scores 2, 2/null scores 1,
                    // null/null scores 0, and 3/11 is excluded. Rows with equal peso come back in
                    // no defined order.
                    string querySelect = "select ECPP_ID, echh_id, NEWH_TPPE, NEWH_TPNA, ECHN_PTYP," 
                                        +" ECHN_PTNA, ECHN_AINI, ECHN_AFIN, "
                                        +"(case when echn_aini = :echn_aini then 1 else 0 end) "
                                        +"+ (case when echn_afin =:echn_afin then 1 else 0 end) peso, "
                                        +" ECPP_TYPE " 
                                        +" from twnh_ecpp "
                                        +"   where echh_id = :echh_id"
                                        +"    and echn_ptyp = :echn_ptyp"
                                        +"    and(echn_aini = :echn_aini or echn_aini is null)"
                                        +"    and(echn_afin = :echn_afin or echn_afin is null)" 
                                        + " order by peso desc";

                    // The relation id is bound as its Guid byte array, and missing ages are sent
                    // as empty strings.
                    foreach (IDataRecord reader in Session.BrowseData(querySelect, ParameterCollection.Set("echh_id", hotelChannelRelationCode.ToByteArray())
                        .Add("echn_ptyp", channelPaxType)
                        .Add("echn_aini", !string.IsNullOrEmpty(channelMinAge) ? channelMinAge : string.Empty)
                        .Add("echn_afin", !string.IsNullOrEmpty(channelMaxAge) ? channelMaxAge : string.Empty)))
                    {
                        // The relation id comes from the argument rather than column 1, and column
                        // 8 (peso) serves only for ordering. Columns 0 and 2 are read with no
                        // DBNull check, while a null in column 9 gives a null pax type.
                        priceByGuestTypeConversion = new PriceByPaxTypeMapping(new Guid((byte[])reader.GetValue(0)),
                               hotelChannelRelationCode,
                               reader.GetString(2),
                               reader.GetValue(3) == DBNull.Value ? null : reader.GetString(3),
                               reader.GetValue(4) == DBNull.Value ? null : reader.GetString(4),
                               reader.GetValue(5) == DBNull.Value ? null : reader.GetString(5),
                               reader.GetValue(6) == DBNull.Value ? null : reader.GetString(6),
                               reader.GetValue(7) == DBNull.Value ? null : reader.GetString(7),
                               reader.GetValue(9) != DBNull.Value ? (EPMSPaxType?)reader.GetInt32(9) : null);

                        // Stops after the first row, which is the highest-scoring one.
                        break;
                    }
                }
                catch (Exception ex)
                {
                    // The error is logged and then rethrown, so callers see the failure instead of
                    // a null result.
                    CommonTraceLog.GeneralLog.TraceError("Exception while reading channel price pax types mappings: ", ex);
                    throw ex;
                }
            }

            return priceByGuestTypeConversion;
        }
    }
    
}
