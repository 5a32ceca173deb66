/*
 * Loads the currency entries of one channel type from twnh_chmo into objects holding the row Guid,
 * code, description and channel type. GetAllByChannelType opens the session, filters on the
 * channel's integer code, sorts by ECHN_ECNA, and maps each row. On any error it logs the error
 * and returns an empty list rather than a partial one.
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
    public class GenericChannelCurrency : DatabaseObject
    {
        public Guid Id { get; set; }
        public String CurrencyCode { get; set; }
        public String CurrencyDescription { get; set; }
        public EChannelType ChannelType { get; set; }

        public GenericChannelCurrency(Guid id, String currencyCode, String currencyDescription, EChannelType channelType)
        {
            this.Id = id;
            this.CurrencyCode = currencyCode;
            this.CurrencyDescription = currencyDescription;
            this.ChannelType = channelType;
        }


        public static List<GenericChannelCurrency> GetAllByChannelType(EChannelType channelType)
        {
            String query = "select CHMO_ID, ECHN_CODE, ECHN_ECMO, ECHN_ECNA from twnh_chmo where echn_code = :echn_code order by ECHN_ECNA";
            List<GenericChannelCurrency> combos = new List<GenericChannelCurrency>();
            using (Session.DoOpen())
                try
                {
                    // Columns are read out of SELECT order: the code comes from ECHN_ECMO (2), the
                    // description from ECHN_ECNA (3), and the channel type from the decimal
                    // ECHN_CODE (1); null text becomes null.
                    foreach (IDataRecord record in Session.BrowseData(query, DataObjects.ParameterCollection.Set("echn_code", (object)(int)channelType)))
                        combos.Add(new GenericChannelCurrency(new Guid((byte[])record.GetValue(0)),
                                                              record.GetValue(2) == DBNull.Value ? null : record.GetString(2),
                                                              record.GetValue(3) == DBNull.Value ? null : record.GetString(3),
                                                              (EChannelType)record.GetDecimal(1)));

                }
                catch (Exception ex)
                {
                    // Clearing drops any rows read before the failure, so callers get either the
                    // full list or an empty one.
                    combos.Clear();
                    GeneralLog.TraceError(ex);
                }
            return combos;
        }
    }
}
