/*
 * Resolves a channel's credit-card code to the hotel system's card code and name for one
 * hotel-channel relation, reading twnh_eccc. One lookup uses the card code alone; the other also
 * weighs the channel's additional card information. Both can fall back to the relation's row
 * flagged eccc_defa = '1' when nothing matches and the caller asks for it. Such results carry
 * SelectAsDefault = true, so callers can tell a real mapping from the fallback.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using DataObjects;
using ExternalChannelsCommon;

namespace ExternalChannel.Data
{
    /// <summary>
    /// One card mapping. The hotel-side card name and the channel's additional information can both
    /// be null.
    /// </summary>
    public class CreditCard
    {
        public Guid CreditCardConversionCode { get; set; }
        public Guid HotelChannelRelationCode { get; set; }
        public string AlmevoCreditCard { get; set; }
        public string AlmevoCreditCardName { get; set; }
        public string ChannelCreditCard { get; set; }
        public string ChannelCreditCardAdditionalInformation { get; set; }

        public CreditCard(Guid creditCardConversionCode, Guid hotelChannelRelationCode,
                          string almevoCreditCard, string almevoCreditCardName,
                          string channelCreditCard,
                          string channelCreditCardAdditionalInformation)
        {
            this.CreditCardConversionCode = creditCardConversionCode;
            this.HotelChannelRelationCode = hotelChannelRelationCode;
            this.AlmevoCreditCard = almevoCreditCard;
            this.AlmevoCreditCardName = almevoCreditCardName;
            this.ChannelCreditCard = channelCreditCard;
            this.ChannelCreditCardAdditionalInformation = channelCreditCardAdditionalInformation;
        }

        /// <summary>
        /// Set to true only by the default fallback paths; false means the card came from a row
        /// matching the requested channel code.
        /// </summary>
        public bool SelectAsDefault { get; set; }
    }

    public class CWNHCreditCards : DatabaseObject
    {
        public CWNHCreditCards()
        {
        }

        /// <summary>
        /// Returns the first row (rownum = 1) whose echn_eccc equals channelCreditCard exactly.
        /// Column echn_eccc is selected but never read, so ChannelCreditCard is always the
        /// argument, even on the default fallback. A default card therefore still reports the
        /// channel code that was asked for.
        /// </summary>
        public CreditCard GetCreditCardByChannelCode(Guid hotelChannelRelationCode, string channelCreditCard, bool defaultIfNoExist = false)
        {
            CreditCard voCreditCard = null;

            using (Session.DoOpen())
            {
                try
                {
                    string sql = "select eccc_id, echh_id, newh_cred, echn_eccc, newh_crna, echn_ecad from twnh_eccc ";
                    string sqlWhere = sql + " where echh_id = :echh_id and echn_eccc = :echn_eccc and rownum = 1";
                    foreach (IDataRecord row in Session.BrowseData(sqlWhere,
                                                                   ParameterCollection
                                                                       .Set("echh_id", (object)hotelChannelRelationCode.ToByteArray())
                                                                       .Add("echn_eccc", (object)channelCreditCard)))
                        voCreditCard = new CreditCard(new Guid((byte[])row.GetValue(0)), hotelChannelRelationCode,
                                                      row.GetString(2), row.GetValue(4) == DBNull.Value ? null : row.GetString(4), channelCreditCard,
                                                      row.GetValue(5) == DBNull.Value ? null : row.GetString(5));

                    // The fallback query runs only when the exact lookup found nothing and
                    // defaultIfNoExist is true; without the flag an unmapped card returns null.
                    // Example: channel code 'XX' is unmapped, the flag is true, and the default
                    // row has newh_cred 'VI'. The result has AlmevoCreditCard 'VI',
                    // ChannelCreditCard 'XX' and SelectAsDefault true.
                    if(voCreditCard == null & defaultIfNoExist)
                    {
                        sqlWhere = sql + " WHERE  eccc_defa = '1' and echh_id = :echh_id  and rownum = 1 ";
                        ParameterCollection parameterCollection = ParameterCollection.Set("echh_id", (object)hotelChannelRelationCode.ToByteArray());
                        foreach (IDataRecord row in Session.BrowseData(sqlWhere,parameterCollection))
                        {
                            voCreditCard = new CreditCard(new Guid((byte[])row.GetValue(0)), hotelChannelRelationCode,row.GetString(2), row.GetValue(4) == DBNull.Value ? null : row.GetString(4), 
                                                          channelCreditCard,row.GetValue(5) == DBNull.Value ? null : row.GetString(5));
                            voCreditCard.SelectAsDefault=true;
                        }


                    }
                }
                catch (Exception ex)
                {
                    CommonTraceLog.GeneralLog.TraceError("Exception while reading channel creditCardTypes: ", ex);
                    throw ex;
                }
            }
            return voCreditCard;

        }

        /// <summary>
        /// Loads every row for the relation whose channel code matches without regard to case, then
        /// chooses among them in memory by additional information before turning to the default
        /// row.
        /// </summary>
        public CreditCard GetCreditCardByChannelCodeAndAdditionalInfo(Guid hotelChannelRelationCode, string channelCreditCard, string channelCreditCardAdditionalInformation, bool defaultIfNoExist = false)
        {
            CreditCard result = null;

            List<CreditCard> creditCards = new List<CreditCard>();

            using (Session.DoOpen())
            {
                try
                {
                    var  sql = "select eccc_id, echh_id, newh_cred, echn_eccc, newh_crna, echn_ecad from twnh_eccc  ";
                    ParameterCollection parameterCollection =
                        ParameterCollection
                            .Set("echh_id", (object) hotelChannelRelationCode.ToByteArray())
                            .Add("echn_eccc", (object) channelCreditCard);
                    var   sqlWhere = sql + " where echh_id = :echh_id and upper(echn_eccc) = upper(:echn_eccc)  ";

                    foreach (IDataRecord row in Session.BrowseData(sqlWhere,parameterCollection))
                        creditCards.Add(new CreditCard(new Guid((byte[])row.GetValue(0)), hotelChannelRelationCode,
                                                       row.GetString(2),row.GetValue(4) == DBNull.Value ? null : row.GetString(4), channelCreditCard,
                                                       row.GetValue(5) == DBNull.Value ? null : row.GetString(5)));

                   
                    // First preference: a row whose stored additional information equals the
                    // requested value. The comparison is a case-sensitive C# equality and is tried
                    // only when some information was supplied.
                    if (!string.IsNullOrEmpty(channelCreditCardAdditionalInformation))
                    {
                        result =
                            creditCards.FirstOrDefault(x => x.ChannelCreditCardAdditionalInformation == channelCreditCardAdditionalInformation);
                    }

                    // Second preference: a row with null or empty additional information, which
                    // serves as the generic mapping for that card code. Example: rows VI/'GOLD'
                    // and VI/null exist. A request for VI with 'PLAT' gets the null row, and a
                    // request with 'GOLD' gets the GOLD row.
                    if (result == null)
                        result = creditCards.FirstOrDefault(x => string.IsNullOrEmpty(x.ChannelCreditCardAdditionalInformation));
                    
                    // Last resort, and only with defaultIfNoExist: the relation's default row. It
                    // is reached when no row matched the code, or when every matching row carries
                    // other additional information.
                    if(result == null & defaultIfNoExist)
                    {
                        sqlWhere = sql + " WHERE  eccc_defa = '1' and echh_id = :echh_id  and rownum = 1 ";
                        ParameterCollection parameterCollection2 = ParameterCollection.Set("echh_id", (object) hotelChannelRelationCode.ToByteArray());

                        foreach (IDataRecord row in Session.BrowseData(sqlWhere, parameterCollection2))
                        {
                            result = new CreditCard(new Guid((byte[])row.GetValue(0)), hotelChannelRelationCode, 
                                                    row.GetString(2),row.GetValue(4) == DBNull.Value ? null : row.GetString(4),
                                                    channelCreditCard, row.GetValue(5) == DBNull.Value ? null : row.GetString(5));

                            result.SelectAsDefault = true;
                        }


                    }
                }
                catch (Exception ex)
                {
                    CommonTraceLog.GeneralLog.TraceError("Exception while reading channel creditCardTypes: ", ex);
                    throw ex;
                }
            }

            return result;
        }
    }
}
