/*
 * Translates a channel's guarantee code into the hotel system's guarantee code and name for one
 * hotel-channel relation by reading twnh_ecga. CWNHGuaranties opens a session for each call and
 * returns a Guarantee, or null when the channel code has no mapping.
 */
using System;
using System.Data;
using DataObjects;

namespace ExternalChannel.Data
{
    /// <summary>
    /// One guarantee mapping. GuaranteeConversionCode is the row id ecga_id, and the name can be
    /// null because the reader maps a null newh_guna to null.
    /// </summary>
    public class Guarantee
    {
        public Guid GuaranteeConversionCode { get; set; }
        public Guid HotelChannelRelationCode { get; set; }
        public string AlmevoGuaranteeCode { get; set; }
        public string AlmevoGuaranteeName { get; set; }
        public string ChannelGuarentee { get; set; }

        public Guarantee(Guid guaranteeConversionCode, Guid hotelChannelRelationCode,
                          string almevoGuaranteeCode, string almevoGuaranteeName,
                          string channelGuarentee)
        {
            this.GuaranteeConversionCode = guaranteeConversionCode;
            this.HotelChannelRelationCode = hotelChannelRelationCode;
            this.AlmevoGuaranteeCode = almevoGuaranteeCode;
            this.AlmevoGuaranteeName = almevoGuaranteeName;
            this.ChannelGuarentee = channelGuarentee;
        }
    }

    public class CWNHGuaranties : DatabaseObject
    {
        public CWNHGuaranties()
        {
        }

        /// <summary>
        /// The channel code must match echn_ecga exactly. The code comes from newh_guar and the
        /// name from newh_guna, while ChannelGuarentee is the argument passed in. If several rows
        /// match, the last one read replaces the others. Failures are logged and rethrown.
        /// </summary>
        public Guarantee GetGuarenteeByChannelCode(Guid hotelChannelRelationCode, string channelGuarentee)
        {
            Guarantee voGuarantee = null;

            using (Session.DoOpen())
            {
                try
                {
                    string sql =
                        "select ecga_id, echh_id, newh_guar, newh_guna, echn_ecga from twnh_ecga where echh_id = :echh_id and echn_ecga = :echn_ecga";

                    // The relation Guid is bound as its ToByteArray bytes, and ecga_id is rebuilt
                    // with new Guid(byte[]), so both directions use the same byte order.
                    foreach (IDataRecord row in Session.BrowseData(sql,
                                                                   ParameterCollection
                                                                       .Set("echh_id", (object)hotelChannelRelationCode.ToByteArray())
                                                                       .Add("echn_ecga", (object)channelGuarentee)))
                        voGuarantee = new Guarantee(new Guid((byte[])row.GetValue(0)), hotelChannelRelationCode,
                                                    row.GetString(2), row.GetValue(3) == DBNull.Value ? null : row.GetString(3), channelGuarentee);
                }
                catch (Exception ex)
                {
                    CommonTraceLog.GeneralLog.TraceError("Exception while reading channel guaranteeTypes: ",
                                                         ex);
                    throw ex;
                }
            }
            return voGuarantee;
        }

    }
}
