/*
 * Two export variants differ only in how the data to export is found: each passes its constructor
 * arguments unchanged to CHN_TravelClickExportData and overrides FindPMSDataToExport to call an
 * inherited lookup instead.
 */
using System;
using System.Security.Cryptography.X509Certificates;
using ExternalChannel.Business;
using ExternalChannel.Data;

namespace ExternalChannel.Business
{
    public class CHN_TravelClickExportDataCloud : CHN_TravelClickExportData
    {
        public CHN_TravelClickExportDataCloud(ExternalChannel.Data.HotelChannel hotel, System.DateTime dateTimeNow, ExternalChannel.Data.ExportRequestInProcess exportRequest, string lblVersion, string version) : base(hotel, dateTimeNow, exportRequest, lblVersion, version)
        {
        }

        /// <summary>
        /// Redirects the PMS lookup step to FindCloudDataToExport.
        /// </summary>
        protected override void FindPMSDataToExport()
        {

            FindCloudDataToExport();
        }
    }

    public class CHN_TravelClickExportDataHTML5 : CHN_TravelClickExportData
    {
        public CHN_TravelClickExportDataHTML5(ExternalChannel.Data.HotelChannel hotel, System.DateTime dateTimeNow, ExternalChannel.Data.ExportRequestInProcess exportRequest, string lblVersion, string version) : base(hotel, dateTimeNow, exportRequest, lblVersion, version)
        {
        }

        /// <summary>
        /// Redirects the PMS lookup step to FindHTML5DataToExport.
        /// </summary>
        protected override void FindPMSDataToExport()
        {

            FindHTML5DataToExport();
        }
    }
}
