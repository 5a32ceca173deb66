/*
 * HTML5 variant of the PMS export. It gathers data through the inherited FindHTML5DataToExport and
 * supplies the guest count as the HTML5 model GuestCountType.
 */
namespace ExternalChannel.Business
{
    public class CHN_AvailProExportPMSDataHTML5 : CHN_AvailProExportPMSData
    {   
        public CHN_AvailProExportPMSDataHTML5(ExternalChannel.Data.HotelChannel hotel, System.DateTime dateTimeNow, ExternalChannel.Data.ExportRequestInProcess exportRequest, string lblVersion, string version) : base(hotel, dateTimeNow, exportRequest, lblVersion, version)
        {
        }

        protected override void FindPMSDataToExport()
        {
            FindHTML5DataToExport();
        }

        protected override object ParticularGetGuestCount(ExternalChannel.Data.PMSData pmsData)
        {
            // The guest count is always flagged per room, with IsPerRoomSpecified set so the flag
            // is serialized. The pmsData argument is not read.
            WSHTML5Support.Models.GuestCountType guestCountType = new WSHTML5Support.Models.GuestCountType();
            guestCountType.IsPerRoomSpecified = true;
            guestCountType.IsPerRoom = true;

            return guestCountType;
        }
    }
}
