/*
 * Runs the same channel export as its base class and changes only where the data comes from:
 * FindPMSDataToExport calls FindCloudDataToExport. Everything else is inherited.
 */
using ExternalChannel.CHNExceptions;
using ExternalChannel.Data;
using GalreNex;
using System;
using System.Xml.Serialization;

namespace ExternalChannel.Business
{
    public class CHN_OmnibeesExportPMSDataCloud : CHN_OmnibeesExportPMSData
    {
        public CHN_OmnibeesExportPMSDataCloud(HotelChannel hotel, DateTime dateTimeNow, ExportRequestInProcess exportRequest, string lblVersion, string version)
            : base(hotel, dateTimeNow, exportRequest, lblVersion, version)
        {
        }

        protected override void FindPMSDataToExport()
        {
            FindCloudDataToExport();
        }
    }
}
