using System;
using ExternalChannel.Data;

namespace ExternalChannel.Business.SynxisHTNG
{
    /// <summary>
    /// SynXis HTNG asynchronous reservations for hotels on the SOAP PMS; adds nothing to the base.
    /// </summary>
    public class CHN_SynxisHTNGPushAsyncPrime : CHN_SynxisHTNGPushAsync
    {
        public CHN_SynxisHTNGPushAsyncPrime(HotelChannel hotel, ChannelConfigurationDefault defaultConfigurations, DateTime dateTimeNow, string lblVersion, string version)
            : base(hotel, defaultConfigurations, dateTimeNow, lblVersion, version)
        {
        }
    }
}
