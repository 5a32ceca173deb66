/*
 * Maps a channel's special-request code to the internal special-request code for one hotel-channel
 * relation. CWNHSpecialRequests runs one query on twnh_ecsr, filtered by relation and channel
 * code, and wraps the match in a SpecialRequestPMSMapping, a plain holder whose constructor copies
 * its five arguments unchanged.
 */
using System;
using System.Data;
using DataObjects;
using CommonTraceLog;


namespace ExternalChannel.Data
{
    public class SpecialRequestPMSMapping
    {
        public Guid SpecialRequestConversionCode { get; set; }
        public Guid HotelChannelRelationCode { get; set; }
        public string AlmevoSpecialRequestCode { get; set; }
        public string AlmevoSpecialRequestName { get; set; }
        public string ChannelSpecialRequest { get; set; }

        public SpecialRequestPMSMapping(Guid specialRequestConversionCode, Guid hotelChannelRelationCode, string almevoSpecialRequestCode, string almevoSpecialRequestName, string channelSpecialRequest)
        {
            this.SpecialRequestConversionCode = specialRequestConversionCode;
            this.HotelChannelRelationCode = hotelChannelRelationCode;
            this.AlmevoSpecialRequestCode = almevoSpecialRequestCode;
            this.AlmevoSpecialRequestName = almevoSpecialRequestName;
            this.ChannelSpecialRequest = channelSpecialRequest;
        }

    }

	public class CWNHSpecialRequests : DatabaseObject
	{
		/// <summary>
		/// Returns null when no row matches; if several rows match, each overwrites the previous
		/// one, so the last row read wins. Opens its own session and logs, then rethrows, on
		/// failure.
		/// </summary>
		public SpecialRequestPMSMapping GetSpecialRequestByChannelCode(Guid hotelChannelRelationCode, string channelSpecialRequest)
		{
            SpecialRequestPMSMapping specialRequest = null;

			using (Session.DoOpen())
			{
				try
				{
                    string selectRatePlan = "select ecsr_id, echh_id, newh_ecsr, newh_srna, echn_ecsr from twnh_ecsr where echh_id = :echh_id and echn_ecsr = :echn_ecsr";

					foreach (IDataRecord reader in Session.BrowseData(selectRatePlan, 
                                        ParameterCollection.Set("echh_id", hotelChannelRelationCode.ToByteArray()).Add(
                                        "echn_ecsr", channelSpecialRequest)))
					{
						// The relation and the channel code come from the arguments rather than
						// columns 1 and 4, which the WHERE clause makes equal. Column 2 is read
						// without a null check, while a null name in column 3 becomes null.
						specialRequest = new SpecialRequestPMSMapping(new Guid((byte[])reader.GetValue(0)),
														   hotelChannelRelationCode,
														   reader.GetString(2),
                                                           reader.GetValue(3) == DBNull.Value ? null : reader.GetString(3),
														   channelSpecialRequest);

					}
				}
				catch (Exception ex)
				{
					GeneralLog.TraceError("Exception while reading channel specialRequests: ", ex);
					throw ex;
				}
			}
			return specialRequest; 
		}



	}
}
