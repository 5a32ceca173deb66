/*
 * Cloud variant of the TravelClick GMS export: it passes every constructor argument to the base
 * exporter unchanged and only replaces how the data to export is found.
 */
using System;
using ExternalChannel.Data;
using ExternalChannelsCommon;
using ExternalChannel;

namespace ExternalChannel.Business
{
    public class CHN_TravelClickGMSExportDataCloud : CHN_TravelClickGMSExportData
    {
        public CHN_TravelClickGMSExportDataCloud(HotelChannel hotel, DateTime dateTimeNow, ExportRequestInProcess exportRequest, string lblVersion, string version) : base(hotel, dateTimeNow, exportRequest, lblVersion, version) { }

        protected override void FindPMSDataToExport()
        {
            FindCloudDataToExport();
        }
    }
}
