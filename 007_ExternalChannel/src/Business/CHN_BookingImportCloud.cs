/*
 * Makes the booking import create individual reservations through the cloud routine and, once the
 * inherited conversion checks pass, also check special-request conversion.
 */
using System;
using System.Collections.Generic;

namespace ExternalChannel.Business
{
  public class CHN_BookingImportCloud : CHN_BookingImport
  {
    #region Constructor

    public CHN_BookingImportCloud(Data.HotelChannel hotel, Data.ChannelConfigurationDefault defaultConfigurations,
      DateTime dateTimeNow, string lblVersion, string version) : base(hotel, defaultConfigurations,
       dateTimeNow, lblVersion, version)
    {}
    #endregion

    #region Overrides

    /// <summary>MakeIndividualReservations</summary>
    protected override void MakeIndividualReservations(KeyValuePair<int, int> index)
    {
      MakeIndividualReservationsInCloud(index);
    }

    /// <summary>CheckReservationConversions</summary>
    protected override void CheckReservationConversions(
      Data.ChannelReservationInformation reseObj)
    {
      // Base checks run first, and the special-request check runs only when they left the error
      // code at None, so a reservation that already failed is not checked further.
      base.CheckReservationConversions(reseObj);

      // Advanced Checks
      if (reseObj.ErrorCode == Data.ChannelReservationInformation.EError.None)
        CheckSpecialRequestsConversion(reseObj);
    }

    #endregion
  }
}
