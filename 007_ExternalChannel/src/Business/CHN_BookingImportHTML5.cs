/*
 * Inherits the cloud import's conversion checks, including the special-request check, and passes
 * its constructor arguments straight through, but makes individual reservations through the HTML5
 * routine instead.
 */
using System.Collections.Generic;
namespace ExternalChannel.Business
{
  public class CHN_BookingImportHTML5 : CHN_BookingImportCloud
  {
    #region Constructor

    public CHN_BookingImportHTML5(Data.HotelChannel hotel,
      Data.ChannelConfigurationDefault defaultConfigurations, System.DateTime dateTimeNow, string lblVersion,
      string version)
      : base(hotel, defaultConfigurations, dateTimeNow, lblVersion, version)
    {}
    #endregion

    #region overrides

    /// <summary>MakeIndividualReservations</summary>
    protected override void MakeIndividualReservations(KeyValuePair<int, int> index)
    {
      MakeIndividualReservationsInHTML5(index);
    }
    #endregion
  }
}
