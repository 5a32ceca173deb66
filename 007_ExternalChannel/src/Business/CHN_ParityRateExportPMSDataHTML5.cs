using System;
using ExternalChannel.Data;

namespace ExternalChannel.Business
{
    /// <summary>
    /// ParityRate export reading the HTML5 PMS: only the data source and the guest-count rule differ.
    /// </summary>
    public class CHN_ParityRateExportPMSDataHTML5 : CHN_ParityRateExportPMSData
    {
        public CHN_ParityRateExportPMSDataHTML5(HotelChannel hotel, DateTime dateTimeNow, ExportRequestInProcess exportRequest, string lblVersion, string version)
            : base(hotel, dateTimeNow, exportRequest, lblVersion, version)
        {
        }

        protected override void FindPMSDataToExport()
        {
            FindHTML5DataToExport();
        }

        /// <summary>
        /// The guest count is taken from the price's person requirements.
        /// </summary>
        protected override object ParticularGetGuestCount(PMSData pmsData)
        {
            return ParticularGetGuestHTML5ByPricePersonsRequirements(pmsData);
        }
    }
}
