/*
 * Overrides nothing, so it behaves like CHN_OmnibeesPull; its constructor only forwards the hotel,
 * time and version arguments.
 */
using System;
using NewCentralApiClient;
using ExternalChannel.Data;
using System.Net.Http;
using System.Net.Http.Headers;
using Newtonsoft.Json;

namespace ExternalChannel.Business
{
    public class CHN_OmnibeesPullPrime : CHN_OmnibeesPull
    {
        public CHN_OmnibeesPullPrime(HotelChannel hotel, DateTime dateTimeNow, string lblVersion, string version) : base(hotel, dateTimeNow, lblVersion, version) { }
    }
}
