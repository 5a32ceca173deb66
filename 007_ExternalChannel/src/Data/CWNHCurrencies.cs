/*
 * Resolves currency mappings stored in twnh_ecmo for one hotel-channel relation in three ways:
 * from the channel's currency code, from the hotel system's currency code, or all mappings at once
 * keyed by the hotel-side code. Each lookup opens its own session, binds the relation Guid as a
 * byte array and turns rows into Currency objects. Errors are written to the general trace log and
 * rethrown, so callers still receive the exception.
 */
using System;
using System.Collections.Generic;
using System.Data;
using DataObjects;

namespace ExternalChannel.Data
{
    /// <summary>
    /// Currency mapping between a channel code and the hotel system's currency. AlmeVoPayment
    /// comes from newh_fore and may be null.
    /// </summary>
    public class Currency
    {
        /// <summary>
        /// Holds the mapping row's own id, ecmo_id, rebuilt from its stored bytes.
        /// </summary>
        public Guid CurrencyConversionCode { get; set; }
        public Guid HotelChannelRelationCode { get; set; }
        public string AlmeVoCurrency { get; set; }
        public string ChannelCurrency { get; set; }
        public string AlmeVoPayment { get; set; }

        public Currency(Guid currencyConversionCode, Guid hotelChannelRelationCode, string almeVoCurrency, string channelCurrency, string almeVoPayment)
        {
            CurrencyConversionCode = currencyConversionCode;
            HotelChannelRelationCode = hotelChannelRelationCode;
			AlmeVoCurrency = almeVoCurrency;
			ChannelCurrency = channelCurrency;
            AlmeVoPayment = almeVoPayment;
        }
	}

    public class CWNHCurrencies : DatabaseObject
    {
        public CWNHCurrencies()
        {
        }

        /// <summary>
        /// Matches echn_ecmo exactly as given, with no case folding. AlmeVoCurrency comes from
        /// newh_unmo, and ChannelCurrency is the argument itself, not the stored value. With no
        /// match the result is null; with several, the last row read wins.
        /// </summary>
        public Currency GetCurrencyByChannelCode(Guid hotelChannelRelationCode, string channelCurrency)
        {
            Currency voCurrency = null;

            using (Session.DoOpen())
            {
                try
                {
                    string sql = "select ecmo_id, echh_id, newh_unmo, echn_ecmo, newh_fore from twnh_ecmo where echh_id = :echh_id and echn_ecmo = :echn_ecmo";

                    foreach (IDataRecord row in Session.BrowseData(sql,
                                                                   ParameterCollection
                                                                       .Set("echh_id", (object)hotelChannelRelationCode.ToByteArray())
                                                                       .Add("echn_ecmo", (object)channelCurrency)))
                        voCurrency = new Currency(new Guid((byte[])row.GetValue(0)), hotelChannelRelationCode,
                                                row.GetString(2), channelCurrency, row.GetValue(4)==DBNull.Value ? null : row.GetString(4));
                }
                catch (Exception ex)
                {
                    CommonTraceLog.GeneralLog.TraceError("Exception while reading channel CurrencyCode: ",
                                                         ex);
                    throw ex;
                }
            }
            return voCurrency;
        }

        /// <summary>
        /// Reverse lookup keyed on the hotel-side code newh_unmo. Unlike the channel-code lookup,
        /// ChannelCurrency is read from echn_ecmo here and becomes null when that column is null,
        /// so a hotel currency with no channel equivalent still yields a Currency. The last
        /// matching row wins; no row gives null.
        /// </summary>
        public Currency GetCurrencyByPMSCode(Guid hotelChannelRelationCode, string pmsCurrency)
        {
            Currency voCurrency = null;

            using (Session.DoOpen())
            {
                try
                {
                    string sql = "select ecmo_id, echh_id, newh_unmo, echn_ecmo, newh_fore from twnh_ecmo where echh_id = :echh_id and newh_unmo = :newh_unmo";

                    foreach (IDataRecord row in Session.BrowseData(sql,
                                                                   ParameterCollection
                                                                       .Set("echh_id", (object)hotelChannelRelationCode.ToByteArray())
                                                                       .Add("newh_unmo", (object)pmsCurrency)))
                        voCurrency = new Currency(new Guid((byte[])row.GetValue(0)), hotelChannelRelationCode,
                                                row.GetString(2), row.GetValue(3)==DBNull.Value ? null : row.GetString(3), row.GetValue(4)==DBNull.Value ? null : row.GetString(4));
                }
                catch (Exception ex)
                {
                    CommonTraceLog.GeneralLog.TraceError("Exception while reading channel CurrencyCode: ",
                                                         ex);
                    throw ex;
                }
            }
            return voCurrency;
        }

        /// <summary>
        /// Returns every mapping for the relation keyed by newh_unmo, or an empty dictionary when
        /// there are none. Dictionary.Add throws ArgumentException if two rows share a hotel-side
        /// code. That exception is logged and rethrown like a database error, so the caller gets an
        /// exception instead of a partly filled dictionary.
        /// </summary>
        public Dictionary<string, Currency> GetCurrenciesByHotelCode(Guid hotelChannelRelationCode)
        {
            Dictionary<string, Currency> voCurrencies = new Dictionary<string, Currency>();

            using (Session.DoOpen())
            {
                string sql = "SELECT ecmo_id, echh_id, newh_unmo, echn_ecmo, newh_fore " +
                             " FROM twnh_ecmo" +
                             " WHERE echh_id = :echh_id";
                try
                {
                    foreach (IDataRecord row in Session.BrowseData(sql,
                                                                   ParameterCollection
                                                                       .Set("echh_id", (object)hotelChannelRelationCode.ToByteArray())))
                        voCurrencies.Add(row.GetString(2), new Currency(new Guid((byte[])row.GetValue(0)), hotelChannelRelationCode,
                                                                        row.GetString(2), row.GetString(3), row.GetValue(4) == DBNull.Value ? null : row.GetString(4)));
                }
                catch (Exception ex)
                {
                    CommonTraceLog.GeneralLog.TraceError("Exception while reading roomtype conversions: ",
                                                         ex);
                    voCurrencies = null;
                    throw ex;
                }
            }
            return voCurrencies;
        }

    }
}
