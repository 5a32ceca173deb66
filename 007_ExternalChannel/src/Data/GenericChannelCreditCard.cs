/*
 * Loads the credit card entries of one channel type from twnh_chcc into objects holding the row
 * Guid, code, description and channel type. GetAllByChannelType opens the session, filters on the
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
    public class GenericChannelCreditCard : DatabaseObject
    {
        public Guid Id { get; set; }
        public String CreditCardCode { get; set; }
        public String CreditCardDescription { get; set; }
        public EChannelType ChannelType { get; set; }

        public GenericChannelCreditCard(Guid id, String creditCardCode, String creditCardDescription, EChannelType channelType)
        {
            this.Id = id;
            this.CreditCardCode = creditCardCode;
            this.CreditCardDescription = creditCardDescription;
            this.ChannelType = channelType;
        }


        public static List<GenericChannelCreditCard> GetAllByChannelType(EChannelType channelType)
        {
            String query = "select CHCC_ID, ECHN_CODE, ECHN_ECCC, ECHN_ECNA from twnh_chcc where echn_code = :echn_code order by ECHN_ECNA";
            List<GenericChannelCreditCard> combos = new List<GenericChannelCreditCard>();
            using (Session.DoOpen())
                try
                {
                    foreach (IDataRecord record in Session.BrowseData(query, DataObjects.ParameterCollection.Set("echn_code", (object)(int)channelType)))
                    {
                        // Columns are read out of SELECT order: the code comes from ECHN_ECCC (2),
                        // the description from ECHN_ECNA (3), and the channel type from the
                        // decimal ECHN_CODE (1); null text becomes null.
                        combos.Add(new GenericChannelCreditCard(new Guid((byte[])record.GetValue(0)),
                                                              record.GetValue(2) == DBNull.Value ? null : record.GetString(2),
                                                              record.GetValue(3) == DBNull.Value ? null : record.GetString(3),
                                                              (EChannelType)record.GetDecimal(1)));
                    }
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
