/*
 * Looks up channel-to-PMS mappings for payments and rate plans in the twnh_ecpa and twnh_ecrp
 * tables. Each lookup opens the shared Session, streams rows from BrowseData with named
 * parameters, and turns each row into a PaymentPMSMapping or RatePlan. Guid keys are passed to the
 * database as byte arrays from ToByteArray and read back through new Guid on the raw bytes. Any
 * exception is logged through CommonTraceLog and then thrown again, so callers still see the
 * failure. A lookup that finds no rows returns null, not an empty object.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using DataObjects;
using ExternalChannelsCommon;

namespace ExternalChannel.Data
{
    public class CWNHPayments : DatabaseObject
    {
        public CWNHPayments()
        {

        }

        /// <summary>
        /// Reads every mapping for the relation, payment code and currency, then chooses one. A row
        /// whose additional information equals the requested value wins; if there is none, the
        /// first row with empty additional information is used. For example, with rows "X", null
        /// and "Y", a request for "Y" returns the "Y" row, while "Z" or a null request returns the
        /// null row. If no row qualifies in either step, the result is null.
        /// </summary>
        public PaymentPMSMapping GetPaymentByChannelCodeAndAdditionalInfo(Guid hotelChannelRelationCode, string channelPayment, string channelPaymentAdditionalInformation, string channelCurrency)
        {
            PaymentPMSMapping paymentConversion = null;
            List<PaymentPMSMapping> mappings = new List<PaymentPMSMapping>();

            // The session opened here is disposed when the using block ends, including when the
            // catch block throws again.
            using (Session.DoOpen())
            {
                try
                {
                    string sql = @"select ecpa_id, echh_id, echn_ecpa, echn_pana, echn_ecmo, echn_mona, paym_type, newh_fore, newh_fona, newh_secc, newh_sena, newh_tico, echn_padd from twnh_ecpa where echh_id = :echh_id and echn_ecpa = :echn_ecpa and echn_ecmo = :echn_ecmo ";

                    // The relation Guid is sent as its byte array to match how echh_id is stored,
                    // which is the same form that new Guid reads back from column 0.
                    ParameterCollection parameters = ParameterCollection.Set("echh_id", hotelChannelRelationCode.ToByteArray())
                        .Add("echn_ecpa", channelPayment).Add("echn_ecmo", channelCurrency);

                    foreach (IDataRecord record in DatabaseObject.Session.BrowseData(sql, parameters))
                    {
                        // Every nullable text column becomes null rather than DBNull. Column 11
                        // keeps only its first character, whose numeric character code becomes the
                        // EAccountType value; a DBNull there gives a null account type.
                        mappings.Add(new PaymentPMSMapping(new Guid((byte[])record.GetValue(0)), hotelChannelRelationCode, record.GetValue(2) == DBNull.Value ? null : record.GetString(2),
                            record.GetValue(3) == DBNull.Value ? null : record.GetString(3), record.GetValue(4) == DBNull.Value ? null : record.GetString(4),
                            record.GetValue(5) == DBNull.Value ? null : record.GetString(5), (EBookingChannelPaymentsIntegrationType)record.GetDecimal(6),
                            record.GetValue(7) == DBNull.Value ? null : record.GetString(7), record.GetValue(8) == DBNull.Value ? null : record.GetString(8),
                            record.GetValue(9) == DBNull.Value ? null : record.GetString(9), record.GetValue(10) == DBNull.Value ? null : record.GetString(10),
                            record.GetValue(11) != DBNull.Value ? (EAccountType)(int)record.GetString(11)[0] : (EAccountType?)null,
                            record.GetValue(12) == DBNull.Value ? null : record.GetString(12)));
                    }

                    // An empty or null additional-information argument skips the exact match and
                    // goes straight to the fallback below.
                    if (!String.IsNullOrEmpty(channelPaymentAdditionalInformation))
                    {
                        paymentConversion =  mappings.FirstOrDefault(x => x.ChannelPaymentAdditionalInformation == channelPaymentAdditionalInformation);
                    } 

                    // This fallback also runs when an exact match was asked for but not found, so
                    // a generic mapping with no additional information covers unknown values.
                    if(paymentConversion == null)
                        paymentConversion =  mappings.FirstOrDefault(x => string.IsNullOrEmpty(x.ChannelPaymentAdditionalInformation));
                }
                catch (Exception e)
                {
                    CommonTraceLog.GeneralLog.TraceError("Exception while reading channel payments mappings: ", e);
                    throw e;
                }
            }

            return paymentConversion;
        }

        /// <summary>
        /// Matches on relation, payment code and currency only, with no additional-information
        /// filter. Each row overwrites the previous result, so when several rows match, the last
        /// one read is returned.
        /// </summary>
        public PaymentPMSMapping GetPaymentByChannelCode(Guid hotelChannelRelationCode, string channelPayment, string channelCurrency)
        {
            PaymentPMSMapping paymentConversion = null;

            using (Session.DoOpen())
            {
                try
                {
                    string sql = @"select ecpa_id, echh_id, echn_ecpa, echn_pana, echn_ecmo, echn_mona, paym_type, newh_fore, newh_fona, newh_secc, newh_sena, newh_tico, echn_padd from twnh_ecpa where echh_id = :echh_id and echn_ecpa = :echn_ecpa and echn_ecmo = :echn_ecmo";

                    ParameterCollection parameters = ParameterCollection.Set("echh_id", hotelChannelRelationCode.ToByteArray())
                        .Add("echn_ecpa", channelPayment).Add("echn_ecmo", channelCurrency);

                    foreach (IDataRecord record in DatabaseObject.Session.BrowseData(sql, parameters))
                    {
                        paymentConversion = new PaymentPMSMapping(new Guid((byte[])record.GetValue(0)), hotelChannelRelationCode, record.GetValue(2) == DBNull.Value ? null : record.GetString(2),
                            record.GetValue(3) == DBNull.Value ? null : record.GetString(3), record.GetValue(4) == DBNull.Value ? null : record.GetString(4),
                            record.GetValue(5) == DBNull.Value ? null : record.GetString(5), (EBookingChannelPaymentsIntegrationType)record.GetDecimal(6),
                            record.GetValue(7) == DBNull.Value ? null : record.GetString(7), record.GetValue(8) == DBNull.Value ? null : record.GetString(8),
                            record.GetValue(9) == DBNull.Value ? null : record.GetString(9), record.GetValue(10) == DBNull.Value ? null : record.GetString(10),
                            record.GetValue(11) != DBNull.Value ? (EAccountType)(int)record.GetString(11)[0] : (EAccountType?)null,
                            record.GetValue(12) == DBNull.Value ? null : record.GetString(12)
                            );
                    }
                }
                catch (Exception e)
                {
                    CommonTraceLog.GeneralLog.TraceError("Exception while reading channel payments mappings: ", e);
                    throw e;
                }
            }

            return paymentConversion;
        }
    }

    /// <summary>
    /// Pairs one channel rate plan with its PMS rate plan, keyed by the mapping row's Guid.
    /// </summary>
    public class RatePlan
    {
        public Guid RatePlanConversionCode { get; set; }

        public string AlmeVoRatePlan { get; set; }
        public string ChannelRatePlan { get; set; }

        public RatePlan(Guid ratePlanConversionCode, string almeVoRatePlan, string channelRatePlan)
        {
            RatePlanConversionCode = ratePlanConversionCode;
            AlmeVoRatePlan = almeVoRatePlan;
            ChannelRatePlan = channelRatePlan;
        }
    }

    /// <summary>
    /// Rate-plan mappings in twnh_ecrp are scoped by a room-type conversion code, and every lookup
    /// here filters on ECRT_ID.
    /// </summary>
    public class CWNHRatePlans : DatabaseObject
    {
        public CWNHRatePlans()
        {
        }

        /// <summary>
        /// Returns a mapping only when exactly one row matches the room type and PMS rate plan. The
        /// counter sets the result back to null on the second match, and each later row is rebuilt
        /// and then nulled again, so two or more matches always give null.
        /// </summary>
        public RatePlan GetRatePlanByAlmevoCode(string nhRatePlan, Guid roomTypeConversionCode)
        {
            RatePlan rpConversions = null;

            using (Session.DoOpen())
            {
                try
                {
                    string sql = @"SELECT ECRP_ID, NEWH_MOPE, ECHN_ECRP  FROM TWNH_ECRP  WHERE ECRT_ID = :ECRT_ID AND NEWH_MOPE = :NEWH_MOPE";
                    int matchesCount = 0;
                    foreach (IDataRecord record in DatabaseObject.Session.BrowseData(sql, ParameterCollection.Set("ECRT_ID", roomTypeConversionCode.ToByteArray())
                                                                    .Add("NEWH_MOPE", nhRatePlan)))
                    {
                        rpConversions = new RatePlan(new Guid((byte[])record.GetValue(0)), nhRatePlan, record.GetString(2));
                        matchesCount++;

                        if (matchesCount > 1)
                            rpConversions = null;
                    }
                }
                catch (Exception e)
                {
                    CommonTraceLog.GeneralLog.TraceError("Exception while reading rateplan conversions: ", e);
                    throw e;
                }
            }

            return rpConversions;
        }

        /// <summary>
        /// Builds a map of every mapping for the room type, keyed by the row Guid. Dictionary.Add
        /// throws on a repeated key, and the catch block then logs that exception and throws it
        /// again. No rows give an empty dictionary, not null.
        /// </summary>
        public Dictionary<Guid, RatePlan> GetRatePlansByRoomType(Guid roomTypeConversionCode)
        {
            Dictionary<Guid, RatePlan> rpConversions = new Dictionary<Guid, RatePlan>();

            using (Session.DoOpen())
            {
                string sql = @"SELECT ECRP_ID, NEWH_MOPE, ECHN_ECRP  FROM   TWNH_ECRP  WHERE ECRT_ID = :ECRT_ID";

                try
                {
                    foreach (IDataRecord record in DatabaseObject.Session.BrowseData(sql, ParameterCollection.Set("ECRT_ID", roomTypeConversionCode.ToByteArray())))
                    {
                        // The dictionary key comes from the raw bytes of column 0, while the
                        // RatePlan's own code comes from GetGuid on the same column.
                        rpConversions.Add(new Guid((byte[])record.GetValue(0)), new RatePlan(record.GetGuid(0), record.GetString(1), record.GetString(2)));
                    }
                }
                catch (Exception e)
                {
                    CommonTraceLog.GeneralLog.TraceError("Exception while reading rateplan conversions: ", e);
                    rpConversions = null;
                    throw e;
                }
            }

            return rpConversions;
        }

        /// <summary>
        /// Reverse lookup from a channel rate plan to the PMS rate plan for a room type. The
        /// returned RatePlan carries the channel code passed in, not a value read from the row. If
        /// several rows match, the last one read wins.
        /// </summary>
        public RatePlan GetRatePlanByChannelCode(Guid roomTypeConversionCode, string channelRatePlan)
        {
            RatePlan rpConversions = null;

            using (Session.DoOpen())
            {
                try
                {
                    string sql = "select ecrp_id, newh_mope from twnh_ecrp where ecrt_id = :ecrt_id and echn_ecrp = :echn_ecrp";

                    foreach (IDataRecord record in Session.BrowseData(sql, ParameterCollection.Set("ecrt_id", roomTypeConversionCode.ToByteArray()).Add("echn_ecrp", channelRatePlan)))
                        rpConversions = new RatePlan(new Guid((byte[])record.GetValue(0)), record.GetString(1), channelRatePlan);
                }
                catch (Exception e)
                {
                    CommonTraceLog.GeneralLog.TraceError("Exception while reading rateplan conversions: ", e);
                    throw e;
                }
            }

            return rpConversions;
        }
    }
}
