/*
 * Keeps the parent's retrieval, mapping and confirmation steps unchanged and only sends the
 * resulting PMS mappings through the inherited SendPMSMappingsToHTML5.
 */
using System;
using ExternalChannel.Data;
using IberostarMessages;

namespace ExternalChannel.Business
{
    public class CHN_IberostarMappingsHTML5 : CHN_IberostarMappings
    {
        #region Constructors
        public CHN_IberostarMappingsHTML5(HotelChannel hotel, ChannelConfigurationDefault defaultConfigurations, DateTime dateTimeNow)
            : base(hotel, defaultConfigurations, dateTimeNow)
        { }
        #endregion

        protected override void SendPMSMappings()
        {
            this.SendPMSMappingsToHTML5();
        }
    }
}
