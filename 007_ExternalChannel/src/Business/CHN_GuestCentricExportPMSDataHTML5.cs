/*
 * HTML5-backed variant of the guest-centric PMS export. The inherited export flow is unchanged,
 * except that PMS data is looked up through FindHTML5DataToExport and guest counts are built here.
 */
using System;
using WebBusiness;
using ExternalChannelsCommon;
using ExternalChannel.Data;
using WSHTML5Support.Models;

namespace ExternalChannel.Business
{
    public class CHN_GuestCentricExportPMSDataHTML5 : CHN_GuestCentricExportPMSData
    {
        #region Constructors 
        public CHN_GuestCentricExportPMSDataHTML5(HotelChannel hotel, ChannelConfigurationDefault defaultConfigurations,
                                                    DateTime dateTimeNow, ExportRequestInProcess exportRequest,
                                                    string lblVersion, string version)
            : base(hotel, defaultConfigurations, dateTimeNow, exportRequest, lblVersion, version)
        { }
        #endregion
        #region GetPMSData
        protected override void FindPMSDataToExport()
        {
            this.FindHTML5DataToExport();
        }
        #endregion
        #region GetPMSData:Particular part
        protected override object ParticularGetGuestCount(PMSData pmsData)
        {
            // The pmsData argument is not read. Every guest count is the same GuestCountType
            // marked per room, with IsPerRoomSpecified set so that the IsPerRoom flag is treated
            // as present.
            var nextGuestElement = new GuestCountType()
            {

                IsPerRoomSpecified = true,
                IsPerRoom = true,
            };
            return nextGuestElement;
        }
        #endregion
    }
}
