using System;
using ExternalChannel.Data;
using System.Web.Services.Protocols;
using System.Xml.Serialization;
using System.Net.Http;
using CubilisMessages;
using ExternalChannelsCommon;
using BookingMessages;
using VellaRel;
using GuestCentricMessages;
using OmnibeesMessages2014B;
using SynxisHTNGMessages;
using PegasusMessages;
using FastbookingMessages;
using OmnibeesMessages;
using SynXisMessages;
using ExpediaMessages2015;
using SynXisProfileMessages;

namespace ExternalChannel.Business
{
    /// <summary>
    /// A class of business logic that can be inherited by specific class for export the PMS Data
    /// in different version of the Channel
    /// </summary>
    public class CHN_BookingExportPMSDataCloud1 : CHN_BookingExportPMSData1
    {
        /// <summary>
        /// Init. the instance object for a specific PMS on the Cloud
        /// </summary>
        /// <param name="hotel">Channel hotel data information</param>
        /// <param name="defaultConfigurations">Default configuration for this channel</param>
        /// <param name="dateTimeNow">date time</param>
        /// <param name="exportRequest">Export request object</param>
        public CHN_BookingExportPMSDataCloud1(HotelChannel hotel, ChannelConfigurationDefault defaultConfigurations, DateTime dateTimeNow, ExportRequestInProcess exportRequest, string lblVersion, string version)
            : base(hotel, defaultConfigurations, dateTimeNow, exportRequest, lblVersion, version)
        {
        }

        /// <summary>
        /// Find the PMS data to export
        /// </summary>
        protected override void FindPMSDataToExport()
        {
            // The Cloud variant differs from its base only in where the PMS data is read from; all
            // other export steps come from the base class.
            FindCloudDataToExport();
        }
    }
    /// <summary>
    /// A class of business logic that can be inherited by specific class for export the PMS Data
    /// in different version of the Channel
    /// </summary>
    public class CHN_BookingExportPMSDataHTML5 : CHN_BookingExportPMSData1
    {
        /// <summary>
        /// Init. the instance object for a specific PMS on the Cloud
        /// </summary>
        /// <param name="hotel">Channel hotel data information</param>
        /// <param name="defaultConfigurations">Default configuration for this channel</param>
        /// <param name="dateTimeNow">date time</param>
        /// <param name="exportRequest">Export request object</param>
        public CHN_BookingExportPMSDataHTML5(HotelChannel hotel, ChannelConfigurationDefault defaultConfigurations, DateTime dateTimeNow, ExportRequestInProcess exportRequest, string lblVersion, string version)
            : base(hotel, defaultConfigurations, dateTimeNow, exportRequest, lblVersion, version)
        {
        }

        /// <summary>
        /// Find the PMS data to export
        /// </summary>
        protected override void FindPMSDataToExport()
        {
            // The HTML5 variant reads its export data through the HTML5 source instead of the
            // Cloud one; construction and the rest of the export flow are inherited unchanged.
            FindHTML5DataToExport();
        }
    }
}
