/*
 * Pull variant that sends each reservation group through MakeIndividualReservationsInCloud and
 * treats an unmapped special request as an error. Everything else comes from CHN_EGDSPull.
 */
using System.Collections.Generic;
using ExternalChannel.Data;
using OTA_EGDSMessages;
using System;
using ExternalChannelsCommon;
using GalreNex;

namespace ExternalChannel.Business
{
    public class CHN_EGDSPullCloud : CHN_EGDSPull
    {
        public CHN_EGDSPullCloud(
            HotelChannel hotel
            , ChannelConfigurationDefault defaultConfigurations
            , DateTime dateTimeNow
            , string lblVersion
            , string version
            )
            : base(hotel, defaultConfigurations, dateTimeNow, lblVersion, version)
        {

        }

        /// <summary>
        /// The index holds a group's start position and entry count and is passed on unchanged.
        /// </summary>
        protected override void MakeIndividualReservations(KeyValuePair<int, int> index)
        {
            MakeIndividualReservationsInCloud(index);
        }

        /// <summary>
        /// Only the first request without a mapped code is handled. It sets the error unless one is
        /// already recorded, so an earlier error wins. It then blanks both mapped fields and stops
        /// the loop. A blank channel code gives a message ending in Empty.
        /// </summary>
        protected override void CheckSpecialRequestsConversion(ChannelReservationInformation reseObj)
        {
            foreach (SpecialRequestInformation request in reseObj.SpecialRequests)
            {
                if (string.IsNullOrEmpty(request.NhRequestCode))
                {
                    if (reseObj.ErrorCode == ChannelReservationInformation.EError.None)
                    {
                        reseObj.ErrorCode = ChannelReservationInformation.EError.NoNhSpecialRequestMapping;
                        reseObj.ErrorMsg = "Channel special request code: " + (!string.IsNullOrEmpty(request.ChannelRequestCode) ? request.ChannelRequestCode : "Empty");
                    }

                    request.NhRequestCode = string.Empty;
                    request.NhRequestName = string.Empty;
                    break;
                }
            }
        }
    }
}
