using ExternalChannel.CommonMessages;
using VelvaZo.Common.CHNLib;
using NewCentralApiClient;
using NewCentralApiClient.Exceptions;
using NewCentralApiClient.Models.BookingListRequestDto;
using NewCentralApiClient.Models.BookingListResponseDto;
using NewCentralApiClient.Models.CancelRequestDto;
using NewCentralApiClient.Models.CancelResponseDto;
using NewCentralApiClient.Models.PullData;
using System;
using CommonWeb.Util;
using ExternalChannel.Data;
using VelvaZo.Common.Util;
using Newtonsoft.Json;
using System.Net.Http;
using NewCentralApiClient.Models.ChangeRequestDto;
using System.Net.Http.Headers;
using ExternalChannel.Business.CHNLib;
using NewCentralApiClient.Models.OTA2015BResponsePayloadDto;
using VelvaZo.CommonDB.Data.DataDashboard;

namespace ExternalChannel.Business
{
    /// <summary>
    /// Standard pull variant; both other variants derive from it, so a change here reaches all
    /// three.
    /// </summary>
    public class CHN_OmnibeesPull : CHN_Omnibees
    {
        /// <summary>
        /// Keeps no state of its own; all setup is done by CHN_Omnibees.
        /// </summary>
        public CHN_OmnibeesPull(HotelChannel hotel, DateTime dateTimeNow, string lblVersion, string version) : base(hotel, dateTimeNow, lblVersion, version) { }
    }
}
