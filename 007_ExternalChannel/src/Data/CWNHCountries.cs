/*
 * Looks up how one channel's country code maps to the hotel system's country for a given
 * hotel-channel relation, reading one mapping row from twnh_ecco through the inherited Session.
 * Country holds the result. CWNHCountries opens a session, runs one parameterized query and
 * returns null when no mapping exists.
 */
using System;
using System.Data;
using DataObjects;

namespace ExternalChannel.Data
{
    /// <summary>
    /// Result holder for one country mapping row; every value is set through the constructor and
    /// none is checked.
    /// </summary>
    public class Country
    {
        public Guid CountryConversionCode { get; set; }
        public Guid HotelChannelRelationCode { get; set; }
        public string AlmeVoCountry { get; set; }
        public string ChannelCountry { get; set; }

        public Country(Guid countryConversionCode, Guid hotelChannelRelationCode, string almeVoCountry, string channelCountry)
        {
            CountryConversionCode = countryConversionCode;
            HotelChannelRelationCode = hotelChannelRelationCode;
            AlmeVoCountry = almeVoCountry;
            ChannelCountry = channelCountry;
        }
	}

    public class CWNHCountries : DatabaseObject
    {
        public CWNHCountries()
        {
        }

        /// <summary>
        /// Binds the relation Guid as its ToByteArray bytes and rebuilds ecco_id with new
        /// Guid(byte[]), so both directions use the same byte order. AlmeVoCountry comes from
        /// newh_coun, while both arguments are reused rather than read back. If several rows match,
        /// each overwrites the one before, so the last row read wins.
        /// </summary>
        public Country GetCountryByChannelCode(Guid hotelChannelRelationCode, string channelCountry)
        {
            Country voCountry = null;

            using (Session.DoOpen())
            {
                try
                {
                    string sql =
                        "select ecco_id, echh_id, newh_coun, echn_ecco from twnh_ecco where echh_id = :echh_id and echn_ecco = :echn_ecco";

                    foreach (IDataRecord row in Session.BrowseData(sql,
                                                                   ParameterCollection
                                                                       .Set("echh_id", (object)hotelChannelRelationCode.ToByteArray())
                                                                       .Add("echn_ecco", (object)channelCountry)))
                        voCountry = new Country(new Guid((byte[])row.GetValue(0)), hotelChannelRelationCode,
                                                row.GetString(2), channelCountry);
                }
                catch (Exception ex)
                {
                    CommonTraceLog.GeneralLog.TraceError("Exception while reading channel CountryCode: ",
                                                         ex);
                    throw ex;
                }
            }
            return voCountry;
        }
    }
}
