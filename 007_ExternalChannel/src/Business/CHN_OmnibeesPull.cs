/*
 * Declares a subclass of CHN_Omnibees that adds no members; its constructor passes the hotel, time
 * and version arguments to the base unchanged.
 */
using NewCentralApiClient;
using System;
using ExternalChannel.Data;
using Newtonsoft.Json;
using System.Net.Http;
using System.Net.Http.Headers;

namespace ExternalChannel.Business
{
    public class CHN_OmnibeesPull : CHN_Omnibees
    {
        public CHN_OmnibeesPull(HotelChannel hotel, DateTime dateTimeNow, string lblVersion, string version) : base(hotel, dateTimeNow, lblVersion, version) { }
    }
}
