/*
 * Cloud variant of the PMS export. It gathers data through the inherited FindCloudDataToExport and
 * supplies the guest count as the cloud web-service GuestCountType.
 */
using WSCloud = WSCloudSupport.WSAlmeVoCloud;

namespace ExternalChannel.Business
{
    public class CHN_AvailProExportPMSDataCloud : CHN_AvailProExportPMSData
    {   
        public CHN_AvailProExportPMSDataCloud(ExternalChannel.Data.HotelChannel hotel, System.DateTime dateTimeNow, ExternalChannel.Data.ExportRequestInProcess exportRequest, string lblVersion, string version) : base(hotel, dateTimeNow, exportRequest, lblVersion, version)
        {
        }

        protected override void FindPMSDataToExport()
        {
            FindCloudDataToExport();
        }

        protected override object ParticularGetGuestCount(ExternalChannel.Data.PMSData pmsData)
        {
            // The guest count is always marked per room, with IsPerRoomSpecified set so the flag
            // is serialized. The pmsData argument is not read.
            WSCloud.GuestCountType guestCountType = new WSCloud.GuestCountType();
            guestCountType.IsPerRoomSpecified = true;
            guestCountType.IsPerRoom = true;

            return guestCountType;
        }
    }
}
