/*
 * Maps a channel's market-segment code to the hotel system's segment code and name for one
 * hotel-channel relation by querying twnh_ecms. CWNHMarketSegments returns a MarketSegment from
 * the matching row, or null when the code is not mapped.
 */
using System;
using System.Data;
using DataObjects;

namespace ExternalChannel.Data
{
    public class MarketSegment
    {
        public Guid MarketSegmentConversionCode { get; set; }
        public Guid HotelChannelRelationCode { get; set; }
        public string AlmeVoMarketSegment { get; set; }
        public string AlmeVoMarketSegmentName { get; set; }
        public string ChannelMarketSegment { get; set; }

        /// <summary>
        /// The parameter order puts the channel segment before the hotel-side name, so the name is
        /// the last positional argument even though it is declared before ChannelMarketSegment.
        /// </summary>
        public MarketSegment(Guid marketSegmentConversionCode, Guid hotelChannelRelationCode,
                          string almeVoMarketSegment, string channelMarketSegment, string almeVoMarketSegmentName)
        {
            MarketSegmentConversionCode = marketSegmentConversionCode;
            HotelChannelRelationCode = hotelChannelRelationCode;
            AlmeVoMarketSegment = almeVoMarketSegment;
            ChannelMarketSegment = channelMarketSegment;
            AlmeVoMarketSegmentName = almeVoMarketSegmentName;
        }
    }

    public class CWNHMarketSegments : DatabaseObject
    {
        public CWNHMarketSegments()
        {
        }

        /// <summary>
        /// Exact match on echn_ecms, with the relation bound as bytes. newh_ecms supplies the hotel
        /// code and newh_ecna the optional name, and the channel code is taken from the argument.
        /// The last matching row wins; finding nothing gives null, and failures are logged and
        /// rethrown.
        /// </summary>
        public MarketSegment GetMarketSegmentByChannelCode(Guid hotelChannelRelationCode, string channelMarketSegment)
        {
            MarketSegment voMarketSegment = null;

            using (Session.DoOpen())
            {
                try
                {
                    // The name column is newh_ecna, the same column name the market-origin table
                    // uses for its name.
                    string sql = "select ecms_id, echh_id, newh_ecms, echn_ecms, newh_ecna from twnh_ecms where echh_id = :echh_id and echn_ecms = :echn_ecms";
                    
                    foreach (IDataRecord row in Session.BrowseData(sql,
                                                                   ParameterCollection
                                                                       .Set("echh_id", (object)hotelChannelRelationCode.ToByteArray())
                                                                       .Add("echn_ecms", (object)channelMarketSegment)))
                        voMarketSegment = new MarketSegment(new Guid((byte[])row.GetValue(0)), hotelChannelRelationCode,
                                                row.GetString(2), channelMarketSegment, row.GetValue(4)==DBNull.Value ? null : row.GetString(4));
                }
                catch (Exception ex)
                {
                    CommonTraceLog.GeneralLog.TraceError("Exception while reading channel MarketSegmentCode: ",
                                                         ex);
                    throw ex;
                }
            }
            return voMarketSegment;
        }


    }
}
