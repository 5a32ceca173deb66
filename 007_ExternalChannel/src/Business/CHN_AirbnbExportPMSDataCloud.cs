/*
 * Two Airbnb calendar exports that differ only in where FindPMSDataToExport gets its PMS data: the
 * base class uses the AlmeVo lookup and the Cloud subclass uses the cloud lookup. All other export
 * behaviour comes from CHN_CalendarExportPMSData.
 */
using System;
using ExternalChannel.Data;

using CommonTraceLog;
using AirbnbMessages;

namespace ExternalChannel.Business
{
    /// <summary>
    /// Calendar export whose PMS data is found through the AlmeVo service.
    /// </summary>
    public class CHN_AirbnbExportPMSData : CHN_CalendarExportPMSData
    {
        public CHN_AirbnbExportPMSData(HotelChannel hotel, Guid mappingId)
            : base(hotel, mappingId)
        {
        }

        protected override void FindPMSDataToExport()
        {
            FindAlmeVoDataToExport();
        }
    }

    public class CHN_AirbnbExportPMSDataCloud : CHN_AirbnbExportPMSData
    {
        public CHN_AirbnbExportPMSDataCloud(HotelChannel hotel, Guid mappingId)
            : base(hotel, mappingId)
        {
        }

        protected override void FindPMSDataToExport()
        {
            FindCloudDataToExport();
        }
    }
}
