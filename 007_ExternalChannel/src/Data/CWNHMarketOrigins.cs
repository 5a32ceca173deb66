/*
 * Maps a channel's market-origin code to the hotel system's origin code and name for one
 * hotel-channel relation, using a single query on twnh_ecor. CWNHMarketOrigins returns a
 * MarketOrigin built from the matching row, or null when there is none.
 */
using System;
using System.Data;
using DataObjects;

namespace ExternalChannel.Data
{
    public class MarketOrigin
    {
        public Guid MarketOriginConversionCode { get; set; }
        public Guid HotelChannelRelationCode { get; set; }
        public string AlmeVoMarketOrigin { get; set; }
        public string AlmeVoMarketOriginName { get; set; }
        public string ChannelMarketOrigin { get; set; }

        /// <summary>
        /// The constructor takes the channel code before the hotel-side name, which differs from
        /// the property order, so positional callers must pass the origin name last.
        /// </summary>
        public MarketOrigin(Guid marketOriginConversionCode, Guid hotelChannelRelationCode,
                          string almeVoMarketOrigin, string channelMarketOrigin, string almeVoMarketOriginName)
        {
            MarketOriginConversionCode = marketOriginConversionCode;
            HotelChannelRelationCode = hotelChannelRelationCode;
            AlmeVoMarketOrigin = almeVoMarketOrigin;
            ChannelMarketOrigin = channelMarketOrigin;
            AlmeVoMarketOriginName = almeVoMarketOriginName;
        }
    }

    public class CWNHMarketOrigins : DatabaseObject
    {
        public CWNHMarketOrigins()
        {
        }

        /// <summary>
        /// Matches echn_ecor exactly for the relation. newh_ecor becomes AlmeVoMarketOrigin, and
        /// newh_ecna becomes the name, which is null when that column is null. The channel code is
        /// echoed from the argument. With several matches the last row wins; errors are logged and
        /// rethrown.
        /// </summary>
        public MarketOrigin GetMarketOriginByChannelCode(Guid hotelChannelRelationCode, string channelMarketOrigin)
        {
            MarketOrigin voMarketOrigin = null;

            using (Session.DoOpen())
            {
                try
                {
                    string sql = "select ecor_id, echh_id, newh_ecor, echn_ecor, newh_ecna from twnh_ecor where echh_id = :echh_id and echn_ecor = :echn_ecor";
                    
                    foreach (IDataRecord row in Session.BrowseData(sql,
                                                                   ParameterCollection
                                                                       .Set("echh_id", (object)hotelChannelRelationCode.ToByteArray())
                                                                       .Add("echn_ecor", (object)channelMarketOrigin)))
                        voMarketOrigin = new MarketOrigin(new Guid((byte[])row.GetValue(0)), hotelChannelRelationCode,
                                                row.GetString(2), channelMarketOrigin, row.GetValue(4)==DBNull.Value ? null : row.GetString(4));
                }
                catch (Exception ex)
                {
                    CommonTraceLog.GeneralLog.TraceError("Exception while reading channel MarketSegmentCode: ",
                                                         ex);
                    throw ex;
                }
            }
            return voMarketOrigin;
        }


    }
}
