/*
 * Loads the guaranty entries of one channel type from TWNH_CHGA into objects holding the row Guid,
 * code, description and channel type. GetAllByChannelType opens the session, filters on the
 * channel's integer code, and maps each row. On any error it logs the error and returns an empty
 * list rather than a partial one.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using DataObjects;

using ExternalChannelsCommon;
using CommonTraceLog;
using CommonCulture;


namespace ExternalChannel.Data
{
    public class GenericChannelGuaranty : DatabaseObject
    {
        public Guid Id { get; set; }
        public String GuarantyCode { get; set; }
        public String GuarantyDescription { get; set; }
        public EChannelType ChannelType { get; set; }

        public GenericChannelGuaranty(Guid id, String guarantyCode, String guarantyDescription, EChannelType channelType)
        {
            this.Id = id;
            this.GuarantyCode = guarantyCode;
            this.GuarantyDescription = guarantyDescription;
            this.ChannelType = channelType;
        }


        public static List<GenericChannelGuaranty> GetAllByChannelType(EChannelType channelType)
        {
            // The query has no ORDER BY, so rows come in whatever order the database returns,
            // unlike the credit card and currency lists.
            String query = "select CHGA_ID, ECHN_CODE, ECHN_ECGA, ECHN_GANA from TWNH_CHGA where echn_code = :echn_code";
            List<GenericChannelGuaranty> combos = new List<GenericChannelGuaranty>();
            using (Session.DoOpen())
                try
                {
                    // The code comes from ECHN_ECGA (2), the description from ECHN_GANA (3), and
                    // the channel type from the decimal ECHN_CODE (1); null text becomes null.
                    foreach (IDataRecord record in Session.BrowseData(query, DataObjects.ParameterCollection.Set("echn_code", (object)(int)channelType)))
                        combos.Add(new GenericChannelGuaranty(new Guid((byte[])record.GetValue(0)),
                                                              record.GetValue(2) == DBNull.Value ? null : record.GetString(2),
                                                              record.GetValue(3) == DBNull.Value ? null : record.GetString(3),
                                                              (EChannelType)record.GetDecimal(1)));

                }
                catch (Exception ex)
                {
                    // Clearing drops any rows read before the failure, so callers get the full
                    // list or none.
                    combos.Clear();
                    GeneralLog.TraceError(ex);
                }
            return combos;
        }
    }
}
