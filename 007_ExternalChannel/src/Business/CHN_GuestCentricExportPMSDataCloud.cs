/*
 * Cloud-backed variant of the guest-centric PMS export. The inherited export flow is unchanged,
 * except that PMS data is looked up through the cloud-specific FindCloudDataToExport and guest
 * counts are built here.
 */
using System;
using WebBusiness;
using ExternalChannelsCommon;
using ExternalChannel.Data;
using WSCloudSupport.WSAlmeVoCloud;

namespace ExternalChannel.Business
{
    public class CHN_GuestCentricExportPMSDataCloud : CHN_GuestCentricExportPMSData
    {
        #region Constructors
        public CHN_GuestCentricExportPMSDataCloud(HotelChannel hotel, ChannelConfigurationDefault defaultConfigurations,
                                                    DateTime dateTimeNow, ExportRequestInProcess exportRequest,
                                                    string lblVersion, string version)
            : base(hotel, defaultConfigurations, dateTimeNow, exportRequest, lblVersion, version)
        { }
        #endregion
        #region GetPMSData
        protected override void FindPMSDataToExport()
        {
            this.FindCloudDataToExport();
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
