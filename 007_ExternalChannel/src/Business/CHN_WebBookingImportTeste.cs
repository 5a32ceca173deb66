/*
 * Web booking import whose communication user and password are given to its constructor and
 * returned unchanged by the GetComunicationUser and GetComunicationPassword overrides.
 */
using System;
using CommonTraceLog;
using ExternalChannel.Data;
using ExternalChannel.CHNExceptions;

using OTA_EGDSMessages.OTA_2012A;
using ExternalChannelsCommon;

namespace ExternalChannel.Business
{
    public class CHN_WebBookingImportTeste : CHN_WebBookingImport
    {
        public CHN_WebBookingImportTeste(HotelChannel hotel, DateTime dateTimeNow, string communicationUser, string communicationPassword, string lblVersion, string version) :
            base(hotel, dateTimeNow, lblVersion, version)
        {
            CommunicationUser = communicationUser;
            CommunicationPassword = communicationPassword;
        }

        /// <summary>
        /// Sets no credentials, so both overrides return null until the protected properties are
        /// assigned.
        /// </summary>
        public CHN_WebBookingImportTeste()
        {}

        protected string CommunicationUser { get; set; }
        protected string CommunicationPassword { get; set; }

        protected override string GetComunicationUser()
        {
            return CommunicationUser;
        }

        protected override string GetComunicationPassword()
        {
            return CommunicationPassword;
        }
    }
}
